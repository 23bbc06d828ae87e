/*
 * Collects the public static methods of CommandLine that carry the Cmd attribute when the
 * component starts, and offers prefix lookups over command names, file system entries, row IDs of
 * a GridEditor table and a caller's string list. Execute hands a command and its arguments to the
 * DeveloperConsole on the same GameObject. Start must run before FindStartsWith, GetMethodInfo or
 * Execute, since they read the method list and the console reference it fills.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using System;
using GridEditor;
using System.IO;
using System.Linq;

public class CommandLine : MonoBehaviour
{
    static CommandLine gCommandLine = null;
    List<MethodInfo> m_Methods;
    DeveloperConsole m_DeveloperConsole = null;

    /// <summary>
    /// Looks up the scene's CommandLine on first read and keeps it; if none exists it stays null,
    /// so the next read searches again.
    /// </summary>
    public static CommandLine Instance
    {
        get
        {
            if(gCommandLine == null)
            {
                gCommandLine = FindObjectOfType<CommandLine>();
            }
            return gCommandLine;
        }
    }

    void Start()
	{
        // Without FlattenHierarchy this returns only public static methods of CommandLine itself,
        // and only those carrying Cmd are kept.
        MethodInfo[] info = typeof(CommandLine).GetMethods(BindingFlags.Static | BindingFlags.Public);
        m_Methods = new List<MethodInfo>();
        for (int i=0; i < info.Length; ++i)
        {
            object[] attributes = info[i].GetCustomAttributes(typeof(Cmd), false);
            if(attributes.Length > 0)
            {
                m_Methods.Add(info[i]);
            }
        }

        m_DeveloperConsole = GetComponent<DeveloperConsole>();
	}

    /// <summary>
    /// Each method name is lowercased but _s is not, so _s must already be lower case: "he" returns
    /// "Help" while "He" returns nothing. Names are returned in their original case.
    /// </summary>
    public List<string> FindStartsWith(string _s)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < m_Methods.Count; ++i)
        {
            if(m_Methods[i].Name.ToLower().StartsWith(_s))
            {
                list.Add(m_Methods[i].Name);
            }
        }
        return list;
    }

    /// <summary>
    /// Splits _s into a directory part and a file-name prefix and lists the entries there that
    /// start with the prefix; e.g. "Saves/ga" searches "Saves/" with pattern "ga*". Input ending in
    /// a separator has an empty file name, so every entry of that directory is listed. A missing
    /// directory gives an empty list.
    /// </summary>
    public List<string> FindFileStartsWith(string _s)
    {
        string[] files;
        string filename = Path.GetFileName(_s);
        
        if(filename != string.Empty)
        {
            _s = _s.Substring(0, _s.Length - filename.Length);
        }

        try
        {
            // A bare prefix such as "ga" has no directory part and is searched in the current
            // working directory.
            if (_s == string.Empty)
            {
                files = Directory.GetFileSystemEntries(".", filename + "*");
            }
            else
            {
                files = Directory.GetFileSystemEntries(_s, filename + "*");
            }
        }
        catch(DirectoryNotFoundException)
        {
            return new List<string>();
        }
        List<string> list = new List<string>();
        foreach (string f in files)
        {
            list.Add(f);
        }
        return list;
    }

    /// <summary>
    /// Resolves _table to a type in the GridEditor namespace, fetches its data array from
    /// TableManager and keeps the m_ID values that start with the lowercased _s. An unknown table
    /// name gives an empty list; IDs are compared as stored, so an ID containing capitals never
    /// matches.
    /// </summary>
    public List<string> FindIDStartsWith(string _table, string _s)
    {
        System.Type tableType = System.Type.GetType("GridEditor." + _table);
        List<string> list = new List<string>();

        if(tableType != null)
        {
            var tableManager = GridEditor.TableManager.Instance;
            GEDataArrayBase dataArray = tableManager.Get(tableType);

            object[] array = dataArray.GetArray();
            string s = _s.ToLower();
            foreach(System.Object a in array)
            {
                GEDataBase data = (GEDataBase)a;
                if(data.m_ID.StartsWith(s))
                {
                    list.Add(data.m_ID);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Case-sensitive prefix filter that keeps the order of _ss.
    /// </summary>
    public List<string> FindEnumStartWith(string[] _ss, string _s)
    {
        List<string> list = new List<string>();

        foreach(string s in _ss)
        {
            if(s.StartsWith(_s))
            {
                list.Add(s);
            }
        }

        return list;
    }


    /// <summary>
    /// Exact, case-sensitive match; returns null when no Cmd method has that name.
    /// </summary>
    public MethodInfo GetMethodInfo(string _s)
    {
        for (int i = 0; i < m_Methods.Count; ++i)
        {
            if (m_Methods[i].Name == _s) return m_Methods[i];
        }
        return null;
    }

    /// <summary>
    /// Returns true whatever RunMethod does with the command.
    /// </summary>
    public bool Execute(string _cmd, List<string> _arg)
    {
        string[] array = _arg.ToArray();
        m_DeveloperConsole.RunMethod(this.gameObject, this, _cmd, array, true);
        return true;
    }
}
