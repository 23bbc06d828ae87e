/*
 * Acts as the central game controller. In Awake it collects the child GameLogicManagerBase
 * components and then drives them in list order for game setup, per-turn updates and save/load. It
 * also keeps the local quest table and the round-sorted schedule of timeline events, and answers
 * encounter, difficulty and player-range queries. Changes that every peer must see go through
 * Photon RPC wrappers such as RPCAllSelf and RPCAllButSelf, whose [PunRPC] receivers do the local
 * work, so many public entry points have a twin receiver. A local turn runs as a chain of
 * callbacks: UpdateTurnLocal, UpdateTurnLocal_1, an optional event coroutine, then
 * UpdateTurnLocal_2, with the pending continuation kept in fields between steps. Loading survives
 * a scene reload through the static gAction and gLoadFilename, which CheckLoadGame consumes
 * afterwards.
 */
using FullInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using HutongGames.PlayMaker;
using System.Collections;
using System.Collections.Generic;
using System;
using GridEditor;
using Steamworks;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
/// <summary>
/// This is the main Game Controller
/// </summary>
public class GameLogic : FTKNetworkMC
{

    public static int SideQuestLifeTime { get { return 20; } }
    [InspectorDivider]
    [InspectorHeader("Dummys")]

    #region Dummy
    public float m_DummyRunSpeed;
    public AnimationCurve m_DummyRunCurve;
    #endregion

    public List<ProficiencyBase.Category> m_LimitEnemyBehaviour;
    public static float HEX_UNIT = 2.8866f;
    [NonSerialized]
    public Vector3 m_MapMinBounds;
    [NonSerialized]
    public Vector3 m_MapMaxBounds;

    public List<Weapon.WeaponType> m_AlwaysHitFxDefault;

    public List<FTK_itembase.ID> m_CantSellOrDiscardItems;
    /// <summary>
    /// Static so the request survives the SceneManager.LoadScene call made by LoadMap and LoadGame;
    /// after the reload CheckLoadGame reads it and resets it to empty, and RestartFadeOutFinish
    /// clears it before its own reload.
    /// </summary>
    public static string gAction;
    /// <summary>
    /// File to load for the pending gAction; it is set together with gAction and is not cleared by
    /// CheckLoadGame.
    /// </summary>
    public static string gLoadFilename;
    /// <summary>
    /// Cache filled lazily by Instance and never assigned anywhere else here, so after a reload the
    /// property depends on Unity's destroyed-object null check to search again.
    /// </summary>
    private static GameLogic gGameLogic;
    public static GameMode gGameMode;
    public static int gGamePlayed;
    /// <summary>
    /// Starting value for m_MaxSideQuestCount.
    /// </summary>
    private static int DEFAULT_MAX_SIDEQUEST_COUNT = 3;

    /// <summary>
    /// When set, Save appends an incrementing three-digit index from m_DebugSaveFileIndex to each
    /// save name, so each save goes to a new file.
    /// </summary>
    [NonSerialized]
    public bool m_IsDebugSaveFile;
    private int m_DebugSaveFileIndex;

    /// <summary>
    /// Session mode read by the IsSinglePlayer, IsMultiplayer and IsLocalMultiplayer checks, by
    /// CreateOnlineRoom and by the mini-encounter mode filter; _LoadMap forces it to SinglePlayer.
    /// </summary>
    [NonSerialized]
    [ExplicitSync]
    public GameMode m_GameMode;

    public enum GameMode
    {
        SinglePlayer = 0,
        Multiplayer = 1,
        LocalMultiplayer = 2,
    }

    /// <summary>
    /// Returns the cached controller and searches the scene with FindObjectOfType only while the
    /// cache is null; if no GameLogic exists it returns null and searches again on the next access.
    /// </summary>
    public static GameLogic Instance
    {
        get
        {
            if (gGameLogic == null)
            {
                gGameLogic = FindObjectOfType<GameLogic>();
            }
            return gGameLogic;
        }
    }

    [NonSerialized]
    public float m_Duration;

    [InspectorDivider]
    [InspectorHeader("Managers")]
    public HazardHexManager m_HazardHexManager;
    public AlluringPoolManager m_AlluringPoolManager;
    public TownManager m_TownManager;
    public DayManager m_DayManager;
    public HauntManager m_HauntManager;
    public SanctumManager m_SanctumManager;
    public MiscManager m_MiscManager;
    public VolcanoManager m_VolcanoManager;
    public EnemyManager m_EnemyManager;
    public GameEventManager m_GameEventManager;
    public WeatherManager m_WeatherManager;
    public MiniEncounterManager m_MiniEncounterManager;
    public PlayMakerFSM m_DungeonFlow;
    public DungeonScroller m_DungeonScroller;

    /// <summary>
    /// Pause flag for UpdateTurnCR: while it is true the coroutine yields every frame before moving
    /// to the next manager. SetWaitRound and ResumeWaitRound toggle it and IsWaiting reports it.
    /// </summary>
    bool m_GameLogicUpdating = false;
    /// <summary>
    /// Player whose turn it is; GetCurrentCOW resolves it to a CharacterOverworld through FTKHub,
    /// and several queries below depend on that resolution succeeding.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public FTKPlayerID m_CurrentPlayer;
    /// <summary>
    /// Counter behind _assignQuestID. It only ever increases and is serialized with the game state,
    /// so quests registered after a load continue the sequence.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public int m_QuestID;
    [NonSerialized]
    [FTKSerialize]
    public HexLandID m_StartTownID;
    /// <summary>
    /// Copied from GameFlow in StateDataSerializePrepare and resolved back into GameFlow references
    /// in ClientDeserializeFinalRPC, so the save stores an ID rather than the live reference
    /// GameFlow holds.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public FTKPlayerID m_DungeonEnterCow;
    /// <summary>
    /// Hex of the dungeon entered, stored as an ID for the same reason as m_DungeonEnterCow;
    /// ClientDeserializeFinalRPC turns it back into the hex's MiniHexDungeon.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public HexLandID m_DungeonEntered;

    /// <summary>
    /// Set by PrepareToDisconnect once a disconnect is under way.
    /// </summary>
    [NonSerialized]
    public bool m_GameAborted = false;
    /// <summary>
    /// While true, UpdateTurnLocal skips the conveyor-belt advance even on a new round;
    /// UpdateTurnLocal clears it after its first call.
    /// </summary>
    [NonSerialized]
    public bool m_FirstTurn;
    [NonSerialized]
    [ExplicitSync]
    public int m_MapGenRandomSeed;
    /// <summary>
    /// Number of hexes currently decaying; WaitForDecayFinishRPC_CR holds its continuation until
    /// this reaches zero.
    /// </summary>
    [NonSerialized]
    public int m_DecayingHexCount;

    public FTKRandom m_MapGenRandom;

    /// <summary>
    /// Managers found in Awake. Their order sets the order of the InitializeMC, UpdateTurnMC and
    /// state-serialization calls.
    /// </summary>
    List<GameLogicManagerBase> _managerList
    {
        get;
        set;
    }

    /// <summary>
    /// Local quest table keyed by quest ID, which is negative for quests that have a quest
    /// definition. GetQuestTable, RegisterQuest or _doActualRegisterQuests creates it on first use.
    /// </summary>
    Dictionary<int, QuestLogicBase> _fullQuestTable
    {
        get;
        set;
    }

    bool m_IsFirstFrame = true;

    /// <summary>
    /// Reason for the last disconnect: the DisconnectCause name from OnConnectionFail, or
    /// "playerLeft" when another player drops.
    /// </summary>
    [NonSerialized]
    public string m_PhotonDisconnectCause = string.Empty;

    public bool IsSinglePlayer()
    {
        return m_GameMode == GameMode.SinglePlayer;
    }

    public bool IsMultiplayer()
    {
        return m_GameMode == GameMode.Multiplayer;
    }

    public bool IsLocalMultiplayer()
    {
        return m_GameMode == GameMode.LocalMultiplayer;
    }

    GameDefinition _activeGameDef
    {
        get;
        set;
    }

    public GameDefinition GetGameDef()
    {
        return _activeGameDef;
    }

    public void SetActiveGameDef(GameDefinition pActive)
    {
        _activeGameDef = pActive;
    }

    /// <summary>
    /// Returns null instead of throwing when the ID is missing or the table does not exist yet,
    /// because the empty catch swallows the failed lookup.
    /// </summary>
    public QuestLogicBase GetQuestByID(int pQuestID)
    {
        try
        {
            return _fullQuestTable[pQuestID];
        }
        catch { }
        return null;
    }

    /// <summary>
    /// Returns the live dictionary and creates it empty on first use, so callers change the shared
    /// table directly.
    /// </summary>
    public Dictionary<int, QuestLogicBase> GetQuestTable()
    {
        if (_fullQuestTable == null)
        {
            _fullQuestTable = new Dictionary<int, QuestLogicBase>();
        }

        return _fullQuestTable;
    }

    public CharacterOverworld GetCurrentCOW()
    {
        return FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer);
    }

    /// <summary>
    /// Reads the PlayMaker global "compCombatOverworld"; the cast throws if that variable holds an
    /// object that is not a CharacterOverworld.
    /// </summary>
    public CharacterOverworld GetCurrentCombatCOW()
    {
        return (CharacterOverworld)FsmVariables.GlobalVariables.GetFsmObject("compCombatOverworld").Value;
    }

    public int GetCombatRadius(HexLand _hexland)
    {
        return GetCombatRadius(_hexland.m_HexInfo.m_Realm, _hexland.m_HexInfo.m_StageIndex);
    }

    /// <summary>
    /// The base radius comes from the active game definition's realm and stage properties, and
    /// night together with rain lowers it by one. For example, a radius of 3 becomes 2 on a rainy
    /// night.
    /// </summary>
    public int GetCombatRadius(FTK_realm.ID _realm, int _stageIndex)
    {
        int _radius = _activeGameDef.GetOverworldRealmProperties(_realm, _stageIndex).m_CombatRadius;
        if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight() && m_WeatherManager.IsItRaining())
        {
            _radius -= 1;
        }
        return _radius;
    }

    /// <summary>
    /// Publishes this controller and its DungeonScroller as PlayMaker globals so FSMs can reach
    /// them, then caches the managers. Reading Instance here also fills the static cache.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        FTKUtil.SetFSMGlobalObject("compGameLogic", Instance);
        FTKUtil.SetFSMGlobalObject("compDungeonScroller", Instance.m_DungeonScroller);

        // GetComponentsInChildren with no arguments skips inactive objects, so a manager that is
        // disabled at Awake is left out of every later manager loop.
        _managerList = FTKUtil.ArrayToList(GetComponentsInChildren<GameLogicManagerBase>());
        m_IsFirstFrame = true;

    }

    /// <summary>
    /// This method is only called once when the game is first created.
    /// </summary>
    public void InitializeGame(bool _isLoadGame)
    {
        // Each manager receives the active game definition and whether this is a loaded game, so
        // SetActiveGameDef must run before this.
        foreach (var man in _managerList)
        {
            man.InitializeMC(_activeGameDef, _isLoadGame);
        }

        // clean up mini hex info (fairies)
        try
        {
            // Visits every mini hex, collects its side-quest cleanup IDs and calls
            // ConsiderRescue(true). An exception anywhere in this sweep is swallowed, which leaves
            // the remaining hexes unvisited and skips the quest removal.
            var _cleanIDs = new List<int>();
            foreach (var _hexKeys in FTKHex.Instance.m_MiniHexList.Keys)
            {
                var _miniHexInfos = FTKHex.Instance.m_MiniHexList[_hexKeys];
                foreach (var _miniHexInfo in _miniHexInfos)
                {
                    _cleanIDs.AddRange(_miniHexInfo.GetSideQuestCleanUpIDs());
                    _miniHexInfo.ConsiderRescue(true);
                }
            }

            if (_cleanIDs.Count > 0)
            {
                // Goes through RemoveQuests, so every peer removes the collected IDs as not
                // completed.
                RemoveQuests(FTKUtil.ListToArray(_cleanIDs), false);
            }
        }
        catch
        {

        }

        uiGameTrackerHUD.Instance.m_ConveyorBelt.UpdateConveyorBelt();
    }

    #region Schedule Event

    /// <summary>
    /// This is the network receiver of QueueEvent. It inserts a ScheduleEvent into
    /// the m_ScheduleEvents list, ordered by round count.
    /// ALL players will add this to their local list.
    /// </summary>
    /// <param name="_t"></param>
    /// <param name="_roundFromNow"></param>
    [PunRPC]
    public void QueueEventRPC(EventType _t, int _roundFromNow, HexLandID _hexID)
    {
        // Walks the round-sorted list. Each event already at the requested round pushes the new
        // event one round later, and the first event with a larger count marks the insert
        // position. Example: with counts [2,3,5], a request for 2 becomes 3 at index 0, then 4 at
        // index 1, and 4<5 inserts it at index 2, giving [2,3,4,5]. If no event has a larger
        // count, the event is appended with its shifted count.
        int _insertIndex = -1;
        for (int _i = 0; _i < m_ScheduleEvents.Count; _i++)
        {
            ScheduleEvent _event = m_ScheduleEvents[_i];
            if (_roundFromNow < _event.m_RoundCount)
            {
                _insertIndex = _i;
                break;
            }
            else if (_roundFromNow == _event.m_RoundCount)
            {
                _roundFromNow += 1;
            }
        }

        if (_insertIndex == -1)
        {
            m_ScheduleEvents.Add(new ScheduleEvent(_t, _roundFromNow, _hexID));
        }
        else
        {
            m_ScheduleEvents.Insert(_insertIndex, new ScheduleEvent(_t, _roundFromNow, _hexID));
        }

        uiGameTrackerHUD.Instance.m_ConveyorBelt.UpdateConveyorBelt();
    }

    /// <summary>
    /// This method calls QueueEventRPC  
    /// </summary>
    public void QueueEvent(EventType _t, int _roundFromNow, HexLandID _hexID)
    {
        // Callers use this wrapper so the same insertion runs on every peer, which keeps the
        // schedule lists in the same order everywhere.
        RPCAllSelf("QueueEventRPC", _t, _roundFromNow, _hexID);
    }

    /// <summary>
    /// Linear scan that is true if any scheduled event has the type, whatever its round.
    /// </summary>
    public bool ScheduleEventsHasEventType(EventType _type)
    {
        foreach (ScheduleEvent _evt in m_ScheduleEvents)
        {
            if (_evt.m_Type == _type)
            {
                return true;
            }
        }

        return false;
    }

    [PunRPC]
    public void RemoveEventOfType(EventType _type, int _amount)
    {
        // Limits the number of passes to the list size, then each pass removes the first matching
        // event in list order, which is the soonest one. The break right after Remove leaves the
        // foreach before the changed list is enumerated again. Example: removing 2 Chaos events
        // from [Chaos@1, Scourge@2, Chaos@4] leaves [Scourge@2].
        _amount = Mathf.Min(_amount, m_ScheduleEvents.Count);
        bool _foundSomething = false;
        for (var _i = 0; _i < _amount; _i++)
        {
            foreach (ScheduleEvent _evt in m_ScheduleEvents)
            {
                if (_evt.m_Type == _type)
                {
                    m_ScheduleEvents.Remove(_evt);
                    _foundSomething = true;
                    break;
                }
            }
        }
        if (_foundSomething)
        {
            uiGameTrackerHUD.Instance.m_ConveyorBelt.UpdateConveyorBelt();
        }
    }

    #endregion

    #region Quest Stuff

    /// <summary>
    /// Registers a quest locally and then on the other peers. IDs are assigned here, and the quest
    /// plus any sub quests found by _recursiveFindAllQuestsAndAssignIDs go into the local table.
    /// The same list is then sent as compressed JSON to RegisterQuestRPC on everyone else. Only the
    /// caller assigns IDs, so receivers store the quests under the IDs chosen here.
    /// </summary>
    public void RegisterQuest(QuestLogicBase _quest)
    {
        if (_fullQuestTable == null)
        {
            _fullQuestTable = new Dictionary<int, QuestLogicBase>();
        }

        List<QuestLogicBase> _allquests = _recursiveFindAllQuestsAndAssignIDs(_quest);
        // Registered before sending, with _deserialize false, so only this peer appends the new
        // sub-quest IDs to their hosting quests.
        _doActualRegisterQuests(_allquests.ToList(), false);

        // TypeNameHandling.Auto writes a $type property wherever the runtime type differs from the
        // declared QuestLogicBase, which lets subclasses such as MultiQuestLogic come back as
        // themselves. Receivers must deserialize with the same setting.
        JsonSerializerSettings _settings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto
        };

        string _questListData = JsonConvert.SerializeObject(_allquests, _settings);

        byte[] _dataCompressed = GameSerialize.Compress(_questListData);
        RPCAllButSelf("RegisterQuestRPC", _dataCompressed);
    }

    /// <summary>
    /// Receiver for RegisterQuest. The payload is decompressed, and every $type name is checked
    /// with _hasOnlyGameTypeNames before Json.NET may create objects from it. A payload that names
    /// any other type is logged and dropped as a whole, and the local table stays unchanged.
    /// </summary>
    [PunRPC]
    public void RegisterQuestRPC(byte[] _jsonQuestsList)
    {
        var _resultLen = 0;
        var _result = GameSerialize.Decompress(_jsonQuestsList, ref _resultLen);
        if (!_hasOnlyGameTypeNames(_result))
        {
            Debug.LogError("[GameLogic.RegisterQuestRPC] Quest data contains an unexpected type, ignored");
            return;
        }
        JsonSerializerSettings _settings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto
        };
        List<QuestLogicBase> _deserialized = JsonConvert.DeserializeObject<List<QuestLogicBase>>(_result, _settings);
        // Passing true runs PostDeserialized on each quest and keeps this peer from appending
        // sub-quest IDs to hosting quests; only the registering peer does that.
        _doActualRegisterQuests(_deserialized, true);

        for (var _i = 0; _i < _deserialized.Count; _i++)
        {
            _deserialized[_i].PostDeserialized(false);
        }
    }

    /// <summary>
    /// Returns false as soon as any "$type" property anywhere in the tree is empty or not a string,
    /// fails to resolve through Type.GetType, or resolves to a type that _isGameType rejects. A
    /// root that is not an object or array has no properties and passes. JToken.Parse throws on
    /// malformed JSON, so the calling RPC stops with an exception rather than getting false.
    /// </summary>
    internal static bool _hasOnlyGameTypeNames(string _json)
    {
        var _root = JToken.Parse(_json) as JContainer;
        if (_root == null)
        {
            return true;
        }

        foreach (var _property in _root.Descendants().OfType<JProperty>())
        {
            if (_property.Name == "$type")
            {
                var _value = _property.Value as JValue;
                var _typeName = _value != null ? _value.Value as string : null;
                // Type.GetType(name, false) returns null for a name it cannot resolve, and
                // _isGameType counts null as not allowed.
                if (string.IsNullOrEmpty(_typeName) || !_isGameType(Type.GetType(_typeName, false)))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Accepts primitives, enums and string, arrays by their element type, and generic types from
    /// System.Collections.Generic in the assembly holding List&lt;&gt; if every type argument
    /// passes. Any other type must be declared in GameLogic's own assembly. Example:
    /// Dictionary&lt;int, QuestLogicBase&gt; passes, while Dictionary&lt;int, object&gt; fails
    /// because object is neither primitive nor a game type.
    /// </summary>
    private static bool _isGameType(Type _type)
    {
        if (_type == null)
        {
            return false;
        }
        if (_type.IsPrimitive || _type.IsEnum || _type == typeof(string))
        {
            return true;
        }
        if (_type.IsArray)
        {
            return _isGameType(_type.GetElementType());
        }
        if (_type.IsGenericType && _type.Namespace == "System.Collections.Generic" && _type.Assembly == typeof(List<>).Assembly)
        {
            return _type.GetGenericArguments().All(_isGameType);
        }
        return _type.Assembly == typeof(GameLogic).Assembly;
    }

    /// <summary>
    /// Returns the quest first, then depth-first the sub quests that a defined MultiQuestLogic
    /// wants registered together with it. It recurses only when _assignQuestID gave the quest a new
    /// ID, so a quest that already has an ID comes back alone without its sub quests. The start-hex
    /// list passed down is seeded with the multi quest's own start hex.
    /// </summary>
    private List<QuestLogicBase> _recursiveFindAllQuestsAndAssignIDs(QuestLogicBase _quest)
    {
        List<QuestLogicBase> _returnList = new List<QuestLogicBase>() { _quest };
        if (_assignQuestID(_quest))
        {
            if (_quest is MultiQuestLogic)
            {
                // check if any sub quests should be registered together with multiquest
                if (_quest.HasQuestDefID())
                {
                    var _multiQuest = _quest as MultiQuestLogic;

                    List<HexLand> _uniqueStartHex = new List<HexLand>()
                    {
                        _quest.m_StartHex.GetHexLand(),
                    };

                    List<QuestLogicBase> _registerNow = _multiQuest.GetSubQuestsToRegister(_quest.m_QuestDef, true, _quest.m_StartHex, _uniqueStartHex);
                    for (var _i = 0; _i < _registerNow.Count; _i++)
                    {
                        _returnList.AddRange(_recursiveFindAllQuestsAndAssignIDs(_registerNow[_i]));
                    }
                }
            }
        }

        return _returnList;
    }

    /// <summary>
    /// This method assigns a quest with an incremental ID.
    /// This id is only unique locally so care needs to be taken when sending this id across the network
    /// or applying it to a globally shared quest.
    /// </summary>
    /// <param name="_quest"></param>
    private bool _assignQuestID(QuestLogicBase _quest)
    {
        // A non-zero ID means the quest was already registered, so nothing changes and the method
        // returns false. Otherwise the shared counter is pre-incremented, and the result is
        // negated for quests with a definition. Example: with m_QuestID at 5, a plain quest gets 6
        // and a defined quest gets -6, and the next quest gets 7 or -7, so the sign tells the two
        // kinds apart.
        if (_quest.m_QuestID != 0)
        {
            return false;
        }

        _quest.m_QuestID = ++m_QuestID;
        if (_quest.HasQuestDefID())
        {
            _quest.m_QuestID *= -1;
        }
        return true;
    }

    /// <summary>
    /// This method adds the quests to the table locally.
    /// If a quest has a masterquest recorded on it, it will check to see if it needs to
    /// become the masterquest's additional commence quest or add its ID to its
    /// parent masterquest's sub quest list.
    /// </summary>
    /// <param name="_quests"></param>
    private void _doActualRegisterQuests(List<QuestLogicBase> _quests, bool _deserialize)
    {
        // Quests are handled in list order, and a sub quest's hosting quest must already be in the
        // table when the sub quest is reached, either earlier in the list or from an earlier
        // registration.
        if (_fullQuestTable == null)
        {
            _fullQuestTable = new Dictionary<int, QuestLogicBase>();
        }

        for (var _i = 0; _i < _quests.Count; _i++)
        {
            if (_deserialize)
            {
                _quests[_i].PostDeserialized(false);
            }

            if (_quests[_i].m_MasterQuestID != 0)
            {
                QuestLogicBase _hostingQuest = GetQuestByID(_quests[_i].m_MasterQuestID);
                QuestLogicBase _rootQuest = GetRootMasterQuest(_hostingQuest);
                // A sub quest whose definition says it becomes a side quest is not listed as a
                // child. Instead, every peer records it as the host's additional commence quest.
                var _isSideQuest = _quests[_i].HasQuestDefID() && _quests[_i].m_QuestDef.m_BecomeSideQuest;

                if (_isSideQuest)
                {
                    _hostingQuest.m_AdditionalCommenceQuest = _quests[_i].m_QuestID;
                }

                // Only the registering peer appends, and only while a pick-one multi quest has not
                // made its choice yet; the ID list is created on first use.
                if (!_deserialize && !_hostingQuest.IsMultiPickOneChosen())
                {
                    if (_hostingQuest.m_SubQuestIDs == null)
                    {
                        _hostingQuest.m_SubQuestIDs = new List<int>();
                    }

                    if (!_isSideQuest)
                    {
                        _hostingQuest.m_SubQuestIDs.Add(_quests[_i].m_QuestID);
                        Debug.Log((_hostingQuest.m_QuestDef.m_StoryQuestID + ", added sub quest: " + _quests[_i].m_QuestDef.m_StoryQuestID).ToUpper());
                    }
                }

                // Only the first quest of the batch, which is the one handed to RegisterQuest,
                // copies its destinations onto its master quest. Because the RPC method is called
                // directly, this happens only on this peer.
                if (_i == 0)
                {
                    SyncQuestDestinationRPC(_quests[_i].m_MasterQuestID, _quests[_i].m_Destination, _quests[_i].m_Destination2);
                }
            }

            // Quests with a definition fill out their info from it; the others only get a
            // description.
            if (_quests[_i].HasQuestDefID())
            {
                _quests[_i].QuestDefFillOutInfo(false);
            }
            else
            {
                _quests[_i].AssignDescription();
            }

            // Assigning by index overwrites an existing entry with the same ID instead of
            // throwing.
            _fullQuestTable[_quests[_i].m_QuestID] = _quests[_i];
            Debug.Log("Registered:" + _quests[_i].GetType() + ", " + _quests[_i].m_QuestID);
        }
    }

    /// <summary>
    /// Follows m_MasterQuestID links upward until it reaches a quest with no master. Example: a
    /// quest mastered by -4, which is itself mastered by -2 with no master, returns quest -2.
    /// </summary>
    private QuestLogicBase GetRootMasterQuest(QuestLogicBase _subQuest)
    {
        if (_subQuest.m_MasterQuestID != 0)
        {
            QuestLogicBase _quest = GetQuestByID(_subQuest.m_MasterQuestID);
            return GetRootMasterQuest(_quest);
        }
        return _subQuest;
    }

    /// <summary>
    /// Applies the destinations locally at once and then sends them to the other peers, so the
    /// caller sees the change without waiting on the network.
    /// </summary>
    public void SyncQuestDestination(int _qid, HexLandID _hid, HexLandID _hid2)
    {
        SyncQuestDestinationRPC(_qid, _hid, _hid2);
        RPCAllButSelf("SyncQuestDestinationRPC", _qid, _hid, _hid2);
    }

    /// <summary>
    /// Indexes the table directly, so the quest ID must be registered on this peer. Realm and stage
    /// are refreshed only for destinations that are not NullHexLandID, and the old values stay
    /// otherwise; SetMessageParams then runs with the updated fields.
    /// </summary>
    [PunRPC]
    public void SyncQuestDestinationRPC(int _qid, HexLandID _hid, HexLandID _hid2)
    {
        QuestLogicBase _quest = _fullQuestTable[_qid];
        _quest.m_Destination = _hid;
        _quest.m_Destination2 = _hid2;

        if (_hid != HexLandID.NullHexLandID)
        {
            _quest.m_DestRealm = _quest.m_Destination.GetHexLand().m_HexInfo.m_Realm;
            _quest.m_DestStageIndex = _quest.m_Destination.GetHexLand().m_HexInfo.m_StageIndex;
        }

        if (_hid2 != HexLandID.NullHexLandID)
        {
            _quest.m_DestRealm2 = _quest.m_Destination2.GetHexLand().m_HexInfo.m_Realm;
            _quest.m_DestStageIndex2 = _quest.m_Destination2.GetHexLand().m_HexInfo.m_StageIndex;
        }

        _quest.SetMessageParams();
    }

    /// <summary>
    /// Broadcast wrapper: every peer runs _doRemoveQuest for each ID with the same completed flag.
    /// </summary>
    public void RemoveQuests(int[] _qids, bool _isCompleted)
    {
        RPCAllSelf("RemoveQuestsRPC", _qids, _isCompleted);
    }

    [PunRPC]
    public void RemoveQuestsRPC(int[] _qids, bool _isCompleted)
    {
        for (var _i = 0; _i < _qids.Length; _i++)
        {
            _doRemoveQuest(_qids[_i], _isCompleted);
        }
    }

    /// <summary>
    /// Sets the quest's completion state, clears the highlight on its destination POI, and runs
    /// OnCompleteQuest when IsRawComplete is true. Side quests, meaning those with no definition or
    /// one that becomes a side quest, add to the side-quest stats when completed and leave the
    /// GameEventManager list. Defined main quests award XP and an achievement only when completed.
    /// The entry stays in _fullQuestTable, so lookups by ID still find it.
    /// </summary>
    private void _doRemoveQuest(int _qid, bool _isCompleted)
    {
        QuestLogicBase _quest = _fullQuestTable[_qid];
        _quest.m_IsCompleted = _isCompleted;

        var _questDest = _quest.GetHexLandDestination();
        if (_questDest != null && _questDest.GetPOI() != null)
        {
            _quest.GetHexLandDestination().GetPOI().HighlightHex(false, false);
        }

        if (_quest.IsRawComplete())
        {
            _quest.OnCompleteQuest();
        }

        if (!_quest.HasQuestDefID() || _quest.m_QuestDef.m_BecomeSideQuest)
        {
            if (_isCompleted)
            {
                FTKGameStats.Inst.m_SideQuestCompleted++;
                StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(GridEditor.FTK_statistic.ID.STAT_SIDE_QUESTS_COMPLETED);
            }

            GameEventManager.Instance.m_SideQuestIDs.Remove(_qid);
            uiGameTrackerHUD.Instance.RefreshSideQuestDisplay();
        }
        else if (_isCompleted)
        {
            // XP is granted only by the master client, to each character not waiting to respawn,
            // in the amount the current game stage sets for the quest's reward tier.
            var _stage = GetGameDef().GetGameStage();
            if (_quest.m_QuestDef.m_XpReward != GameStage.GenericRewardTier.None)
            {
                // award xp to everyone
                if (IsMasterClient)
                {
                    var _xp = _stage.GetXpReward(_quest.m_QuestDef.m_XpReward);
                    foreach (var _cow in FTKHub.Instance.m_CharacterOverworlds)
                    {
                        if (!_cow.m_WaitForRespawn)
                        {
                            _cow.m_CharacterStats.UpdateXP(_xp, true);
                        }
                    }
                }
            }

            var _achievementID = (FTK_achievement.ID)FTKUtil.GetGridEditorIDValue<FTK_achievement.ID>(_quest.m_QuestDef.m_AchievementID);
            StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(_achievementID);
        }

        // Quest markers are cleared only for quests with a commence round of zero or more and only
        // for the listed destination types; a POI without a marker for this quest ID is left
        // alone.
        if (_quest.m_CommenceAtRound >= 0)
        {
            switch (_quest.GetQuestType())
            {
                case QuestLogicBase.Type.Visit:
                case QuestLogicBase.Type.Delivery:
                case QuestLogicBase.Type.Fetch:
                case QuestLogicBase.Type.Bounty:
                case QuestLogicBase.Type.Dungeon:
                case QuestLogicBase.Type.MiniEncounter:
                case QuestLogicBase.Type.Fetch2:
                    if (_quest.HasDestination())
                    {
                        var _hex = _quest.GetHexLandDestination().GetPOI();
                        if (_hex && _hex.m_QuestMarkers.ContainsKey(_quest.m_QuestID))
                        {
                            _hex.SetQuestMarker(false, _quest.m_QuestID);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Sends this player's Photon ID in a "SendGameData" RPC.
    /// </summary>
    public void JoinGame()
    {
        RPC("SendGameData", PhotonNetwork.player.ID);
    }

    #endregion Quest Stuff

    public bool IsWaiting()
    {
        return m_GameLogicUpdating;
    }

    /// <summary>
    /// SetWaitRound and ResumeWaitRound let a manager hold UpdateTurnCR between managers while it
    /// finishes work that spans frames.
    /// </summary>
    public void SetWaitRound()
    {
        m_GameLogicUpdating = true;
    }

    public void ResumeWaitRound()
    {
        m_GameLogicUpdating = false;
    }

    /// <summary>
    /// Only the master client runs the manager turn updates; other peers do nothing here.
    /// </summary>
    public void UpdateTurn(bool _isNewRound)
    {
        if (IsMasterClient)
        {
            StartCoroutine(UpdateTurnCR(_isNewRound));
        }
    }

    /// <summary>
    /// Calls UpdateTurnMC on each manager in list order. After each call it yields frames while
    /// m_GameLogicUpdating is true, so a manager that called SetWaitRound holds back the next
    /// manager until ResumeWaitRound. When all managers have run, it clears GameFlowMC's updating
    /// flag.
    /// </summary>
    IEnumerator UpdateTurnCR(bool _isNewRound)
    {
        var t = Time.realtimeSinceStartup;
        foreach (var man in _managerList)
        {
            man.UpdateTurnMC(_activeGameDef, _isNewRound);
            var tt = Time.realtimeSinceStartup;
            while (m_GameLogicUpdating)
            {
                yield return null;
            }
            t = Time.realtimeSinceStartup;

        }

        GameFlowMC.Instance.m_GameLogicUpdating = false;
    }

    /// <summary>
    /// Counts every scheduled event down by one round, then drops the head only if it has gone
    /// below zero. Since UpdateTurnLocal_1 fires the head when it reaches zero, an event at round 1
    /// fires on the next pass and is removed one advance later. Only the head is checked, so at
    /// most one event leaves per call.
    /// </summary>
    public void AdvanceScheduleEvent()
    {
        foreach (ScheduleEvent _event in m_ScheduleEvents)
        {
            _event.m_RoundCount--;
        }

        if (m_ScheduleEvents.Count > 0)
        {
            if (m_ScheduleEvents[0].m_RoundCount < 0)
            {
                m_ScheduleEvents.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Continuation and new-round flag saved by UpdateTurnLocal for UpdateTurnLocal_2, which is
    /// reached through callbacks and RPCs that carry no arguments.
    /// </summary>
    ContinueFSM m_UpdateTurnCFM = null;
    bool m_TmpIsNewRound = false;
    /// <summary>
    /// First destroys quest-marker holders that have no markers and no children. On a new round
    /// other than the first turn, the conveyor belt animates its advance and calls
    /// UpdateTurnLocal_1 when it finishes; otherwise UpdateTurnLocal_1 runs at once. m_FirstTurn is
    /// cleared after the first call either way.
    /// </summary>
    public void UpdateTurnLocal(bool _isNewRound, ContinueFSM _cfm)
    {
        foreach (Transform _t in uiQuestMarkerManager.Instance.transform)
        {
            var _holder = _t.GetComponent<uiMarkerHolder>();
            if (_holder)
            {
                if (_holder.m_MarkerCount == 0 && _t.childCount == 0)
                {
                    Destroy(_t.gameObject);
                }
            }
        }

        m_UpdateTurnCFM = _cfm;
        m_TmpIsNewRound = _isNewRound;

        // Fire Events At Round Start
        if (_isNewRound && !m_FirstTurn)
        {
            uiGameTrackerHUD.Instance.m_ConveyorBelt.Advance(new ContinueFSM(UpdateTurnLocal_1));
        }
        else
        {
            UpdateTurnLocal_1();
        }
        m_FirstTurn = false;
    }

    /// <summary>
    /// Fires the head scheduled event when it is due at round 0. Chaos, Kraken and Planetary events
    /// play the chaos increase unless chaos is already full, and Scourge and LoreStoreStore start
    /// their sequences. Each started sequence must end in UpdateTurnLocal_2, either locally or
    /// through UpdateTurnLocal_2_RPC. When nothing starts, such as a chaos event under full chaos
    /// or an event of type None, tutorials may show and UpdateTurnLocal_2 runs directly.
    /// </summary>
    private void UpdateTurnLocal_1()
    {
        bool _advanced = false;
        if (m_ScheduleEvents.Count > 0)
        {
            var _event = m_ScheduleEvents[0];
            if (_event.m_RoundCount == 0)
            {
                switch (_event.m_Type)
                {
                    case EventType.Chaos:
                    case EventType.Kraken:
                    case EventType.Planetary:
                        if (!GameFlow.Instance.FullChaos)
                        {
                            _advanced = true;
                            // Only the master client sets GameFlowMC's chaos-increase flag, but
                            // every peer plays the animation.
                            if (IsMasterClient)
                            {
                                GameFlowMC.Instance.m_ShowChaosIncr = true;
                            }
                            StartCoroutine(AnimateIncrChaosCR());
                        }
                        break;
                    case EventType.Scourge:
                        _advanced = true;
                        StartCoroutine(HauntActivateSequence(_event.m_HexlandID));
                        break;
                    case EventType.LoreStoreStore:
                        _advanced = true;
                        StartCoroutine(_loreStoreStoreAppearSequence());
                        break;
                }
            }
        }

        if (!_advanced)
        {
            // The timeline tutorial shows only once the round count has passed the tutorial's
            // threshold.
            if (GameFlow.Instance.m_RoundCount > FTKHelp.FTKTutorial.Instance.m_ShowTimeLineRound)
            {
                FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Timeline, false, true);
            }

            // Only the first Scourge event with a round count below the number of belt squares is
            // considered. The scourge tutorial shows if that event is at most m_ShowScourgeRound
            // rounds away. Example: with 6 squares and a threshold of 2, a Scourge at round 1
            // triggers the tutorial and one at round 4 does not, and the loop stops at that first
            // Scourge in both cases.
            foreach (ScheduleEvent _evt in m_ScheduleEvents)
            {
                if (_evt.m_RoundCount < uiGameTrackerHUD.Instance.m_ConveyorBelt.m_Squares.Count &&
                    _evt.m_Type == EventType.Scourge)
                {
                    if (_evt.m_RoundCount <= FTKHelp.FTKTutorial.Instance.m_ShowScourgeRound)
                    {
                        FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Scourges, false, true);
                    }
                    break;
                }
            }
            // break cycle
            UpdateTurnLocal_2();
        }


    }

    /// <summary>
    /// Last step of the local turn update, reached directly or as an RPC. It resets the camera
    /// target shift, updates the day cycle with the saved new-round flag, refreshes the time
    /// display, and hands the saved continuation to the conveyor belt.
    /// </summary>
    [PunRPC]
    void UpdateTurnLocal_2()
    {
        OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0;
        m_DayManager.UpdateTurn(m_TmpIsNewRound);
        uiGameTrackerHUD.Instance.SetCurrentGameTimeDisplay();
        uiGameTrackerHUD.Instance.m_ConveyorBelt.UpdateTurn(m_UpdateTurnCFM);
    }

    #region Queued Events

    /// <summary>
    /// Runs when the head event is a Scourge. If the event's hex holds a MiniHexHaunt, the belt
    /// square is reset and the head event set to None so it cannot fire again, and the camera
    /// follows the haunt. Only the master client activates the haunt and, a second later,
    /// coordinates the message whose continuation broadcasts UpdateTurnLocal_2; other peers wait
    /// for that RPC. Without a haunt the turn continues locally.
    /// </summary>
    private IEnumerator HauntActivateSequence(HexLandID _hexID)
    {
        HexLand _hl = FTKHex.Instance.GetHexLand(_hexID);
        MiniHexHaunt _haunt = null;
        if (_hl.GetPOI() && _hl.GetPOI() is MiniHexHaunt)
        {
            _haunt = (MiniHexHaunt)_hl.GetPOI();
        }

        if (_haunt)
        {
            yield return new WaitForSeconds(.25f);
            uiGameTrackerHUD.Instance.m_ConveyorBelt.m_CurrentSquare.ResetEvent();
            m_ScheduleEvents[0].m_Type = EventType.None;
            
            _haunt.m_FollowHelper.SetCameraTarget(true);
            if (PhotonNetwork.isMasterClient)
            {
                _haunt.ActivateHaunt();
                yield return new WaitForSeconds(1f);
                MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(UpdateTurnLocal_2_RPC), MessageCoordinator.MessageType.Haunt, _haunt.m_HexLand.GetHexLandID());
            }
        }
        else
        {
            UpdateTurnLocal_2();
        }
    }

    /// <summary>
    /// Waits one frame and clears the event as the haunt path does; then only the owner picks a
    /// spawn hex. It tries a random hex near the players first. Next it tries a land hex in the
    /// realm and stage of the current quest's destination, using the current pick of a pick-one
    /// multi quest or its first sub quest. If that realm stage has no hexes, it takes any land hex.
    /// The chosen hex goes to MessageCoordinator with UpdateTurnLocal_2_RPC as the continuation;
    /// without a hex the turn does not continue.
    /// </summary>
    private IEnumerator _loreStoreStoreAppearSequence()
    {
        yield return null;

        uiGameTrackerHUD.Instance.m_ConveyorBelt.m_CurrentSquare.ResetEvent();
        m_ScheduleEvents[0].m_Type = EventType.None;

        if (IsOwner)
        {
            HexLand _spawnHex = FTKHex.Instance.GetRandomHexNearPlayers(20, 10, true, false, true, true, true);
            if (_spawnHex == null)
            {
                QuestLogicBase _quest = GameEventManager.Instance.GetCurrentQuest();
                if (_quest != null)
                {
                    if (_quest is MultiQuestLogic)
                    {
                        if (_quest.IsMultiOne())
                        {
                            _quest = _quest.GetMultiOneCurrent();
                        }
                        else
                        {
                            _quest = _quest.GetFirstSubQuest();
                        }
                    }

                    List<HexLand> _hexes = FTKHex.Instance.GetRealmStageHexList(_quest.m_DestRealm, _quest.m_DestStageIndex);
                    if (_hexes.Count > 0)
                    {
                        _spawnHex = FTKHex.GetPoiTargetFromList(_hexes, 3, new List<HexLand.Type> { HexLand.Type.Land }, (HexLand _testHex) =>
                        {
                            return HexLand.Helpers.IsValidPoiTargetLand(_testHex);
                        });
                    }
                    else
                    {
                        _spawnHex = FTKHex.Instance.GetRandomAllLandHex();
                    }
                }
            }

            if (_spawnHex != null)
            {
                MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(UpdateTurnLocal_2_RPC), MessageCoordinator.MessageType.LoreStoreStore, _spawnHex.GetHexLandID());
            }
            else
            {
                Debug.LogError("No spawn hex for LoreStoreStore. The game has hung.");
            }
        }
    }

    /// <summary>
    /// Used as a message continuation so that whichever peer coordinates the message ends the turn
    /// step on every peer.
    /// </summary>
    public void UpdateTurnLocal_2_RPC()
    {
        RPCAllSelf("UpdateTurnLocal_2", null);
    }

    /// <summary>
    /// Moves the current square's chaos icon onto the main canvas and flies it to the chaos marker
    /// at index m_Chaos over m_ChaosMoveTime seconds. It then returns the icon to the square's
    /// frame, clears the event and continues the turn. m_Chaos is read before any increase, so with
    /// m_Chaos at 2 the icon flies to the third marker.
    /// </summary>
    private IEnumerator AnimateIncrChaosCR()
    {
        var _startTime = Time.time;
        Transform _chaos = uiGameTrackerHUD.Instance.m_ConveyorBelt.m_CurrentSquare.m_ChaosIcon.transform;
        // Forces the belt layout first so the icon's position is final before it is captured as
        // the start point.
        uiGameTrackerHUD.Instance.m_ConveyorBelt.ForceLayoutUpdate();
        _chaos.SetParent(FTKUI.Instance.m_MainCanvas, true);
        var _startPos = _chaos.position;
        var _endPos = uiGameTrackerHUD.Instance.m_ChaosMarkerIcons[GameFlow.Instance.m_Chaos].transform.position;

        while (true)
        {
            // Linear interpolation by elapsed time, so halfway through m_ChaosMoveTime alpha is
            // 0.5. Clamp01 makes alpha reach exactly 1, which is the only exit from the loop.
            var alpha = Mathf.Clamp01((Time.time - _startTime) / VisualParams.Instance.m_ChaosMoveTime);
            var pos = Vector3.Lerp(_startPos, _endPos, alpha);
            _chaos.position = pos;

            if (alpha == 1) break;
            yield return null;
        }
        _chaos.SetParent(uiGameTrackerHUD.Instance.m_ConveyorBelt.m_CurrentSquare.m_Frame, true);
        uiGameTrackerHUD.Instance.m_ConveyorBelt.m_CurrentSquare.ResetEvent();
        m_ScheduleEvents[0].m_Type = EventType.None;
        UpdateTurnLocal_2();
    }

    /// <summary>
    /// With infinite lives nothing animates and the life pool is not reduced.
    /// </summary>
    public void AnimateDecLife(Transform _t)
    {
		if(GameFlow.Instance.IsInfiniteLives)
		{
			return;
		}
        StartCoroutine(AnimateDecLifeCR(_t));
    }

    /// <summary>
    /// Flies the top life icon, at index m_LifePool - 1, from the life meter toward _t, then
    /// returns it to its parent and lowers the life pool by one, so m_LifePool must be at least 1.
    /// The end point is recomputed every frame through whichever camera is enabled, so a moving
    /// target is tracked.
    /// </summary>
    private IEnumerator AnimateDecLifeCR(Transform _t)
    {
        var _startTime = Time.time;
        Transform _icon = uiGameTrackerHUD.Instance.m_LifeMeterIcons[GameFlow.Instance.m_LifePool - 1].GetChild(0);
        Transform _originalParent = _icon.parent;
        _icon.SetParent(FTKUI.Instance.m_MainCanvas, true);
        Vector3 _startPos = uiGameTrackerHUD.Instance.m_LifeMeterIcons[GameFlow.Instance.m_LifePool - 1].transform.position;
        while (true)
        {
            float _alpha = Mathf.Clamp01((Time.time - _startTime) / VisualParams.Instance.m_ChaosMoveTime);
            Vector3 _endPos;
            if (OverworldCamera.Instance.m_Camera.enabled)
            {
                _endPos = RectTransformUtility.WorldToScreenPoint(OverworldCamera.Instance.m_Camera, _t.transform.position);
            }
            else
            {
                _endPos = RectTransformUtility.WorldToScreenPoint(OverlayCamera.Instance.m_Camera, _t.transform.position);
            }

            var pos = Vector3.Lerp(_startPos, _endPos, _alpha);
            _icon.position = pos;

            if (_alpha == 1)
                break;
            yield return null;
        }

        _icon.SetParent(_originalParent);
        GameFlow.Instance.SetLifePool(GameFlow.Instance.m_LifePool - 1);
    }
    #endregion

    #region Miscellaneous
    /// <summary>
    /// Broadcast wrapper so every peer spawns the same Resources prefab and plays the same audio.
    /// </summary>
    public void InstantiateGameObjectOnHexland(string _goName, HexLandID _hid, string _audioevent)
    {
        RPCAllSelf("InstantiateGameObjectOnHexlandRPC", _goName, _hid, _audioevent);
    }

    /// <summary>
    /// Spawns a local, non-networked copy at the hex position. A missing prefab is only logged, and
    /// the audio event still plays when one is given.
    /// </summary>
    [PunRPC]
    public void InstantiateGameObjectOnHexlandRPC(string _goName, HexLandID _hid, string _audioevent)
    {
        var hlObj = Resources.Load(_goName) as GameObject;
        if (hlObj)
        {
            HexLand _hl = FTKHex.Instance.GetHexLand(_hid);
            GameObject.Instantiate(hlObj, _hl.transform.position, Quaternion.identity);
        }
        else
        {
            Debug.Log(_goName + " not found in any Resources Folder!");
        }
        if (!string.IsNullOrEmpty(_audioevent))
        {
            AudioManager.Instance.AudioEvent(_audioevent);
        }
    }

    /// <summary>
    /// Rewrites the caller's array through ref. Each enemy whose entry allows randomizing is
    /// replaced by a random enemy of the same level from EnemyManager, and the others keep their
    /// ID. The result is a new array of enum names with the same order and length.
    /// </summary>
    public void RandomizeEnemyEncounter(ref string[] _original, CharacterOverworld _currentCow)
    {
        List<FTK_enemyCombat.ID> _tmpL = new List<FTK_enemyCombat.ID>();
        var _isHangman = HauntManager.IsScourgeActive(HauntManager.Scourge.HangMan);

        foreach (var _id in _original)
        {
            FTK_enemyCombat _eCombat = FTK_enemyCombatDB.GetDB().GetEntryByStringID(_id);
            if (_eCombat.CanBeRandomized())
            {
                FTK_enemyCombat.ID _random = m_EnemyManager.GetRandomEnemy(_eCombat.m_EnemyLevel);
                _tmpL.Add(_random);
            }
            else
            {
                _tmpL.Add(FTK_enemyCombat.GetEnum(_id));
            }
        }

        _original = FTKUtil.ListToArray<string>(_tmpL.ConvertAll(new Converter<FTK_enemyCombat.ID, string>(a => a.ToString())));
    }

    /// <summary>
    /// Returns a weighted type of treasure chest or normal fairy
    /// </summary>
    /// <param name="_lockedChance"></param>
    /// <param name="_mimicChance"></param>
    /// <param name="_random"></param>
    /// <returns></returns>
    public static MiniHexDungeon.EncounterType ConstructTreasureChestEncounter(float _lockedChance, float _mimicChance, FTKRandom _random)
    {
        // Draws one number for the mimic test and a separate one for the locked test, so the
        // locked odds apply whether or not a mimic is chosen. Example: mimic 0.1 and locked 0.5
        // give about 5% locked mimic, 5% unlocked mimic, 45% locked chest and 45% unlocked chest.
        var _encounterType = MiniHexDungeon.EncounterType.UnlockedChest;
        float _mimicRandomAmt = _random.NextFloat();
        if (_mimicRandomAmt < _mimicChance)
        {
            _encounterType = MiniHexDungeon.EncounterType.UnlockedChestMimic;
            if (_random.NextFloat() < _lockedChance)
            {
                _encounterType = MiniHexDungeon.EncounterType.LockedChestMimic;
            }
        }
        else if (_random.NextFloat() < _lockedChance)
        {
            _encounterType = MiniHexDungeon.EncounterType.LockedChest;
        }
        return _encounterType;
    }

    /// <summary>
    /// This method returns one of the generic treasure chest at random
    /// </summary>
    /// <param name="_random"></param>
    /// <returns></returns>
    public static FTK_treasureChests.ID GetGenericTreasureChest(FTKRandom _random)
    {
        // Picks uniformly with the given FTKRandom among chests flagged m_RandomOption, so the
        // same generator state gives the same pick. If no chest is flagged it logs an error and
        // returns treasureA.
        var _possibleChests = new List<FTK_treasureChests.ID>();
        foreach (var _chest in FTK_treasureChestsDB.GetDB().m_Array)
        {
            if (_chest.m_RandomOption)
            {
                _possibleChests.Add(FTK_treasureChests.GetEnum(_chest.m_ID));
            }
        }

        if (_possibleChests.Count > 0)
        {
            return _random.GetRandomElementFromList(_possibleChests);
        }

        Debug.LogError("No generic treasure, check code");
        return FTK_treasureChests.ID.treasureA;
    }

    /// <summary>
    /// Result type of DrawEncounter; the values also serve as the keys passed to
    /// FTKUtil.RandomStringWeighted.
    /// </summary>
    public enum EncounterType
    {
        nothing,
        enemy,
        miniencounter,
        deadadventurer,
    }

    /// <summary>
    /// Decides what, if anything, appears on a hex for the current player, spawns it through
    /// GameFlowMC RPCs, and returns what was spawned. It returns nothing early for a completed
    /// stage, a hex with players on it, a current hex whose POI is not a boat, a ghost player, or a
    /// hidden POI in range. Otherwise full chaos or _forceEnemy forces an enemy, an active
    /// encounter game state may force its enemy or mini encounter by chance, and in all other cases
    /// realm weights choose the type.
    /// </summary>
    public EncounterType DrawEncounter(HexLand _hexLand, bool _forceEnemy)
    {
        CharacterOverworld _cow = GetCurrentCOW();
        GameStage _stage = GetGameDef().GetRealmStage(_hexLand.m_HexInfo.m_Realm, _hexLand.m_HexInfo.m_StageIndex);
        if (_stage != null && _stage.IsCompleted)
        {
            // don't spawn if the stage is completed;
            return EncounterType.nothing;
        }

        if (_hexLand.m_PlayersInHex.Count > 0)
        {
            return EncounterType.nothing;
        }

        if (_cow.m_HexLand.m_POI && !(_cow.m_HexLand.m_POI is MiniHexBoat))
        {
            return EncounterType.nothing;
        }

        if (_cow.m_CharacterStats.IsGhost)
        {
            return EncounterType.nothing;
        }

        if (FTKHex.Instance.GetHiddenPoiInRange(_hexLand, _cow) != null)
        {
            return EncounterType.nothing;
        }

        GameStateEncounter _encounterOverride = GetGameDef().GetActiveGameState<GameStateEncounter>();
        EncounterType _encounterType = EncounterType.nothing;
        var _isEncountering = GameFlow.Instance.FullChaos;
        if (_isEncountering || _forceEnemy)
        {
            _encounterType = EncounterType.enemy;
        }
        else if (_encounterOverride != null && _encounterOverride.HexLandMatch(_hexLand) && UnityEngine.Random.value < _encounterOverride.m_LocalChance)
        {
            if (_encounterOverride.m_EnemyEncounter != FTK_enemyCombat.ID.None)
            {
                _encounterType = EncounterType.enemy;
            }
            else if (_encounterOverride.m_MiniEncounter != FTK_miniEncounter.ID.None)
            {
                _encounterType = EncounterType.miniencounter;
            }
            else
            {
                UnityEngine.Debug.Log("Nothing was set in Encounter State!");
                return EncounterType.nothing;
            }
        }
        else
        {
            // Example of the weighting: realm weights enemy 5, dead adventurer 1 and mini
            // encounter 2 give odds of 5:1:2 with 0 for nothing. With a MiniHexEnemy already
            // within m_EncounterScanRadius, the enemy weight moves to nothing, giving 0:1:2:5, so
            // no new enemy is drawn next to an existing one.
            OverworldRealmProperties _realmDef = _hexLand.GetOverworldRealmProperties();
            float _enemyWeight = _realmDef.m_EnemyWeight;
            float _deadAdventurerWeight = _realmDef.m_DeadAdventurerWeight;
            float _miniEncounterWeight = _realmDef.m_MiniEncounterWeight;

            float _noEncounterWeight = 0;
            var _activeEnemy = false;
            var _scanList = new List<HexLand>();
            _hexLand.GetRange(m_EncounterScanRadius, HexLand.SelectType.Same, _scanList);
            foreach (var _hl in _scanList)
            {
                if (_hl && _hl.GetPOI() && _hl.GetPOI() is MiniHexEnemy)
                {
                    _activeEnemy = true;
                    break;
                }
            }

            if (_activeEnemy)
            {
                _noEncounterWeight = _enemyWeight;
                _enemyWeight = 0f;
            }

            _encounterType = (EncounterType)FTKUtil.RandomStringWeighted(null,
                EncounterType.enemy, _enemyWeight,
                EncounterType.deadadventurer, _deadAdventurerWeight,
                EncounterType.miniencounter, _miniEncounterWeight,
                EncounterType.nothing, _noEncounterWeight);
        }

        switch (_encounterType)
        {
            case EncounterType.enemy:
                {
                    var _currLvl = GetOverworldDifficultyLevel(_hexLand.m_HexInfo.m_Realm, _hexLand.m_HexInfo.m_StageIndex, false);
                    FTK_enemyCombat.ID _enemyCombatID = FTK_enemyCombat.ID.None;
                    // An encounter state's fixed enemy takes precedence over the EnemyManager
                    // pick, and a None result spawns nothing.
                    if (_encounterOverride != null && _encounterOverride.m_EnemyEncounter != FTK_enemyCombat.ID.None)
                    {
                        _enemyCombatID = _encounterOverride.m_EnemyEncounter;
                    }
                    else
                    {
                        _enemyCombatID = m_EnemyManager.GetOverworldEnemyEncounter(_cow, _hexLand, _currLvl);
                    }

                    if (_enemyCombatID != FTK_enemyCombat.ID.None)
                    {
                        GameFlowMC.Instance.RPC("SpawnEnemyHex", _hexLand.m_ParentIndex, _hexLand.m_Index, _enemyCombatID.ToString());
                        return EncounterType.enemy;
                    }

                    return EncounterType.nothing;
                }

            case EncounterType.deadadventurer:
                GameFlowMC.Instance.RPC("SpawnDeadAdventurerHex", _hexLand.m_ParentIndex, _hexLand.m_Index);
                return EncounterType.deadadventurer;

            case EncounterType.miniencounter:
                // GetMiniEncounter may return None, or DrawMiniEncounter may refuse the spot, and
                // in both cases nothing is reported.
                if (DrawMiniEncounter(_hexLand, GetMiniEncounter(_hexLand, FTK_miniEncounter.SpawnOption.Surprise)))
                {
                    return EncounterType.miniencounter;
                }

                return EncounterType.nothing;
        }

        return EncounterType.nothing;
    }

    /// <summary>
    /// Refuses a None ID and any hex that has a MiniEncounter on a neighbor, so this path never
    /// places two mini encounters next to each other. Otherwise it spawns the encounter by RPC and
    /// returns true.
    /// </summary>
    public bool DrawMiniEncounter(HexLand _hexLand, FTK_miniEncounter.ID _mid)
    {
        if (_mid == FTK_miniEncounter.ID.None)
        {
            return false;
        }

        // don't spawn if there are any encounters nearby
        foreach (var _hl in _hexLand.m_Neighbors)
        {
            if (_hl && _hl.m_POI && _hl.m_POI is MiniEncounter)
            {
                return false;
            }
        }

        GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", _hexLand.m_ParentIndex, _hexLand.m_Index, (int)_mid, true, false);
        return true;
    }

    /// <summary>
    /// Maps the arrival event name to the enemy panel mode. For a surprise encounter, the player's
    /// initiative against the enemy type decides between spotting and being ambushed. Other event
    /// names leave the mode unchanged, and the encounter case requires the current hex POI to be a
    /// MiniHexEnemy for its cast.
    /// </summary>
    public void SetEnemyPOIMode(string _event, CharacterOverworld _cow)
    {
        if (_event == "Arrive_EnemyPOI")
        {
            FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Mode = uiEnemyPoiMenu.Mode.AttackEnemy;
        }
        else if (_event == "Arrive_EnemyPOISneak")
        {
            FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Mode = uiEnemyPoiMenu.Mode.AttemptSneak;
        }
        else if (_event == "Arrive_EnemyEncounter")
        {
            MiniHexEnemy _me = (MiniHexEnemy)_cow.m_HexLand.m_POI;
            string _enemyType = _me.m_EnemyType;
            if (_cow.m_CharacterStats.HaveEncounterInitiative(_enemyType))
            {
                FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Mode = uiEnemyPoiMenu.Mode.SpotEnemy;
            }
            else
            {
                FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Mode = uiEnemyPoiMenu.Mode.AmbushedByEnemy;
            }
        }
    }

    /// <summary>
    /// Uses the same filter as GetGenericTreasureChest but returns the table entry and draws with
    /// UnityEngine.Random, so the pick does not follow any FTKRandom seed.
    /// </summary>
    public FTK_treasureChests GetBasicTreasureChest()
    {
        List<FTK_treasureChests> _possibleChests = new List<FTK_treasureChests>();
        FTK_treasureChestsDB _db = TableManager.Instance.Get<FTK_treasureChestsDB>();
        foreach (FTK_treasureChests _chest in _db.m_Array)
        {
            if (_chest.m_RandomOption)
            {
                _possibleChests.Add(_chest);
            }
        }
        int _entry = UnityEngine.Random.Range(0, _possibleChests.Count);
        FTK_treasureChests _encounter = _possibleChests[_entry];
        return _encounter;
    }
    #endregion Miscellaneous

    #region Encounter Stuff

    /// <summary>
    /// An active encounter game state with a mini encounter set is returned without any filtering.
    /// When it rains, the realm's weather chance hits and the spawn is a Surprise, candidates come
    /// only from the realm's rain list, which gets the condition tests but not the on-map, realm,
    /// once-per-session, DLC and lore filters of the normal branch. A candidate is then drawn by
    /// rarity weight, and a lore-locked pick becomes None.
    /// </summary>
    public FTK_miniEncounter.ID GetMiniEncounter(HexLand _hex, FTK_miniEncounter.SpawnOption _spawnOption)
    {
        // look at overrrides
        GameStateEncounter _encounterOverride = GetGameDef().GetActiveGameState<GameStateEncounter>();
        if (_encounterOverride != null && _encounterOverride.m_MiniEncounter != FTK_miniEncounter.ID.None)
        {
            return _encounterOverride.m_MiniEncounter;
        }

        List<FTK_miniEncounter.ID> _miniEncounterIDList = new List<FTK_miniEncounter.ID>();
        FTK_realm _realm = FTK_realmDB.GetDB().GetEntry(_hex.m_HexInfo.m_Realm);
        FTK_realm.ID _realmId = FTK_realm.GetEnum(_realm.m_ID);
        List<string> _knownEncounters = new List<string>();
        // don't filter by chaos if there's no chaos at all
        var _filterChaos = !GameFlow.Instance.GameHasChaos;
        // Types of the mini encounters already on the map, compared by name in the normal branch
        // so the same encounter is not placed twice.
        foreach (MiniEncounter _enc in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.MiniEncounter))
        {
            _knownEncounters.Add(_enc.m_Type.ToString());
        }

        if (m_WeatherManager.IsItRaining() && UnityEngine.Random.value < _realm.m_ChanceOfWeatherEncounter &&
            _spawnOption == FTK_miniEncounter.SpawnOption.Surprise)
        {
            // try to find a rain specific encouter first
            foreach (FTK_miniEncounter.ID _id in _realm.m_RainEncounters)
            {
                FTK_miniEncounter _testEncounter = FTK_miniEncounterDB.Get(_id);
                bool _matchesAndConditions = TestMiniEncounterConditions(_testEncounter, _hex, _spawnOption, false, _filterChaos);
                bool _matchesOrConditions = TestMiniEncounterConditions(_testEncounter, _hex, _spawnOption, true, _filterChaos);
                if (_matchesAndConditions || _matchesOrConditions)
                {
                    _miniEncounterIDList.Add(FTK_miniEncounter.GetEnum(_testEncounter.m_ID));
                }
            }
        }
        else
        {
            // no rain so proceed normally
            for (int _j = 0; _j < FTK_miniEncounterDB.GetDB().m_Array.Length; _j++)
            {
                FTK_miniEncounter _mini = FTK_miniEncounterDB.GetDB().GetEntryByIndex(_j);
                // don't include any encounters already on the map
                if (_knownEncounters.Contains(_mini.m_ID))
                {
                    continue;
                }
                if (!IsValidInRealm(_realmId, _mini.m_RealmInclude, _mini.m_RealmExclude))
                {
                    continue;
                }

                if (m_MiniEncounterManager.HasOncePerSessionEntry(FTK_miniEncounter.GetEnum(_mini.m_ID)))
                {
                    continue;
                }

                if (_mini.m_DLC != FTK_dlc.ID.None && !PublishPlatform.Instance.HasDLC(FTK_dlcDB.Get(_mini.m_DLC), false))
                {
                    continue;
                }

                // An encounter that unlocks a lore item is skipped when it is flagged not to spawn
                // and that lore is already revealed and shared.
                if (!string.IsNullOrEmpty(_mini.m_LoreItemUnlock))
                {
                    if (_mini.m_DontSpawnIfLoreReveal && FTK_loreItemDB.Get(_mini.m_LoreItemUnlock).IsRevealShared())
                    {
                        continue;
                    }
                }

                // The two calls test the AND requirement set and the OR requirement set, and
                // passing either one admits the encounter.
                bool _matchesAndConditions = TestMiniEncounterConditions(_mini, _hex, _spawnOption, false, _filterChaos);
                bool _matchesOrConditions = TestMiniEncounterConditions(_mini, _hex, _spawnOption, true, _filterChaos);
                if (_matchesAndConditions || _matchesOrConditions)
                {
                    _miniEncounterIDList.Add(FTK_miniEncounter.GetEnum(_mini.m_ID));
                }
            }
        }

        if (_miniEncounterIDList.Count == 0)
        {
            UnityEngine.Debug.Log("No MiniEncounter for " + _hex.m_Type + " type in " + _hex.m_HexInfo.m_Realm.ToString());
            return FTK_miniEncounter.ID.None;
        }

        // Pairs each candidate with its rarity probability, so a candidate with draw chance 0.3 is
        // three times as likely as one with 0.1.
        object[] _weightList = BuildMiniEncounterStringWeightArray(_miniEncounterIDList);
        var _ep = (FTK_miniEncounter.ID)FTKUtil.RandomStringWeighted(null, _weightList);

        if (!FTK_miniEncounterDB.GetDB().IsMiniEncounterUnlocked(_ep))
        {
            UnityEngine.Debug.Log(_ep.ToString() + " is lore locked, returning nothing");
            _ep = FTK_miniEncounter.ID.None;
        }

        return _ep;
    }

    /// <summary>
    /// For the stage being played, the level scales with progress between the stage's start and end
    /// tiers: min 2, max 6 and 50% passed give 2 + 4 × 0.5 = 4. A completed stage gives its max and
    /// any other stage its min, and a realm with no stage uses the current tier's max. Ocean realms
    /// return that value as it is. Otherwise night or full chaos outside dungeons bumps an even
    /// level to the next odd one (4 becomes 5), and the result is clamped, so 6 bumped to 7 ends as
    /// 6.
    /// </summary>
    public int GetOverworldDifficultyLevel(FTK_realm.ID _realmID, int _stageIndex, bool _inDungeon)
    {
        int _curLvl = 0;
        int _minLvl = 0;
        int _maxLvl = GameFlow.Instance.m_MaxEnemyLevel;
        GameStage _stage = GetGameDef().GetRealmStage(_realmID, _stageIndex);
        if (_stage != null)
        {
            _minLvl = FTK_progressionTierDB.Get(_stage.m_ProgressionStart).m_OverworldMinDifficulty;
            _maxLvl = FTK_progressionTierDB.Get(_stage.m_ProgressionEnd).m_OverworldMaxDifficulty;

            if (GetGameDef().StageID == _stage.m_ThisStageID)
            {
                var _diffLvl = _maxLvl - _minLvl;
                var _stagePassedPercent = _stage.GetStagePassedPercent();
                var _calculatedPassedValue = _minLvl + (_diffLvl * _stagePassedPercent);
                _curLvl = FTKUtil.RoundToInt(_calculatedPassedValue);
            }
            else if (_stage.IsCompleted)
            {
                _curLvl = _maxLvl;
            }
            else
            {
                _curLvl = _minLvl;
            }
        }
        else
        {
            _stage = GetGameDef().GetGameStage();
            _minLvl = _stage.GetCurrentProgressionTierDB().m_OverworldMinDifficulty;
            _maxLvl = _stage.GetCurrentProgressionTierDB().m_OverworldMaxDifficulty;
            _curLvl = _maxLvl;
        }

        if (GetGameDef().GetOceanRealmID() == _realmID)
        {
            return _curLvl;
        }

        if (_stage.m_ProgressionType == GameStage.ProgressionType.PlayerLevel)
        {
            // when in non-story hexes, player level potentially exceed the max difficulty level in the rand game def
            // use the player level
            if (_curLvl < GameFlow.Instance.AveragePlayerLevel)
            {
                // Raises the level to the average player level, clamped into the min to max range
                // and then cast to int. An average of 5.7 with a range of 2 to 6 gives 5, and an
                // average below the current level changes nothing.
                _curLvl = (int)Mathf.Clamp(GameFlow.Instance.AveragePlayerLevel, _minLvl, _maxLvl);
            }
        }

        if (!_inDungeon)
        {
            if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight() || GameFlow.Instance.FullChaos)
            {
                if (_curLvl % 2 == 0)
                {
                    _curLvl++;
                }
            }
        }

        return Mathf.Clamp(_curLvl, _minLvl, _maxLvl);
    }

    /// <summary>
    /// Picks a row uniformly from the ghost or wraith name sheet using the encounter session's
    /// random, whose upper bound is exclusive, and returns that row's _en column.
    /// </summary>
    public static string GetRandomGhostOrWraithName(bool _ghost)
    {
        if (_ghost)
        {
            var _rand = EncounterSession.Instance.m_Random.Next(0, Google2u.BackerGhosts.Instance.Rows.Count);
            var _row = Google2u.BackerGhosts.Instance.Rows[_rand];
            return _row._en;
        }

        var _rand2 = EncounterSession.Instance.m_Random.Next(0, Google2u.BackerWraiths.Instance.Rows.Count);
        var _row2 = Google2u.BackerWraiths.Instance.Rows[_rand2];
        return _row2._en;
    }

    /// <summary>
    /// Converts a rarity ID string to its draw probability. None and Null map to zero, which gives
    /// that entry no weight in the builders below.
    /// </summary>
    public static float GetEncounterRarity(string _rarityID)
    {
        FTK_encounterDrawChance.ID _foundRarityID = FTK_encounterDrawChance.GetEnum(_rarityID);
        if (_foundRarityID == FTK_encounterDrawChance.ID.None || _foundRarityID == FTK_encounterDrawChance.ID.Null)
        {
            return 0;
        }
        FTK_encounterDrawChance _enc = FTK_encounterDrawChanceDB.Get(_foundRarityID);
        return _enc.m_Probability;
    }

    /// <summary>
    /// Builds an object[] that mimcs a string weight array that is passed into the FTKUtil.RandomStringWeighted 
    /// in order to evalute to the described weighted probabilties of each id. The Enum import is in the format
    /// ID1, Weight1, ID2, Weight2, etc.
    /// </summary>
    /// <param name="_list"></param>
    /// <returns></returns>
    public static object[] BuildItemStringWeightArray(List<FTK_itembase> _list)
    {
        // Writes pairs at even indices, ID first and weight second, where the weight is the draw
        // chance of the item's rarity level. Items are looked up in the items table first and then
        // in the weapon table.
        object[] _stringWeight = new object[_list.Count * 2];
        FTK_itemsDB _itemDB = TableManager.Instance.Get<FTK_itemsDB>();
        FTK_weaponStats2DB _weaponDB = TableManager.Instance.Get<FTK_weaponStats2DB>();
        int _j = 0;
        foreach (FTK_itembase _itemBase in _list)
        {
            if (_itemDB.IsContainID(_itemBase.m_ID))
            {
                var _foundItem = _itemDB.GetEntryByStringID(_itemBase.m_ID);
                _stringWeight[_j] = _itemBase.m_ID;
                _stringWeight[_j + 1] = FTK_itemRarityLevelDB.GetDB().GetEntry(_foundItem.m_ItemRarity).m_DrawChance;
                _j = _j + 2;
            }
            else if (_weaponDB.IsContainID(_itemBase.m_ID))
            {
                var _foundWeaponItem = _weaponDB.GetEntryByStringID(_itemBase.m_ID);
                _stringWeight[_j] = _itemBase.m_ID;
                _stringWeight[_j + 1] = FTK_itemRarityLevelDB.GetDB().GetEntry(_foundWeaponItem.m_ItemRarity).m_DrawChance;
                _j = _j + 2;
            }
            else
            {
                Debug.LogError("BuildItemStringWeightArray Error");
            }
        }
        return _stringWeight;
    }

    /// <summary>
    /// Uses the same ID-then-weight layout, with weights from GetEncounterRarity of each entry's
    /// rarity string.
    /// </summary>
    public static object[] BuildMiniEncounterStringWeightArray(List<FTK_miniEncounter.ID> _list)
    {
        object[] _stringWeight = new object[_list.Count * 2];
        FTK_miniEncounterDB _miniDB = TableManager.Instance.Get<FTK_miniEncounterDB>();

        int _j = 0;
        foreach (FTK_miniEncounter.ID _mini in _list)
        {
            _stringWeight[_j] = _mini;
            _stringWeight[_j + 1] = GetEncounterRarity(_miniDB.GetEntry(_mini).m_Rarity);
            _j = _j + 2;
        }
        return _stringWeight;
    }

    /// <summary>
    /// Each weight is the rarity probability raised to at least _minimumWeight, then multiplied by
    /// _genericMultiplier for enemies with an empty realm-include list. Example: rarity 0.2 with
    /// minimum 1 and multiplier 2 gives max(0.2, 1) × 2 = 2, and with minimum 0 it gives 0.4. A
    /// failure while reading the rarity is logged with the enemy ID and rethrown.
    /// </summary>
    public static object[] BuildEnemyStringWeightArray(List<FTK_enemyCombat.ID> _list, float _genericMultiplier, int _minimumWeight = 0)
    {
        object[] _stringWeight = new object[_list.Count * 2];
        FTK_enemyCombatDB _db = TableManager.Instance.Get<FTK_enemyCombatDB>();

        int _j = 0;
        foreach (FTK_enemyCombat.ID _id in _list)
        {
            FTK_enemyCombat _entry = _db.GetEntry(_id);
            _stringWeight[_j] = _id;
            try
            {
                _stringWeight[_j + 1] = Mathf.Max(GetEncounterRarity(_entry.m_Rarity), (float)_minimumWeight);
            }
            catch (Exception ex)
            {
                Debug.LogError("[BuildEnemyStringWeightArray] There was a fatal error attempting to process the enemy: '" + _id + "'");
                throw ex;
            }

            if (_entry.m_RealmInclude.Length == 0)
            {
                // its a generic enemy, increase its weight
                _stringWeight[_j + 1] = ((float)_stringWeight[_j + 1]) * _genericMultiplier;
            }
            _j = _j + 2;
        }
        return _stringWeight;
    }

    /// <summary>
    /// Rebuilds _arrayList as strings. It lists the fixed reward items, then "_xp_", "_gold_" and
    /// "_life_" entries for positive fixed rewards, then gold and lore summed over all drop tables
    /// at each level's progression tier, then the dropped item names. Fixed lore is folded into the
    /// single lore entry. Drop XP is not listed but split and rounded into _perPlayerXP, so 10 XP
    /// for 3 players gives 3.
    /// </summary>
    public static void FillLootDropList(System.Collections.ArrayList _arrayList, int _playerCount, FTK_enemyCombat.ItemDrops[] _itemDrops, int[] _itemDropLevels, RewardData _rewards, ref int _perPlayerGold, ref int _perPlayerXP, bool _endDungeon)
    {
        _arrayList.Clear();
        foreach(FTK_itembase.ID _itemID in _rewards.Items)
        {
            _arrayList.Add(_itemID.ToString());
        }

        if (_rewards.XP > 0)
        {
            _arrayList.Add("_xp_" + _rewards.XP);
        }
        if (_rewards.Gold > 0)
        {
            _arrayList.Add("_gold_" + _rewards.Gold);
        }
        if (_rewards.Life > 0)
        {
            _arrayList.Add("_life_" + _rewards.Life);
        }

        var _goldDrop = 0;
        var _loreDrop = _rewards.Lore;
        var _xpDrop = 0f;
        List<FTK_itembase.ID> _itemDrop = new List<FTK_itembase.ID>();
        for (var _i = 0; _i < _itemDrops.Length; _i++)
        {
            FTK_progressionTier.ID _entryType = FTK_progressionTierDB.GetDB().GetNaturalProgressionOfLootLevel(_itemDropLevels[_i]);
            _goldDrop += _itemDrops[_i].GetGold(_entryType);
            _loreDrop += _itemDrops[_i].GetLore(_entryType);
            _xpDrop += _itemDrops[_i].GetXP(_entryType);
            _itemDrop.AddRange(_itemDrops[_i].GetLootItems(_itemDropLevels[_i], _endDungeon));
        }

        if (_goldDrop > 0)
        {
            _arrayList.Add("_gold_" + _goldDrop);
        }

        if (_loreDrop > 0)
        {
            _arrayList.Add("_lore_" + _loreDrop);
        }

        foreach(FTK_itembase.ID _item in _itemDrop)
        {
            _arrayList.Add(_item.ToString());
        }


        _perPlayerXP = FTKUtil.RoundToInt(_xpDrop / _playerCount);
    }

    /// <summary>
    /// Runs the identify sequence locally on each peer that receives it.
    /// </summary>
    [PunRPC]
    public void IdentifyMiniEncounterRPC(HexLandID _hexID, FTK_enemyCombat.ID _enemyID, ContinueFSM _cfsm)
    {
        StartCoroutine(IdentifyMiniEncounterSequence(_hexID, _enemyID, _cfsm));
    }
 
    /// <summary>
    /// Marks the mini encounter on the hex as known. For an unidentified treasure chest, a non-None
    /// enemy ID makes the reveal fail: the hex decays very fast and the sequence waits until decay
    /// ends, while a None ID marks the chest identified. The identify effect then plays with the
    /// matching success or fail sound. The continuation runs in every case, including when no mini
    /// encounter is found.
    /// </summary>
    IEnumerator IdentifyMiniEncounterSequence(HexLandID _hexID, FTK_enemyCombat.ID _enemyID,  ContinueFSM _cfsm)
    {
        AudioManager.Instance.AudioEvent("Play_gui_ex_identify_scroll");
        HexLand _hl = FTKHex.Instance.GetHexLand(_hexID);
        if (_hl.GetPOI() && _hl.GetPOI() is MiniEncounter)
        {
            MiniEncounter _me = (MiniEncounter)_hl.GetPOI();
            string _audioEvent = "Play_abi_treasure_rev_success";
            if (!_me.m_Known)
            {
                _me.SetAsKnown();
            }
            if (_me.m_Type == FTK_miniEncounter.ID.TreasureChest && !_me.m_Identified)
            {
                if (_enemyID != FTK_enemyCombat.ID.None)
                {
                    _audioEvent = "Play_abi_treasure_rev_fail";
                    _me.DecayHexRPC(FTK_hexDecayTime.ID.VeryFast);
                    
                    while (_hl.m_IsDecaying)
                    {
                        yield return null;
                    }
                }
                else
                {
                    _me.m_Identified = true;
                }
            }
            InstantiateGameObjectOnHexlandRPC("fxIdentifyOverworld", _hl.GetHexLandID(), _audioEvent);
        }
        else
        {
            Debug.Log("No miniencounter found");
        }
        _cfsm.Continue();
    }

    [PunRPC]
    public void SendMessageAlertRPC(string[] _alert)
    {
        FTKUI.Instance.DisplayMessageAlert(_alert);
    }

    /// <summary>
    /// True once the mini hex has lasted at least _maxTurns turns.
    /// </summary>
    public bool IsCleanUpHex(int _maxTurns, MiniHexInfo _minihex)
    {
        if (_minihex.m_TurnCount >= _maxTurns)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decides whether a mini hex should go under its destroy rule. A null hex, a missing HexLand
    /// or decay that is not allowed always gives false. Turn rules compare m_TurnCount with fixed
    /// thresholds (at least 3, 6 or 9, above 12, above 15), and NextRound needs a new round and an
    /// m_RoundCount of zero or more. Rule values not listed give false.
    /// </summary>
    public bool IsCleanUpHex(FTK_enemyCombat.DestroyHex _destroyHexType, MiniHexInfo _minihex, bool _isNewRound)
    {
        if (_minihex == null || _minihex.m_HexLand == null || !_minihex.m_AllowDecay)
        {
            return false;
        }

        var _cleanHex = false;
        switch (_destroyHexType)
        {
            case GridEditor.FTK_enemyCombat.DestroyHex.DayTime:
                {
                    if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight() == false)
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.NightTime:
                {
                    if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.NextRound:
                {
                    if (_minihex.m_RoundCount >= 0)
                    {
                        if (_isNewRound)
                        {
                            _cleanHex = true;
                        }
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.EndOfTurn:
                {
                    _cleanHex = true;
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.OneFullRound:
                {
                    if (_minihex.m_TurnCount >= 3)
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.TwoFullRound:
                {
                    if (_minihex.m_TurnCount >= 6)
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.ThreeFullRound:
                {
                    if (_minihex.m_TurnCount >= 9)
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.Raining:
                {
                    if (m_WeatherManager.IsItRaining())
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.NotRaining:
                {
                    if (!m_WeatherManager.IsItRaining())
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.FullChaos:
                {
                    if (GameFlow.Instance.FullChaos)
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.NotFullChaos:
                {
                    if (!GameFlow.Instance.FullChaos)
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.NoChaos:
                {
                    if (!GameFlow.Instance.IsThereChaos)
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.HalfDay:
                {
                    // Uses integer math: RoundsPerDay 5 gives 5 / 2 × 3 = 6, so the hex goes once
                    // m_TurnCount exceeds 6.
                    if (_minihex.m_TurnCount > GameFlow.Instance.RoundsPerDay / 2 * 3)
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.FourFullRoundsDayLight:
                {
                    if (_minihex.m_TurnCount > 12 || FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.RealmActComplete:
                {
                    GameStage _stage = Instance.GetGameDef().GetRealmStage(_minihex.m_HexLand.m_HexInfo.m_Realm, _minihex.m_HexLand.m_HexInfo.m_StageIndex);
                    if (_stage != null && _stage.IsCompleted)
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.LifePoolEmpty:
                {
                    if (GameFlow.Instance.m_LifePool == 0)
                    {
                        _cleanHex = true;
                    }
                    break;
                }
            case GridEditor.FTK_enemyCombat.DestroyHex.FiveRoundsOrDaytime:
                {
                    if (_minihex.m_TurnCount > 15 || !FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
                    {
                        _cleanHex = true;
                    }
                    break;
                }
        }

        return _cleanHex;
    }

    /// <summary>
    /// Checks one mini-encounter requirement against the hex and world state. None always passes,
    /// and an unmet or unknown requirement gives false.
    /// </summary>
    public bool IsEncounterCondition(FTK_miniEncounter.MiniEncounterRequirements _requires, HexLand _thisHex)
    {
        switch (_requires)
        {
            case FTK_miniEncounter.MiniEncounterRequirements.None:
                return true;
            case FTK_miniEncounter.MiniEncounterRequirements.DayTime:
                if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight() == false)
                {
                    return true;
                }
                break;
            case FTK_miniEncounter.MiniEncounterRequirements.NightTime:
                if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
                {
                    return true;
                }
                break;
            case FTK_miniEncounter.MiniEncounterRequirements.Land:
                if (_thisHex.IsWaterOrOceanRealm() == false)
                {
                    return true;
                }
                break;
            case FTK_miniEncounter.MiniEncounterRequirements.Island:
                if (_thisHex.IsIsland())
                {
                    return true;
                }
                break;
            case FTK_miniEncounter.MiniEncounterRequirements.Sea:
                if (_thisHex.IsWater())
                {
                    return true;
                }
                break;
            case FTK_miniEncounter.MiniEncounterRequirements.Raining:
                if (m_WeatherManager.IsItRaining())
                {
                    return true;
                }
                break;
            case FTK_miniEncounter.MiniEncounterRequirements.NotRaining:
                if (!m_WeatherManager.IsItRaining())
                {
                    return true;
                }
                break;
            case FTK_miniEncounter.MiniEncounterRequirements.FullChaos:
                if (GameFlow.Instance.FullChaos)
                {
                    return true;
                }
                break;
            case FTK_miniEncounter.MiniEncounterRequirements.NotFullChaos:
                if (!GameFlow.Instance.FullChaos)
                {
                    return true;
                }
                break;
            case FTK_miniEncounter.MiniEncounterRequirements.SomeChaos:
                if (GameFlow.Instance.m_Chaos > 0)
                {
                    return true;
                }
                break;
            case FTK_miniEncounter.MiniEncounterRequirements.LifePoolEmpty:
                if (GameFlow.Instance.m_LifePool == 0)
                {
                    return true;
                }
                break;
            default:
                return false;
        }
        return false;
    }

    /// <summary>
    /// Checks m_Requires1-3 when _testOrConditions is false and m_OrRequires1-3 otherwise. An OR
    /// set that is all None fails, so an unused OR set cannot admit an encounter, while an all-None
    /// AND set passes. Tier, spawn option and game mode filters apply to both sets. All three
    /// selected conditions must then hold, so the OR set acts as a second AND set.
    /// </summary>
    private bool TestMiniEncounterConditions(FTK_miniEncounter _mini, HexLand _hex, FTK_miniEncounter.SpawnOption _spawnOption, bool _testOrConditions, bool _filterChaos)
    {
        var _c1 = _testOrConditions ? _mini.m_OrRequires1 : _mini.m_Requires1;
        var _c2 = _testOrConditions ? _mini.m_OrRequires2 : _mini.m_Requires2;
        var _c3 = _testOrConditions ? _mini.m_OrRequires3 : _mini.m_Requires3;
        if (_testOrConditions && _c1 == FTK_miniEncounter.MiniEncounterRequirements.None && _c2 == FTK_miniEncounter.MiniEncounterRequirements.None && _c3 == FTK_miniEncounter.MiniEncounterRequirements.None)
        {
            return false;
        }

        // _filterChaos is true when GetMiniEncounter finds GameHasChaos false. In that case any
        // slot roll with an output whose name contains "Chaos" rules the encounter out.
        if (_filterChaos && _mini.m_SlotRoll != FTK_slotOutput.ID.None)
        {
            foreach (var _meaning in FTK_slotOutputDB.Get(_mini.m_SlotRoll).m_OutputMeanings)
            {
                if (_meaning.ToString().Contains("Chaos"))
                {
                    return false;
                }
            }
        }

        bool _validFilter = true;
        // GetRealmStage must find a stage for the hex's realm and stage index, since the tier is
        // read from it directly.
        FTK_progressionTier.ID _stageProgressTier = Instance.GetGameDef().GetRealmStage(_hex.m_HexInfo.m_Realm, _hex.m_HexInfo.m_StageIndex).GetCurrentProgressionTier();
        if (_mini.m_MinTier != FTK_progressionTier.ID.None && _stageProgressTier < _mini.m_MinTier)
        {
            _validFilter = false;
        }
        if (_mini.m_MaxTier != FTK_progressionTier.ID.None && _stageProgressTier > _mini.m_MaxTier)
        {
            _validFilter = false;
        }

        if (_validFilter)
        {
            if (_mini.m_Spawn != FTK_miniEncounter.SpawnOption.Any)
            {
                if (_mini.m_Spawn != _spawnOption)
                {
                    _validFilter = false;
                }
            }

            // Single player and local multiplayer accept only LocalOnly encounters and online play
            // accepts only OnlineOnly, while Any matches every mode.
            if (_mini.m_RequiresMode != FTK_miniEncounter.GameMode.Any)
            {
                if (IsSinglePlayer() || IsLocalMultiplayer())
                {
                    if (_mini.m_RequiresMode != FTK_miniEncounter.GameMode.LocalOnly)
                    {
                        _validFilter = false;
                    }
                }
                else if (IsMultiplayer())
                {
                    if (_mini.m_RequiresMode != FTK_miniEncounter.GameMode.OnlineOnly)
                    {
                        _validFilter = false;
                    }
                }
            }
        }

        if (!_validFilter)
        {
            return false;
        }

        if (!IsEncounterCondition(_c1, _hex))
            return false;

        if (!IsEncounterCondition(_c2, _hex))
            return false;

        if (!IsEncounterCondition(_c3, _hex))
            return false;

        return true;
    }

    /// <summary>
    /// A non-empty include list admits only its own realms, and the exclude list removes realms in
    /// every case. Example: an empty include with exclude [A] admits every realm but A, and include
    /// [A, B] with exclude [B] admits only A.
    /// </summary>
    public static bool IsValidInRealm(FTK_realm.ID _realm, FTK_realm.ID[] _include, FTK_realm.ID[] _exclude)
    {
        var _incGFX = FTKUtil.ArrayToList(_include);
        var _exGFX = FTKUtil.ArrayToList(_exclude);
        if (_incGFX.Count > 0)
        {
            return _incGFX.Contains(_realm) && !_exGFX.Contains(_realm);
        }
        return !_exGFX.Contains(_realm);
    }

    /// <summary>
    /// Picks a random unlocked weapon that has a rarity, uses the character's primary weapon skill,
    /// and has a level range covering the current tier's item level plus one. Example: tier item
    /// level 3 gives 4, so a weapon with levels 2 to 5 qualifies and one with 5 to 8 does not.
    /// </summary>
    public FTK_itembase.ID GetTailoredWeaponItem(CharacterOverworld _cow)
    {
        var _maxItemLevel = Instance.GetGameDef().GetGameStage().GetCurrentProgressionTierDB().m_ItemLevel;
        _maxItemLevel++;

        FTK_weaponStats2.SkillType _type = _cow.GetDBEntry().m_PrimaryWeaponStat;
        FTK_weaponStats2 _weapon = FTK_weaponStats2DB.Get(_cow.m_WeaponID);
        List<FTK_itembase.ID> _availableWeapon = new List<FTK_itembase.ID>();

        foreach (FTK_weaponStats2 _row in FTK_weaponStats2DB.GetDB().m_Array)
        {
            if (_row.m_ItemRarity != FTK_itemRarityLevel.ID.None &&
                _row._skilltest == _type &&
                _maxItemLevel >= _row.m_MinLevel &&
                _maxItemLevel <= _row.m_MaxLevel &&
                FTK_itemsDB.GetDB().IsItemUnlocked(FTK_itembase.GetEnum(_row.m_ID)))
            {
                _availableWeapon.Add(FTK_itembase.GetEnum(_row.m_ID));
            }
        }

        FTK_itembase.ID _tailoredWeapon = _availableWeapon[UnityEngine.Random.Range(0, _availableWeapon.Count)];
        return _tailoredWeapon;
    }

    /// <summary>
    /// Records kill achievements and statistics on every peer, plus the thief-flee achievement when
    /// the enemy stole gold or items and was trying to flee. A scourge with a tracked haunt
    /// disables that haunt and starts the haunt cooldown. Only the master client updates the kraken
    /// cooldown: 10000 for the head and the configured amount for tentacles.
    /// </summary>
    public void OnEnemyDie(EnemyDummy _ed)
    {
        // ACHIEVEMENT

        FTK_enemyCombat.ID _combatID = FTK_enemyCombat.GetEnum(_ed.m_EnemyCombat.m_ID);
        FTK_achievement.ID _achievementID = (FTK_achievement.ID)FTKUtil.GetGridEditorIDValue<FTK_achievement.ID>(_ed.m_EnemyCombat.m_AchievementID);
        StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(_achievementID);
        foreach (var _killStatisticId in _ed.m_EnemyCombat.m_KillStatIDs)
        {
            FTK_statistic.ID _statID = (FTK_statistic.ID)FTKUtil.GetGridEditorIDValue<FTK_statistic.ID>(_killStatisticId);
            StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(_statID);
        }
        StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(GridEditor.FTK_statistic.ID.STAT_KILLED_TOTAL_COUNT);
        if (_ed.m_StolenGold > 0 || _ed.m_StolenItems.Count > 0)
        {
            if (_ed.m_AttemptToFlee)
            {
                StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(GridEditor.FTK_achievement.ID.ACH_KILL_THIEF_FLEE);
            }
        }

        if (_ed.m_EnemyCombat.m_IsScourge && HauntManager.GetHaunt(_combatID) != null)
        {
            MiniHexHaunt _track = HauntManager.GetHaunt(_combatID);
            _track.DisableHaunt(true);
            m_HauntManager.AddHauntCoolDownTimer(m_HauntManager.m_HauntCoolDown);
        }

        if (GameFlowMC.Instance.IsMasterClient)
        {
            switch (FTK_enemyCombat.GetEnum(_ed.m_EnemyCombat.m_ID))
            {
                case FTK_enemyCombat.ID.krakenHead:
                    GameFlow.Instance.UpdateKrakenCoolDown(10000);
                    break;
                case FTK_enemyCombat.ID.krakenTentacle:
                case FTK_enemyCombat.ID.krakenTentacleMirror:
                    GameFlow.Instance.UpdateKrakenCoolDown(GameFlow.Instance.m_KrakenCoolDownAmount);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns 0 while m_CheckedForExtraActionPoints is set. With _startTurn true it also returns 0
    /// and leaves the flag untouched. Otherwise it sets the flag, and the first matching skill
    /// decides the bonus (StrongBreeze 3, NiceDay 2, EnergyBoost 1), which is shown as HUD text.
    /// </summary>
    public int GetModdedActionPoints(bool _startTurn)
    {
        CharacterOverworld _cow = Instance.GetCurrentCOW();
        if (_cow.m_CheckedForExtraActionPoints)
        {
            return 0;
        }
        int _amt = 0;
        if (!_startTurn)
        {
            _cow.m_CheckedForExtraActionPoints = true;
            if (CharacterSkills.StrongBreeze(_cow))
            {
                _amt = 3;
            }
            else if (CharacterSkills.NiceDay(_cow))
            {
                _amt = 2;
            }
            else if (CharacterSkills.EnergyBoost(_cow))
            {
                _amt = 1;
            }
        }

        if (_amt > 0)
        {
            string _text = FTKHub.Localized<Google2u.TextMisc>("STR_HudExtraAction");
            _text = String.Format(_text, _amt.ToString());
            Instance.GetCurrentCOW().SpawnHudText(_text, "Play_mus_slot_success_neu");
        }

        return _amt;
    }

    /// <summary>
    /// Collects the IDs of other players who are active, not in a dungeon, at the same air level as
    /// the source, and standing in one of the source realm's associated realms. A player in a boat
    /// outside those realms still counts when a neighboring hex is in exactly the source's realm.
    /// </summary>
    public List<FTKPlayerID> GetOtherPlayersInSameRealm(CharacterOverworld _source)
    {
        var _players = new List<FTKPlayerID>();
        List<FTK_realm.ID> _realms = FTK_realmDB.Get(_source.m_HexLand.GetRealm()).GetAssociatedRealms();
        foreach (CharacterOverworld _cow in FTKHub.Instance.m_CharacterOverworlds)
        {
            if (_cow == _source)
            {
                continue;
            }

            if (!_cow.m_WaitForRespawn &&
                !_cow.IsInDungeon() &&
                _cow.IsInAir() == _source.IsInAir())
            {
                if (_realms.Contains(_cow.m_HexLand.GetRealm()))
                {
                    _players.Add(_cow.m_FTKPlayerID);
                }
                else if (_cow.IsInBoat())
                {
                    foreach (HexLand _hl in _cow.m_HexLand.m_Neighbors)
                    {
                        if (_hl && _hl.GetRealm() == _source.m_HexLand.GetRealm())
                        {
                            _players.Add(_cow.m_FTKPlayerID);
                            break;
                        }
                    }
                }
            }
        }

        return _players;
    }

    /// <summary>
    /// Returns flying players within the radius. Anyone on the source hex itself is left out, as
    /// are players waiting to respawn or inside a dungeon.
    /// </summary>
    public List<FTKPlayerID> GetActivePlayersInAreaInAir(HexLand _source, int _radius)
    {
        var _hexes = new List<HexLand>();
        var _players = new List<FTKPlayerID>();
        _source.GetRange(_radius, HexLand.SelectType.All, _hexes);
        foreach (HexLand _hl in _hexes)
        {
            foreach (CharacterOverworld _cow in _hl.m_PlayersInHex)
            {
                if (_hl != _source && !_cow.m_WaitForRespawn && !_cow.IsInDungeon() && _cow.IsInAir())
                {
                    _players.Add(_cow.m_FTKPlayerID);
                }
            }
        }

        return _players;
    }

    /// <summary>
    /// Works like GetActivePlayersInAreaInAir but keeps only players who are not in the air.
    /// </summary>
    public List<FTKPlayerID> GetActivePlayersInAreaOnLand(HexLand _source, int _radius)
    {
        var _hexes = new List<HexLand>();
        var _players = new List<FTKPlayerID>();
        _source.GetRange(_radius, HexLand.SelectType.All, _hexes);
        foreach (HexLand _hl in _hexes)
        {
            foreach (CharacterOverworld _cow in _hl.m_PlayersInHex)
            {
                if (_hl != _source && !_cow.m_WaitForRespawn && !_cow.IsInDungeon() && !_cow.IsInAir())
                {
                    _players.Add(_cow.m_FTKPlayerID);
                }
            }
        }

        return _players;
    }

    /// <summary>
    /// Builds the island from every hex of the source's super hex plus the source's direct
    /// neighbors not already in it. It then returns each grounded, active, out-of-dungeon player
    /// there except _sourceCow, each listed once.
    /// </summary>
    public List<FTKPlayerID> GetOtherPlayersOnIsland(HexLand _source, CharacterOverworld _sourceCow)
    {
        HexInfo _islandInfo = _source.m_HexInfo;
        var _players = new List<FTKPlayerID>();

        var _islandHexList = FTKUtil.ArrayToList(_islandInfo.m_HexLands);
        // also check for neighbors to the source who isn't necessarily in this particular superhex
        // but is still directly connected below the water, let's aggregate all the mainland hexes into one list
		for(int i = 0; i < _source.m_NeighborCount; ++i)
		{
			if( !_islandHexList.Contains( _source.m_Neighbors[i] ))
			{
				_islandHexList.Add(_source.m_Neighbors[i]);
			}
		}

        foreach (HexLand _hl in _islandHexList)
        {
            foreach (CharacterOverworld _cow in _hl.m_PlayersInHex)
            {
                if (_sourceCow != _cow && !_players.Contains(_cow.m_FTKPlayerID) &&
                    !_cow.m_WaitForRespawn &&
                    !_cow.IsInDungeon() &&
                    !_cow.IsInAir())
                {
                    _players.Add(_cow.m_FTKPlayerID);
                }
            }
        }

        return _players;
    }
    #endregion

    /// <summary>
    /// Relocks the cursor every frame while the lock option is on, but skips the frame after a
    /// resolution change once.
    /// </summary>
    public void Update()
    {
        if (m_IsFirstFrame)
        {
            m_IsFirstFrame = false;
        }

        if (m_FirstFrameAfterResChange)
        {
            m_FirstFrameAfterResChange = false;
        }
        else
        {
            if (uiOptionsMenu.Instance.m_GameOptions.m_LockCursor.isOn)
            {
                if (Cursor.lockState != CursorLockMode.Locked)
                {
                    Cursor.lockState = CursorLockMode.Locked;
                }
            }
        }
    }

    [NonSerialized]
    public bool m_PrintWeaponCard = false;
    [NonSerialized]
    public bool m_FirstFrameAfterResChange = true;

    /// <summary>
    /// Captures a screenshot of every weapon and item card that has a prefab and a rarity. It waits
    /// two frames after Show before capturing and one more before closing the card. Files go to the
    /// ItemCards folder as type-rarity-name, using the localized name with spaces turned into
    /// underscores. m_PrintWeaponCard stays true for the whole run.
    /// </summary>
    public IEnumerator PrintAllItemCards(bool _forceFrontSide)
    {
        yield return new WaitForSeconds(2f);
        m_PrintWeaponCard = true;
        var _cow = GetCurrentCOW();

        List<FTK_itembase> allItems = new List<FTK_itembase>();
        var weaponDB = TableManager.Instance.Get<FTK_weaponStats2DB>();
        foreach (var _weapon in weaponDB.m_Array)
        {
            allItems.Add(_weapon);
        }

        var itemDB = TableManager.Instance.Get<FTK_itemsDB>();
        foreach (var _item in itemDB.m_Array)
        {
            allItems.Add(_item);
        }

        for (var i = 0; i < allItems.Count; i++)
        {
            if (allItems[i].m_Prefab != null && allItems[i].m_ItemRarity != FTK_itemRarityLevel.ID.None)
            {
                var _id = FTK_itembase.GetEnum(allItems[i].m_ID);
                FTKUI.Instance.m_ItemCardDisplay.Show(_id, null, _cow, uiItemDetail.Mode.Inventory, null, true, 0, null, true, _forceFrontSide);
                yield return null;
                yield return null;

                var _translatedName = allItems[i].GetLocalizedName().Replace(" ", "_");
                var _fileName = allItems[i].m_ObjectType + "-" + allItems[i].m_ItemRarity + "-" + _translatedName;
                ScreenCapture.CaptureScreenshot("ItemCards\\" + _fileName + ".png");

                yield return null;

                FTKUI.Instance.m_ItemCardDisplay.CloseImmediately(false);
            }
        }

        m_PrintWeaponCard = false;
    }

    /// <summary>
    /// Runs after a scene reload to act on the request in gAction, then clears it so the request
    /// runs only once.
    /// </summary>
    public void CheckLoadGame()
    {
        if (gAction == "loadgame")
        {
            _LoadGame(gLoadFilename);
        }
        else if (gAction == "loadmap")
        {
            _LoadMap(gLoadFilename);
        }
        else if (gAction == "restart")
        {
            _RestartGame();
        }
        gAction = string.Empty;
    }

    /// <summary>
    /// An open room is also listed. Single player caps the room at one player and every other mode
    /// at three.
    /// </summary>
    public void CreateOnlineRoom(string _roomName, bool _isOpen)
    {
        PhotonNetwork.offlineMode = false;

        RoomOptions _roomOptions = new RoomOptions();
        TypedLobby _lobbyType = new TypedLobby();
        _roomOptions.isOpen = _isOpen;
        _roomOptions.isVisible = _isOpen;
        if (m_GameMode == GameMode.SinglePlayer)
        {
            _roomOptions.maxPlayers = 1;
        }
        else
        {
            _roomOptions.maxPlayers = 3;
        }

        _lobbyType.Type = LobbyType.Default;

        PhotonNetwork.CreateRoom(_roomName, _roomOptions, _lobbyType);
    }

    /// <summary>
    /// Uses Photon offline mode, so the room-based code runs without a server; the room is closed,
    /// hidden and limited to one player.
    /// </summary>
    public void CreateOfflineRoom(string _roomName)
    {
        PhotonNetwork.offlineMode = true;

        RoomOptions _roomOptions = new RoomOptions();
        TypedLobby _lobbyType = new TypedLobby();
        _roomOptions.isOpen = false;
        _roomOptions.isVisible = false;
        _roomOptions.maxPlayers = 1;
        _lobbyType.Type = LobbyType.Default;

        PhotonNetwork.CreateRoom(_roomName, _roomOptions, _lobbyType);
    }

    public void SaveMap(string _mapName)
    {
        HexMapSerialize.Save(_mapName, false);
    }

    string m_SaveGameFilename;
    bool m_IsAutoSave;
    string m_ScreenshotFilename;
    bool m_DelaySaveScreenShot;

    /// <summary>
    /// Starts a save by clearing collected player data, taking a JPG screenshot named after the
    /// save file (delayed for autosaves), and gathering serialized data for each in-game player.
    /// GameSerialize.Save runs inside ReceivePlayerSerializeData once every player's data is in.
    /// With _quitWhenDone the screen fades out and RestartFadeOutFinish ends the session.
    /// </summary>
    public void SaveGame(string _gameName, bool _quitWhenDone, bool _isAutoSave)
    {
        Debug.Log("[GameLogic.SaveGame] ENTERED");
        m_SaveGameFilename = _gameName;
        // Cleared first so data from an earlier save cannot count toward this save's completion
        // check.
        m_PlayerSerializeData.Clear();
        m_IsAutoSave = _isAutoSave;
        // Replaces the last three characters with "jpg", so "resume.sav" gives "resume.jpg"; the
        // save name must end in a three-character extension.
        m_ScreenshotFilename = m_SaveGameFilename.Substring(0, m_SaveGameFilename.Length - 3);
        m_ScreenshotFilename += "jpg";
        m_DelaySaveScreenShot = m_IsAutoSave;
        FTKScreenshot.CaptureScreenshot(0.5f, FTKScreenshot.FILE_TYPE.JPG, m_ScreenshotFilename, 75, m_DelaySaveScreenShot, null);

        foreach (FTKPlayerID _playerID in GameFlowMC.Instance.m_IngamePlayerIDs)
        {
            GetPlayerSerializeData(_playerID, PhotonNetwork.player.ID);
        }

        if (_quitWhenDone)
        {
            FTKUI.ScreenFadeInfo[] _info = new FTKUI.ScreenFadeInfo[] { new FTKUI.ScreenFadeInfo(0, 1, .5f, new ContinueFSM(RestartFadeOutFinish)) };
            FTKUI.Instance.ScreenFade(Color.black, _info);
        }
        Debug.Log("[GameLogic.SaveGame] EXIT");
    }

    /// <summary>
    /// Serializes one player locally and passes the result straight to ReceivePlayerSerializeData
    /// along with the character's turn index.
    /// </summary>
    public void GetPlayerSerializeData(FTKPlayerID _cowID, int _requesterID)
    {
        Debug.Log("[GameLogic.GetPlayerSerializeData] ENTERED");
        CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(_cowID);
        PlayerSerialize _playerSerialize = new PlayerSerialize();
        _playerSerialize.Serialize(_cowID);
        ReceivePlayerSerializeData(_playerSerialize.m_InstData, _playerSerialize.m_PlayerID, _playerSerialize.m_StateCOWData, _playerSerialize.m_StateCSData, _cow.m_FTKPlayerID.TurnIndex);
        Debug.Log("[GameLogic.GetPlayerSerializeData] EXIT");
    }

    /// <summary>
    /// Stores the player's data under the in-game player ID with the matching turn index, so a
    /// second entry for the same turn replaces the first. When the count equals the number of
    /// in-game players, the whole game is written. Because SaveGame calls this once per player in a
    /// loop, the write happens during the last call.
    /// </summary>
    public void ReceivePlayerSerializeData(object[] _instData, FTKPlayerID _playerID, string _cowData, string _csData, int _turnID)
    {
        Debug.Log("[GameLogic.ReceivePlayerSerializeData] ENTERED id: " + _playerID.m_PhotonID);
        Debug.Log("[GameLogic.ReceivePlayerSerializeData] COW Data:\r\n" + _cowData);
        Debug.Log("[GameLogic.ReceivePlayerSerializeData] CS Data:\r\n" + _csData);

        FTKPlayerID _key = FTKPlayerID.Null;
        foreach (FTKPlayerID _id in GameFlowMC.Instance.m_IngamePlayerIDs)
        {
            if (_id.TurnIndex == _turnID)
            {
                _key = _id;
                break;
            }
        }

        PlayerSerialize _playerSerialize = new PlayerSerialize();
        _playerSerialize.m_InstData = _instData;
        _playerSerialize.m_PlayerID = _playerID;
        _playerSerialize.m_StateCOWData = _cowData;
        _playerSerialize.m_StateCSData = _csData;
        m_PlayerSerializeData[_key] = _playerSerialize;

        if (m_PlayerSerializeData.Count == GameFlowMC.Instance.m_IngamePlayerIDs.Count)
        {
            GameSerialize.Save(m_SaveGameFilename, m_PlayerSerializeData, m_IsAutoSave);
        }
        Debug.Log("[GameLogic.ReceivePlayerSerializeData] EXIT");
    }

    /// <summary>
    /// Stops sound, records the request in the static fields, disconnects if connected, and reloads
    /// the main scene, after which CheckLoadGame acts on the request.
    /// </summary>
    public void LoadMap(string _mapName)
    {
        AudioManager.Instance.StopAllSound();
        // Deactivated before the reload so neither this object nor GameFlow keeps updating during
        // the scene change.
        gameObject.SetActive(false);
        GameFlow.Instance.gameObject.SetActive(false);

        gAction = "loadmap";
        gLoadFilename = _mapName;

        if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            PhotonNetwork.Disconnect();
        }

        SceneManager.LoadScene("FTK_main");
    }

    /// <summary>
    /// Loaded maps always start as single player.
    /// </summary>
    private void _LoadMap(string _mapName)
    {
        m_GameMode = GameMode.SinglePlayer;
        uiStartGame.Instance.SetLoadMap(_mapName);
    }

    public void SaveAndQuit()
    {
        SaveAndQuitFadeFinish();
    }

    /// <summary>
    /// Ends the stats session, unpauses, clears any pending action, stops sound, and saves with
    /// quit-when-done, which fades out and reloads.
    /// </summary>
    private void SaveAndQuitFadeFinish()
    {
        FTKGameStats.Inst.SendEndSession();
        uiOptionsMenu.Instance.PauseGame(false);

        gAction = string.Empty;
        AudioManager.Instance.StopAllSound();
        Save(true, false);
    }

    /// <summary>
    /// Uses the resume file name, generating one if none is set, stores it under "LastSave" in
    /// PlayerPrefs for auto-resume, and saves through SaveGame.
    /// </summary>
    private void Save(bool _quitWhenDone, bool _isAutoSave)
    {
        // get current save/load filename
        string _filename = uiStartGame.Instance.GetResumeFilename();

        // if no filename specified, generate a new filename
        if (string.IsNullOrEmpty(_filename))
        {
            uiStartGame.Instance.GenerateResumeFilename();
            _filename = uiStartGame.Instance.GetResumeFilename();
        }

        if (m_IsDebugSaveFile)
        {
            // Inserts the index before the extension, so "resume.sav" with index 7 becomes
            // "resume_007.sav" and the next save uses 008. The name must contain a dot.
            int _dotIndex = _filename.LastIndexOf('.');
            string _baseName = _filename.Substring(0, _dotIndex);
            string _extension = _filename.Substring(_dotIndex, _filename.Length - _baseName.Length);
            _filename = _baseName + "_" + m_DebugSaveFileIndex.ToString("000") + _extension;
            m_DebugSaveFileIndex++;
        }

        // set the new filename for auto-resume on load
        PlayerPrefs.SetString("LastSave", _filename);

        // save the current game
        Instance.SaveGame(_filename, _quitWhenDone, _isAutoSave);
    }

    /// <summary>
    /// Shows the autosave indicator and saves without quitting; as an autosave its screenshot is
    /// delayed.
    /// </summary>
    public void AutoSave()
    {
        Debug.Log("Auto Saving");
        FTKUI.Instance.ShowAutoSave();
        Save(false, true);
    }

    /// <summary>
    /// Fades to black and then lets RestartFadeOutFinish tear the session down; it also serves as
    /// the continuation of the disconnect messages.
    /// </summary>
    [PunRPC]
    public void RestartGame()
    {
        FTKUI.ScreenFadeInfo[] _info = new FTKUI.ScreenFadeInfo[] { new FTKUI.ScreenFadeInfo(0, 1, .5f, new ContinueFSM(RestartFadeOutFinish)) };
        FTKUI.Instance.ScreenFade(Color.black, _info);
    }

    public void RestartGameRT()
    {
        FTKUI.ScreenFadeInfo[] _info = new FTKUI.ScreenFadeInfo[] { new FTKUI.ScreenFadeInfo(0, 1, .5f, new ContinueFSM(RestartFadeOutFinish)) };
        FTKUI.Instance.ScreenFadeRealtime(Color.black, _info);
    }

    /// <summary>
    /// Ends the session in a fixed order. It commits pending lore and stats, leaves the Steam lobby
    /// when one is recorded, unpauses, and writes any delayed autosave screenshot. It then clears
    /// gAction so the reload triggers no load, silences audio, releases Photon views, disconnects,
    /// and reloads the main scene.
    /// </summary>
    public void RestartFadeOutFinish()
    {
        LorePersistence.Instance.CommitPendingLores();
        FTKGameStats.Inst.SendEndSession();

        if (uiStartGame.Instance.m_SteamLobbyID != 0)
        {
            SteamMatchmaking.LeaveLobby((CSteamID)uiStartGame.Instance.m_SteamLobbyID);
        }

        uiOptionsMenu.Instance.PauseGame(false);

        if (m_DelaySaveScreenShot)
        {
            FTKScreenshot.DelaySaveNow();
        }

        gAction = string.Empty;

        AudioManager.Instance.AudioEvent("Mute_All_Exploration_Audio", null);
        AudioManager.Instance.StopAllSound();

        FTKHub.Instance.ReleaseAllPhotonView();

        PhotonNetwork.Disconnect();

        SceneManager.LoadScene("FTK_main");
    }

    private void _RestartGame()
    {
        uiStartGame.Instance.ShowStartPage();
    }

    /// <summary>
    /// Same flow as LoadMap, but it records "loadgame".
    /// </summary>
    public void LoadGame(string _gameName)
    {
        AudioManager.Instance.StopAllSound();
        gameObject.SetActive(false);
        GameFlow.Instance.gameObject.SetActive(false);

        gAction = "loadgame";
        gLoadFilename = _gameName;

        if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            PhotonNetwork.Disconnect();
        }

        SceneManager.LoadScene("FTK_main");
    }

    private void _LoadGame(string _gameName)
    {
        Debug.LogError("_LoadGame Shouldn't be called");
    }

    #region Reveal Stuff
    public void RevealMap()
    {
        foreach (HexLand _hl in FTKHex.Instance.m_AllLandHexes)
        {
            _hl.Reveal();
        }

        foreach (HexLand _hl in FTKHex.Instance.m_AllWaterHexes)
        {
            _hl.Reveal();
        }
    }

    /// <summary>
    /// Hides every hex, then re-reveals the area around each character within m_PlayerRevealRadius,
    /// so players keep sight of their surroundings.
    /// </summary>
    public void UnrevealMap()
    {
        foreach (HexLand _hl in FTKHex.Instance.m_AllLandHexes)
        {
            _hl.Unreveal();
        }

        foreach (HexLand _hl in FTKHex.Instance.m_AllWaterHexes)
        {
            _hl.Unreveal();
        }

        foreach (CharacterOverworld _c in FTKHub.Instance.m_CharacterOverworlds)
        {
            _c.m_HexLand.CheckReveal(Instance.m_PlayerRevealRadius, true);
        }
    }

    /// <summary>
    /// Broadcast wrapper so every peer reveals the same area.
    /// </summary>
    public void RevealHexLand(HexLand _hl, int _radius)
    {
        RPCAllSelf("RevealHexLandRPC", _hl.GetHexLandID(), _radius);
    }

    /// <summary>
    /// Besides revealing the area, marks every hex within the radius as discovered.
    /// </summary>
    [PunRPC]
    public void RevealHexLandRPC(HexLandID _hid, int _radius)
    {
        HexLand _hl = _hid.GetHexLand();
        _hl.CheckReveal(_radius, true);
    
        List<HexLand> _hexlands = new List<HexLand>();
        _hl.GetRange(_radius, HexLand.SelectType.All, _hexlands);
        for (int i = 0; i < _hexlands.Count; i++)
        {
            _hexlands[i].m_IsDiscovered = true;
        }
    }

    public void UnrevealHexLand(HexLand _hl, int _radius)
    {
        RPCAllSelf("UnrevealHexLandRPC", _hl.GetHexLandID(), _radius);
    }

    [PunRPC]
    public void UnrevealHexLandRPC(HexLandID _hid, int _radius)
    {
        HexLand _hl = _hid.GetHexLand();
        _hl.CheckUnreveal(_radius);
    }

    #endregion

    #region Shared Unlocks

    /// <summary>
    /// Used for All/Some App specific unlockables that work across all players
    /// </summary>
    [Flags]
    public enum SharedUnlocks
    {
        /// <summary>
        /// The flag values combine, so an entry that is both purchased and revealed holds 0x03.
        /// </summary>
        Purchased = 0x01,
        Revealed = 0x02,
    }

    [NonSerialized]
    public SharedUnlocks[] m_SharedPurchases;

    #endregion

    #region Environment Dim
    /// <summary>
    /// True from DimWorld until UndimWorld; SetCowShrinkWhileDim acts only while it is set.
    /// </summary>
    bool m_InRangeShowing = false;
    public bool InRangeShowing
    {
        get { return m_InRangeShowing; }
    }

    /// <summary>
    /// Overwrites the saved dim state, so UndimWorld restores this character hidden and at
    /// SCALE_TINY rather than as it looked before dimming.
    /// </summary>
    public void SetCowShrinkWhileDim(CharacterOverworld _cow)
    {
        if (m_InRangeShowing)
        {
            m_CowDimStates[_cow] = false;
            m_CowDimScales[_cow] = CharacterOverworld.SCALE_TINY;
        }
    }

    /// <summary>
    /// Visibility and scale each character had before dimming. DimWorld saves them the first time
    /// it sees a character and UndimWorld clears them, so repeated DimWorld calls keep the original
    /// values.
    /// </summary>
    Dictionary<CharacterOverworld, bool> m_CowDimStates = new Dictionary<CharacterOverworld, bool>();
    Dictionary<CharacterOverworld, float> m_CowDimScales = new Dictionary<CharacterOverworld, float>();

    [NonSerialized]
    public List<HexLand> m_InRangeHexLand = new List<HexLand>();
    [NonSerialized]
    public List<CharacterEventListener> m_InRangeCharacters = new List<CharacterEventListener>();

    /// <summary>
    /// This function processes the in range states and the possible dim character changes
    /// </summary>
    public void DimWorld(List<HexLand> _hexlands, List<CharacterEventListener> _chars, float scale, MiniHexInfo _mh)
    {
        // Records the in-range hexes and characters. With the grey world enabled, it shows each
        // in-range character at full size on the greyscale layer, greys a vehicle POI at reduced
        // alpha, and greys the camera at strength scale × alpha. The camera's second flag is on
        // only when the first hex is on the full or partial movement path and the path is not out
        // of range, so _hexlands must not be empty here. Portraits fade to 1 − scale.
        m_InRangeShowing = true;
        m_InRangeHexLand = _hexlands;
        m_InRangeCharacters = _chars;
        if (gEnableGreyWorld)
        {
            foreach (var _ch in _chars)
            {
                if (_ch)
                {
                    if (_ch.m_CharacterOverworld)
                    {
                        if (!m_CowDimStates.ContainsKey(_ch.m_CharacterOverworld))
                        {
                            m_CowDimStates[_ch.m_CharacterOverworld] = _ch.m_CharacterOverworld.IsVisible();
                        }

                        if (!m_CowDimScales.ContainsKey(_ch.m_CharacterOverworld))
                        {
                            m_CowDimScales[_ch.m_CharacterOverworld] = _ch.m_CharacterOverworld.m_Navigator.localScale.x;
                        }

                        _ch.m_CharacterOverworld.SetVisible(true);
                        _ch.m_CharacterOverworld.m_Navigator.localScale = Vector3.one;
                    }
                    
                    FTKHub.SetGreyScaleLayer(_ch.gameObject);
                }
            }

            // dotted line
            float _spriteAlpha = 1;
            if (_mh is MiniHexBoat || _mh is MiniHexAirShip || _mh is MiniHexUtility)
            {
                _spriteAlpha = VisualParams.Instance.m_PickupInRangeAlpha;
                m_DimVehicle = _mh;
                FTKHub.SetGreyScaleLayer(_mh.m_AttachedObject);
            }
            
            if (Movement.Instance.m_LastDrawPathMode == FTKHex.ActiveMode.OutOfRange ||
                (!Movement.Instance.m_HexList.Contains(_hexlands[0]) && !Movement.Instance.m_HexListPartial.Contains(_hexlands[0])))
            {
                OverworldCamera.Instance.SetGreyScale(true, false, scale * _spriteAlpha);
            }
            else
            {
                OverworldCamera.Instance.SetGreyScale(true, true, scale * _spriteAlpha);
            }
        }

        // While the encounter menu is open, the radius tutorial comes first. The enemy ship
        // tutorial shows only when the radius tutorial will not and the POI is an enemy camp that
        // is a boat.
        if (FTKUI.Instance.m_EncounterMenu.m_MenuOn)
        {
            if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.Radius))
            {
                FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Radius, false, true);
            }
            else if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.EnemyShip) &&
                _mh && _mh.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp && ((MiniHexEnemyCamp)_mh).IsBoat())
            {
                FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyShip, false, true);
            }
        }

        uiPortraitHolderManager.Instance.GetComponent<CanvasGroup>().alpha = 1 - scale;
    }

    /// <summary>
    /// Static switch; when it is false, DimWorld and UndimWorld only track state and portrait
    /// alpha.
    /// </summary>
    public static bool gEnableGreyWorld = true;

    // dotted line vehicle variable
    MiniHexInfo m_DimVehicle = null;

    /// <summary>
    /// This function unprocesses the in range states
    /// </summary>
    public void UndimWorld()
    {
        // Restores each in-range character's saved visibility and scale, and puts it and any
        // dimmed vehicle back on the overworld layer before greyscale is turned off. The saved
        // states are cleared and portraits return to full alpha whether or not the grey world is
        // enabled.
        if (gEnableGreyWorld)
        {
            foreach (var _ch in m_InRangeCharacters)
            {
                if (_ch)
                {
                    if (_ch.m_CharacterOverworld)
                    {
                        if (m_CowDimStates.ContainsKey(_ch.m_CharacterOverworld))
                        {
                            _ch.m_CharacterOverworld.SetVisible(m_CowDimStates[_ch.m_CharacterOverworld]);
                        }

                        if (m_CowDimScales.ContainsKey(_ch.m_CharacterOverworld))
                        {
                            var _scale = m_CowDimScales[_ch.m_CharacterOverworld];
                            _ch.m_CharacterOverworld.m_Navigator.localScale = new Vector3(_scale, _scale, _scale);
                        }
                    }
                    FTKHub.SetOverworldLayer(_ch.gameObject);
                }
            }

            // dotted line
            if (m_DimVehicle)
            {
                FTKHub.SetOverworldLayer(m_DimVehicle.m_AttachedObject);
                m_DimVehicle = null;
            }
            OverworldCamera.Instance.SetGreyScale(false, false, 0f);
        }

        m_InRangeShowing = false;
        m_CowDimStates.Clear();
        m_CowDimScales.Clear();

        uiPortraitHolderManager.Instance.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Counts in-range listeners that have no CharacterOverworld, which this method counts as
    /// enemies.
    /// </summary>
    public int GetInRangeEnemyCount()
    {
        var _enemyCount = 0;
        foreach (CharacterEventListener _grphcs in m_InRangeCharacters)
        {
            if (_grphcs.m_CharacterOverworld == null)
            {
                _enemyCount++;
            }
        }
        return _enemyCount;
    }

    #endregion

    #region In Game Checks

    /// <summary>
    /// Only the master client can save, and only while movement is in its Tracking state, its sub
    /// FSM is at OnStopAtHex2, or the current character's turn FSM is in ExploreDungeonMenu.
    /// </summary>
    public bool CanSave()
    {
        if (!IsMasterClient)
        {
            return false;
        }

        var _canSave = Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking";
        if (!_canSave)
        {
            _canSave = FTKUtil.GetCurrentSubFSM(Movement.Instance.m_MovementFSM).ActiveStateName == "OnStopAtHex2";

            if (!_canSave)
            {
                CharacterOverworld _cow = Instance.GetCurrentCOW();
                if (_cow && _cow.m_TurnEngage.ActiveStateName == "ExploreDungeonMenu")
                {
                    _canSave = true;
                }
            }
        }

        return _canSave;
    }

    public void OnApplicationQuit()
    {
        VELRALIA.DML.CloseAllConnections();
        Debug.Log("GameLogic::OnApplicationQuit");
    }

    #endregion

    #region Launcher event wrappers

    /// <summary>
    /// Flags the game as aborted and hides the action point label and portraits; both disconnect
    /// callbacks below call it.
    /// </summary>
    public void PrepareToDisconnect()
    {
        Debug.Log("PrepareToDisconnect");
        m_GameAborted = true;
        uiActionPointLabel.Instance.Hide();
        uiPortraitHolderManager.Instance.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Sets the NEW_LORE preference to 1 for the main screen, and shows the lore store alert only
    /// if the tracker HUD is active.
    /// </summary>
    public void SetNewLore()
    {
        PlayerPrefs.SetInt(StartGameFE.MainScreen.NEW_LORE, 1);

        if (uiGameTrackerHUD.Instance.gameObject.activeSelf)
        {
            uiGameTrackerHUD.Instance.m_FlagAlert.DisplayFlagAlert(FTKHub.Localized<Google2u.TextMenu>("STR_LoreStoreUpdated"));
        }
    }

    /// <summary>
    /// Sets the flag locally first, then on the other peers. The table is indexed directly, so the
    /// quest ID must be registered on every peer.
    /// </summary>
    public void SetQuestItemPickup(QuestLogicBase _quest)
    {
        _fullQuestTable[_quest.m_QuestID].m_IsItemPickedUp = true;
        RPCAllButSelf("SetQuestItemPickupRPC", _quest.m_QuestID);
    }

    [PunRPC]
    public void SetQuestItemPickupRPC(int _questID)
    {
        _fullQuestTable[_questID].m_IsItemPickedUp = true;
    }

    [PunRPC]
    public void WaitForDecayFinishRPC(ContinueFSM _cfsm)
    {
        StartCoroutine(WaitForDecayFinishRPC_CR(_cfsm));
    }

    /// <summary>
    /// Polls every frame until no hex is decaying, then continues the FSM; if the count is already
    /// zero it continues on the first run without yielding.
    /// </summary>
    private IEnumerator WaitForDecayFinishRPC_CR(ContinueFSM _cfsm)
    {
        while (m_DecayingHexCount > 0)
        {
            yield return null;
        }
        _cfsm.Continue();
    }

    #region debug

    /// <summary>
    /// _verbose is overwritten with true right away, so every call logs "group: message" in and out
    /// of the editor. A formatting failure logs the exception message and stack trace as errors
    /// instead.
    /// </summary>
    public static void DebugLog(FTKLog.LogGroup _g, string _s)
    {
        bool _verbose = !Application.isEditor;
        _verbose = true;
        if (_verbose)
        {
            try
            {
                var _string = String.Format("{0}: {1}", _g.ToString(), _s);
                Debug.Log(_string);
            }
            catch (Exception _ex)
            {
                Debug.LogError("[GameLogic.DebugLog] Exception when logging: " + _ex.Message + ", Stack trace: ");
                Debug.Log("\r\n\r\n");
                Debug.LogError(_ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Deletes the save, and only if that did not throw, deletes its screenshot, whose name is
    /// built by replacing the last three characters with "jpg" as SaveGame does. Failures are
    /// logged, not thrown.
    /// </summary>
    public static void DeleteSaveFile(string _s)
    {
        var _success = true;
        try{
            System.IO.File.Delete(_s);
        }
        catch (Exception ex)
        {
            Debug.LogFormat("Exception deleting save file {0}: {1}", _s, ex);
            _success = false;
        }

        if (_success)
        {
            string _screenshotFilename = _s.Substring(0, _s.Length - 3);
            _screenshotFilename += "jpg";
            try
            {
                System.IO.File.Delete(_screenshotFilename);
            }
            catch (Exception ex)
            {
                Debug.LogFormat("Exception deleting save image file {0}: {1}", _screenshotFilename,  ex);
            }
        }
    }

    #endregion

    /// <summary>
    /// Mirrors Unity's application focus callback.
    /// </summary>
    [NonSerialized]
    public bool m_HasFocus = true;

    public void OnApplicationFocus(bool _f)
    {
        m_HasFocus = _f;
    }

    #region Online Resume

    /// <summary>
    /// Selects which of the four parallel resume arrays an incoming ResumeObjectList call fills.
    /// </summary>
    public enum ResumeListType
    {
        Prefab = 0,
        ViewID = 1,
        InitParams = 2,
        StateParams = 3,
    }

    /// <summary>
    /// Parallel arrays that share an index per object: prefab name, Photon view ID, instantiation
    /// data and saved state string. All four must be filled before processing starts, and they are
    /// released when it finishes.
    /// </summary>
    object[] ResumeObjects;
    object[] ResumeVids;
    object[] ResumeInitParams;
    object[] ResumeObjectState;

    /// <summary>
    /// Stores one resume array per call. The call with _startProcessing true starts object
    /// creation, and its continuation fires only after every object exists; the other calls
    /// continue at once, so their arrays must arrive before the starting call.
    /// </summary>
    [PunRPC]
    public void ResumeObjectList(ResumeListType t, object[] _ht, bool _startProcessing, ContinueFSM _cfsm)
    {
        switch (t)
        {
            case ResumeListType.Prefab:
                ResumeObjects = _ht;
                break;
            case ResumeListType.ViewID:
                ResumeVids = _ht;
                break;
            case ResumeListType.InitParams:
                ResumeInitParams = _ht;
                break;
            case ResumeListType.StateParams:
                ResumeObjectState = _ht;
                break;
        }

        if (_startProcessing)
        {
            StartCoroutine(ResumeCreateObject_CR(_cfsm));
        }
        else
        {
            _cfsm.Continue();
        }
    }

    private static int _deserializeToInt(object pObject)
    {
        return Convert.ToInt32(pObject);
    }

    /// <summary>
    /// Recreates the saved mini hex at index k. It reads the big and small hex indices from the
    /// instantiation data at the slots given by InstantiationDataPOI and instantiates the prefab
    /// from Resources at that hex. It then sets the view's instantiation data and view ID before
    /// calling Awake2 and restoring the state string. A bad hex index is logged and that object is
    /// skipped.
    /// </summary>
    public static void ResumeMiniHex(int k, object[] _prefabs, object[] _vids, object[] _states, object[] _init)
    {
        string _prefabName = (string)_prefabs[k];
        object[] _initData = (object[])_init[k];
        HexLandID _hexID = null;
        try
        {
            int _bigIndexSlot = FTKUtil.DeserializeInt(MiniHexInfo.InstantiationDataPOI.BigHexIndex);
            int _bigIndex = FTKUtil.DeserializeInt(_initData[_bigIndexSlot]);
            int _smallIndexSlot = FTKUtil.DeserializeInt(MiniHexInfo.InstantiationDataPOI.SmallHexIndex);
            int _smallIndex = FTKUtil.DeserializeInt(_initData[_smallIndexSlot]);
            _hexID = new HexLandID(_bigIndex, _smallIndex);
        }
        catch (Exception _ex)
        {
            Debug.LogError("[GameLogic.ResumeMiniHex] Fatal error creating mini hex: " + _ex.Message);
            Debug.LogException(_ex);
            return;
        }

        HexLand _hl = FTKHex.Instance.GetHexLand(_hexID);
        GameObject _go = (GameObject)Instantiate(Resources.Load(_prefabName), _hl.transform.position, Quaternion.identity);
        PhotonView _view = _go.GetComponent<PhotonView>();
        _view.instantiationData = _initData;
        _view.viewID = (int)_vids[k];
        MiniHexInfo _mhi = _go.GetComponent<MiniHexInfo>();
        _mhi.Awake2();
        _mhi.StateDataDeserialize((string)_states[k], true);
    }

    /// <summary>
    /// Creates the objects in order and yields one frame after every batchSize objects, so with a
    /// batch of 10 it yields after objects 10, 20 and so on. The continuation runs before the
    /// arrays are released.
    /// </summary>
    private IEnumerator ResumeCreateObject_CR(ContinueFSM _cfsm)
    {
        int batchSize = SerializeGO.Instance.m_OnlineResumeBatchSize2;
        for (int i = 0; i < ResumeObjects.Length; i++)
        {
            ResumeMiniHex(i, ResumeObjects, ResumeVids, ResumeObjectState, ResumeInitParams);
            if ((i + 1) % batchSize == 0)
            {
                yield return null;
            }
        }

        _cfsm.Continue();
        ResumeObjects = null;
        ResumeVids = null;
        ResumeInitParams = null;
        ResumeObjectState = null;
    }

    #endregion

    /// <summary>
    /// Base prices come from TownManager, except boat repair, which is fixed at 15; any other
    /// service type costs 0.
    /// </summary>
    public int GetServiceBaseCost(MiniHexServiceType _serviceType)
    {
        int _cost = 0;
        switch (_serviceType)
        {
            case MiniHexServiceType.Inn:
                _cost = m_TownManager.m_BaseInnCost;
                break;
            case MiniHexServiceType.Healer:
                _cost = m_TownManager.m_BaseHealerCost;
                break;
            case MiniHexServiceType.Priest:
                _cost = m_TownManager.m_BasePriestCost;
                break;
            case MiniHexServiceType.Meditation:
                _cost = m_TownManager.m_BaseMeditationCost;
                break;
            case MiniHexServiceType.BoatRepair:
                _cost = 15;
                break;
        }
        return _cost;
    }

    #region Photon callbacks

    bool m_DoReconnect;

    /// <summary>
    /// Stores the cause and sends it to game stats. The listed timeout, server, connect and
    /// authentication causes also set m_DoReconnect.
    /// </summary>
    public override void OnConnectionFail(DisconnectCause cause)
    {
        base.OnConnectionFail(cause);
        m_PhotonDisconnectCause = cause.ToString();
        FTKGameStats.Inst.SendDisconnect(m_PhotonDisconnectCause);
        Debug.LogFormat("GameLogic::OnConnectionFail: {0}", cause);

        switch (cause)
        {
            case DisconnectCause.InternalReceiveException:
            case DisconnectCause.DisconnectByClientTimeout:
            case DisconnectCause.DisconnectByServerTimeout:
            case DisconnectCause.DisconnectByServerUserLimit:
            case DisconnectCause.DisconnectByServerLogic:
            case DisconnectCause.ExceptionOnConnect:
            case DisconnectCause.Exception:
            case DisconnectCause.InvalidRegion:
            case DisconnectCause.MaxCcuReached:
            case DisconnectCause.InvalidAuthentication:
                m_DoReconnect = true;
                break;
        }
    }

    /// <summary>
    /// Logs only once the game has started, so joins during the start menu pass through unlogged.
    /// </summary>
    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();
        if (!uiStartGame.Instance.m_GameStarted)
        {
            return;
        }
        Debug.Log("GameLogic::OnJoinedRoom");
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        base.OnPhotonJoinRoomFailed(codeAndMsg);
        if (!uiStartGame.Instance.m_GameStarted)
        {
            return;
        }
        Debug.LogFormat("GameLogic::OnPhotonJoinRoomFailed: {0}", codeAndMsg[1]);
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        base.OnFailedToConnectToPhoton(cause);
        if (!uiStartGame.Instance.m_GameStarted)
        {
            return;
        }
        Debug.LogFormat("GameLogic::OnFailedToConnectToPhoton: {0}", cause.ToString());
    }

    /// <summary>
    /// Once the game has started, another player leaving ends the game for this peer. The cause
    /// becomes "playerLeft" and the HUD is hidden. If the global message panel is active, it is
    /// replaced by a player-left message that continues into RestartGame, and the chat box, when
    /// present, gets the same text.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (!uiStartGame.Instance.m_GameStarted)
        {
            return;
        }

        Debug.Log("GameLogic::OnPhotonPlayerDisconnected");
        base.OnPhotonPlayerDisconnected(otherPlayer);
        m_PhotonDisconnectCause = "playerLeft";
        PrepareToDisconnect();

        string _msg = FTKHub.Localized<Google2u.TextMisc>("STR_chat_player_left");
        _msg = string.Format(_msg, otherPlayer.NickName);
        if (FTKUI.Instance.m_GlobalMessage.gameObject.activeInHierarchy)
        {
            MessageCoordinator.Instance.ClearMessageInstance();
            FTKUI.Instance.EnableGlobalMessage(_msg, new ContinueFSM(RestartGame), 0f, FTKInput.InputMode.SystemUI, true, true);
        }

        if (uiChatBox.Instance)
        {
            uiChatBox.Instance.AddMessage(Color.white, string.Empty, _msg);
        }
    }

    /// <summary>
    /// Unlike the player-left callback this runs even before the game starts. It re-initializes
    /// cached DLC rights, marks the enemy cache for rebuilding, and shows the restart message if
    /// the global message panel is active.
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        Debug.Log("GameLogic::OnDisconnectedFromPhoton");
        GameCache.Cache.DLCRights.Initialize();
        GameCache.Cache.Enemies.NeedsRebuild = true;
        base.OnDisconnectedFromPhoton();
        PrepareToDisconnect();

        if (FTKUI.Instance.m_GlobalMessage.gameObject.activeInHierarchy)
        {
            MessageCoordinator.Instance.ClearMessageInstance();
            string _msg = FTKHub.Localized<Google2u.TextMisc>("STR_chat_currentPlayer_left");
            FTKUI.Instance.EnableGlobalMessage(_msg, new ContinueFSM(RestartGame), 0f, FTKInput.InputMode.SystemUI, true, true);
        }
    }

    #endregion

    #region resume

    [InspectorHeader("Cow Movement")]
    [InspectorDivider]
    public float m_GroupRadius = 0.2f;
    public float m_MicroMoveSpeed = 0.1f;
    public float m_HexAttackPosScale = 0.3f;
    public float m_HexSneakDist = 0.2f;

    [InspectorHeader("Cloud")]
    [InspectorDivider]
    public int m_PlayerRevealRadius = 3;
    public int m_SpellRevealRadius = 3;
    public Vector3 CloudRevealDirection = new Vector3(0, 1, 0.5f);
    public int m_MinCloudReveal = 2;
    public float m_HexLandCloudRadius = 3;
    public float m_CloudRevealRatio = 0.4f;
    public float m_LookAtTurnRate = 0.2f;

    [InspectorHeader("Map Generation")]
    [InspectorDivider]
    public float m_MapBoundScale = 0.8f;

    [InspectorHeader("Penalty")]
    [InspectorDivider]
    public float m_PoisonStatPenalty = 0.05f;
    public int m_PoisonDmgPerLvl = 3;
    public float m_CurseStatMultiplier = 0.65f;
    public float m_TownTeleportSkillMod = 0.02f;
    public float m_DiseaseSpreadChance = 0.25f;

    [InspectorHeader("Misc")]
    [InspectorDivider]
    public int m_EncounterScanRadius = 2;
    public float m_WeaponBaseCritChance = 0.05f;
    public int m_HoboCharityPrice = 40;

    /// <summary>
    /// This constant holds a tag to register for deserializing final. This tag is only
    /// shared by the master client throughout the entire game. Never forget it!
    /// </summary>
    static string DeserializeFinalSync = "DeserializeFinalSync";

    [InspectorTooltip("The percent of total realm enemies to start on the map when morning comes")]
    [InspectorHeader("Enemy Spawning")]
    public float m_StartMorningEnemyPercent = .6f;
    [InspectorTooltip("The percent of total realm enemies to start on the map when night comes")]
    public float m_StartNightEnemyPercent = .7f;

    public int m_MaxSideQuestCount = DEFAULT_MAX_SIDEQUEST_COUNT;

    #region Schedule Event

    /// <summary>
    /// Timeline events sorted by ascending m_RoundCount; QueueEventRPC keeps that order and
    /// AdvanceScheduleEvent counts the events down. The event sequences treat index 0 as the event
    /// that is firing.
    /// </summary>
    [FTKSerialize]
    public List<ScheduleEvent> m_ScheduleEvents = new List<ScheduleEvent>();

    /// <summary>
    /// None marks an event that has already fired and is waiting for AdvanceScheduleEvent to remove
    /// it.
    /// </summary>
    public enum EventType
    {
        None = -1,
        Chaos = 0,
        Scourge = 1,
        Kraken = 2,
        LoreStoreStore = 3,
        Planetary = 4
    }

    /// <summary>
    /// m_RoundCount is the number of rounds until the event fires and is counted down in place;
    /// Scourge events use the hex ID to find their haunt.
    /// </summary>
    public class ScheduleEvent
    {
        [FTKSerialize]
        public EventType m_Type;
        [FTKSerialize]
        public int m_RoundCount;
        [FTKSerialize]
        public HexLandID m_HexlandID;

        public ScheduleEvent(EventType _t, int _r, HexLandID _hexID)
        {
            m_Type = _t;
            m_RoundCount = _r;
            m_HexlandID = _hexID;
        }
    }

    #endregion

    [FTKSerialize]
    // keys are constant but values are limited to what the game is serializing over saves
    public Dictionary<FTK_statistic.ID, int> m_PerRunStats = new Dictionary<FTK_statistic.ID, int>();
    
    /// <summary>
    /// Player data collected during a save and keyed by in-game player ID; GameSerialize.Save runs
    /// once there is an entry for every player.
    /// </summary>
    Dictionary<FTKPlayerID, PlayerSerialize> m_PlayerSerializeData = new Dictionary<FTKPlayerID, PlayerSerialize>();

    /// <summary>
    /// Manager state strings keyed by each manager's GameObject name, so manager names must be
    /// unique and stay the same between save and load.
    /// </summary>
    [FTKSerialize]
    public Dictionary<string, string> m_ManagersData;

    /// <summary>
    /// This is the final callback for deserializing. At this point, the whole deserializing process has finished.
    /// </summary>
    Action m_DeserializeFinalAction = null;

    /// <summary>
    /// Fills the serialized fields before a save: each manager's state string by name, the dungeon
    /// character and dungeon hex as IDs taken from GameFlow, and the current per-run statistics.
    /// </summary>
    public override void StateDataSerializePrepare()
    {
        base.StateDataSerializePrepare();

        m_ManagersData = new Dictionary<string, string>();
        foreach (var man in _managerList)
        {
            string _data = man.StateDataSerialize(true);
            m_ManagersData[man.name] = _data;
        }

        if (GameFlow.Instance.m_DungeonEnterCow)
        {
            m_DungeonEnterCow = GameFlow.Instance.m_DungeonEnterCow.m_FTKPlayerID;
        }

        if (GameFlow.Instance.m_DungeonEntered)
        {
            m_DungeonEntered = GameFlow.Instance.m_DungeonEntered.m_HexLand.GetHexLandID();
        }

        m_PerRunStats.Clear();
        foreach (VELRALIA.sPlayerStatistic _stat in StatsAchievements.StatsAchievements.GetAllPlayerPerRunStatistics())
        {
            // Enum.Parse throws if a statistic name has no matching FTK_statistic.ID value.
            FTK_statistic.ID _statID = (FTK_statistic.ID)Enum.Parse(typeof(FTK_statistic.ID), _stat.Name);
            m_PerRunStats[_statID] = _stat.Value.Value;
        }
    }

    /// <summary>
    /// Restores managers from m_ManagersData by name, so every manager present needs a saved entry.
    /// It then fixes up every quest, filling out definition info only when PostDeserialized returns
    /// true, restores the per-run statistics, and calls the base method last.
    /// </summary>
    public override void StateDataDeserializeDone()
    {
        foreach (var man in _managerList)
        {
            man.StateDataDeserialize(m_ManagersData[man.name], true);
        }

        foreach (QuestLogicBase _quest in _fullQuestTable.Values)
        {
            _quest.CorrectQuestPropertiesAtLoadGame();
            if (_quest.PostDeserialized(true) && _quest.HasQuestDefID())
            {
                _quest.QuestDefFillOutInfo(true);
            }
            _quest.AssignDescription();
        }

        foreach (KeyValuePair<FTK_statistic.ID, int> _stat in m_PerRunStats)
        {
            StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(_stat.Key, _stat.Value);
        }

        base.StateDataDeserializeDone();
    }

    /// <summary>
    /// Registers the completion callback under the DeserializeFinalSync tag, then packs the game
    /// logic, game flow and quest states into one compressed JSON payload and sends it to
    /// ClientDeserializeFinalRPC on every peer.
    /// </summary>
    public void DeserializeFinal(GameSerialize _gameSerialize, Action _onFinished)
    {
        m_DeserializeFinalAction = _onFinished;

        // The finish callback runs once every client has reported back through DeserializeFinalRPC.
        WaitForClientReady(DeserializeFinalSync, m_DeserializeFinalAction);
        // For now everyone needs to receive the serialize state data.
        // Note: The SerlizeGO class can handle the case when the master client doesn't create the mini
        // hexes and provide the intiantiationData so it is not needed in the DeserializeFinal call.
        GameStatesSerialize _finalStates = new GameStatesSerialize();
        _finalStates.m_GameLogicStates = _gameSerialize.m_GameStates.m_GameLogicStates;
        _finalStates.m_GameFlowStates = _gameSerialize.m_GameStates.m_GameFlowStates;
        _finalStates.m_QuestList = _gameSerialize.m_GameStates.m_QuestList;
        _finalStates.m_QuestIDs = _gameSerialize.m_GameStates.m_QuestIDs;

        JsonSerializerSettings _settings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto
        };

        string _finalStatesSerialized = JsonConvert.SerializeObject(_finalStates, _settings);
        byte[] _serializedCompressed = GameSerialize.Compress(_finalStatesSerialized);
        // Sent to all clients including this one.
        RPCAllSelf("ClientDeserializeFinalRPC", _serializedCompressed);
    }

    /// <summary>
    /// this function deserializes all the states from local data
    /// </summary>
    private IEnumerator DeserializeFinalCR()
    {
        // Runs DeserializeFinalRPC on every mini hex and yields a frame whenever more than
        // m_YieldTime seconds have passed since the last yield, which spreads a large map over
        // several frames. When done it reports readiness through the DeserializeFinalRPC RPC.
        var lastTime = Time.realtimeSinceStartup;
        if (SerializeGO.Instance.m_ShowLog)
        {
            Debug.Log("ClientDeserializeFinalRPC");
        }

        // deserialize mini hexes
        int mhiCalled = 0;
        lastTime = Time.realtimeSinceStartup;
        foreach (var t in FTKHex.Instance.m_MiniHexList.Keys)
        {
            var _mhis = FTKHex.Instance.m_MiniHexList[t];
            foreach (var mhi in _mhis)
            {
                mhiCalled++;
                mhi.DeserializeFinalRPC();
                if (Time.realtimeSinceStartup - lastTime > SerializeGO.Instance.m_YieldTime)
                {
                    yield return null;
                    lastTime = Time.realtimeSinceStartup;
                }
            }
        }

        RPC("DeserializeFinalRPC", null);
    }

    /// <summary>
    /// Decompresses the states and, as RegisterQuestRPC does, drops the payload if any $type is not
    /// a game type. Non-master peers apply the states, then every peer restores sanctums,
    /// recomputes character stats, restores dungeon references and starts the mini-hex pass.
    /// </summary>
    [PunRPC]
    public void ClientDeserializeFinalRPC(byte[] _gameStatesSerialize)
    {
        var _resultLen = 0;
        var _result = GameSerialize.Decompress(_gameStatesSerialize, ref _resultLen);
        if (!_hasOnlyGameTypeNames(_result))
        {
            Debug.LogError("[GameLogic.ClientDeserializeFinalRPC] Game state data contains an unexpected type, ignored");
            return;
        }
        JsonSerializerSettings _settings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto
        };

        var _finalStates = JsonConvert.DeserializeObject(_result, typeof(GameStatesSerialize), _settings) as GameStatesSerialize;

        // deserialize other managers
        if (!IsMasterClient)
        {
            _finalStates.Deserialize();
        }
        m_SanctumManager.DeserializeSanctum();
        foreach (var _cow in FTKHub.Instance.m_CharacterOverworlds)
        {
            _cow.m_CharacterStats.UpdateAllCharacterStats(true);
        }
        // Dungeon references are restored only when some player is in a dungeon. A mismatch
        // between the two saved IDs is logged, and each one that was found is still applied.
        if (FTKHub.Instance.AnyPlayersInDungeon())
        {
            var _cowFound = !FTKPlayerID.IsNull(m_DungeonEnterCow);
            var _dungeonFound = !HexLandID.IsNull(m_DungeonEntered);
            if (_cowFound != _dungeonFound)
            {
                Debug.LogErrorFormat("DungeonEnterCow and m_DungeonEntered don't not match {0} {1}", _cowFound, _dungeonFound);
            }

            if (_cowFound)
            {
                GameFlow.Instance.m_DungeonEnterCow = FTKHub.Instance.GetCharacterOverworldByFID(m_DungeonEnterCow);
            }

            if (_dungeonFound)
            {
                var _hex = m_DungeonEntered.GetHexLand();
                GameFlow.Instance.m_DungeonEntered = (MiniHexDungeon)(_hex.m_POI ? _hex.m_POI : _hex.m_AirPOI);
            }

            var _count = FTKHub.Instance.m_CharacterOverworlds.Count;
            // Steps the current turn back by one with wrap-around: with 3 players and turn index 0
            // the result is (0 − 1 + 3) % 3 = 2.
            var _currentTurnPlayerIdx = (GameFlowMC.Instance.m_PlayerCurrentTurn.m_TurnIndex - 1 + _count) % _count;
            foreach (var _cow in FTKHub.Instance.m_CharacterOverworlds)
            {
                if (_cow.m_FTKPlayerID.m_TurnIndex == _currentTurnPlayerIdx)
                {
                    GameFlowMC.Instance.m_PlayerCurrentTurn = _cow.m_FTKPlayerID;
                    break;
                }
            }
        }

        StartCoroutine(DeserializeFinalCR());
    }

    /// <summary>
    /// Marks this peer ready under DeserializeFinalSync.
    /// </summary>
    [PunRPC]
    public void DeserializeFinalRPC()
    {
        ClientReady(DeserializeFinalSync);
    }

    #endregion
} // end of class
