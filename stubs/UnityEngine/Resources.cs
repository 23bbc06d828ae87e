// Stand-in for the engine's Resources: prefabs built from JSON files under <dataPath>/Resources, blank placeholders otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	// <path>.json: {"name":..., "active":true, "layer":0 or "LayerName", "localPosition" or "position":{"x":0,"y":0,"z":0}, "rotation":{euler x,y,z},
	// "scale":{x,y,z}, "components":[{"type":"FullTypeName","fields":{...}}], "children":[...]}; position is world (from the prefab root's parent), the rest local.
	// A field of an engine-object type names the asset by its Resources path, or an object of this prefab by "./Child/Sub" ("./" = the root):
	// the GameObject, or the component of the field's type on it. Fields are filled once the whole prefab is built.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
		static JsonSerializer s_Serializer;
		static GameObject s_Root;

		/// <summary>
		/// Unity's Resources.Load(path) returns whatever asset is at the path, and null when there
		/// is none. This stub always loads a prefab. A path with no JSON file gives a new
		/// GameObject named after the path's last part, and that object is cached, so later loads
		/// return it.
		/// </summary>
		public static Object Load(string path) { return LoadAsset(path, typeof(GameObject)); }

		internal static Object LoadAsset(string path, Type type)
		{
			bool isPrefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			string key = (isPrefab ? "" : type.FullName + ":") + path;
			if (!s_Loaded.TryGetValue(key, out Object asset))
			{
				string file = Path.Combine(Engine.DataPath, "Resources", path + ".json");
				if (isPrefab && File.Exists(file))
					asset = BuildPrefab(JObject.Parse(File.ReadAllText(file)), key);
				else if (isPrefab)
					asset = new GameObject(Path.GetFileName(path), false);
				else
				{
					// Placeholders as their constructors make them; a sprite is its texture at the same path.
					asset = type == typeof(Material) ? new Material((Shader)null)
						: type == typeof(Sprite) ? Sprite.Create((Texture2D)LoadAsset(path, typeof(Texture2D)), new Rect(), new Vector2(0.5f, 0.5f))
						: (Object)Engine.Create(type);
					// Where Unity returns null for a missing asset, every non-prefab load here
					// gives a placeholder named after the path's last part. Nothing is read from
					// disk for it, and it is cached like a real asset.
					asset.name = Path.GetFileName(path);
				}
				s_Loaded[key] = asset;
			}
			if (asset is GameObject go && type != typeof(GameObject))
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c)) return c;
			return asset;
		}

		static GameObject BuildPrefab(JObject data, string key)
		{
			if (s_Serializer == null)
			{
				s_Serializer = JsonSerializer.Create(JsonUtility.s_Settings);
				s_Serializer.Converters.Add(new AssetConverter());
			}
			List<(Component, JObject)> fill = new List<(Component, JObject)>();
			GameObject root = Build(data, null, fill), outer = s_Root;
			s_Loaded[key] = s_Root = root;
			try
			{
				foreach ((Component c, JObject fields) in fill)
					foreach (JProperty p in fields.Properties())
					{
						FieldInfo f = Engine.FindField(c.GetType(), p.Name);
						if (f == null) throw new InvalidDataException("No field " + p.Name + " in " + c.GetType().FullName);
						f.SetValue(c, p.Value.ToObject(f.FieldType, s_Serializer));
					}
			}
			catch { s_Loaded.Remove(key); throw; }
			finally { s_Root = outer; }
			return root;
		}

		static GameObject Build(JObject data, Transform parent, List<(Component, JObject)> fill)
		{
			GameObject go = new GameObject((string)data["name"] ?? "GameObject", false);
			go.m_ActiveSelf = (bool?)data["active"] ?? true;
			JToken layer = data["layer"];
			go.layer = layer?.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int?)layer ?? 0;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (JObject entry in (data["components"] as JArray) ?? new JArray())
			{
				Component c = go.AddComponent(Engine.FindType((string)entry["type"]));
				Serialized(c);
				if (entry["fields"] is JObject fields) fill.Add((c, fields));
			}
			Transform t = go.transform;
			if (data["localPosition"] != null) t.localPosition = data["localPosition"].ToObject<Vector3>(s_Serializer);
			if (data["position"] != null) t.position = data["position"].ToObject<Vector3>(s_Serializer);
			if (data["rotation"] != null) t.localRotation = Quaternion.Euler(data["rotation"].ToObject<Vector3>(s_Serializer));
			if (data["scale"] != null) t.localScale = data["scale"].ToObject<Vector3>(s_Serializer);
			foreach (JObject child in (data["children"] as JArray) ?? new JArray())
				Build(child, t, fill);
			return go;
		}

		// As the engine deserializes a component, its serialized strings, arrays and lists are never null.
		static void Serialized(Component c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && f.GetValue(c) == null)
					{
						Type ft = f.FieldType;
						if (ft == typeof(string)) f.SetValue(c, "");
						else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					}
		}

		static Object InPrefab(string path, Type type)
		{
			Transform t = path.Length == 0 ? s_Root.transform : s_Root.transform.Find(path);
			if (t != null && type.IsInstanceOfType(t.gameObject)) return t.gameObject;
			if (t != null)
				foreach (Component c in t.gameObject.m_Components)
					if (type.IsInstanceOfType(c)) return c;
			throw new InvalidDataException("No " + type.Name + " at ./" + path + " in " + s_Root.name);
		}

		sealed class AssetConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
			public override bool CanWrite { get { return false; } }
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null) return null;
				string path = (string)reader.Value;
				return path.StartsWith("./") ? InPrefab(path.Substring(2), objectType) : LoadAsset(path, objectType);
			}
		}
	}
}
