/*
 * Compares by value: ==, Equals and GetHashCode all use the seat and the Photon ID, so a copy made
 * with the copy constructor matches its source and works as a dictionary key. The Photon
 * custom-type methods write and read the two fields as eight bytes, seat first. IsNull treats both
 * a null reference and a value equal to Null as empty.
 */
using System;
using System.Linq;
using ExitGames.Client.Photon;
using Newtonsoft.Json;

/// <summary>
/// Identifies a hero by its turn seat and the Photon ID of the client that plays it. A client alone
/// is seat 0 of its Photon ID, and enemies use Photon ID -1 with their slot as seat.
/// </summary>
[Serializable]
[JsonObject(MemberSerialization.Fields)]
public class FTKPlayerID
{
    public int m_TurnIndex;
    public int m_PhotonID;

    /// <summary>
    /// IsNull compares against Null by value, so any ID holding -1:-1 counts as null, including one
    /// made by the parameterless constructor.
    /// </summary>
    public static FTKPlayerID Null = new FTKPlayerID(-1, -1);
    public static FTKPlayerID DefaultEnemy = new FTKPlayerID(0, -1);

    public FTKPlayerID()
    {
        m_TurnIndex = -1;
        m_PhotonID = -1;
    }

    public FTKPlayerID(int _turnIndex, int _photonID)
    {
        m_TurnIndex = _turnIndex;
        m_PhotonID = _photonID;
    }

    public FTKPlayerID(PhotonPlayer _player) : this(0, _player.ID)
    {
    }

    public FTKPlayerID(FTKPlayerID _id) : this(_id.m_TurnIndex, _id.m_PhotonID)
    {
    }

    public int TurnIndex
    {
        get { return m_TurnIndex; }
    }

    public int PhotonID
    {
        get { return m_PhotonID; }
    }

    /// <summary>
    /// Null once the client has left the room.
    /// </summary>
    public PhotonPlayer m_PhotonPlayer
    {
        // The current room list is searched again on every read.
        get { return PhotonNetwork.playerList.FirstOrDefault(p => p.ID == m_PhotonID); }
    }

    public bool IsLocal()
    {
        // Only the Photon ID is compared, so every seat held by this client counts as local.
        return m_PhotonID == PhotonNetwork.player.ID;
    }

    public bool IsPlayer()
    {
        // Null and DefaultEnemy both have Photon ID -1, so neither counts as a player.
        return m_PhotonID != -1;
    }

    public CharacterOverworld GetCow()
    {
        return FTKHub.Instance.GetCharacterOverworldByFID(this);
    }

    public static bool IsNull(FTKPlayerID _id)
    {
        return _id == null || _id == Null;
    }

    public static bool operator ==(FTKPlayerID _id0, FTKPlayerID _id1)
    {
        // The reference check handles two nulls and the same object; after it, one null side means
        // unequal. Two separate 1:5 instances are equal.
        if (ReferenceEquals(_id0, _id1))
            return true;
        if (ReferenceEquals(null, _id0) || ReferenceEquals(null, _id1))
            return false;
        return _id0.m_TurnIndex == _id1.m_TurnIndex && _id0.m_PhotonID == _id1.m_PhotonID;
    }

    public static bool operator !=(FTKPlayerID _id0, FTKPlayerID _id1)
    {
        return !(_id0 == _id1);
    }

    public override bool Equals(object obj)
    {
        return this == (obj as FTKPlayerID);
    }

    public override int GetHashCode()
    {
        // For seat 1 and Photon ID 2: (851 + 1) * 37 + 2 = 31526.
        return (23 * 37 + m_TurnIndex) * 37 + m_PhotonID;
    }

    public override string ToString()
    {
        return m_TurnIndex + ":" + m_PhotonID;
    }

    #region Photon Custom Type
    // Two ints, four bytes each.
    public static int SerializedSize() { return 8; }

    public static byte[] Serialize(object customobject)
    {
        byte[] bytes = new byte[SerializedSize()];
        int index = 0;
        Serialize((FTKPlayerID)customobject, bytes, ref index);
        return bytes;
    }

    /// <summary>
    /// Each write advances index, so a caller can pack the ID into a larger buffer at any offset.
    /// </summary>
    public static void Serialize(FTKPlayerID _id, byte[] bytes, ref int index)
    {
        Protocol.Serialize(_id.m_TurnIndex, bytes, ref index);
        Protocol.Serialize(_id.m_PhotonID, bytes, ref index);
    }

    public static object Deserialize(byte[] bytes)
    {
        int index = 0;
        return Deserialize(bytes, ref index);
    }

    public static object Deserialize(byte[] bytes, ref int index)
    {
        int _turnIndex, _photonID;
        // The read order must match Serialize: seat first, then Photon ID.
        Protocol.Deserialize(out _turnIndex, bytes, ref index);
        Protocol.Deserialize(out _photonID, bytes, ref index);
        return new FTKPlayerID(_turnIndex, _photonID);
    }
    #endregion
}
