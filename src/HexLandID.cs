/*
 * Identifies one hex tile by two indices, a parent index and an index within that parent, with
 * -1/-1 meaning no tile. Equality, hashing and IsNull all compare those two values, so separately
 * built IDs for the same tile match. The serialization pair packs the two ints into the fixed
 * 8-byte Photon custom-type format and reads them back in the same order.
 */
using UnityEngine;
using System;
using ExitGames.Client.Photon;
using GridEditor;

[Serializable]
public class HexLandID
{
	public int m_BigIndex;
	public int m_SmallIndex;

	/// <summary>
	/// The default ID is -1/-1, which equals NullHexLandID, so IsNull returns true for it.
	/// </summary>
	public HexLandID()
	{
		m_BigIndex = -1;
		m_SmallIndex = -1;
	}
	public HexLandID(HexLand _hexLand)
	{
		m_BigIndex = _hexLand.m_ParentIndex;
		m_SmallIndex = _hexLand.m_Index;
	}
	public HexLandID(int _bigIndex, int _smallIndex)
	{
		m_BigIndex = _bigIndex;
		m_SmallIndex = _smallIndex;
	}

	/// <summary>
	/// The overloaded == handles both checks, so a null reference or any ID holding -1/-1 counts as
	/// null.
	/// </summary>
	public static bool IsNull(HexLandID _hexID)
	{
		return _hexID == null || _hexID == NullHexLandID;
	}

	/// <summary>
	/// Compares by value: two null references are equal, one null is not, and otherwise both
	/// indices must match.
	/// </summary>
	public static bool operator ==(HexLandID _id0, HexLandID _id1)
	{
		if (ReferenceEquals(null, _id0))
		{
			if (ReferenceEquals(null, _id1))
			{
				return true;
			}
			return false;
		}

		if (ReferenceEquals(null, _id1))
			return false;

		if (ReferenceEquals(_id0, _id1))
			return true;

		if (_id0.m_BigIndex == _id1.m_BigIndex &&
		   _id0.m_SmallIndex == _id1.m_SmallIndex)
			return true;

		return false;
	}

    public override bool Equals(object obj)
    {
        return this == (obj as HexLandID);
    }

	public static bool operator !=(HexLandID _id0, HexLandID _id1)
	{
		return !(_id0 == _id1);
	}

	/// <summary>
	/// Hash is built from the same two fields that == compares, so equal IDs hash alike; for (1,
	/// 2): 23*37+1 = 852, then 852*37+2 = 31526.
	/// </summary>
	public override int GetHashCode()
	{
		int hash = 23;
		hash = hash * 37 + m_BigIndex;
		hash = hash * 37 + m_SmallIndex;
		return hash;
	}

	public HexLand GetHexLand()
	{
		return FTKHex.Instance.GetHexLand(m_BigIndex, m_SmallIndex);
	}

	public static HexLandID NullHexLandID = new HexLandID(-1, -1);

	//Steps For external generation of Photon CustomTypes
	#region 1. Class Constants
	//no constants
	#endregion
	#region 2. Serialization
	// 8 = size of everything this Serialization codes
	public static int SerializeSize() { return 8; }
	/// <summary>
	/// Writes the big index first and the small index second; Deserialize must read them in that
	/// same order.
	/// </summary>
	public static byte[] Serialize(object customobject)
	{
		int _bigIndex = ((HexLandID)customobject).m_BigIndex;
		int _smallIndex = ((HexLandID)customobject).m_SmallIndex;

		byte[] bytes = new byte[8];
		int index = 0;
		Protocol.Serialize(_bigIndex, bytes, ref index);
		Protocol.Serialize(_smallIndex, bytes, ref index);
		return bytes;
	}
	#endregion
	#region 3. Deserialization
	/// <summary>
	/// Reads from the start of the array; the ref overload moves the offset past both ints so
	/// callers can read values that follow.
	/// </summary>
	public static object Deserialize(byte[] bytes)
	{
		int uselessoffset = 0;
		return Deserialize(bytes, ref uselessoffset);
	}
	public static object Deserialize(byte[] bytes, ref int offset)
	{
		int _bigIndex, _smallIndex;
		Protocol.Deserialize(out _bigIndex, bytes, ref offset);
		Protocol.Deserialize(out _smallIndex, bytes, ref offset);
		return new HexLandID(_bigIndex, _smallIndex);
	}
	#endregion
}
