/*
 * Captures the running game as header info, map, game states and per-player data, serializes it
 * with FullSerializer, gzips the UTF-16 text and writes the bytes to a file; loading reverses
 * this. Load(string) decompresses and deserializes, converts saves that store a difficulty ID into
 * the Rules2 format, then Load(GameSerialize) restores duration and map seed and starts map
 * deserialization. Map loading is asynchronous: DeserializeMapAndStates keeps the callback in
 * m_LoadCallback, and OnMapDeserializeFinished restores the game states and invokes it.
 * DeserializeFinal is a separate later step, and GetGameInfo and GetGameSerialize read a file
 * without applying it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameFlowStateType = System.Collections.Generic.Dictionary<string, object>;
using GridEditor;
using FullInspector;

public class GameSerialize
{
	public GameInfo m_GameInfo;
	public HexMapSerialize m_Map;
	public GameStatesSerialize m_GameStates;
	public float m_Duration;

	public string[] m_OnlinePlayerIDs;
	public PlayerSerialize[] m_PlayerSerialize;
	[Serializable]
	public class GameInfo
	{
		public string m_Version;
		public string m_GameDefinition;
		public string m_GameRoomName;
		public GameLogic.GameMode m_GameType;
		public GameDifficulty.DifficultyType m_DiffType = GameDifficulty.DifficultyType.None;
		public FTK_gameDifficulty.ID m_Diff;
		public DateTime m_SaveTime;
		public int m_GameDay;
		public float m_Duration;
		public TimeOfDayProperties.TimeOfDay m_TOD;
		public GameFlow.Rules m_Rules = new GameFlow.Rules();
		public GameFlow.Rules2 m_Rules2 = new GameFlow.Rules2();
		public bool m_IsAutoSave;
		public int m_MapGenSeed;
		public FTK_realm.ID[] m_PreferredStartRealms;

		/// <summary>
		/// Played-with arrays start empty rather than null, so the copy constructor's Clone calls
		/// have an array to copy.
		/// </summary>
		public string[] m_PlayedWith = new string[0];
		public FTK_playerGameStart.ID[] m_PlayedWithClass = new FTK_playerGameStart.ID[0];
		public int[] m_PlayedWithLevel = new int[0];

		public GameInfo(){}
		/// <summary>
		/// Clones the played-with arrays so the copy shares none of them. A difficulty ID other
		/// than None builds Rules2 and the difficulty type from that ID and the older m_Rules;
		/// otherwise m_Rules2 and m_DiffType are taken as stored.
		/// </summary>
		public GameInfo( GameSerialize.GameInfo _gi ) 
		{
			m_GameDefinition = GameDefinitionBase.GetUpdatedGameDefinitionName( _gi.m_GameDefinition );
			m_GameRoomName = _gi.m_GameRoomName;
			m_GameType = _gi.m_GameType;
			m_SaveTime = _gi.m_SaveTime;
			m_Version = _gi.m_Version;
			m_TOD = _gi.m_TOD;
			m_Duration = _gi.m_Duration;
			m_GameDay = _gi.m_GameDay;
			m_PlayedWith = (string[])_gi.m_PlayedWith.Clone();
			m_PlayedWithClass = (FTK_playerGameStart.ID[])_gi.m_PlayedWithClass.Clone();
			m_PlayedWithLevel = (int[])_gi.m_PlayedWithLevel.Clone();
			m_IsAutoSave = _gi.m_IsAutoSave;
			m_Diff = _gi.m_Diff;
			if ( m_Diff != FTK_gameDifficulty.ID.None )
			{
				m_Rules2 = new GameFlow.Rules2( _gi.m_Rules, m_Diff );
				m_DiffType = GameDifficulty.ConvertDiffType( m_Diff );
			}
			else
			{
				m_Rules2 = new GameFlow.Rules2( _gi.m_Rules2 );
				m_DiffType = _gi.m_DiffType;
			}
			m_MapGenSeed = _gi.m_MapGenSeed;
		}
	}

	public static void Save( string _filename, Dictionary<FTKPlayerID, PlayerSerialize> _playerData, bool _isAutoSave )
	{
		Debug.Log("[GameSerialize.Save] ENTERED");
		GameSerialize gameSerialize		= new GameSerialize();
		GameInfo gameInfo				= new GameInfo();
		gameInfo.m_Version				= FTKVersion.Instance.GetVersion();
		gameInfo.m_GameDefinition		= GameLogic.Instance.GetGameDef().m_SaveFileName;
		// The room message is read from PlayerPrefs under "<save file name>:RoomMsg".
		gameInfo.m_GameRoomName			= PlayerPrefs.GetString(gameInfo.m_GameDefinition + ":RoomMsg");
		gameInfo.m_GameType				= GameLogic.Instance.m_GameMode;
		// New saves always store the ID as None, so loading them skips the rule conversion.
		gameInfo.m_Diff					= FTK_gameDifficulty.ID.None;
		gameInfo.m_DiffType				= GameFlow.Instance.m_GameDifficultyType;
		gameInfo.m_TOD					= FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD;
		// Total play time is the duration held by GameLogic plus this session's stats duration,
		// e.g. 100 + 50 = 150.
		gameInfo.m_Duration				= GameLogic.Instance.m_Duration + FTKGameStats.Inst.m_GameDuration;
		gameInfo.m_SaveTime				= DateTime.Now;
		gameInfo.m_GameDay				= GameFlow.Instance.CurrentGameDay;
		// The three arrays are sized to the character count and filled in parallel at the same
		// index by the loop below.
		gameInfo.m_PlayedWith			= new string[FTKHub.Instance.m_CharacterOverworlds.Count];
		gameInfo.m_PlayedWithClass		= new FTK_playerGameStart.ID[FTKHub.Instance.m_CharacterOverworlds.Count];
		gameInfo.m_PlayedWithLevel		= new int[FTKHub.Instance.m_CharacterOverworlds.Count];
		gameInfo.m_Rules2				= new GameFlow.Rules2( GameFlow.Instance.m_Rules );
		gameInfo.m_IsAutoSave			= _isAutoSave;
		gameInfo.m_MapGenSeed			= GameLogic.Instance.m_MapGenRandomSeed;

		int count = 0;
		foreach( CharacterOverworld o in FTKHub.Instance.m_CharacterOverworlds )
		{
			gameInfo.m_PlayedWith[count] = o.m_CharacterStats.m_CharacterName;
			gameInfo.m_PlayedWithClass[count] = o.m_CharacterStats.m_CharacterClass;
			gameInfo.m_PlayedWithLevel[count++] = o.m_CharacterStats.m_PlayerLevel;
		}

		gameSerialize.m_GameInfo		= gameInfo;
		gameSerialize.m_Duration		= gameInfo.m_Duration;

		gameSerialize.m_Map				= new HexMapSerialize();
		gameSerialize.m_Map.Serialize( true );

		gameSerialize.m_GameStates		= new GameStatesSerialize();
		gameSerialize.m_GameStates.Serialize( _isAutoSave );

		// One slot per in-game player ID, in that order; _playerData must hold an entry for every
		// ID or the dictionary indexer throws KeyNotFoundException.
		gameSerialize.m_PlayerSerialize = new PlayerSerialize[ GameFlowMC.Instance.m_IngamePlayerIDs.Count ];

		count = 0;
	    foreach (FTKPlayerID actor in GameFlowMC.Instance.m_IngamePlayerIDs)
	    {
	    	PlayerSerialize data = _playerData[ actor ];
			gameSerialize.m_PlayerSerialize[ count++ ] = data;
	    }

	    string gameSerializeStr = SerializationHelpers.SerializeToContent<GameSerialize, FullSerializerSerializer>( gameSerialize );
	    byte[] compressedData = Compress( gameSerializeStr );
		// When compression fails no file is written, so an existing save file stays unchanged and
		// only a stats event records the failure.
		if( compressedData != null )
			System.IO.File.WriteAllBytes( _filename, compressedData );
		else
		{
			Debug.Log( "Save game compress failed" );
			FTKGameStats.Inst.SendCustomStats( "zipError", new Dictionary<string, object>() { { "Func", "SaveGame" } } );
		}
		Debug.Log("[GameSerialize.Save] EXIT");
	}

	public static byte[] Compress( string _s )
	{
		// Encoding.Unicode is UTF-16, two bytes per character; Decompress must decode with the
		// same encoding.
		byte[] data = System.Text.Encoding.Unicode.GetBytes( _s );
		byte[] gzData = new byte[ data.Length + 18 ];
		int res = lzip.gzip( data, gzData, 1, true, true ); // default
		// A positive result is the compressed length, and only that many bytes are copied out; any
		// other result yields null.
		if( res > 0 )
		{
			byte[] result = new byte[ res ];
			Buffer.BlockCopy( gzData, 0, result, 0, res );
			return result;
		}
		return null;
	}

	public static string Decompress( byte[] _b, ref int _gzres )
	{
		// The output buffer is sized to the uncompressed size lzip reports for the input.
		byte[] bytes = new byte[lzip.gzipUncompressedSize( _b )];
		_gzres = lzip.unGzip( _b, bytes, true, true );
		// On a non-positive result the error is logged and an empty string returned; the caller
		// still gets the code through _gzres.
		if( _gzres > 0 )
			return System.Text.Encoding.Unicode.GetString( bytes );
		Debug.Log("Uncompress Error " + _gzres);

		return string.Empty;
	}

	public static void Load( GameSerialize _gs, uiStartGame.OnLoadGameFinishedDelegate _onFinished )
	{
		Debug.LogFormat("Resuming version {0}, difficulty {1}", _gs.m_GameInfo.m_Version, _gs.m_GameInfo.m_DiffType);
		GameLogic.Instance.m_Duration = _gs.m_GameInfo.m_Duration;
		GameLogic.Instance.m_MapGenRandomSeed = _gs.m_GameInfo.m_MapGenSeed;
		GameLogic.Instance.SyncMember("m_MapGenRandomSeed");
		_gs.DeserializeMapAndStates( _onFinished );
	}

	public static void Load( string _filename, uiStartGame.OnLoadGameFinishedDelegate _onFinished )
	{
		byte[] fileData			= System.IO.File.ReadAllBytes(_filename);
		int res					= 0;
		string serializeData	= Decompress( fileData, ref res );

		// A negative result is only reported as a stats event; loading goes on with whatever
		// Decompress returned.
		if( res < 0 )
			FTKGameStats.Inst.SendCustomStats("loadError", new Dictionary<string, object>() { { "Load", res.ToString() } });

		GameSerialize gs		= SerializationHelpers.DeserializeFromContent<GameSerialize,FullSerializerSerializer>( serializeData );

		// A non-None difficulty ID marks the older rule format: the game-flow states are read as a
		// dictionary, m_Rules is replaced by a Rules2 built from it and that ID, and the
		// dictionary is serialized back before the normal load.
		if( gs.m_GameInfo.m_Diff != FTK_gameDifficulty.ID.None )
		{
			Dictionary<string, object> stateValues = SerializationHelpers.DeserializeFromContent<Dictionary<string, object>, FullSerializerSerializer>( gs.m_GameStates.m_GameFlowStates );

			if ( stateValues.ContainsKey( "m_Rules" ) )
			{
				//Old rule system Convert
				GameFlow.Rules oldRule = (GameFlow.Rules) stateValues[ "m_Rules" ];
				GameFlow.Rules2 newRule = new GameFlow.Rules2( oldRule, gs.m_GameInfo.m_Diff );
				stateValues[ "m_Rules" ] = newRule;
			}
			else
			{
				// Without m_Rules the states are re-serialized unchanged.
				Debug.LogError( "Failed to load an old Save File with no rules." );
			}

			gs.m_GameStates.m_GameFlowStates = SerializationHelpers.SerializeToContent<Dictionary<string, object>, FullSerializerSerializer>( stateValues );
		}
		Load( gs, _onFinished );
	}

	public static GameSerialize GetGameSerialize( string _filename )
	{
		byte[] fileData			= System.IO.File.ReadAllBytes(_filename);
		int res					= 0;
		string serializeData	= Decompress( fileData, ref res );

		if( res < 0 )
			FTKGameStats.Inst.SendCustomStats("loadError", new Dictionary<string, object>() { { "Load", res.ToString() } });

		GameSerialize gs		= SerializationHelpers.DeserializeFromContent<GameSerialize,FullSerializerSerializer>( serializeData );

		return gs;
	}

	public static GameInfo GetGameInfo( string _filename )
	{
		byte[] fileData			= System.IO.File.ReadAllBytes( _filename );
        int gzRes = 0;
		string serialized		= Decompress( fileData, ref gzRes );

        // Unlike Load, a negative result here aborts and returns null, so callers must check for
        // it.
        if (gzRes < 0)
        {
            Debug.LogError("[GameSerialize.GetGameInfo] FATAL ERROR - " + gzRes + ": Unzipping save file: " + _filename);
            return null;
        }

		GameSerialize gs		= SerializationHelpers.DeserializeFromContent<GameSerialize,FullSerializerSerializer>( serialized );

		// The copy constructor also updates the game definition name and difficulty, so callers
		// see the converted header.
		GameInfo gameinfo		= new GameInfo( gs.m_GameInfo );
		return gameinfo;
	}

	/// <summary>
	/// Holds the caller's callback between DeserializeMapAndStates and OnMapDeserializeFinished;
	/// each new load overwrites it.
	/// </summary>
	private uiStartGame.OnLoadGameFinishedDelegate m_LoadCallback;
	public void DeserializeMapAndStates( uiStartGame.OnLoadGameFinishedDelegate _onFinished )
	{
		m_LoadCallback = _onFinished;
		m_Map.Deserialize( OnMapDeserializeFinished );
	}

	public void OnMapDeserializeFinished()
	{
		// Map info is recomputed here and on every other peer before the game states are restored
		// and the callback receives this object.
		GameLogic.Instance.GetGameDef().ComputeMapInfo();
		GameEventManager.Instance.RPCAllButSelf( "ComputeMapInfo", null );
		m_GameStates.Deserialize();
		m_LoadCallback( this );
	}

	public void DeserializeFinal( Action _onFinished )
	{
		// The stored current turn is sent to all peers, self included, before GameLogic finishes
		// loading with the given action.
		GameFlowMC.Instance.RPCAllSelf( "SetPlayerCurrentTurn", new object[]{ m_GameStates.m_PlayerCurrentTurn } );
		GameLogic.Instance.DeserializeFinal( this, _onFinished );
	}

}
