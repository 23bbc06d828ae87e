// Stand-in for the Developer Console asset: runs typed lines (aliases, the CommandLine component's commands, GameObjectName.ComponentName.Member args) and completes them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

public class DeveloperConsole : MonoBehaviour
{
	const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	static DeveloperConsole gInstance;

	// DeveloperConsoleAlias entries (aliasName, aliasValue); that class lives with the game's scripts.
	public List<object> aliases = new List<object>();

	public static DeveloperConsole Instance
	{
		get
		{
			if (gInstance == null)
				gInstance = FindObjectOfType<DeveloperConsole>();
			return gInstance;
		}
	}

	// The game's CommandLine component beside this one, reached by name since it is the game's own.
	dynamic CommandLine => FindComponent(gameObject, "CommandLine");

	public void PrintToConsole(string _text)
	{
		Console.WriteLine(_text);
	}

	// Several commands may share a line, separated by ';'.
	public void Execute(string _line)
	{
		foreach (string part in _line.Split(';'))
		{
			List<string> words = Tokenize(part);
			if (words.Count == 0)
				continue;
			string cmd = words[0];
			List<string> args = words.GetRange(1, words.Count - 1);
			object alias = aliases.FirstOrDefault(a => ((dynamic)a).aliasName == cmd);
			dynamic commandLine = CommandLine;
			string[] path = cmd.Split('.');
			GameObject go = path.Length == 3 ? Find(path[0]) : null;
			Component comp = go != null ? FindComponent(go, path[1]) : null;
			if (alias != null)
				Execute((string)((dynamic)alias).aliasValue + " " + string.Join(" ", args));
			else if (commandLine != null && commandLine.GetMethodInfo(cmd) != null)
				commandLine.Execute(cmd, args);
			else if (comp != null)
				RunMethod(go, comp, path[2], args.ToArray(), true);
			else
				PrintToConsole("Unknown command: " + cmd);
		}
	}

	public void RunMethod(GameObject _go, Component _component, string _name, string[] _args, bool _logOutput)
	{
		Type type = _component.GetType();
		try
		{
			// A method declared on a base class, private ones too, is found on the derived one.
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly).Where(m => m.Name == _name))
				{
					object[] values = ConvertArgs(m.GetParameters(), _args);
					if (values == null)
						continue;
					object result = m.Invoke(m.IsStatic ? null : _component, values);
					if (_logOutput && m.ReturnType != typeof(void))
						PrintToConsole(_name + ": " + Show(result));
					return;
				}
			FieldInfo field = type.GetField(_name, Flags);
			PropertyInfo prop = field == null ? type.GetProperty(_name, Flags) : null;
			if (field != null || prop != null)
			{
				if (_args.Length > 0 && TryConvert(string.Join(" ", _args), field?.FieldType ?? prop.PropertyType, out object value))
				{
					if (field != null) field.SetValue(_component, value);
					else prop.SetValue(_component, value);
				}
				if (_logOutput)
					PrintToConsole(_name + " = " + Show(field != null ? field.GetValue(_component) : prop.GetValue(_component)));
				return;
			}
		}
		catch (TargetInvocationException e)
		{
			PrintToConsole(_name + " failed: " + e.InnerException);
			return;
		}
		PrintToConsole("No " + _name + " on " + _go.name + "." + type.Name + " accepts: " + string.Join(" ", _args));
	}

	// Completions for the last word of a partly typed line.
	public List<string> Autocomplete(string _line)
	{
		List<string> words = Tokenize(_line);
		bool newWord = _line.Length == 0 || char.IsWhiteSpace(_line[_line.Length - 1]);
		string last = newWord ? string.Empty : words[words.Count - 1];
		dynamic commandLine = CommandLine;
		List<string> list = new List<string>();
		if (words.Count == 0 || (words.Count == 1 && !newWord))
		{
			if (commandLine != null)
				list.AddRange((List<string>)commandLine.FindStartsWith(last.ToLower()));
			list.AddRange(aliases.Select(a => (string)((dynamic)a).aliasName).Where(n => n.StartsWith(last)));
			list.AddRange(PathCompletions(last));
			return list;
		}
		MethodInfo m = commandLine != null ? (MethodInfo)commandLine.GetMethodInfo(words[0]) : null;
		ParameterInfo[] ps = m?.GetParameters();
		int index = words.Count - (newWord ? 1 : 2);
		if (ps == null || index >= ps.Length)
			return list;
		Type pt = ps[index].ParameterType;
		if (pt.IsEnum)
			return commandLine.FindEnumStartWith(Enum.GetNames(pt), last);
		string pname = ps[index].Name.ToLower();
		if (pt == typeof(string) && (pname.Contains("file") || pname.Contains("path")))
			return commandLine.FindFileStartsWith(last);
		return list;
	}

	IEnumerable<string> PathCompletions(string _s)
	{
		string[] path = _s.Split('.');
		if (path.Length == 1)
			return FindObjectsOfType<Transform>().Select(t => t.name).Where(n => n.StartsWith(_s)).Distinct();
		GameObject go = Find(path[0]);
		if (go == null || path.Length > 3)
			return Enumerable.Empty<string>();
		if (path.Length == 2)
			return go.GetComponents<Component>().Select(c => path[0] + "." + c.GetType().Name).Where(n => n.StartsWith(_s));
		Component comp = FindComponent(go, path[1]);
		if (comp == null)
			return Enumerable.Empty<string>();
		return comp.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(mi => mi is FieldInfo || mi is PropertyInfo || (mi is MethodInfo mm && !mm.IsSpecialName))
			.Select(mi => path[0] + "." + path[1] + "." + mi.Name).Where(n => n.StartsWith(_s)).Distinct();
	}

	// An active object by name or by a Parent/Child path (from a parent anywhere) as GameObject.Find
	// takes it, a name with "#n" taking the n-th (from 0) of those so named there, else a hidden child
	// of an active object by its name (a combat dummy before its fight); a hex, all named alike, by
	// "big,small", the indices FTKHex.GetHexLand takes.
	static GameObject Find(string _path)
	{
		string[] ij = _path.Split(',');
		if (ij.Length == 2 && int.TryParse(ij[0], out int big) && int.TryParse(ij[1], out int small))
			return ((Component)((dynamic)FindObjectsOfType<Component>().First(c => c.GetType().Name == "FTKHex")).GetHexLand(big, small))?.gameObject;
		IEnumerable<Transform> found = null;
		foreach (string[] step in _path.Split('/').Select(s => s.Split('#')))
		{
			found = (found?.SelectMany(t => t.Cast<Transform>()) ?? FindObjectsOfType<Transform>()).Where(t => t.name == step[0] && t.gameObject.activeInHierarchy);
			if (step.Length > 1 && int.TryParse(step[1], out int n))
				found = found.Skip(n).Take(1);
		}
		return (found.FirstOrDefault() ?? FindObjectsOfType<Transform>().SelectMany(t => t.Cast<Transform>()).FirstOrDefault(t => t.name == _path))?.gameObject;
	}

	// A hex shows as it is named, and a list or array shows its items.
	static string Show(object _value) => _value is Component c && c.GetType().Name == "HexLand" ? ((dynamic)c).m_ParentIndex + "," + ((dynamic)c).m_Index
		: _value is System.Collections.IEnumerable list && !(_value is string) && !(_value is Component) ? string.Join(" ", list.Cast<object>().Select(Show)) : _value?.ToString();

	// A scene object parameter takes the object the argument names, or its component of the parameter's type.
	static object Named(string _s, Type _type)
	{
		GameObject go = Find(_s);
		object value = _type == typeof(GameObject) ? go : go?.GetComponents<Component>().FirstOrDefault(_type.IsInstanceOfType);
		return value ?? throw new ArgumentException("No " + _type.Name + " " + _s);
	}

	// A continuation (a game type made from a graph) goes on in the graph of the object the argument names.
	static object Continuation(ConstructorInfo _ctor, string _s) => _ctor.Invoke(_ctor.GetParameters().Select((p, i) => i == 0 ? ((PlayMakerFSM)Named(_s, typeof(PlayMakerFSM))).Fsm : p.HasDefaultValue ? p.DefaultValue : null).ToArray());

	static Component FindComponent(GameObject _go, string _typeName) => _go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == _typeName);

	// Words split on spaces; "quoted text" stays one word.
	static List<string> Tokenize(string _line) => Regex.Matches(_line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();

	// A surplus of words goes to a last string parameter; missing ones take the parameters' defaults.
	static object[] ConvertArgs(ParameterInfo[] _params, string[] _args)
	{
		int n = _params.Length;
		if (_args.Length > n && n > 0 && _params[n - 1].ParameterType == typeof(string))
			_args = _args.Take(n - 1).Append(string.Join(" ", _args.Skip(n - 1))).ToArray();
		if (_args.Length > n)
			return null;
		object[] values = new object[n];
		for (int i = 0; i < n; ++i)
		{
			if (i >= _args.Length)
			{
				if (!_params[i].HasDefaultValue)
					return null;
				values[i] = _params[i].DefaultValue;
			}
			else if (!TryConvert(_args[i], _params[i].ParameterType, out values[i]))
				return null;
		}
		return values;
	}

	static bool TryConvert(string _s, Type _type, out object _value)
	{
		try
		{
			_value = _type == typeof(string) ? _s
				: _type.IsEnum ? Enum.Parse(_type, _s, true)
				: _type == typeof(GameObject) || typeof(Component).IsAssignableFrom(_type) || _type.IsInterface ? Named(_s, _type)
				: _type == typeof(PointerEventData) ? new PointerEventData(EventSystem.current) { button = (PointerEventData.InputButton)Enum.Parse(typeof(PointerEventData.InputButton), _s, true) }
				: _s.Split(':') is string[] pair && pair.Length == 2 && _type.GetConstructor(new[] { typeof(int), typeof(int) }) is ConstructorInfo two ? two.Invoke(new object[] { int.Parse(pair[0]), int.Parse(pair[1]) })
				: _type.GetConstructors().FirstOrDefault(c => c.GetParameters().FirstOrDefault()?.ParameterType == typeof(HutongGames.PlayMaker.Fsm)) is ConstructorInfo graph ? Continuation(graph, _s)
				: Convert.ChangeType(_s, _type, CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception)
		{
			_value = null;
			return false;
		}
	}
}
