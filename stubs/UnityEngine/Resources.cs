// Stand-in for the engine's Resources: prefabs built from JSON files under <dataPath>/Resources, blank placeholders otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	// <path>.json: {"name":..., "active":true, "layer":0, "components":[{"type":"FullTypeName","fields":{...}}], "children":[...]}.
	// A field of an engine-object type names the asset by its Resources path.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
		static JsonSerializer s_Serializer;

		public static Object Load(string path) { return LoadAsset(path, typeof(GameObject)); }

		internal static Object LoadAsset(string path, Type type)
		{
			bool isPrefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			string key = (isPrefab ? "" : type.FullName + ":") + path;
			if (!s_Loaded.TryGetValue(key, out Object asset))
			{
				string file = Path.Combine(Engine.DataPath, "Resources", path + ".json");
				if (isPrefab)
					asset = File.Exists(file) ? Build(JObject.Parse(File.ReadAllText(file)), null) : new GameObject(Path.GetFileName(path), false);
				else
				{
					asset = (Object)Engine.Create(type);
					asset.name = Path.GetFileName(path);
				}
				s_Loaded[key] = asset;
			}
			if (asset is GameObject go && type != typeof(GameObject))
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c)) return c;
			return asset;
		}

		static GameObject Build(JObject data, Transform parent)
		{
			GameObject go = new GameObject((string)data["name"] ?? "GameObject", false);
			go.m_ActiveSelf = (bool?)data["active"] ?? true;
			go.layer = (int?)data["layer"] ?? 0;
			if (parent != null) go.transform.SetParent(parent, false);
			if (s_Serializer == null)
			{
				s_Serializer = JsonSerializer.Create(JsonUtility.s_Settings);
				s_Serializer.Converters.Add(new AssetConverter());
			}
			foreach (JObject entry in (data["components"] as JArray) ?? new JArray())
			{
				Type type = Engine.FindType((string)entry["type"]);
				Component c = go.AddComponent(type);
				foreach (JProperty p in ((entry["fields"] as JObject) ?? new JObject()).Properties())
				{
					FieldInfo f = Engine.FindField(type, p.Name);
					if (f == null) throw new InvalidDataException("No field " + p.Name + " in " + type.FullName);
					f.SetValue(c, p.Value.ToObject(f.FieldType, s_Serializer));
				}
			}
			foreach (JObject child in (data["children"] as JArray) ?? new JArray())
				Build(child, go.transform);
			return go;
		}

		sealed class AssetConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
			public override bool CanWrite { get { return false; } }
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return reader.TokenType == JsonToken.Null ? null : LoadAsset((string)reader.Value, objectType);
			}
		}
	}
}
