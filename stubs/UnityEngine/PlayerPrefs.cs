// Stand-in for the engine's PlayerPrefs: typed values kept in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal class Store
		{
			public Dictionary<string, int> Ints = new Dictionary<string, int>();
			public Dictionary<string, float> Floats = new Dictionary<string, float>();
			public Dictionary<string, string> Strings = new Dictionary<string, string>();
		}

		internal static Store s_Store;
		static string s_File;

		static Store Prefs
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_Store == null || file != s_File)
				{
					s_File = file;
					s_Store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) : new Store();
				}
				return s_Store;
			}
		}

		static void Save() { File.WriteAllText(s_File, JsonConvert.SerializeObject(s_Store, Formatting.Indented)); }

		public static int GetInt(string key, int defaultValue = 0) { return Prefs.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.Strings.TryGetValue(key, out string v) ? v : defaultValue; }

		/// <summary>
		/// Each set writes the whole file at once. Unity keeps changes in memory until
		/// PlayerPrefs.Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); s_Store.Ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); s_Store.Floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); s_Store.Strings[key] = value; Save(); }

		// A key holds one value of one type, as in the engine.
		static void Remove(string key)
		{
			Store s = Prefs;
			s.Ints.Remove(key);
			s.Floats.Remove(key);
			s.Strings.Remove(key);
		}
	}
}
