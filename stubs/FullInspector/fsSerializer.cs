// Stand-in for Full Serializer's fsSerializer, handing on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace FullSerializer
{
	// Like Full Serializer: public and [SerializeField] fields and public auto-properties, enums by
	// name, shared and cyclic references kept, $type where the value's type differs from the
	// declared one, and values in object slots keep their exact type (boxed ints, enums, ...).
	public static class fsSerializer
	{
		static readonly JsonSerializerSettings gSettings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			TypeNameHandling = TypeNameHandling.Auto,
			PreserveReferencesHandling = PreserveReferencesHandling.Objects,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			DateParseHandling = DateParseHandling.None,
			Converters = { new StringEnumConverter() },
		};

		/// <summary>
		/// Errors surface as Json.NET exceptions here, whereas Full Serializer's fsSerializer
		/// reports them through the fsResult returned by its TrySerialize and TryDeserialize.
		/// </summary>
		public static string Serialize(Type storageType, object value)
		{
			return JsonConvert.SerializeObject(value, storageType, gSettings);
		}

		public static object Deserialize(Type storageType, string content)
		{
			return JsonConvert.DeserializeObject(content, storageType, gSettings);
		}

		sealed class Resolver : DefaultContractResolver
		{
			static readonly SlotConverter gSlot = new SlotConverter();

			protected override List<MemberInfo> GetSerializableMembers(Type t)
			{
				List<MemberInfo> members = t.BaseType == null ? new List<MemberInfo>() : GetSerializableMembers(t.BaseType);
				foreach (MemberInfo m in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m is FieldInfo f ? !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
						: m is PropertyInfo p && p.CanWrite && p.GetMethod?.IsPublic == true && p.GetIndexParameters().Length == 0 && p.GetMethod.IsDefined(typeof(CompilerGeneratedAttribute)))
					{
						members.Add(m);
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = !(member is FieldInfo { IsInitOnly: true });
				if (p.PropertyType == typeof(object))
				{
					p.Converter = gSlot;
				}
				return p;
			}

			protected override JsonContract CreateContract(Type t)
			{
				JsonContract c = base.CreateContract(t);
				if (c is JsonArrayContract a && (a.CollectionItemType ?? typeof(object)) == typeof(object)
					|| c is JsonDictionaryContract d && (d.DictionaryValueType ?? typeof(object)) == typeof(object))
				{
					((JsonContainerContract)c).ItemConverter = gSlot;
				}
				return c;
			}

			// Structs carry no reference id; an object without a default constructor is built
			// uninitialized, as Full Serializer does.
			protected override JsonObjectContract CreateObjectContract(Type t)
			{
				JsonObjectContract c = base.CreateObjectContract(t);
				if (t.IsValueType)
				{
					c.IsReference = false;
				}
				else if (!t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				{
					c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(t);
				}
				return c;
			}
		}

		sealed class SlotConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return true; }

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				Type t = value.GetType();
				writer.WriteStartObject();
				writer.WritePropertyName("$type");
				writer.WriteValue(t.FullName + ", " + t.Assembly.GetName().Name);
				writer.WritePropertyName("$content");
				serializer.Serialize(writer, value, t);
				writer.WriteEndObject();
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null)
				{
					return null;
				}
				JObject o = JObject.Load(reader);
				return o["$content"].ToObject(Type.GetType((string)o["$type"], true), serializer);
			}
		}
	}
}
