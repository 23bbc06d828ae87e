// Stand-in for the engine's JsonUtility: hands on to Newtonsoft.Json with the engine's field rules.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		internal static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

		/// <summary>
		/// Dictionaries and top-level arrays pass here; the engine skips or rejects them.
		/// </summary>
		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, s_Settings); }
		public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, s_Settings); }

		// Public fields and [SerializeField] ones, no properties, as the engine's serializer.
		sealed class FieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				List<MemberInfo> list = new List<MemberInfo>();
				HashSet<string> names = new HashSet<string>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Engine.IsSerialized(f, false) && names.Add(f.Name)) list.Add(f);
				return list;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}
	}
}
