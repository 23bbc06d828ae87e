// Stand-in for Full Inspector's SerializationHelpers and FullSerializerSerializer.
using System;
using FullSerializer;

namespace FullInspector
{
	public class FullSerializerSerializer
	{
		public string Serialize(Type storageType, object value) { return fsSerializer.Serialize(storageType, value); }

		public object Deserialize(Type storageType, string content) { return fsSerializer.Deserialize(storageType, content); }
	}

	public static class SerializationHelpers
	{
		public static string SerializeToContent<T, TSerializer>(T value) where TSerializer : FullSerializerSerializer, new()
		{
			return new TSerializer().Serialize(typeof(T), value);
		}

		public static T DeserializeFromContent<T, TSerializer>(string content) where TSerializer : FullSerializerSerializer, new()
		{
			return (T)new TSerializer().Deserialize(typeof(T), content);
		}
	}
}
