using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

/// <summary>
/// The master client's turn controller. Before each turn it runs the world update
/// (GameLogic.UpdateTurn), then starts the turn on every client through GameFlow.BeginTurn and,
/// once all of them have acknowledged, hands the turn to the player's character. It also spawns
/// the POIs that any client asks for, so that only the master instantiates scene objects.
/// </summary>
public class GameFlowMC : FTKNetworkMC
{
    public static int gMaxPlayers = 3;

    private static GameFlowMC gGameFlowMC;

    /// <summary>
    /// The created heroes in seat order, so entry i has turn index i.
    /// </summary>
    [NonSerialized]
    [ExplicitSync]
    public List<FTKPlayerInfo> m_PlayerInfos = new List<FTKPlayerInfo>();

    [NonSerialized]
    public List<FTKPlayerID> m_IngamePlayerIDs = new List<FTKPlayerID>();

    [NonSerialized]
    public FTKPlayerID m_PlayerCurrentTurn = FTKPlayerID.Null;

    [NonSerialized]
    [ExplicitSync]
    public bool m_IsMapReady;

    [NonSerialized]
    public float m_MapGenerationStartTime;

    /// <summary>
    /// Set while GameLogic's managers update; GameLogic clears it when the last one is done.
    /// </summary>
    [NonSerialized]
    public bool m_GameLogicUpdating;

    /// <summary>
    /// Set when this turn's timeline event raised chaos; the chaos message shows before the turn.
    /// </summary>
    [NonSerialized]
    public bool m_ShowChaosIncr;

    /// <summary>
    /// Set when the current player led the party into a dungeon this turn.
    /// </summary>
    [NonSerialized]
    public bool m_JustEnterDungeon;

    private int m_EndTurnCount;
    private bool m_IsLoadTurn;
    private WaitForClientAcknowledge m_WaitForClientAck;

    public class FTKPlayerInfo
    {
        public FTKPlayerID m_FTKPlayerID;

        public FTKPlayerInfo(int _turnIndex, int _photonID)
        {
            m_FTKPlayerID = new FTKPlayerID(_turnIndex, _photonID);
        }

        public static byte[] Serialize(object customobject)
        {
            return FTKPlayerID.Serialize(((FTKPlayerInfo)customobject).m_FTKPlayerID);
        }

        public static object Deserialize(byte[] bytes)
        {
            FTKPlayerID _id = (FTKPlayerID)FTKPlayerID.Deserialize(bytes);
            return new FTKPlayerInfo(_id.m_TurnIndex, _id.m_PhotonID);
        }
    }

    public static GameFlowMC Instance
    {
        get
        {
            if (gGameFlowMC == null)
            {
                gGameFlowMC = FindObjectOfType<GameFlowMC>();
            }
            return gGameFlowMC;
        }
    }

    public void MapGenerationCompleted()
    {
        m_IsMapReady = true;
        Debug.LogFormat("Map generated in {0:F1}s", Time.realtimeSinceStartup - m_MapGenerationStartTime);
    }

    /// <summary>
    /// One ID per client in the room, at seat 0.
    /// </summary>
    public List<FTKPlayerID> GetAllCurrentClients()
    {
        List<FTKPlayerID> _clients = new List<FTKPlayerID>();
        foreach (PhotonPlayer _player in PhotonNetwork.playerList)
        {
            _clients.Add(new FTKPlayerID(_player));
        }
        return _clients;
    }

    public bool IsNexPlayerInSameDungeon(MiniHexInfo _dungeon)
    {
        CharacterOverworld _cow = GetNextPlayer(false).GetCow();
        return _cow.IsInDungeon() && _cow.m_HexLand.GetPOI() == _dungeon;
    }

    /// <summary>
    /// Seats take turns in order; skipping the round jumps to the seat that starts each round.
    /// </summary>
    private FTKPlayerID GetNextPlayer(bool _skipRound)
    {
        if (_skipRound)
        {
            return m_IngamePlayerIDs[GameFlow.Instance.m_StartTurnIndex];
        }
        return m_IngamePlayerIDs[(m_PlayerCurrentTurn.TurnIndex + 1) % m_IngamePlayerIDs.Count];
    }

    #region Turns

    /// <summary>
    /// Master only, once the heroes are in the world. A loaded game resumes the saved turn without
    /// a world update.
    /// </summary>
    public void BeginGame(bool _isLoadGame)
    {
        m_IngamePlayerIDs.Clear();
        foreach (FTKPlayerInfo _info in m_PlayerInfos)
        {
            m_IngamePlayerIDs.Add(_info.m_FTKPlayerID);
        }
        m_EndTurnCount = 0;
        GameLogic.Instance.InitializeGame(_isLoadGame);
        StartCoroutine(BeginTurnCR(!_isLoadGame, _isLoadGame));
    }

    private IEnumerator BeginTurnCR(bool _newRound, bool _isLoadGame)
    {
        if (!_isLoadGame)
        {
            m_GameLogicUpdating = true;
            GameLogic.Instance.UpdateTurn(_newRound);
            while (m_GameLogicUpdating)
            {
                yield return null;
            }
        }
        m_IsLoadTurn = _isLoadGame;
        string _waitID = "BeginTurn" + m_EndTurnCount;
        m_WaitForClientAck = new WaitForClientAcknowledge(FTKUtil.ListToArray(GetAllCurrentClients()), this);
        m_WaitForClientAck.Wait("BeginTurnAcknowledged", _waitID);
        GameFlow.Instance.RPCAllSelf("BeginTurn", _waitID, m_PlayerCurrentTurn, _newRound, m_PlayerCurrentTurn.GetCow().IsInDungeon(), GameFlow.Instance.m_Random.LastRandom(), _isLoadGame, m_EndTurnCount);
    }

    private void BeginTurnAcknowledged()
    {
        if (m_ShowChaosIncr)
        {
            m_ShowChaosIncr = false;
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(StartPlayerTurn), MessageCoordinator.MessageType.ChaosChange, GameFlow.Instance.m_Chaos, 1);
        }
        else
        {
            StartPlayerTurn();
        }
    }

    private void StartPlayerTurn()
    {
        m_PlayerCurrentTurn.GetCow().RPCAllSelf("BeginTurn", m_IsLoadTurn);
    }

    [PunRPC]
    public void Acknowledge(string _ackID, int _photonID)
    {
        WaitForClientAcknowledge.AcknowledgeReceived(m_WaitForClientAck, _ackID, _photonID);
    }

    [PunRPC]
    public void EndTurn(bool _skipRound)
    {
        m_PlayerCurrentTurn.GetCow().RPCAllSelf("EndTurn");
        m_EndTurnCount++;
        m_JustEnterDungeon = false;
        FTKPlayerID _next = GetNextPlayer(_skipRound);
        bool _newRound = _next.TurnIndex == GameFlow.Instance.m_StartTurnIndex;
        if (_newRound)
        {
            GameFlow.Instance.m_RoundCount++;
            GameFlow.Instance.SyncMember("m_RoundCount");
        }
        RPCAllSelf("SetPlayerCurrentTurn", _next);
        StartCoroutine(BeginTurnCR(_newRound, false));
    }

    [PunRPC]
    public void SetPlayerCurrentTurn(FTKPlayerID _player)
    {
        m_PlayerCurrentTurn = _player;
    }

    #endregion

    #region Spawn POIs

    // The extra instantiation data follows the base slots (flag, big index, small index) in the
    // order of each POI type's InstantiationData enum.
    private void SpawnMiniHex(string _prefabName, int _bigIndex, int _smallIndex, params object[] _params)
    {
        FTKHub.Instance.NetworkInstantisateMiniHex(_prefabName, FTKHex.Instance.GetHexLand(_bigIndex, _smallIndex).gameObject, _params);
    }

    [PunRPC]
    public void SpawnEnemyHex(int _bigIndex, int _smallIndex, string _enemyType)
    {
        SpawnMiniHex("MMenemy", _bigIndex, _smallIndex, _enemyType);
    }

    [PunRPC]
    public void SpawnEnemyCampHex(int _bigIndex, int _smallIndex, string _enemyType)
    {
        SpawnMiniHex("MMenemycamp", _bigIndex, _smallIndex, _enemyType);
    }

    [PunRPC]
    public void SpawnDeadAdventurerHex(int _bigIndex, int _smallIndex)
    {
        FTK_deadAdventurer.SpawnOption _spawn = FTKHex.Instance.GetHexLand(_bigIndex, _smallIndex).IsWater() ? FTK_deadAdventurer.SpawnOption.Ocean : FTK_deadAdventurer.SpawnOption.Overworld;
        SpawnMiniHex("MMdeadadventurer", _bigIndex, _smallIndex, GameLogic.Instance.m_MiscManager.GetDeadAdventurer(_spawn, new FTKRandom()));
    }

    /// <summary>
    /// With _rollKnown the encounter shows what it is by its table's known chance; a hidden one
    /// stays unmarked on the map. Its skill roll is its slot output's test skill.
    /// </summary>
    [PunRPC]
    public void SpawnMiniEncounterHex(int _bigIndex, int _smallIndex, int _type, bool _rollKnown, bool _hidden)
    {
        FTK_miniEncounter _entry = FTK_miniEncounterDB.GetDB().GetEntry((FTK_miniEncounter.ID)_type);
        bool _known = _rollKnown && UnityEngine.Random.value < _entry.m_KnownChance;
        FTK_weaponStats2.SkillType _skill = _entry.m_SlotRoll == FTK_slotOutput.ID.None ? FTK_weaponStats2.SkillType.none : FTK_slotOutputDB.Get(_entry.m_SlotRoll).m_TestSkill;
        SpawnMiniHex("MMencounter", _bigIndex, _smallIndex, (FTK_miniEncounter.ID)_type, _known, _skill, _hidden);
    }

    [PunRPC]
    public void SpawnBoatHex(int _bigIndex, int _smallIndex, FTK_itembase.ID _boat, Color _color)
    {
        SpawnMiniHex("MMboat", _bigIndex, _smallIndex, _boat, _color);
    }

    [PunRPC]
    public void SpawnAirShipMiniHex(int _bigIndex, int _smallIndex, Color _color, MiniHexAirShip.State _state)
    {
        SpawnMiniHex("MMairship", _bigIndex, _smallIndex, _color, _state);
    }

    [PunRPC]
    public void SpawnBoatDockHex(int _bigIndex, int _smallIndex, string _dockName)
    {
        SpawnMiniHex("MMutility", _bigIndex, _smallIndex, FTK_utility.ID.Port, _dockName);
    }

    #endregion
}
