/*
 * Captures one player's character as its network instantiation data plus two state strings, and
 * later recreates the character from them. Serialize reads the character found by player ID.
 * Deserialize spawns a character with a given view ID, then pushes the saved overworld and stats
 * state back through RPCs.
 */
using UnityEngine;
using System;

public class PlayerSerialize {
	public object[] m_InstData;
	public FTKPlayerID m_PlayerID;

	public string m_CharacterName;
	public string m_StateCOWData;
	public string m_StateCSData;


	public PlayerSerialize()
	{

	}

	public void Serialize( FTKPlayerID _playerID )
	{
		m_PlayerID = _playerID;
		CharacterOverworld co = FTKHub.Instance.GetCharacterOverworldByFID( _playerID );
		m_CharacterName = co.m_PlayerName;

		// Kept as a raw object array. Deserialize later unboxes its elements by fixed position.
		m_InstData = co.m_PhotonView.instantiationData;

		m_StateCOWData = co.StateDataSerialize( true );
		m_StateCSData = co.m_CharacterStats.StateDataSerialize( true );
	}

	/// <summary>
	/// Needs m_InstData and both state strings filled by Serialize or by loading.
	/// </summary>
	public void Deserialize( int _photonID, bool _onlyLocalPlayer )
	{
		GridEditor.FTK_playerGameStart.SkinType skinType = GridEditor.FTK_playerGameStart.SkinType.None;
		GridEditor.FTK_customizeHelmet.ID helmet = GridEditor.FTK_customizeHelmet.ID.None;
		GridEditor.FTK_customizeBackpack.ID pack = GridEditor.FTK_customizeBackpack.ID.None;
		GridEditor.FTK_customizeArmor.ID armor = GridEditor.FTK_customizeArmor.ID.None;
		
		// Cosmetic entries begin at index 11. If the array has 11 or fewer entries, all four keep
		// None. Armor is read only when there are at least 15 entries.
		if( 11 < m_InstData.Length )
		{
			skinType = (GridEditor.FTK_playerGameStart.SkinType)m_InstData[11];
			helmet = (GridEditor.FTK_customizeHelmet.ID)m_InstData[12];
			pack = (GridEditor.FTK_customizeBackpack.ID)m_InstData[13];
			if( 14 < m_InstData.Length )
			{
				armor = (GridEditor.FTK_customizeArmor.ID)m_InstData[14];
			}
		}
		
		// Positions 1 and 3 to 9 are unboxed to fixed types. An element of a different boxed type
		// throws InvalidCastException.
		CharacterOverworld co = FTKHub.Instance.CreatePlayerDeserialize(
			(int)m_InstData[1], _photonID, (string)m_InstData[3],
			(int)m_InstData[4],	(int)m_InstData[5],	(int)m_InstData[6],
			(Color)m_InstData[7], (Color)m_InstData[8], (Color)m_InstData[9],
			_onlyLocalPlayer,
			skinType, helmet, pack, armor );
		
		//Set Char Over World state
		co.RPCAllSelf( "StateDataDeserialize", m_StateCOWData, true );
		
		//Set Char Stats state
		co.m_CharacterStats.RPCAllSelf( "StateDataDeserialize", m_StateCSData, true );

	}
}
