// Stand-in for ExitGames.Client.Photon's Protocol, PhotonPeer.RegisterType and OperationResponse: Photon's typed binary format, big-endian.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ExitGames.Client.Photon
{
	public delegate byte[] SerializeMethod(object customObject);
	public delegate object DeserializeMethod(byte[] serializedCustomObject);

	/// <summary>
	/// Empty in this stub, while ExitGames' OperationResponse carries an OperationCode, a
	/// ReturnCode, a DebugMessage and a Parameters dictionary.
	/// </summary>
	public class OperationResponse { }

	public class PhotonPeer
	{
		// False when the type or the code is taken already.
		public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
		{
			if (Protocol.TypeDict.ContainsKey(customType) || Protocol.CodeDict.ContainsKey(code)) return false;
			Protocol.TypeDict[customType] = Protocol.CodeDict[code] = new Protocol.CustomType(code, serializeMethod, constructor);
			return true;
		}
	}

	public static class Protocol
	{
		internal record CustomType(byte Code, SerializeMethod Serialize, DeserializeMethod Deserialize);

		internal static readonly Dictionary<Type, CustomType> TypeDict = new Dictionary<Type, CustomType>();
		internal static readonly Dictionary<byte, CustomType> CodeDict = new Dictionary<byte, CustomType>();

		const byte Null = 42, Custom = 99, Dictionary = 68;
		/// <summary>
		/// Only these types, registered custom types and generic Dictionaries can be written here.
		/// Photon's Protocol16 also writes int[], string[] and other typed arrays, but in this stub
		/// they get code 0 and Write throws InvalidDataException.
		/// </summary>
		static readonly Dictionary<Type, byte> Codes = new Dictionary<Type, byte>
		{
			[typeof(bool)] = 111, [typeof(byte)] = 98, [typeof(short)] = 107, [typeof(int)] = 105, [typeof(long)] = 108, [typeof(float)] = 102,
			[typeof(double)] = 100, [typeof(string)] = 115, [typeof(byte[])] = 120, [typeof(object[])] = 122, [typeof(Hashtable)] = 104,
		};

		public static void Serialize(short value, byte[] target, ref int targetOffset) { Put(target, ref targetOffset, value, 2); }
		public static void Serialize(int value, byte[] target, ref int targetOffset) { Put(target, ref targetOffset, value, 4); }
		public static void Serialize(float value, byte[] target, ref int targetOffset) { Put(target, ref targetOffset, BitConverter.SingleToInt32Bits(value), 4); }
		public static void Deserialize(out short value, byte[] source, ref int offset) { value = (short)Get(source, ref offset, 2); }
		public static void Deserialize(out int value, byte[] source, ref int offset) { value = (int)Get(source, ref offset, 4); }
		public static void Deserialize(out float value, byte[] source, ref int offset) { value = BitConverter.Int32BitsToSingle((int)Get(source, ref offset, 4)); }

		public static byte[] Serialize(object obj)
		{
			MemoryStream s = new MemoryStream();
			Write(s, obj, true);
			return s.ToArray();
		}

		public static object Deserialize(byte[] serializedData)
		{
			int p = 1;
			return Read(serializedData, ref p, serializedData[0]);
		}

		// An RPC argument as the receiver gets it: registered types go through their pair, containers are copied.
		internal static object Wire(object o)
		{
			if (o == null) return null;
			if (TypeDict.TryGetValue(o.GetType(), out CustomType c)) return c.Deserialize(c.Serialize(o));
			if (o is Hashtable h)
			{
				Hashtable copy = new Hashtable(h.Count);
				foreach (DictionaryEntry e in h) copy[e.Key] = Wire(e.Value);
				return copy;
			}
			if (o is Array a && a.Rank == 1)
			{
				a = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsPrimitive)
					for (int i = 0; i < a.Length; i++) a.SetValue(Wire(a.GetValue(i)), i);
				return a;
			}
			return o;
		}

		static byte CodeOf(Type t)
		{
			if (TypeDict.ContainsKey(t)) return Custom;
			if (t.IsEnum) t = Enum.GetUnderlyingType(t);
			if (Codes.TryGetValue(t, out byte code)) return code;
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>) ? Dictionary : (byte)0;
		}

		static Type TypeOf(byte code) { return code == 0 ? typeof(object) : Codes.First(c => c.Value == code).Key; }

		static void Write(MemoryStream s, object o, bool withType)
		{
			if (o == null)
			{
				s.WriteByte(Null);
				return;
			}
			Type t = o.GetType();
			byte code = CodeOf(t);
			if (withType) s.WriteByte(code);
			switch (code)
			{
				case 111: s.WriteByte((bool)o ? (byte)1 : (byte)0); break;
				case 98: s.WriteByte(Convert.ToByte(o)); break;
				case 107: Put(s, Convert.ToInt16(o), 2); break;
				case 105: Put(s, Convert.ToInt32(o), 4); break;
				case 108: Put(s, Convert.ToInt64(o), 8); break;
				case 102: Put(s, BitConverter.SingleToInt32Bits((float)o), 4); break;
				case 100: Put(s, BitConverter.DoubleToInt64Bits((double)o), 8); break;
				case 115: PutBytes(s, Encoding.UTF8.GetBytes((string)o), 2); break;
				case 120: PutBytes(s, (byte[])o, 4); break;
				case 122:
					object[] items = (object[])o;
					Put(s, items.Length, 2);
					foreach (object item in items) Write(s, item, true);
					break;
				case 104:
					Hashtable h = (Hashtable)o;
					Put(s, h.Count, 2);
					foreach (DictionaryEntry e in h)
					{
						Write(s, e.Key, true);
						Write(s, e.Value, true);
					}
					break;
				case Dictionary:
					Type[] kv = t.GetGenericArguments();
					byte keyCode = CodeOf(kv[0]), valueCode = CodeOf(kv[1]);
					s.WriteByte(keyCode);
					s.WriteByte(valueCode);
					IDictionary d = (IDictionary)o;
					Put(s, d.Count, 2);
					foreach (DictionaryEntry e in d)
					{
						Write(s, e.Key, keyCode == 0);
						Write(s, e.Value, valueCode == 0);
					}
					break;
				case Custom:
					CustomType c = TypeDict[t];
					s.WriteByte(c.Code);
					PutBytes(s, c.Serialize(o), 2);
					break;
				default: throw new InvalidDataException("cannot serialize(): " + t);
			}
		}

		static object Read(byte[] b, ref int p, byte code)
		{
			switch (code)
			{
				case Null: return null;
				case 111: return b[p++] != 0;
				case 98: return b[p++];
				case 107: return (short)Get(b, ref p, 2);
				case 105: return (int)Get(b, ref p, 4);
				case 108: return Get(b, ref p, 8);
				case 102: return BitConverter.Int32BitsToSingle((int)Get(b, ref p, 4));
				case 100: return BitConverter.Int64BitsToDouble(Get(b, ref p, 8));
				case 115: return Encoding.UTF8.GetString(GetBytes(b, ref p, 2));
				case 120: return GetBytes(b, ref p, 4);
				case 122:
					object[] items = new object[(ushort)Get(b, ref p, 2)];
					for (int i = 0; i < items.Length; i++) items[i] = Read(b, ref p, b[p++]);
					return items;
				case 104:
					Hashtable h = new Hashtable();
					for (int n = (ushort)Get(b, ref p, 2); n > 0; n--)
					{
						object key = Read(b, ref p, b[p++]);
						h[key] = Read(b, ref p, b[p++]);
					}
					return h;
				case Dictionary:
					byte keyCode = b[p++], valueCode = b[p++];
					IDictionary d = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(TypeOf(keyCode), TypeOf(valueCode)));
					for (int n = (ushort)Get(b, ref p, 2); n > 0; n--)
					{
						object key = Read(b, ref p, keyCode == 0 ? b[p++] : keyCode);
						d[key] = Read(b, ref p, valueCode == 0 ? b[p++] : valueCode);
					}
					return d;
				case Custom:
					CustomType c = CodeDict[b[p++]];
					return c.Deserialize(GetBytes(b, ref p, 2));
			}
			throw new InvalidDataException("cannot deserialize type code " + code);
		}

		static void Put(byte[] target, ref int offset, long value, int size)
		{
			for (int i = size - 1; i >= 0; i--) target[offset++] = (byte)(value >> (8 * i));
		}

		static void Put(MemoryStream s, long value, int size)
		{
			byte[] bytes = new byte[size];
			int offset = 0;
			Put(bytes, ref offset, value, size);
			s.Write(bytes, 0, size);
		}

		static void PutBytes(MemoryStream s, byte[] bytes, int lengthSize)
		{
			Put(s, bytes.Length, lengthSize);
			s.Write(bytes, 0, bytes.Length);
		}

		static long Get(byte[] source, ref int offset, int size)
		{
			long value = 0;
			for (int i = 0; i < size; i++) value = value << 8 | source[offset++];
			return size == 8 ? value : value << (64 - 8 * size) >> (64 - 8 * size);
		}

		static byte[] GetBytes(byte[] b, ref int p, int lengthSize)
		{
			int n = (int)Get(b, ref p, lengthSize);
			if (lengthSize == 2) n = (ushort)n;
			byte[] bytes = b.AsSpan(p, n).ToArray();
			p += n;
			return bytes;
		}
	}
}
