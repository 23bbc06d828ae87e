/*
 * A grab bag of static helpers shared across the game. They cover command-line and Base64 JSON
 * parsing, transform-tree searches, image and text file input and output, and hex-grid neighbours.
 * Others handle PlayMaker FSM lookups and event routing, Photon colour and ID helpers, list
 * utilities, weighted random picks and the combat fight-order timeline. Nearly every method is
 * independent and stateless. The one exception is the static gEventTarget, which the sub-FSM event
 * and query helpers overwrite and reuse on every call. Those calls must therefore not interleave
 * across threads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using System.Reflection;
using System.Text;
using HutongGames.PlayMaker;
using ExitGames.Client.Photon;

/// <summary>
/// Derives from MonoBehaviour but is used only through static members and nested types. No instance
/// state is read by any method here.
/// </summary>
public class FTKUtil : MonoBehaviour
{
	/// <summary>
	/// Turns "key=value" strings into a lookup table once, at construction. After that, Get and
	/// GetKeys only read the cached dictionary.
	/// </summary>
	public class CommandLineParametersReader
	{
		readonly char SepChar = '=';
		/// <summary>
		/// Null args throws immediately. Otherwise parsing runs before the constructor returns, so
		/// the reader is usable at once.
		/// </summary>
		public CommandLineParametersReader(string[] args, bool isCaseSesnive = false)
		{
			if(args == null)
			{
				throw new Exception("args should not be null");
			}
			_args = args;
			CaseSensitive = isCaseSesnive;
			_dict = new Dictionary<string, string>();
			Process();
		}
		private string[] _args{get;set;}
		private Dictionary<string, string> _dict{get;set;}
		private bool CaseSensitive{get;set;}
		public List<string> GetKeys()
		{
			return _dict.Keys.ToList();
		}
		private void Process()
		{
			// Splits on the first '=' only, so "mode=a=b" stores key "mode" with value "a=b".
			// Because empty parts are dropped, "key=" and "=value" leave one part and are skipped.
			// A repeated key keeps its last value.
			foreach (string item in _args) 
			{
				var arg = item.Trim();
				string[] strArray = arg.Split(new char[] { this.SepChar}, 2, StringSplitOptions.RemoveEmptyEntries);
				if(strArray.Length <=1 )
				{
					continue;
				}
				string key = strArray[0];
				// Keys are lowercased on store here and again on lookup in Get. Together these
				// make "Mode=1" retrievable as Get("MODE") when not case-sensitive.
				if(!CaseSensitive)
				{
					key = key.ToLower();
				}
				string value = strArray[1];
				_dict[key] = value;
			}
		}
		/// <summary>
		/// Returns defaultvalue, which is empty unless given, for keys that never appeared or whose
		/// argument was skipped during parsing.
		/// </summary>
		public string Get(string key, string defaultvalue = "")
		{
			if(!CaseSensitive)
			{
				key = key.ToLower();
			}
			if (!_dict.ContainsKey(key))
				return defaultvalue;
			return _dict[key];
		}
	}
    public class JSON
    {
        /// <summary>
        /// Serializes with Json.NET, encodes the JSON text as UTF-8, then Base64s the bytes.
        /// FromBase64 undoes these three steps in reverse order. A null object yields null rather
        /// than an encoded "null".
        /// </summary>
        public static string ToBase64(object pObject)
        {
            if (pObject != null)
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(pObject)));
            else
                return null;
        }

        /// <summary>
        /// Any failure, whether bad Base64, invalid JSON or a type mismatch, is logged twice
        /// (message, then the full exception) and yields default(T). Callers cannot tell a failure
        /// from a legitimately default value.
        /// </summary>
        public static T FromBase64<T>(string pString)
        {
            try
            {
                if (pString != null)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(Convert.FromBase64String(pString)));
            }
            catch(Exception e)
            {
                Debug.LogError("[Utils.JSON.FromBase64] There was a fatal problem converting the string: " + e.Message);
				Debug.LogError(e);
            }
            return default(T);
        }
    }

    /// <summary>
    /// Find a transform with name "_name" in children
    ///  
    /// </summary>
    /// <param name="_t"> Root transform </param>
    /// <param name="_name"> Child name </param>
    public static Transform FindTransformRecursive(Transform _t, string _name)
    {
        // Depth-first, pre-order search that includes the root itself. With two matches in
        // different branches, the one under the lower child index wins.
        if (_t.name == _name)
        {
            return _t;
        }
        for (var i = 0; i < _t.childCount; i++)
        {
            var t2 = FindTransformRecursive(_t.GetChild(i), _name);
            // Uses Unity's implicit bool on Object, so a destroyed or null result counts as not
            // found and the search moves to the next child.
            if (t2)
            {
                return t2;
            }
        }
        return null;
    }

    /// <summary>
    /// Find a transform that contains string in children
    /// </summary>
    public static Transform FindTransformRecursiveContainsName(Transform _t, string _name)
    {
        // Same traversal as FindTransformRecursive but with a substring match. An empty _name
        // therefore matches the root immediately.
        if (_t.name.Contains(_name))
        {
            return _t;
        }
        for (var i = 0; i < _t.childCount; i++)
        {
            var t2 = FindTransformRecursiveContainsName(_t.GetChild(i), _name);
            if (t2)
            {
                return t2;
            }
        }
        return null;
    }

    /// <summary>
    /// Find all transform with name "_name" in children
    /// </summary>
    public static void FindAllTransformRecursive(Transform _t, string _name, List<Transform> _list)
    {
        // Appends rather than clears, so the caller owns _list and can gather matches from several
        // roots into one list. The root is tested first, then its children in index order.
        if (_t.name == _name) {
            _list.Add(_t);
        }
        
        for (var i = 0; i < _t.childCount; i++){
            FindAllTransformRecursive(_t.GetChild(i), _name, _list);
        }
    }


    /// <summary>
    /// Find all transform that starts with "_startWith" in children
    /// </summary>
    public static void FindAllTransformRecursiveStartWith(Transform _t, string _startWith, List<Transform> _list)
    {
        // StartsWith uses the current culture's comparison. Results are appended in pre-order,
        // root included.
        if (_t.name.StartsWith(_startWith))
        {
            _list.Add(_t);
        }

        for (var i = 0; i < _t.childCount; i++)
        {
            FindAllTransformRecursiveStartWith(_t.GetChild(i), _startWith, _list);
        }
    }

    /// <summary>
    /// Find a child named "_s"
    /// </summary>
    public static Transform FindChildWithName(Transform _t, string _s)
    {
        // Checks direct children only. Neither the root nor grandchildren are considered.
        for (var i = 0; i < _t.childCount; i++)
        {
            if (_t.GetChild(i).name == _s)
            {
                return _t.GetChild(i);
            }
        }
        return null;
    }

    public static void RecursiveChangeLayer(Transform _root, int _newLayer)
    {
        // Enumerating a Transform yields its direct children. Only descendants change layer; the
        // root keeps its own layer.
        foreach (Transform trans in _root)
        {
            trans.gameObject.layer = _newLayer;
            RecursiveChangeLayer(trans, _newLayer);
        }
    }

    public static string GetImageFile(string _folderPath, string _imageName)
    {
        // Extensions are tried in array order, so if both "icon.png" and "icon.jpg" exist the .png
        // path is returned. Returns null when neither exists.
        string[] ImageArray = { ".png", ".jpg" };
        for (int i = 0; i < ImageArray.Length; ++i)
        {
            try
            {
                // An exception while probing one extension is swallowed, and the loop moves on to
                // the next extension.
                string FilePath = _folderPath + Path.DirectorySeparatorChar + _imageName + ImageArray[i];
                if (File.Exists(FilePath))
                {
                    return FilePath;
                }
            }
            catch (Exception)
            {
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null if the file is missing or reading throws.
    /// </summary>
    public static Texture2D LoadImage(string filePath)
    {
        Texture2D Tex2D = null;
        try
        {
            if (File.Exists(filePath))
            {
                byte[] fileData = File.ReadAllBytes(filePath);
                // The 2x2 size is only a placeholder. Texture2D.LoadImage resizes the texture to
                // the decoded image's dimensions.
                Tex2D = new Texture2D(2, 2);
                Tex2D.LoadImage(fileData);
            }
        }
        catch(Exception)
        {            
        }
        return Tex2D;
    }

    /// <summary>
    /// COUNT marks the number of real directions and is not itself a direction. Passed to
    /// GetMegaHexOffsetForDirection, it falls to the default case.
    /// </summary>
    public enum HexFlatTopDirection
    {
        North,
        NorthWest,
        NorthEast,
        South,
        SouthEast,
        SouthWest,
        COUNT            
    }

    // Get neighbour offset for targeted hex
    public static Vector2Int GetMegaHexOffsetForDirection(Vector2Int pCurHex, HexFlatTopDirection pDirection)
    {
        // Despite its name, returns the neighbouring cell's coordinate, not the offset: the offset
        // is added to pCurHex at the end. The column's parity picks the table because alternate
        // columns are shifted by half a cell. Example: from (2,5) NorthEast gives (3,6), but from
        // (3,5) it gives (4,5). A negative odd x has remainder -1, so it correctly takes the odd
        // branch.
        bool lIsEvenCol = (pCurHex.x % 2 == 0);

        Vector2Int lOffset = new Vector2Int(0, 0);
        if (lIsEvenCol)
        {
            // assumption for flat top
            switch (pDirection)
            {
                case HexFlatTopDirection.North: { lOffset.x = 0; lOffset.y = 1; } break;
                case HexFlatTopDirection.NorthWest: { lOffset.x = -1; lOffset.y = 1; } break;
                case HexFlatTopDirection.NorthEast: { lOffset.x = 1; lOffset.y = 1; } break;

                case HexFlatTopDirection.South: { lOffset.x = 0; lOffset.y = -1; } break;
                case HexFlatTopDirection.SouthEast: { lOffset.x = 1; lOffset.y = 0; } break;
                case HexFlatTopDirection.SouthWest: { lOffset.x = -1; lOffset.y = 0; } break;

                // Unknown directions, including COUNT, produce a zero offset, so the current hex
                // itself is returned.
                default: { lOffset.x = 0; lOffset.y = 0; } break;
            }
        }
        else
        {
            // assumption for flat top
            switch (pDirection)
            {
                case HexFlatTopDirection.North: { lOffset.x = 0; lOffset.y = 1; } break;
                case HexFlatTopDirection.NorthWest: { lOffset.x = -1; lOffset.y = 0; } break;
                case HexFlatTopDirection.NorthEast: { lOffset.x = 1; lOffset.y = 0; } break;

                case HexFlatTopDirection.South: { lOffset.x = 0; lOffset.y = -1; } break;
                case HexFlatTopDirection.SouthEast: { lOffset.x = 1; lOffset.y = -1; } break;
                case HexFlatTopDirection.SouthWest: { lOffset.x = -1; lOffset.y = -1; } break;

                default: { lOffset.x = 0; lOffset.y = 0; } break;
            }
        }
        lOffset += pCurHex;
        return lOffset;
    }

    public static void SerializeToJsonFile(object _o, string _fileName, string _path, string _extension = "")
    {
        // TypeNameHandling.Auto writes a "$type" entry only where an object's runtime type differs
        // from its declared type. This keeps polymorphic members reloadable. StringEnumConverter
        // writes enums as names rather than numbers.
        Newtonsoft.Json.JsonSerializerSettings lSettings = new Newtonsoft.Json.JsonSerializerSettings()
        {
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto,
            Formatting = Newtonsoft.Json.Formatting.Indented
        };
        lSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());

        string jsonOb = Newtonsoft.Json.JsonConvert.SerializeObject(_o, lSettings);

        SaveStringToFile(_fileName, jsonOb, _path, _extension);
    }

    public static void SaveStringToFile(string _name, string _content, string _path, string _extension = "")
    {
        // CreateDirectory builds any missing parent folders and does nothing when the folder
        // already exists. The returned DirectoryInfo is not used afterwards.
        var tempDir = Directory.CreateDirectory(_path);

        // Only the file name has spaces replaced; _path is used as given. The extension must
        // include its dot, and an empty one falls back to ".txt".
        _name = _name.Replace(" ", "_");
        var file = _path + "/" + _name + (!string.IsNullOrEmpty(_extension)? _extension: ".txt");
        
        // StreamWriter overwrites an existing file. WriteLine adds a trailing newline after
        // _content.
        using (StreamWriter outputFile = new StreamWriter(file))
        {
            outputFile.WriteLine(_content);
        }

        Debug.Log("Saved " + file + " successfully");
    }

    // Get Playmaker FSM by name
    //  Return null if not found
    public static PlayMakerFSM GetPlaymakerFSMByName(GameObject _go, string _n)
    {
        // Returns the first PlayMakerFSM on this GameObject whose FsmName matches. Components on
        // children are not searched.
        PlayMakerFSM[] FSMS = _go.GetComponents<PlayMakerFSM>();
        foreach (var fsm in FSMS)
        {
            if (fsm.FsmName == _n)
            {
                return fsm;
            }
        }
        return null;
    }

    public static PlayMakerFSM GetPlaymakerFSMByName(string _goName, string _n)
    {
        // Resolves _goName as the name of a PlayMaker global GameObject variable, not as a scene
        // object name. The FSM lookup then matches the GameObject overload.
        GameObject GO = FTKUtil.GetPlaymakerGlobalGameObject(_goName);
        if(GO == null)
        {
            Debug.LogError("GameObject variable '" + _goName + "' not found");
            return null;
        }
        PlayMakerFSM[] FSMS = GO.GetComponents<PlayMakerFSM>();
        foreach (var fsm in FSMS)
        {
            if (fsm.FsmName == _n)
            {
                return fsm;
            }
        }
        return null;
    }

    public static GameObject GetPlaymakerGlobalGameObject(string _varName)
    {
        // Returns the variable's current Value, which may be null if the variable holds nothing.
        FsmGameObject FSM = FsmVariables.GlobalVariables.GetFsmGameObject(_varName);
        return FSM.Value;
    }

    public static UnityEngine.Object GetPlaymakerGlobalObject(string _varName)
    {
        FsmObject FSM = FsmVariables.GlobalVariables.GetFsmObject(_varName);
        return FSM.Value;
    }

    public static PlayMakerArrayListProxy GetPlaymakerListByName(GameObject _go, string _listName)
    {
        PlayMakerArrayListProxy[] FSMS = _go.GetComponents<PlayMakerArrayListProxy>();
        foreach (var fsm in FSMS)
        {
            if (fsm.referenceName == _listName)
            {
                return fsm;
            }
        }
        return null;
    }

    public static PlayMakerArrayListProxy GetPlaymakerListByName(string _go, string _listName)
    {
        // Resolves the global variable first, then searches that object's list proxies by
        // referenceName.
        GameObject GO = FTKUtil.GetPlaymakerGlobalGameObject(_go);
        return GetPlaymakerListByName(GO, _listName);
    }

    public static PlayMakerHashTableProxy GetPlaymakerHashTableByName(GameObject _go, string _hashName)
    {
        PlayMakerHashTableProxy[] FSMS = _go.GetComponents<PlayMakerHashTableProxy>();
        foreach (var fsm in FSMS)
        {
            if (fsm.referenceName == _hashName)
            {
                return fsm;
            }
        }
        return null;
    }

    public static void SetFSMGlobalGameObject(string _varName, GameObject _go)
    {
        // Unlike the getters above, checks that the global variable exists and logs an error
        // instead of assigning.
        FsmGameObject gameObject = FsmVariables.GlobalVariables.GetFsmGameObject(_varName);
        if (gameObject == null)
        {
            Debug.LogError("FSM Global Variable '" + _varName + "' doesn't exist.");
            return;
        }
        gameObject.Value = _go;
    }

    public static void SetFSMGlobalObject(string _varName, UnityEngine.Object _obj)
    {
        FsmObject gameObject = FsmVariables.GlobalVariables.GetFsmObject(_varName);
        if (gameObject == null)
        {
            Debug.LogError("FSM Global Variable '" + _varName + "' doesn't exist.");
            return;
        }
        gameObject.Value = _obj;
    }


    /// <summary>
    /// One event-target object shared by every sub-FSM helper. Each call sets its target field
    /// immediately before use, so no caller relies on a value left by an earlier call.
    /// </summary>
    private static FsmEventTarget gEventTarget = new FsmEventTarget();

    public static void SendEventSubFSM(PlayMakerFSM _fsm, string _event)
    {
        gEventTarget.target = FsmEventTarget.EventTarget.FSMComponent;

        // Sends the named event to the FSM component owning _fsm. gEventTarget is set to
        // FSMComponent just before.
        _fsm.Fsm.Event(gEventTarget, _event);
    }

    // Break by using ActiveSubstate
    public static void SendEventSubFSM(PlayMakerFSM _fsm, string[] subFSMs, string _event)
    {
        gEventTarget.target = FsmEventTarget.EventTarget.FSMComponent;

        // Walks down the sub-FSM tree by name, one level per entry of subFSMs, regardless of
        // whether each sub-FSM is active. subFSMs must hold at least one name, because the
        // do-while reads subFSMs[0] before any check.
        Fsm FSM = _fsm.Fsm;
        int i = 0;
        do{
            FSM = FSM.SubFsmList.Find(x => x.Name == subFSMs[i]);
            ++i;
            if (FSM == null)
            {
                break;
            }
        }while(i < subFSMs.Length);

        // Succeeds only when every name in the path resolved. The event is then broadcast to all
        // FSMs from the deepest resolved sub-FSM.
        if (FSM == null || i != subFSMs.Length)
        {
            Debug.LogError("Sub FSM not found " + subFSMs);
        }
        else
        {
            gEventTarget.target = FsmEventTarget.EventTarget.BroadcastAll;
            FSM.Event(gEventTarget, _event);
        }
    }

    // Check if Fsm is currently in specific substates
    //The state itself is active only and only if the parent state is active
    //If you use ActiveSubstates property in a parent FSM you have ONLY the first SubFSM Active and not the child substate of the subfsm
    public static bool FSMIsActiveState(PlayMakerFSM _fsm, string[] subFSMs, string _stateName)
    {
        gEventTarget.target = FsmEventTarget.EventTarget.FSMComponent;

        // Descends only through active sub-FSMs whose names match the path in order. countMatch
        // records how many levels resolved. Example: path {"Combat","Turn"} with "Turn" inactive
        // leaves countMatch at 1, so the result is false whatever the state name.
        Fsm FSM = _fsm.Fsm;
        int countMatch = 0;
        for (int i = 0; i < subFSMs.Length; ++i)
        {
            for (int j = 0; j < FSM.SubFsmList.Count; ++j)
            {
                if (FSM.SubFsmList[j].Active && FSM.SubFsmList[j].Name == subFSMs[i])
                {
                    FSM = FSM.SubFsmList[j];
                    ++countMatch;
                    break;
                }
            }
        }

        // The state name is compared on the deepest sub-FSM reached. An empty path compares
        // against the root FSM's active state.
        if (countMatch == subFSMs.Length && FSM.ActiveStateName == _stateName)
        {
            return true;
        }
        return false;
    }

    public static bool FSMIsActiveSubFSM(PlayMakerFSM _fsm, string _subFSM)
    {
        // Compares against the deepest active sub-FSM, so an intermediate level with a matching
        // name does not count.
        Fsm FSM = GetCurrentSubFSM(_fsm);
        return (FSM != null && FSM.Name == _subFSM);
    }

    // Break by using ActiveSubstate
    public static void SendEventMultiSubFSM(PlayMakerFSM _fsm, string[] subFSMs, string _event)
    {
        gEventTarget.target = FsmEventTarget.EventTarget.FSMComponent;

        // Follows the same active-and-named walk as FSMIsActiveState, but names that do not
        // resolve are skipped without stopping. The event is broadcast from the deepest level
        // reached, which is the root if none matched.
        Fsm FSM = _fsm.Fsm;
        for (int i = 0; i < subFSMs.Length; ++i)
        {
            for (int j = 0; j < FSM.SubFsmList.Count; ++j)
            {
                if (FSM.SubFsmList[j].Active && FSM.SubFsmList[j].Name == subFSMs[i])
                {
                    FSM = FSM.SubFsmList[j];
                    break;
                }
            }
        }

        if (FSM != null)
        {
            gEventTarget.target = FsmEventTarget.EventTarget.BroadcastAll;
            FSM.Event(gEventTarget, _event);
        }
        else
        {
            Debug.LogError("Sub FSM not found " + subFSMs);
        }
    }

    /// <summary>
    /// Returns null and logs when the deepest active sub-FSM has a different name. Callers get
    /// either the named, active sub-FSM or null.
    /// </summary>
    public static Fsm GetCurrentSubFSM(PlayMakerFSM _fsm, string _subFSMName)
    {
        Fsm curSubFSM = GetCurrentSubFSM(_fsm);
        if(curSubFSM.Name != _subFSMName)
        {
            Debug.LogErrorFormat("FSM {0} current sub fsm is not {1}. It is {2}", _fsm.name, _subFSMName, curSubFSM.Name);
            return null;
        }
        return curSubFSM;
    }

    public static Fsm GetCurrentSubFSM(Fsm _hfsm)
    {
        // At each level, follows the first active entry in SubFsmList. If a level has sub-FSMs but
        // none is active, subFsm stays put and the loop repeats until MaxHierarchy. The cap of 10
        // bounds that case and limits depth.
        Fsm subFsm = _hfsm;
        int nbHierarchy = 0;
        int MaxHierarchy = 10;
        while (nbHierarchy < MaxHierarchy && subFsm.SubFsmList != null && subFsm.SubFsmList.Count > 0)
        {
            foreach (Fsm fsm in subFsm.SubFsmList)
            {
                if (fsm.Active)
                {
                    subFsm = fsm;
                    break;
                }
            }
            ++nbHierarchy;
        }
        return subFsm;
    }

    public static Fsm GetCurrentSubFSM(PlayMakerFSM _fsm)
    {
        return GetCurrentSubFSM(_fsm.Fsm);
    }

    // Break by using ActiveSubstate
    public static bool SendSubFSMEvent(PlayMakerFSM _fsm, string _subFSMName, string _event)
    {
        // Sends only when the deepest active sub-FSM has the requested name. The return value
        // tells the caller whether the event was delivered.
        Fsm curSubFSM = GetCurrentSubFSM(_fsm);
        if (curSubFSM.Name != _subFSMName)
        {
            return false;
        }

        curSubFSM.Event(_event);
        return true;
    }

    public static byte[] SerializeColor(System.Object customobject)
    {
        // Photon's Protocol.Serialize writes each float as 4 bytes and advances index, hence the
        // 16-byte buffer. Channels are written in r, g, b, a order. DeserializeColor must read
        // them back in exactly that order.
        Color c = (Color)customobject;
        byte[] bytes = new byte[4*4];
        int index = 0;
        Protocol.Serialize(c.r, bytes, ref index);
        Protocol.Serialize(c.g, bytes, ref index);
        Protocol.Serialize(c.b, bytes, ref index);
        Protocol.Serialize(c.a, bytes, ref index);
        return bytes;
    }

    public static object DeserializeColor(byte[] bytes)
    {
        Color c = new Color();
        int index = 0;
        // Reads four floats in the same r, g, b, a order SerializeColor wrote them. The buffer
        // must hold at least 16 bytes.
        Protocol.Deserialize(out c.r, bytes, ref index);
        Protocol.Deserialize(out c.g, bytes, ref index);
        Protocol.Deserialize(out c.b, bytes, ref index);
        Protocol.Deserialize(out c.a, bytes, ref index);
        return c;
    }

    public static List<T> ArrayToList<T>(T[] _array)
    {
        // A null array yields an empty list, whereas ListToArray turns null into null. The two
        // conversions are not mirror images for null.
        if (_array == null)
        {
            return new List<T>( );
        }
        List<T> lList = new List<T>( _array.Length );
        foreach( T lItem in _array )
        {
            lList.Add( lItem );
        }
        return lList;
    }

    public static T[] ListToArray<T>(List<T> _list)
    {
        if (_list == null)
        {
            return null;
        }
        T[] lArr = new T[ _list.Count ];
        int lI = 0;
        foreach( T lItem in _list )
        {
            lArr[ lI++ ] = lItem;
        }
        return lArr;
    }

    /// <summary>
    /// Each element is stored as object, so value-type elements are boxed.
    /// </summary>
    public static object[] ListToObjectArray<T>(List<T> _list)
    {
        if (_list == null)
        {
            return null;
        }
        object[] lArr = new object[ _list.Count ];
        int lI = 0;
        foreach( T lItem in _list )
        {
            lArr[ lI++ ] = lItem;
        }
        return lArr;
    }

    public static ExitGames.Client.Photon.Hashtable ListToHash<T>(List<T> _list)
    {
        // Keys are the list positions 0..Count-1 as ints. Example: ["a","b"] becomes {0:"a",
        // 1:"b"}.
        ExitGames.Client.Photon.Hashtable lHash = new ExitGames.Client.Photon.Hashtable( _list.Count );
        int lI = 0;
        foreach( T lItem in _list )
        {
            lHash[ lI++ ] = lItem;
        }
        return lHash;
    }

    public static void RemoveFIDFromList( List<FTKPlayerID> _l, int _id )
    {
        int lI = 0;
        // Removes every entry with the matching PhotonID. The index advances only when nothing was
        // removed, so two adjacent matches are both caught. Example: IDs [3,3,5] with _id 3 leaves
        // [5].
        while( lI < _l.Count )
        {
            if( _l[ lI ].PhotonID == _id )
            {
                _l.RemoveAt( lI );
            }
            else
            {
                lI++;
            }
        }
    }

    public static void RemoveFightEntryFromList(List<EncounterSessionMC.FightOrderEntry> _l, int _id)
    {
        // Same in-place removal as RemoveFIDFromList, keyed on each entry's player PhotonID.
        int lI = 0;
        while (lI < _l.Count)
        {
            if (_l[lI].m_Pid.PhotonID == _id)
            {
                _l.RemoveAt(lI);
            }
            else
            {
                lI++;
            }
        }
    }

    public static void RemoveFIDFromArray( ref FTKPlayerID[] array, int _id )
    {
        // Round-trips through a list and replaces the caller's array reference. A null array comes
        // back as a zero-length array, because ArrayToList returns an empty list for null.
        List<FTKPlayerID> lList = ArrayToList<FTKPlayerID>( array );
        RemoveFIDFromList( lList, _id );
        array = ListToArray<FTKPlayerID>( lList );
    }

    public static void RemoveIntFromList( List<int> _l, int _id )
    {
        // Removes every occurrence of _id in place, with the same index handling as
        // RemoveFIDFromList.
        int lI = 0;
        while( lI < _l.Count )
        {
            if( _l[ lI ] == _id )
            {
                _l.RemoveAt( lI );
            }
            else
            {
                lI++;
            }
        }
    }

    public static bool ListContainsClient( List<FTKPlayerID> _pid, int _clientID )
    {
        foreach( FTKPlayerID fId in _pid )
        {
            if( fId.PhotonID == _clientID )
            {
                return true;
            }
        }
        return false;
    }

    public static int RoundToInt( float _value )
    {
        // Rounds half away from zero, unlike Mathf.RoundToInt's round-half-to-even. Examples: 2.5
        // gives 3, -2.5 gives -3, 0 gives 0 because the int cast truncates -0.5 toward zero.
        if( _value > 0 )
        {
            return (int)( _value + 0.5f );
        }
        return (int)( _value - 0.5f );
    }

    public static int Price( int _basecost, float _multiplier, bool _priceScale  )
    {
        // With scaling, the price compounds inflation once per progression tier, using the tier
        // enum's numeric value as the exponent. Example: base 100, multiplier 1.5, Inflation 0.1,
        // tier 2 gives 150 × 1.21 = 181.5, which rounds to 182.
        if( _priceScale == true )
        {
            GridEditor.FTK_progressionTier.ID lTier = GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTier();
            float p = _multiplier * _basecost * Mathf.Pow( GameFlow.Instance.Inflation + 1.0f, (float)lTier );
            return FTKUtil.RoundToInt( p );
        }
        return FTKUtil.RoundToInt( _basecost * _multiplier );
    }

    public static int GetGridEditorIDValue<T>(string _enumLookup)
    {
        // Null or empty input returns -1 without logging. An unknown name logs a warning and also
        // returns -1.
        if( string.IsNullOrEmpty(_enumLookup)) 
        {
            return -1;
        }
        try
        {
            // Parsing ignores case. Enum.Parse also accepts a numeric string such as "3" and
            // converts it even if no member has that value.
            return (int)System.Enum.Parse( typeof(T), _enumLookup, true);
        }catch( System.ArgumentException )
        {
            Debug.LogWarning(_enumLookup + "- not found in " + typeof(T).Name );
            return -1;
        }
    }

    /// <summary>
    /// args alternate value, weight, value, weight, and each weight must be a boxed float for the
    /// casts to succeed. A value is chosen with probability proportional to its weight.
    /// </summary>
    public static object RandomStringWeighted(FTKRandom _random, params object[] args)
    {
        float lSumWeight = 0;
        for( int i = 1; i < args.Length; i+=2 )
        {
            lSumWeight += (float)args[ i ];
        }

        // A zero weight sum logs an error and returns the first value, cast to string.
        if( lSumWeight == 0 )
        {
            Debug.LogError("RandomStringWeighted Error");
            return (string)args[ 0 ];
        }

        float lResult = 0;        
        if( _random != null )
        {
            lResult = _random.NextFloat( ) * lSumWeight;
        }
        else
        {
            lResult = UnityEngine.Random.value * lSumWeight;
        }
        int lI = 0;
        // Walks the pairs, subtracting each weight until the roll falls inside one. Example:
        // ("a",1f,"b",3f) with a roll of 0.6 gives 2.4. That exceeds 1, leaving 1.4, which is ≤ 3,
        // so "b" is returned.
        while( lResult >= 0 )
        {
            if( lResult <= (float)args[ lI + 1 ] )
            {
                return args[ lI ];
            }
            lResult -= (float)args[ lI + 1 ];
            lI += 2;
        }
        // If the walk ends without a pick, the last value is returned.
        return args[ args.Length - 2 ];
    }

    /// <summary>
    /// Fisher–Yates shuffle in place, walking lN from the end down to 1. Each step swaps position
    /// lN with a random index from 0 to lN inclusive. UnityEngine.Random.Range's int upper bound is
    /// exclusive, hence lN + 1.
    /// </summary>
    public static void Shuffle<T>( IList<T> list, FTKRandom _random = null )
    {
        int lN = list.Count;
        while( lN > 1 )
        {
            lN--;
            int lK = 0;
            if( _random != null )
            {
                lK = _random.Next(0, lN + 1 );
            }
            else
            {
                lK = UnityEngine.Random.Range( 0, lN + 1 );
            }
            T lValue = list[ lK ];
            list[ lK ] = list[ lN ];
            list[ lN ] = lValue;
        }
    }

    /// <summary>
    /// Returns the bounding box of the RectTransform's corners after TransformPoint, which puts
    /// them in world space. With includeChildren, it covers every RectTransform in the subtree.
    /// </summary>
    public static Rect GetScreenRect( RectTransform rectTransform, Canvas canvas, bool _includeChildren )
    {
        RectTransform[] lAllRT;
        if( _includeChildren )
        {
            lAllRT = rectTransform.GetComponentsInChildren<RectTransform>( );
        }
        else
        {
            lAllRT = new RectTransform[ 1 ]{ rectTransform };
        }

        Rect lRect = new Rect();
        // The maxima start at 0.000001 and the minima at 1000000, so the first corner replaces
        // them. As a consequence, xMax and yMax never come out below 0.000001.
        lRect.yMax = lRect.xMax = 0.000001f;
        lRect.yMin = lRect.xMin = 1000000f;
        Vector3[] lCorners = new Vector3[ 4 ];
        foreach( RectTransform lRT in lAllRT )
        {
            lRT.GetLocalCorners( lCorners );
            for( int i=0; i<4; i++ )
            {
                lCorners[ i ] = lRT.TransformPoint( lCorners[ i ] );
            }

            foreach( Vector3 lC in lCorners )
            {
                lRect.xMin = Mathf.Min( lC.x, lRect.xMin );
                lRect.xMax = Mathf.Max( lC.x, lRect.xMax );
                lRect.yMin = Mathf.Min( lC.y, lRect.yMin );
                lRect.yMax = Mathf.Max( lC.y, lRect.yMax );
            }
        }
        return lRect;
    }

    public static FTKPlayerID[] GetAllClientFTKPlayerID()
    {
        // Builds one FTKPlayerID per Photon player, in playerList order, including the local
        // player.
        FTKPlayerID[] lArr = new FTKPlayerID[ PhotonNetwork.playerList.Length ];
        int lI = 0;
        foreach( PhotonPlayer lPl in PhotonNetwork.playerList )
        {
            FTKPlayerID lId = new FTKPlayerID( lPl );
            lArr[ lI++ ] = lId;
        }
        return lArr;
    }

    public static FTKPlayerID[] GetAllOtherClientFTKPlayerID()
    {
        // The array is one shorter than playerList. Exactly one entry, the local player matched by
        // ID, must be skipped for every slot to be filled.
        FTKPlayerID[] lArr = new FTKPlayerID[ PhotonNetwork.playerList.Length - 1 ];
        int lI = 0;
        foreach( PhotonPlayer lPl in PhotonNetwork.playerList )
        {
            if( lPl.ID != PhotonNetwork.player.ID )
            {
                FTKPlayerID lId = new FTKPlayerID( lPl );
                lArr[ lI++ ] = lId;
            }
        }
        return lArr;
    }

    public static void SetLightProbe( GameObject _go, bool _lb )
    {
        // GetComponentsInChildren includes _go itself but, by default, only active renderers.
        Renderer[] lRenderers = _go.GetComponentsInChildren<Renderer>( );
        foreach( Renderer lRend in lRenderers )
        {
            lRend.useLightProbes = _lb;
        }
    }

    public static void SetUpdateOffscreen( GameObject _go, bool _updateOffscreen )
    {
        // Applies only to SkinnedMeshRenderers in the active part of the hierarchy.
        SkinnedMeshRenderer[] lRenderers = _go.GetComponentsInChildren<SkinnedMeshRenderer>( );
        foreach( SkinnedMeshRenderer lRend in lRenderers )
        {
            lRend.updateWhenOffscreen = _updateOffscreen;
        }
    }

    public static void DisplayWeaponProficiencyError( GridEditor.FTK_itembase.ID _w )
    {
        string lText = "Bad Proficiency:  " + _w;
       Debug.LogError(lText);
    }

    public static void FillDropdown( UnityEngine.UI.Dropdown _dd, string[] _ar, FTKLocalizationUI.TableName _locTable, int _default )
    {
        // Rebuilds the options from scratch. Each string is localized through the named table
        // unless the table is None, in which case the raw string is shown.
        _dd.ClearOptions();
        foreach( string lString in _ar )
        {
            string lText = lString;
            if( _locTable != FTKLocalizationUI.TableName.None )
            {
                lText = FTKHub.LocalizeString( _locTable.ToString(), lString );
            }
            _dd.options.Add(  new UnityEngine.UI.Dropdown.OptionData( lText ) );
        }
        // Only indexes past the end fall back to 0; other values are applied as given.
        // RefreshShownValue updates the caption to the selected option.
        if( _default >= _ar.Length )
        {
            _default = 0;
        }
        _dd.value = _default;
        _dd.RefreshShownValue();
    }

    public static bool DecodeJoinSecret( string _secret, out string _roomName, out CloudRegionCode _regionCode, out string _ver )
    {
        // Expects exactly "room,region,version", the format EncodeJoinSecret produces. A room name
        // containing a comma yields more than three parts, so it is rejected. An unrecognised
        // region name makes Enum.Parse throw rather than return false.
        string[] lSplitStr = _secret.Split( new char[]{ ',' } );
        if( lSplitStr.Length == 3 )
        {
            _roomName = lSplitStr[ 0 ];
            _regionCode = (CloudRegionCode)System.Enum.Parse( typeof( CloudRegionCode), lSplitStr[ 1 ] );
            _ver = lSplitStr[ 2 ];
            return true;
        }
        // On rejection, the out values are set to empty strings and CloudRegionCode.none so
        // callers never read unassigned data.
        _roomName = string.Empty;
        _regionCode = CloudRegionCode.none;
        _ver = string.Empty;
        return false;
    }

    public static string EncodeJoinSecret( string _roomName, CloudRegionCode _regionCode, string _ver )
    {
        // The region is written by its enum name, which is the form Enum.Parse in DecodeJoinSecret
        // reads back.
        return string.Format( "{0},{1},{2}", _roomName, _regionCode, _ver );
    }

    public static float Combination(int _n, int _k)
    {
        // n! / (k!(n−k)!) computed with ints before converting to float. Example: C(5,2) = 120 /
        // (2 × 6) = 10. Since 13! exceeds int.MaxValue, n above 12 overflows in Factorial.
        return ((float)FTKUtil.Factorial(_n) / (float)(FTKUtil.Factorial(_k) * FTKUtil.Factorial(_n - _k)));
    }

    public static int Factorial(int i)
    {
        // Zero and negative inputs both return 1, which also ends the recursion.
        if (i <= 1)
        {
            return 1;
        }
        return i * FTKUtil.Factorial(i - 1);
    }

    public static float CalcSkillValue(float p, int n, int k)
    {
        // Binomial probability of exactly k successes in n trials with success chance p. Example:
        // p 0.5, n 3, k 2 gives 3 × 0.25 × 0.5 = 0.375.
        float lQ = (1.0f - p);
        float lRes = Combination(n,k) * Mathf.Pow(p, k) * Mathf.Pow(lQ, n-k);
        return lRes;
    }

    // Method to Clone matching list of object , it assumes object is a Struct type and not a Class type.
    public static EncounterSessionMC.FightOrderEntry[] DupFightOrderListToArray(List<EncounterSessionMC.FightOrderEntry> _src)
    {
        // Builds an array of the same length, filling it through FightOrderEntry's copy
        // constructor, element by element and in order.
        EncounterSessionMC.FightOrderEntry[] lDestination = new EncounterSessionMC.FightOrderEntry[ _src.Count ];
        for( int lI = 0; lI < _src.Count; lI++ )
        {
            lDestination[ lI ] = new EncounterSessionMC.FightOrderEntry( _src[ lI ] ); //structs never pass by reference, they are always copied
        }
        return lDestination;
    }

    public static List<EncounterSessionMC.FightOrderEntry> DupFightOrderList(List<EncounterSessionMC.FightOrderEntry> _src)
    {
        // List counterpart of DupFightOrderListToArray; pre-sizing avoids regrowth while adding.
        List<EncounterSessionMC.FightOrderEntry> lDestination = new List<EncounterSessionMC.FightOrderEntry>( _src.Count );
        for( int lI = 0; lI < _src.Count; lI++ )
        {
            lDestination.Add( new EncounterSessionMC.FightOrderEntry( _src[ lI ] ) ); //structs never pass by reference, they are always copied
        }
        return lDestination;
    }

	public static void ExpandFightOrderList(List<FTKPlayerID> _combatantList, float _fastestTime, List<EncounterSessionMC.FightOrderEntry> _list, ref int _startEntryID)
    {
        // Scanning a reversed copy finds each combatant's last entry in the timeline first.
        // lTakenList then holds that entry's TTA and lTakenEntryIDList its entry ID. Combatants
        // without an entry get 0 and -1.
        List<EncounterSessionMC.FightOrderEntry> lDup = new List<EncounterSessionMC.FightOrderEntry>(_list);
        lDup.Reverse();

        Dictionary<FTKPlayerID, float> lTakenList = new Dictionary<FTKPlayerID, float>();
        Dictionary<FTKPlayerID, int> lTakenEntryIDList = new Dictionary<FTKPlayerID, int>();
        foreach (FTKPlayerID lPid in _combatantList)
        {
            float lValue = 0f;
            int lEntryID = -1;
            foreach (EncounterSessionMC.FightOrderEntry lEntry in lDup)
            {
                if (lEntry.m_Pid == lPid)
                {
                    lValue = lEntry.m_TTA;
                    lEntryID = lEntry.m_EntryID;
                    break;
                }
            }
            lTakenList[lPid] = lValue;
            lTakenEntryIDList[lPid] = lEntryID;
        }

		
		// Entries are generated up to the time the fastest combatant needs for
		// m_CombatTimelineMaxEntry turns, plus one. Example: fastest 1.0 and a cap of 5 gives 6.
		float lMaxTime = _fastestTime * VisualParams.Instance.m_CombatTimelineMaxEntry + 1.0f;
		foreach (FTKPlayerID lPid in _combatantList)
		{
			// Find the last player entry time
			// player used as a guide line in the fight order
			int lFirstID = -1;
			int lIndex = 0;
			// Finds the current index of the combatant's last entry. This is recomputed per
			// combatant because earlier iterations may have inserted entries and shifted indexes.
			foreach (EncounterSessionMC.FightOrderEntry lEntry in _list)
			{
				if (lTakenEntryIDList[lPid] == lEntry.m_EntryID)
				{
					lFirstID = lIndex;		
				}
				++lIndex;
			}

			float lMinTimeToInsert = 0;				
			// A Time suffering proficiency sets lMinTimeToInsert. While the next normal turn would
			// land before that time, steps use GetCombatQuickness(true) instead of
			// GetCombatQuickness(false).
			CharacterDummy lDummy = EncounterSession.Instance.m_Dummies[lPid];
			if(lDummy.m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Time))
			{
				lMinTimeToInsert = lDummy.m_SufferingProficiencies[ProficiencyBase.Category.Time].m_Time;
			}

			float lNextTTA = 0;
			if( lFirstID != -1 )
			{
				// The next turn follows the combatant's last TTA by the time one turn takes, which
				// is 1 / quickness.
				float lTime = lTakenList[lPid] + FTKUtil.GetQuicknessToTime(lDummy.GetCombatQuickness(false));
				if( lMinTimeToInsert > lTime )
				{
					lNextTTA = lTakenList[lPid] + FTKUtil.GetQuicknessToTime(lDummy.GetCombatQuickness(true));
				}
				else
				{
					lNextTTA = lTime;
				}
			}				
			else
			{
				// A combatant with no existing entry starts at its dummy's m_TimeToAttack and
				// searches for a slot from the head of the list.
				CharacterDummy lStatus = EncounterSession.Instance.m_Dummies[lPid];
				lNextTTA = lStatus.m_TimeToAttack;
				lFirstID = 0;
			}

			while (lNextTTA < lMaxTime)
			{
				int lInsertID = -1;
				if (lFirstID != -1)
				{
					// Inserts before the first later entry with a strictly greater TTA, searching
					// from the combatant's previous slot onward. The list stays sorted by TTA, and
					// ties land after existing entries.
					for (int lI = lFirstID; lI < _list.Count; ++lI)
					{
						if (lNextTTA < _list[lI].m_TTA)
						{
							lInsertID = lI;
							break;
						}
					}
				}

				// Entry IDs come from the caller's counter via ref and keep increasing across
				// calls. This is why they can identify a combatant's last entry above.
				EncounterSessionMC.FightOrderEntry lNewEntry  = new EncounterSessionMC.FightOrderEntry( lPid, _startEntryID++ );
				lNewEntry.m_TTA = lNextTTA;
				if (lInsertID != -1)
				{
					_list.Insert(lInsertID, lNewEntry);
					lFirstID = lInsertID;
				}
				else
				{
					_list.Add(lNewEntry);
					lFirstID = _list.Count - 1;
				}
				// Example: quickness 2 means each step is 0.5. Starting from a last TTA of 3,
				// entries are added at 3.5, 4, 4.5, 5 and 5.5, and the loop stops at 6 when
				// lMaxTime is 6.
				float lTime = lNextTTA + FTKUtil.GetQuicknessToTime(lDummy.GetCombatQuickness(false));

				if( lMinTimeToInsert > lTime )
				{
					lNextTTA += FTKUtil.GetQuicknessToTime(lDummy.GetCombatQuickness(true));
				}
				else
				{
					lNextTTA = lTime;
				}
			}
		}

		// Remove extra
		_list.RemoveRange( VisualParams.Instance.m_CombatTimelineMaxEntry, _list.Count - VisualParams.Instance.m_CombatTimelineMaxEntry );
    }
	
	public static void RemoveFromFightList(List<EncounterSessionMC.FightOrderEntry> _list, FTKPlayerID _id)
    {
        // Matches are collected first and removed afterwards, because changing a List while
        // foreach enumerates it throws InvalidOperationException.
        List<EncounterSessionMC.FightOrderEntry> lRemoveEntries = new List<EncounterSessionMC.FightOrderEntry>( );
        foreach( EncounterSessionMC.FightOrderEntry lEntry in _list )
        {
			if( lEntry.m_Pid == _id )
            {
                lRemoveEntries.Add( lEntry );
            }
        }

        foreach (EncounterSessionMC.FightOrderEntry lEntry in lRemoveEntries)
        {
            _list.Remove( lEntry );
        }
    }

    public static float GetQuicknessToTime(float _q)
    {
        // A zero quickness is logged and replaced by 0.01, giving a time of 100 instead of
        // infinity. Otherwise the time is the reciprocal, so quickness 4 gives 0.25.
        if(_q == 0 )
        {
            Debug.Log("QuicknessToTime Error - _q == 0");
            _q = 0.01f;
        }
        return 1 / _q;
    }

    public static float GetQuicknessMod(float _quickness, float _mod)
    {
        // Adds the modifier, then clamps to GameFlow's minimum character stat and maximum
        // quickness overdrive.
        return Mathf.Clamp( _quickness + _mod,
                            GameFlow.Instance.m_MinCharacterStat, GameFlow.Instance.m_MaxQuicknessOverdrive);
    }

    /// <summary>
    /// Wwise event IDs for appear, attack, damage, death, special and taunt voice lines, in that
    /// order.
    /// </summary>
    public static uint[] VOICE_EVENTS = { AK.EVENTS.PLAY_VO_AMB_APPEAR,
        AK.EVENTS.PLAY_VO_ATTACK,
        AK.EVENTS.PLAY_VO_DAMAGE,
        AK.EVENTS.PLAY_VO_DEATH,
        AK.EVENTS.PLAY_VO_SPECIAL,
        AK.EVENTS.PLAY_VO_TAUNT };

    /// <summary>
    /// Logs each voice switch group's current value for avatar by name. Reflection lists the
    /// AK.SWITCHES classes so no switch names need to be hard-coded.
    /// </summary>
    public static void ShowCharacterVoiceID(CharacterEventListener avatar)
    {

        Type [] lTypes = new Type[] { typeof(AK.SWITCHES.VO_AMB_APPEAR),
                typeof(AK.SWITCHES.VO_ATTACK),
                typeof(AK.SWITCHES.VO_DAMAGE),
                typeof(AK.SWITCHES.VO_DEATH),
                typeof(AK.SWITCHES.VO_SPECIAL),
                typeof(AK.SWITCHES.VO_TAUNT)};
        for (int i = 0; i < lTypes.Length; ++i)
        {
            // Each AK.SWITCHES class exposes its group ID in a static GROUP field, which must box
            // a uint for the cast below. avatar.GetSwitch returns the switch value currently set
            // on the avatar along with a result code.
            FieldInfo lFieldInfo = lTypes[i].GetField("GROUP", BindingFlags.Public | BindingFlags.Static);
            var lValue = lFieldInfo.GetValue(null);
            AKRESULT lRes;
            uint lValueSwitch;
            avatar.GetSwitch((uint)lValue, out lRes, out lValueSwitch);

            // Maps the numeric switch value back to a name by scanning the nested SWITCH class's
            // static fields. If no field matches, the logged name is empty.
            System.Type lInternalEnum =  lTypes[ i ].GetNestedType("SWITCH");
            FieldInfo[] lSubType = lInternalEnum.GetFields( BindingFlags.Public | BindingFlags.Static );

            string lSwitchName = string.Empty;
            foreach( FieldInfo lField in lSubType )
            {
                uint lStateValue = (uint)lField.GetValue(null);
                if( lStateValue == lValueSwitch )
                {
                    lSwitchName = lField.Name;
                    break;
                }
            }
            Debug.LogFormat( "{0}: {1} - {2}", lTypes[ i ].Name, lSwitchName, lRes );
        }
    }

    public static bool IsTypeInList<T>( T _base, List<T> _list )
    {
        foreach( T a in _list )
        {
            // True when any element's runtime type equals _base's runtime type or derives from it.
            // A base-class element does not match a derived _base.
            if( a.GetType().IsSubclassOf( _base.GetType() ) || a.GetType() == _base.GetType() )
            {
                return true;
            }
        }
        return false;
    }

    public static  System.Object CloneObject( System.Object _src )
    {
        // Clones by round-tripping through JsonUtility into a new instance of _src's runtime type.
        // Only fields JsonUtility serializes are carried over, so properties and dictionaries are
        // lost.
        string lStr =  JsonUtility.ToJson( _src );
        return JsonUtility.FromJson( lStr, _src.GetType() );
    }

    public static int DeserializeInt(object pObject)
    {
        // Convert.ToInt32 accepts boxed numeric types of any width and numeric strings, and maps
        // null to 0.
        return Convert.ToInt32(pObject);
    }
}
