/*
 * Runs an encounter session: a sequence of encounters (battles, chests, doors, traps, stairs,
 * empty rooms, loot) on one or more hexes, kept in step across clients with Photon RPCs.
 * InitiateEncounterSession serializes EncounterSessionData to JSON, and the RPC handler rebuilds
 * it on each receiver. InitiateCurrentEncounter then picks a Commence handler by encounter type
 * and waits on acknowledgements from the clients present at encounter start. Battles run
 * CommenceBattle, CommenceBattleRPC, StartNextCombatRound, UpdateTime, StartNextCombatRound2 and
 * CombatCycleEnd, which loops back through UpdateFightOrder until a side is gone;
 * CombatPlayerVictory then builds the loot. Non-combat rooms use a vote queue driven by m_VoteFSM
 * and m_LootCollectionFSM, and EncounterFinished either moves to the next encounter or ends the
 * session with a timed StartEndCombatSequence. Most broadcasts come only from the master client,
 * while the combatant lists, enemy statuses and fight order are kept on every instance.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using HutongGames.PlayMaker;
using GameCache;
using GridEditor;
using Newtonsoft.Json;


public class EncounterSessionMC : FTKNetworkMC
{
    /// <summary>
    /// One slot on the attack timeline. m_TTA is the time left before this combatant acts. Lists of
    /// entries sort ascending, so after a sort m_FightOrder[0] is the next one to act.
    /// </summary>
    public class FightOrderEntry : IComparable
    {
        public FTKPlayerID m_Pid;
        /// <summary>
        /// Counts down through AdvanceTime and is floored at zero. m_EntryID breaks ties between
        /// equal times; ComputeFightOrder hands out m_ActiveTimePortraitID values as entry ids.
        /// </summary>
        public float m_TTA;
        public int m_EntryID;

        /// <summary>
        /// The starting time comes from the combatant dummy's combat quickness, converted by
        /// GetQuicknessToTime. The dummy for _pid must already be registered in EncounterSession,
        /// including when Deserialize builds an entry.
        /// </summary>
        public FightOrderEntry(FTKPlayerID _pid, int _entryID)
        {
            m_Pid = new FTKPlayerID(_pid);
            m_TTA = FTKUtil.GetQuicknessToTime(EncounterSession.Instance.GetDummyByFID(m_Pid).GetCombatQuickness(true));
            m_EntryID = _entryID;
        }

        /// <summary>
        /// Copies all three fields and never looks up a dummy, unlike the other constructor.
        /// </summary>
        public FightOrderEntry(FightOrderEntry _foe)
        {
            m_Pid = new FTKPlayerID(_foe.m_Pid);
            m_TTA = _foe.m_TTA;
            m_EntryID = _foe.m_EntryID;
        }


        /// <summary>
        /// A smaller TTA value is put in front for the next round.
        /// </summary>
        public int CompareTo(object obj)
        {
            // A null argument compares as smaller, so it would sort ahead of this entry.
            if (obj == null) { return 1; }
            FightOrderEntry _otherFOE = (FightOrderEntry)obj;
            if (m_TTA > _otherFOE.m_TTA) { return 1; }
            if (m_TTA < _otherFOE.m_TTA) { return -1; }

            // Equal times fall back to entry id. For example, two entries both at TTA 2.0 with ids
            // 3 and 5 sort with id 3 first.
            return m_EntryID.CompareTo(_otherFOE.m_EntryID);
        }

        /// <summary>
        /// Byte layout: the FTKPlayerID bytes, then the float TTA, then the int entry id.
        /// </summary>
        public static byte[] Serialize(object customobject)
        {
            var _foe = (FightOrderEntry)customobject;

            byte[] _bPid = FTKPlayerID.Serialize(_foe.m_Pid);
            // The buffer is sized by SerializedSize. Deserialize starts reading the float at
            // FTKPlayerID.SerializedSize(), so the id bytes written here must be exactly that long
            // for both sides to line up.
            byte[] _bytes = new byte[SerializedSize()];
            int _gauge;
            for (_gauge = 0; _gauge < _bPid.Length; _gauge++)
            {
                _bytes[_gauge] = _bPid[_gauge];
            }

            // Each Protocol.Serialize call writes at _index and moves it forward by the size of
            // the value, so the entry id lands right after the TTA.
            int _index = _bPid.Length;
            Protocol.Serialize(_foe.m_TTA, _bytes, ref _index);
            Protocol.Serialize(_foe.m_EntryID, _bytes, ref _index);

            return _bytes;
        }

        /// <summary>
        /// Reads the fields back in the same order Serialize wrote them.
        /// </summary>
        public static object Deserialize(byte[] bytes)
        {
            FTKPlayerID _pid = (FTKPlayerID)FTKPlayerID.Deserialize(bytes);
            int _index = FTKPlayerID.SerializedSize();
            float _tta;
            Protocol.Deserialize(out _tta, bytes, ref _index);
            int _entryID;
            Protocol.Deserialize(out _entryID, bytes, ref _index);

            // The constructor computes a TTA from the local dummy. The next line replaces it, so
            // the receiver ends up with the sender's value.
            FightOrderEntry _foe = new FightOrderEntry(_pid, _entryID);
            _foe.m_TTA = _tta;

            return _foe;
        }

        /// <summary>
        /// For example, if FTKPlayerID.SerializedSize() is n, an entry takes n + 8 bytes: 4 for the
        /// float and 4 for the int.
        /// </summary>
        public static int SerializedSize()
        {
            return sizeof(float) + sizeof(int) + FTKPlayerID.SerializedSize();
        }

        public void AdvanceTime(float _t)
        {
            // Mathf.Clamp with min 0 raises any negative result to zero. For example, TTA 1.5
            // advanced by 2.0 gives -0.5, which becomes 0.
            m_TTA -= _t;
            m_TTA = Mathf.Clamp(m_TTA, 0.0f, m_TTA);
        }
    }

	/// <summary>
	/// Cache behind Instance, filled on first access.
	/// </summary>
	private static EncounterSessionMC gEncounterSession;

    /// <summary>
    /// The loot and vote PlayMaker FSMs. Most vote and loot steps below move forward by sending
    /// named events to one of these two.
    /// </summary>
    public PlayMakerFSM m_LootCollectionFSM;
    public PlayMakerFSM m_VoteFSM;
    /// <summary>
    /// Replaced wholesale by the JSON copy in InitiateEncounterSessionRPC, so every receiver works
    /// from the same deserialized data.
    /// </summary>
    public EncounterSessionData m_SessionData = new EncounterSessionData();
    /// <summary>
    /// Information about all the combatants (players and enemies) within this session
    /// (including ones that fled and all).
    /// </summary>
    [System.NonSerialized]
    public FTKPlayerID[] m_AllCombtatants;
    /// <summary>
    /// Players from m_AllCombtatants who were not waiting to respawn when the current encounter
    /// began. RemoveCombatant shrinks this list. Enemies are never in it; they live in
    /// m_EnemyStatuses.
    /// </summary>
    [System.NonSerialized]
    public List<FTKPlayerID> m_AllCombtatantsAlive;
    /// <summary>
    /// Snapshot of the connected clients, taken in InitiateCurrentEncounter. RPC_Clients broadcasts
    /// and the acknowledgement helper are built from this set. PlayerDisconnect prunes it.
    /// </summary>
    [System.NonSerialized]
    public FTKPlayerID[] m_AllClientAtEncounterStart;
    /// <summary>
    /// Order in which players vote. It carries ExplicitSync, and the methods that edit it push it
    /// with SyncMember afterwards.
    /// </summary>
    [System.NonSerialized]
    [ExplicitSync]
    public List<FTKPlayerID> m_VoteQueue = new List<FTKPlayerID>();
    [System.NonSerialized]
    public bool m_SomeoneFledThisTurn;
    /// <summary>
    /// Characters who fled while not in a dungeon. InitiateNextEncounter drops them from the
    /// combatants, and ReturnToOverworld clears the list.
    /// </summary>
    [System.NonSerialized]
    public List<CharacterOverworld> m_FleePlayerList;
    [System.NonSerialized]
    public int m_VoteReadyCount;
    /// <summary>
    /// The player who most recently took a combat turn, or the first voter in local play.
    /// CombatCycleEnd uses it as the loot winner.
    /// </summary>
    [System.NonSerialized]
    public FTKPlayerID m_PlayerAttacker = FTKPlayerID.Null;

    /// <summary>
    /// Delays in seconds passed to StartEndCombatSequence. CombatCycleEnd uses the die time, and
    /// FinalEncounterFinished chooses among the other three.
    /// </summary>
    public float m_RetWorldTimeVictory = 4.0f;
    public float m_RetWorldTimeDie = 6.0f;
    public float m_RetWorldDungeonMenu = 0.5f;
    public float m_RetWorldDungeonNoMenu = 2.5f;


    /// <summary>
    /// Rebuilt at every encounter start and reveal battle. Each Wait call pairs a method name with
    /// an acknowledgement id that the matching client RPC must echo.
    /// </summary>
    private WaitForClientAcknowledge m_WaitForClientAck;
    /// <summary>
    /// Keyed by FTKPlayerID(index, -1), one entry per enemy in the current encounter. Entries
    /// marked dead stay in the dictionary, so loot and end checks can still read their flags.
    /// </summary>
    private Dictionary<FTKPlayerID, EnemyStatus> m_EnemyStatuses = new Dictionary<FTKPlayerID, EnemyStatus>();
    private List<MiniHexDungeon.RoomInfo> m_EnemyEncounters = new List<MiniHexDungeon.RoomInfo>();
    /// <summary>
    /// Statuses taken out of m_EnemyStatuses by DeactivateEnemyStatus; they are kept here instead
    /// of being dropped.
    /// </summary>
    private List<EnemyStatus> m_InactiveEnemyStatuses = new List<EnemyStatus>();
    private HexLandID[] m_HexLandIDs;
    private bool m_IsEnemyCamp;
    private MiniHexDungeon.EncounterType m_EncounterType;
    private EncounterSessionMC.EncounterLocation m_EncounterLocation;
    /// <summary>
    /// One int reused by encounter type: an FTK_enemySet.ID for battles and an FTK_Message.ID for
    /// stairs, empty rooms and dungeon mini encounters. A value of -1 means no enemy set.
    /// </summary>
    private int m_EncounterContext;
    [System.NonSerialized]
    public List<FightOrderEntry> m_FightOrder;
    [System.NonSerialized]
    public bool m_IsInCombat;
    [System.NonSerialized]
    public float m_CombatTimeElapsed;
    public FTKPlayerID m_WinningPlayerID;
    /// <summary>
    /// Chooses who acts first in CommenceBattleRPC, and whether StartNextCombatRound2 forces the
    /// first enemy attack onto m_ThisPlayer.
    /// </summary>
    private GameFlow.CombatType m_CombatInitiative;
    private FTKPlayerID m_ThisPlayer;
    [ExplicitSync]
    public bool m_DoKeepDiorama = false;
    /// <summary>
    /// Quest id mapped to the number of that quest's enemies still alive. It is counted up in
    /// InitiateCurrentEncounter and down in RemoveCombatant. A count of 0 completes a bounty in
    /// CombatPlayerVictory.
    /// </summary>
    private Dictionary<int, int> m_QuestEnemyCounts = new Dictionary<int, int>();
    private MiniHexInfo m_POI;
    private VoteButton.VoteOption m_VoteOption;
    /// <summary>
    /// Set in RemoveCombatant when a kraken head or tentacle is removed. If either is set, the next
    /// CombatCycleEnd ends the fight as a victory.
    /// </summary>
    private EnemyStatus m_KrakenHead;
    private List<EnemyStatus> m_KrakenTentacles = new List<EnemyStatus>();
    public VoteType m_VoteType;
    private FTKPlayerID m_vpid;
    private bool m_IsEncounterCleared;
    [System.NonSerialized]
    public bool m_EncounterStarted;
    /// <summary>
    /// Index into m_SessionData.EncounterDatas for the encounter being played. It only grows, in
    /// CommenceNextEncounter, and resets to 0 when a session starts.
    /// </summary>
    private int m_ActiveEncounterIndex;
    private ContinueFSM m_ContinueFSM;
    private string[] m_EncounterObjects;
    private int m_CallerID;
    private int m_CombatTurnCount = 0;

    [System.NonSerialized]
    public HexLandID m_BoatHex;
    [System.NonSerialized]
    public QuestLogicBase m_QuestOnThisHex;

    /// <summary>
    /// Together with m_UpdateTimeFlag, decides whether UpdateTime broadcasts a time step before the
    /// next actor engages. StartNextCombatRound clears this flag and sets m_UpdateTimeFlag.
    /// </summary>
    [System.NonSerialized]
    public bool m_FirstCombatantDie = false;
    private bool m_UpdateTimeFlag = false;

    /// <summary>
    /// Holds RunAllTrapPlayersSequence on one player until RunComplete clears it from that player's
    /// run callback.
    /// </summary>
    private bool m_BlockRunLoop = true;

    /// <summary>
    /// Next index into m_AllCombtatantsAlive that CheckShowXPGold will show a gold and XP award
    /// for.
    /// </summary>
    public int m_ShowGoldXPPlayerIndex;
    /// <summary>
    /// Dead characters with a sanctum, waiting to be revived one at a time by
    /// VoteSanctumReviveContinue.
    /// </summary>
    private List<CharacterOverworld> m_SanctumeRevive;

    /// <summary>
    /// Next timeline portrait id. ComputeFightOrder resets it to 0 and advances it as entries are
    /// created.
    /// </summary>
    [System.NonSerialized]
    public int m_ActiveTimePortraitID;

    /// <summary>
    /// Result of the last slot roll, stored by VoteSlotFinished and read by VoteDoorBash and
    /// VoteDisarm.
    /// </summary>
    private uiSlotLegend.SlotOutput m_SlotOutput;
    /// <summary>
    /// Set to the Photon player count by SetVoteClientCount. Each VoteSlotFinished call lowers it
    /// by one.
    /// </summary>
    private int m_VoteClientCount;

    /// <summary>
    /// Which COW do I need to send vote information to.
    /// Only the dungeon menu opener will get a vote.  They will then send it to others if it
    /// applies to them.
    /// </summary>
    private FTKPlayerID m_VotingPlayerID
    {
        get
        {
            return m_vpid;
        }
        // Setting the voter also pushes that player's overworld character into the vote FSM's
        // compVoteCOW variable, so the FSM always acts on the current voter.
        set
        {
            m_vpid = value;
            m_VoteFSM.FsmVariables.GetFsmObject("compVoteCOW").Value = m_vpid.GetCow();
        }
    }

    public enum EncounterLocation
    {
        Diorama,
        Dungeon,
        Overworld,
        Cellar
    }

    public enum VoteType
    {
        Unlocked,
        Locked,
        Loot,
        LockedDoor,
        Trap,
        Attempt,
        Ready,
        Shop,
        AttemptNoSlot,
        Sanctum,
        /// <summary>
        /// NoVote and None sit apart from the run of other values. SetVoteType sends them as ints
        /// and casts them straight back.
        /// </summary>
        NoVote = 9999,
        None = 10000
    }

    public enum VoteClientsAction
    {
        StartDoorBashSlots,
        StartTrapProceedSlots,
        StartTrapDisarmSlots,
        IdentifyChest,
        DoorOpen,
        DoorFail,
        DisarmTrap,
        DisarmTrapFail,
        DestroyTrap,
        ChestOpen,
        DungeonMiniEncounter,
    }

    /// <summary>
    /// Per-enemy bookkeeping for one encounter. m_Alive turns false when the enemy leaves the fight
    /// for any reason, and m_Fled and m_BlackHoled record why. Together with m_DoDrops these decide
    /// whether the enemy's loot is awarded.
    /// </summary>
    private class EnemyStatus
    {
        public string m_EnemyType;
        public bool m_Alive;
        public bool m_Fled;
        public bool m_BlackHoled;
        public bool m_DoDrops;
        public HexLandID m_HexLandID;
        /// <summary>
        /// Rewritten on every ComputeCombatInitiative call, as awareness mod plus a random 0..1
        /// roll.
        /// </summary>
        public float m_Initiative;
        public int m_QuestID;

        /// <summary>
        /// Combat-related information about an enemy.
        /// </summary>
        /// <param name="_type">Enemy Type (used to query other info from the database)</param>
        /// <param name="_hl">Hex containing this enemy set.</param>
        /// <param name="_doDrops">Whether this enemy drops items after dying</param>
        public EnemyStatus(string _type, HexLandID _hl, bool _doDrops, int _qid)
        {
            m_EnemyType = _type;
            m_Alive = true;
            m_Fled = false;
            m_BlackHoled = false;
            m_HexLandID = _hl;
            m_DoDrops = _doDrops;
            m_QuestID = _qid;
        }
    }

    /// <summary>
    /// Pairs a combatant id with its rolled initiative, so ComputeCombatInitiative can sort players
    /// and enemies together.
    /// </summary>
    private class InitList
    {
        public FTKPlayerID player;
        public float initiative;
        public InitList(FTKPlayerID _player, float _init)
        {
            player = _player;
            initiative = _init;
        }
    }

    public static EncounterSessionMC Instance
    {
        get
        {
            // The first access in a scene searches for the component; later accesses return the
            // cached one.
            if (gEncounterSession == null)
            {
                gEncounterSession = FindObjectOfType<EncounterSessionMC>();
            }
            return gEncounterSession;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Publishes this component in the PlayMaker global compEncounterSessionMC, so FSM actions
        // can call back into it.
        FsmObject _pfsm = FsmVariables.GlobalVariables.GetFsmObject("compEncounterSessionMC");
        _pfsm.Value = this;

        m_IsInCombat = false;
        m_DoKeepDiorama = false;
        // The vote FSM stays off until a vote-type encounter or a ready vote turns it on.
        m_VoteFSM.enabled = false;
        m_FleePlayerList = new List<CharacterOverworld>();
    }

    /// <summary>
    /// Starts encounter session on the current room.  If the room has multiple encounter sets, just give it multiple elements.
    /// </summary>
    public void InitiateEncounterSession(FTKPlayerID _thisPlayer, FTKPlayerID[] _players, string _diorama, EncounterSessionMC.EncounterLocation _encounterLocation, string _dioramaExtra, MiniHexDungeon.EncounterType _encounterType, int _encounterContext, string[] _enemyTypes, HexLandID[] _hexLandIDs, GameFlow.CombatType _initiative, FTK_itembase.ID[] _extraLootItems, int _extraGold, int _extraXP, int _extraChaos, int _extraLife, int _extraLore, StoryEvent.Event[] _dialogueEvents, OnlineText _lootTitle, OnlineText _lootMSG, HexLandID _boatHex, ContinueFSM _cfsm)
    {
        // Wraps the single set of encounter arguments into a one-element list, passing null and
        // zeros for the remaining EncounterData arguments, then forwards to the list overload.
        List<EncounterData> _encounters = new List<EncounterData>()
        {
            new EncounterData(_encounterType,_encounterContext,_enemyTypes,_dialogueEvents, _initiative, null, 0, 0, 0, 0, 0, _lootTitle, _lootMSG)
        };
        InitiateEncounterSession(_thisPlayer, _players, _diorama, _encounterLocation, _dioramaExtra, _encounters, _hexLandIDs, _extraLootItems, _extraGold, _extraXP, _extraChaos, _extraLife, _extraLore, _boatHex, _cfsm);
    }

    /// <summary>
    /// Fills m_SessionData from the arguments and one EncounterData per list element. It then sends
    /// the whole session as JSON, so every receiver of InitiateEncounterSessionRPC rebuilds
    /// identical data, not just the caller.
    /// </summary>
    public void InitiateEncounterSession(FTKPlayerID _thisPlayer, FTKPlayerID[] _players, string _diorama, EncounterSessionMC.EncounterLocation _encounterLocation, string _dioramaExtra, List<EncounterData> _encounters, HexLandID[] _hexLandIDs, FTK_itembase.ID[] _extraLootItems, int _extraGold, int _extraXP, int _extraChaos, int _extraLife, int _extraLore, HexLandID _boatHex, ContinueFSM _cfsm)
    {
        m_ContinueFSM = _cfsm;
        m_SessionData.Reset();
        m_SessionData.Initialize(_diorama, _encounterLocation, _dioramaExtra, _hexLandIDs, _extraLootItems, _extraGold, _extraXP, _extraChaos, _extraLife, _extraLore, _boatHex);
        foreach (EncounterData _encounter in _encounters)
        {
            m_SessionData.AddEncounter(_encounter);
        }
        // The same GetTypicalSettings are used to deserialize at the receiver, and both sides need
        // matching settings to round-trip the polymorphic session data.
        string _sessionJSON = JsonConvert.SerializeObject(m_SessionData, GameCache.Cache.JSON.GetTypicalSettings());
        RPC("InitiateEncounterSessionRPC", _thisPlayer, _players, _sessionJSON, _cfsm);
    }

    /// <summary>
    /// Puts the active character first, then orders the rest by TurnIndex modulo MaxPlayers.
    /// </summary>
    private static void ReorderPlayersArray(FTKPlayerID[] _players)
    {
        CharacterOverworld _activeCOW = GameLogic.Instance.GetCurrentCOW();

        // Make sure the caller index is at 0.
        for (int _i = 0; _i < _players.Length; ++_i)
        {
            // For example, [B, A, C] with A active becomes [A, B, C] after the swap with slot 0.
            if (_players[_i] == _activeCOW.m_FTKPlayerID)
            {
                FTKPlayerID _swap = _players[0];
                _players[0] = _players[_i];
                _players[_i] = _swap;
                break;
            }
        }
        // Make sure the remaining indexes go in turn order.
        if (_players.Length == FTKNetworkMC.MaxPlayers)
        {
            // 3 players
            // [x p0] p1 p2 -> check p1. If not x + 1 % 3, swap
            if (_players[1].TurnIndex != (_players[0].TurnIndex + 1) % FTKNetworkMC.MaxPlayers)
            {
                // Only slots 1 and 2 trade places. For example, with MaxPlayers 3 and turn indexes
                // p0=1, p1=0, p2=2: (1+1)%3 = 2, which is not 0, so p1 and p2 swap and the turn-2
                // player comes second.
                FTKPlayerID _swap = _players[1];
                _players[1] = _players[2];
                _players[2] = _swap;
            }
        }
        else if (_players.Length == 2)
        {
            // 2 players
            // [x p0] p1 -> check p1.  If not x + 1 % 3, swap
            if (_players[1].TurnIndex != (_players[0].TurnIndex + 1) % FTKNetworkMC.MaxPlayers)
            {
                // Both slots trade places. For example, with MaxPlayers 3, p0 at turn 2 and p1 at
                // turn 1: (2+1)%3 = 0, which is not 1, so they swap.
                FTKPlayerID _swap = _players[0];
                _players[0] = _players[1];
                _players[1] = _swap;
            }
        }
    }

    /// <summary>
    /// Only sends the engage events of the current encounter data being used.
    /// </summary>
    private byte[] _serializeCurrentEngageEvents()
    {
        try
        {
            // Only the active encounter's engage events are serialized, compressed and sent. Any
            // exception, such as an index past the end of EncounterDatas, yields an empty byte
            // array instead of failing the whole RPC.
            byte[] _bytesToSend = GameSerialize.Compress(JsonConvert.SerializeObject(m_SessionData.EncounterDatas[m_ActiveEncounterIndex].EngageEvents));
            return _bytesToSend;
        }
        catch
        {
            return new byte[0];
        }
    }

    /// <summary>
    /// Picks m_ThisPlayer if it is a player in the chosen list; otherwise it picks the first player
    /// found. If the list holds no player, pFID keeps the caller's value. For example, with [P2,
    /// P0] and m_ThisPlayer P0, P2 is taken first and then replaced by P0.
    /// </summary>
    private void _getPrimaryPlayerID(ref FTKPlayerID pFID, bool pMustBeAlive = false)
    {
        bool _setPID = false;
        if (pMustBeAlive)
        {
            for (int _i = 0; _i < m_AllCombtatantsAlive.Count; _i++)
            {
                FTKPlayerID _fid = m_AllCombtatantsAlive[_i];
                if (_fid.IsPlayer())
                {
                    if (_fid == m_ThisPlayer)
                    {
                        pFID = _fid;
                        break;
                    }
                    else if (!_setPID)
                    {
                        pFID = _fid;
                        _setPID = true;
                    }
                }
            }
        }
        else
        {
            for (int _i = 0; _i < m_AllCombtatants.Length; _i++)
            {
                FTKPlayerID _fid = m_AllCombtatants[_i];
                if (_fid.IsPlayer())
                {
                    if (_fid == m_ThisPlayer)
                    {
                        pFID = _fid;
                        break;
                    }
                    else if (!_setPID)
                    {
                        pFID = _fid;
                        _setPID = true;
                    }
                }
            }
        }
    }

    [PunRPC]
    public void InitiateEncounterSessionRPC(FTKPlayerID _thisPlayer, FTKPlayerID[] _players, string _sessionJSON, ContinueFSM _cfsm)
    {
        // Every receiver overwrites its session data with the sender's JSON, so local session
        // state set before this call does not survive.
        m_SessionData = JsonConvert.DeserializeObject(_sessionJSON, typeof(EncounterSessionData), GameCache.Cache.JSON.GetTypicalSettings()) as EncounterSessionData;

        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "InitiateEncounterSessionRPC");
        // Each new session begins at its first encounter.
        m_ActiveEncounterIndex = 0;

        // Special cases:
        //     EncounterType.Ready
        //     EncounterType.Break

        m_ContinueFSM = _cfsm;
        m_EncounterLocation = m_SessionData.Location;
        m_ThisPlayer = _thisPlayer;
        m_PlayerAttacker = m_ThisPlayer;
        m_HexLandIDs = m_SessionData.HexLandIDs;
        m_BoatHex = m_SessionData.BoatHex;
        m_KrakenTentacles.Clear();
        m_KrakenHead = null;
        m_QuestOnThisHex = null;

        // Only the first hex decides the camp flag. An enemy camp later sends every enemy to hex 0
        // and detaches the camp POI once all enemies are dead.
        if (m_SessionData.HexLandIDs[0].GetHexLand().m_POI && m_SessionData.HexLandIDs[0].GetHexLand().m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
        {
            m_IsEnemyCamp = true;
        }
        else
        {
            m_IsEnemyCamp = false;
        }

        m_QuestEnemyCounts.Clear();
        m_POI = m_SessionData.HexLandIDs[0].GetHexLand().GetPOI();

        // Player IDs
        m_AllCombtatants = new FTKPlayerID[_players.Length];
        // Filled from m_AllCombtatants, minus respawning players, inside InitiateCurrentEncounter.
        m_AllCombtatantsAlive = new List<FTKPlayerID>(_players.Length);
        m_AllCombtatants = _players;

        float _waitTime;
        // Ready and Break encounters start their vote right inside InitiateCurrentEncounter and
        // return no event name, so nothing is waited on or broadcast for them.
        string _eventFsm = InitiateCurrentEncounter(true, out _waitTime);
        if (_eventFsm == null || _eventFsm == string.Empty)
        {
            return;
        }

        // The acknowledgement id must equal the first argument of the StartEncounterSession
        // broadcast below, which clients send back when they are ready.
        m_WaitForClientAck.Wait(_eventFsm, "Ready To Zoom In Battle");
        if (IsMasterClient)
        {
            // Characters are flagged as in combat for every location except the overworld.
            bool _inCombat = m_EncounterLocation != EncounterLocation.Overworld;
            int _dummySeed = UnityEngine.Random.Range(0, int.MaxValue);

            foreach (FTKPlayerID _fid in _players)
            {
                CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
                _cow.RPCAllSelf("SetInCombat", _inCombat);
            }

            // When the diorama is kept, an empty diorama name is sent instead of the session's
            // name.
            if (m_DoKeepDiorama)
            {
                m_SessionData.DioramaName = string.Empty;
            }

            // Sends every encounter's type, plus the indexes of Enemy encounters whose context is
            // 0 or above. For example, types [Door, Enemy(ctx 4), Enemy(ctx -1)] give nonBosses
            // [1].
            MiniHexDungeon.EncounterType[] _encTypes = new MiniHexDungeon.EncounterType[m_SessionData.EncounterDatas.Count];
            List<int> _nonBosses = new List<int>();
            for (int __i = 0; __i < m_SessionData.EncounterDatas.Count; ++__i)
            {
                _encTypes[__i] = m_SessionData.EncounterDatas[__i].EncounterType;
                if (m_SessionData.EncounterDatas[__i].EncounterType == MiniHexDungeon.EncounterType.Enemy && m_SessionData.EncounterDatas[__i].EncounterContext >= 0)
                {
                    _nonBosses.Add(__i);
                }
            }
            try
            {
                EncounterData _cData = GetCurrentEncounter();
                EncounterSession.Instance.RPC_Clients("StartEncounterSession", m_AllClientAtEncounterStart,
                    "Ready To Zoom In Battle",
                    _dummySeed,
                    _thisPlayer,
                    _players,
                    m_SessionData.DioramaName,
                    m_EncounterLocation,
                    m_HexLandIDs,
                    m_SessionData.DioramaExtra,
                    _cData.EncounterType,
                    _cData.EncounterContext,
                    _cData.EnemyTypes,
                    _cData.LootTitle,
                    _cData.LootMsg,
                    m_BoatHex,
                    _encTypes,
                    _nonBosses.ToArray(),
                    _serializeCurrentEngageEvents());
            }
            catch (IndexOutOfRangeException)
            {
                Debug.Log("Huh?");
            }
        }
    }

    public void InitiateNextEncounter()
    {
        // Drops combatants whose character can no longer be found, or who fled outside a dungeon,
        // before the next encounter in the session starts.
        List<FTKPlayerID> _activeCombatants = new List<FTKPlayerID>();
        foreach (FTKPlayerID _player in m_AllCombtatants)
        {
            CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(_player);
            if (_cow == null) { continue; }
            if (m_FleePlayerList.Contains(_cow)) { continue; }
            _activeCombatants.Add(_player);
        }
        m_AllCombtatants = new FTKPlayerID[_activeCombatants.Count];
        for (int _i = 0; _i < _activeCombatants.Count; ++_i)
        {
            m_AllCombtatants[_i] = _activeCombatants[_i];
        }

        float _waitTime;
        string _eventFsm = InitiateCurrentEncounter(false, out _waitTime);

        // The id carries the encounter index, for example "Ready For Encounter 2", so a late
        // acknowledgement from an earlier encounter cannot satisfy this wait.
        string _clientAckStr = "Ready For Encounter " + m_ActiveEncounterIndex;
        m_WaitForClientAck.Wait(_eventFsm, _clientAckStr, _waitTime);
        if (IsMasterClient)
        {
            bool _inCombat = m_EncounterLocation != EncounterLocation.Overworld;
            int _dummySeed = UnityEngine.Random.Range(0, int.MaxValue);

            foreach (FTKPlayerID _fid in m_AllCombtatants)
            {
                CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
                _cow.RPCAllSelf("SetInCombat", _inCombat);
            }

            if (m_DoKeepDiorama)
            {
                m_SessionData.DioramaName = string.Empty;
            }

            try
            {
                EncounterData _cData = GetCurrentEncounter();
                EncounterSession.Instance.RPC_Clients("StartNextEncounter", m_AllClientAtEncounterStart,
                    _clientAckStr,
                    m_ActiveEncounterIndex,
                    _cData.EncounterType,
                    _cData.EncounterContext,
                    _cData.EnemyTypes,
                    _serializeCurrentEngageEvents(),
                    _cData.LootTitle,
                    _cData.LootMsg);
            }
            catch (IndexOutOfRangeException)
            {
                Debug.Log("Huh?");
            }
        }
    }

    /// <summary>
    /// Resets per-encounter state, builds enemy statuses and the alive list, and returns the name
    /// of the Commence method for the encounter type. pWaitTime is 1 second only for a battle that
    /// is not the session's first encounter.
    /// </summary>
    public string InitiateCurrentEncounter(bool pResetFSM, out float pWaitTime)
    {
        pWaitTime = 0f;
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "InitiateCurrentEncounter");
        m_EncounterStarted = true;
        EncounterData _cData = GetCurrentEncounter();
        m_EncounterType = _cData.EncounterType;

        m_IsInCombat = true;
        m_CombatInitiative = _cData.CombatStyle;
        m_CombatTimeElapsed = 0.0f;
        m_EncounterContext = _cData.EncounterContext;
        m_SomeoneFledThisTurn = false;
        m_QuestEnemyCounts.Clear();

        // The client snapshot is taken before any broadcast, so InitiateEncounterSessionRPC and
        // InitiateNextEncounter must call this method before their RPC_Clients calls.
        m_AllClientAtEncounterStart = FTKUtil.ListToArray(GameFlowMC.Instance.GetAllCurrentClients());
        m_EnemyStatuses.Clear();
        if (m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
        {
            // For battles the enemy types live in m_EnemyStatuses, and the non-enemy object list
            // stays empty, so CombatPlayerVictory gets no non-enemy loot slots.
            m_EncounterObjects = new string[0];
            int _i = 0;
            foreach (string _enemyType in _cData.EnemyTypes)
            {
                // If this is an enemy camp, or if it IS THE dungeon (non-infinite), use the first enemy slot.
                int _hlIdx = _i;
                // An overworld fight with several enemies gives enemy i hex i. For example, 3
                // enemies on the first encounter use hexes 0, 1 and 2, so HexLandIDs needs one
                // entry per enemy there. Camps, dungeons and later encounters put every enemy on
                // hex 0.
                if (m_IsEnemyCamp || m_EncounterLocation == EncounterLocation.Dungeon || m_ActiveEncounterIndex > 0)
                {
                    _hlIdx = 0;
                }
                HexLand _hl = m_SessionData.HexLandIDs[_hlIdx].GetHexLand();
                bool _isQuestEncounter = false;
                int _qid = 0;
                MiniHexInfo _poi = _hl.GetPOI();
                // Walks quest markers on the enemy's hex. The first bounty-like quest tags the
                // enemy with its quest id and stops the walk. For hex 0, m_QuestOnThisHex follows
                // each quest visited up to that point.
                if (_poi && _poi.m_QuestMarkers != null && _poi.m_QuestMarkers.Keys.Count > 0)
                {
                    foreach (int _questID in _poi.m_QuestMarkers.Keys)
                    {
                        QuestLogicBase _quest = GameLogic.Instance.GetQuestByID(_questID);
                        if (_hlIdx == 0)
                        {
                            m_QuestOnThisHex = _quest;
                        }
                        if (_quest.IsQuestType(QuestLogicBase.Type.Bounty, QuestLogicBase.Type.BountySiege, QuestLogicBase.Type.MiniEncounter, QuestLogicBase.Type.ArenaChallenge))
                        {
                            _isQuestEncounter = true;
                            _qid = _questID;
                            // A quest's enemy set overrides the context only when the encounter
                            // gave none (-1).
                            if (_quest.m_EnemySetID != FTK_enemySet.ID.None && m_EncounterContext == -1)
                            {
                                m_EncounterContext = (int)_quest.m_EnemySetID;
                            }
                            break;
                        }
                    }
                }
                // Enemy ids are (index, -1) in EnemyTypes order. CommenceBattleRPC relies on (0,
                // -1) being the first enemy.
                AddEnemyStatus(new FTKPlayerID(_i, -1), _enemyType, m_SessionData.HexLandIDs[_hlIdx], _qid);
                if (_isQuestEncounter)
                {
                    if (!m_QuestEnemyCounts.ContainsKey(_qid))
                    {
                        m_QuestEnemyCounts[_qid] = 0;
                    }
                    m_QuestEnemyCounts[_qid]++;
                }
                ++_i;
            }
        }
        else
        {
            m_EncounterObjects = _cData.EnemyTypes;
        }

        // Players who are waiting to respawn stay listed as combatants but do not fight.
        m_AllCombtatantsAlive.Clear();
        foreach (FTKPlayerID _fid in m_AllCombtatants)
        {
            CharacterOverworld _co = _fid.GetCow();
            if (!_co.m_WaitForRespawn)
            {
                m_AllCombtatantsAlive.Add(_fid);
            }
        }


        m_VoteFSM.enabled = false;
        // A fresh helper per encounter, bound to the client snapshot taken above.
        m_WaitForClientAck = new WaitForClientAcknowledge(m_AllClientAtEncounterStart, this);
        string _eventFsm = null;

        m_IsEncounterCleared = false;
        // Each returned name matches one of the Commence methods of this class and is handed to
        // the acknowledgement wait by the caller.
        if (m_EncounterType == MiniHexDungeon.EncounterType.DeadAdventurer ||
            m_EncounterType == MiniHexDungeon.EncounterType.MiniEncounter ||
            m_EncounterType == MiniHexDungeon.EncounterType.JustLoots)
        {
            _eventFsm = "CommenceSinglePlayerLoot";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Cleared)
        {
            _eventFsm = "CommenceClear";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Stair)
        {
            _eventFsm = "CommenceStair";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Door ||
            m_EncounterType == MiniHexDungeon.EncounterType.LockedChest ||
            m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChest ||
            m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic ||
            m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic ||
            m_EncounterType == MiniHexDungeon.EncounterType.RoyalChest ||
            m_EncounterType == MiniHexDungeon.EncounterType.Trap1 ||
            m_EncounterType == MiniHexDungeon.EncounterType.Trap2 ||
            m_EncounterType == MiniHexDungeon.EncounterType.Trap3 ||
            m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
        {
            _eventFsm = "CommenceVoteEncounter";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.EmptyRoom)
        {
            _eventFsm = "CommenceEmptyRoom";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.ExitRoom)
        {
            _eventFsm = "CommenceExitRoom";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Ready ||
            m_EncounterType == MiniHexDungeon.EncounterType.Break)
        {
            CommenceReadyVote();
        }
        else
        {
            _eventFsm = "CommenceBattle";
            // Later battles in a session wait one extra second before the battle commences.
            if (!pResetFSM) { pWaitTime = 1f; }
        }
        return _eventFsm;
    }


    [PunRPC]
    public void InitiateNextEncounterRPC(EncounterLocation _encounterLocation, MiniHexDungeon.EncounterType _encounterType, int _encounterContext, string[] _enemyTypes, GameFlow.CombatType _initiative, OnlineText _lootTitle, OnlineText _lootMSG, HexLandID _boatHex, ContinueFSM _cfsm)
    {
        // The keys are copied first because removing entries from a Dictionary while enumerating
        // it throws. All the RPC's parameters are ignored; it only retires the current enemies to
        // m_InactiveEnemyStatuses.
        List<FTKPlayerID> _currentEnemyStatuses = new List<FTKPlayerID>();
        foreach (var _enemyPair in m_EnemyStatuses)
        {
            _currentEnemyStatuses.Add(_enemyPair.Key);
        }
        foreach (var _enemyKey in _currentEnemyStatuses)
        {
            DeactivateEnemyStatus(_enemyKey);
        }
    }

    [PunRPC]
    public void Acknowledge(string _ackId, int _id)
    {
        // Forwards the acknowledgement from a client into the shared wait helper.
        WaitForClientAcknowledge.AcknowledgeReceived(m_WaitForClientAck, _ackId, _id);
    }

    private void CommenceBattle()
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "CommenceBattle");
        // Picks at most one engage message, in this order: quest engage events on the hex, then
        // enemy-set dialogue (both only when there is an enemy set), then session engage events.
        // Each message path resumes in CommenceBattle2; with none, it goes there directly.
        if (m_EncounterContext != -1)
        {
            if (m_QuestOnThisHex != null && m_QuestOnThisHex.m_QuestDef != null && m_QuestOnThisHex.m_QuestDef.m_EngageEvents != null && m_QuestOnThisHex.m_QuestDef.m_EngageEvents.Count > 0)
            {
                MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceBattle2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.StoryQuestMessage, m_QuestOnThisHex.m_QuestID, GameEventManager.QuestMessageType.Engage);
                return;
            }
            FTK_enemySet _set = FTK_enemySetDB.Get((FTK_enemySet.ID)m_EncounterContext);
            if (_set.m_Dialogue != null && _set.m_Dialogue.Length > 0)
            {
                MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceBattle2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.EnemySet, m_EncounterContext);
                return;
            }
        }
        if (EncounterSession.Instance.m_EngageEvents != null && EncounterSession.Instance.m_EngageEvents.Length > 0)
        {
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceBattle2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.SessionDialogue, m_EncounterContext);
            return;
        }
        CommenceBattle2();
    }

    private void CommenceBattle2()
    {
        // Initiative is rolled here, on this instance only, and the resulting order is sent to all
        // receivers. Every client therefore builds its timeline from the same sequence rather than
        // its own random rolls.
        List<FTKPlayerID> _foFO = ComputeCombatInitiative();
        FTKPlayerID[] _initiativeList = new FTKPlayerID[_foFO.Count];

        int _initiativeCounter = 0;
        foreach(FTKPlayerID _foe in _foFO)
        {
            _initiativeList[_initiativeCounter++] = _foe;
        }

        Debug.LogWarning("[EncounterSessionMC.CommenceBattle2] Fight order count: " + _initiativeList.Length);

        // Wrapped in an object array so the whole id array arrives as the single _fightOrder
        // argument.
        RPC("CommenceBattleRPC", new object[] { _initiativeList });
    }

    [PunRPC]
    public void CommenceRevealBattle(string[] _enemyIDs, FTKPlayerID _playerID)
    {
        // Replaces the encounter's enemies with revealed ones at index ids (i, -1), with no hex
        // and drops enabled. The fight then runs as a Defend battle through the normal
        // CommenceBattle path.
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "CommenceRevealBattle");
        m_ThisPlayer = _playerID;
        m_VoteFSM.enabled = false;
        m_EncounterType = MiniHexDungeon.EncounterType.Enemy;
        m_EncounterObjects = new string[0];

        m_EnemyStatuses.Clear();
        for (int _i = 0; _i < _enemyIDs.Length; _i++)
        {
            m_EnemyStatuses[new FTKPlayerID(_i, -1)] = new EnemyStatus(_enemyIDs[_i], null, true, 0);
        }
        m_CombatInitiative = GameFlow.CombatType.Defend;

        // A new helper is needed because the reveal is a separate acknowledgement round from the
        // one that started the encounter.
        m_WaitForClientAck = new WaitForClientAcknowledge(m_AllClientAtEncounterStart, this);
        m_WaitForClientAck.Wait("CommenceBattle", "Ready Reveal Battle");
        // Clearing the context makes CommenceBattle skip quest and enemy-set messages for the
        // revealed fight.
        m_EncounterContext = -1;
        if (IsMasterClient)
        {
            EncounterSession.Instance.RPC_Clients("StartEncounterRevealBattle", m_AllClientAtEncounterStart,
                "Ready Reveal Battle",
                m_ThisPlayer,
                m_AllCombtatants,
                _enemyIDs,
                m_EncounterLocation,
                m_HexLandIDs[0], m_EncounterContext);
        }
    }

    public void CommenceMiniEncounterFinished(FTKPlayerID _playerID)
    {
    }

    [PunRPC]
    public void CommenceMiniEncounterBattle(FTKPlayerID _playerID, FTK_enemyCombat.ID _enemy)
    {
        // Clears the dungeon room props, then sets up a one-enemy Defend battle at id (0, -1) the
        // same way CommenceRevealBattle does.
        EncounterSession.Instance.m_ActiveDiorama.m_DungeonEncounter.HideAsset();
        EncounterSession.Instance.m_ActiveDiorama.ClearCurrentEncounterProps();
        m_ThisPlayer = _playerID;
        m_VoteFSM.enabled = false;
        m_EncounterType = MiniHexDungeon.EncounterType.Enemy;
        m_EncounterObjects = new string[0];

        m_EnemyStatuses.Clear();
        m_EnemyStatuses[new FTKPlayerID(0, -1)] = new EnemyStatus(_enemy.ToString(), null, true, 0);
        m_CombatInitiative = GameFlow.CombatType.Defend;
        m_EncounterContext = -1;

        m_WaitForClientAck = new WaitForClientAcknowledge(m_AllClientAtEncounterStart, this);
        m_WaitForClientAck.Wait("CommenceBattle", "Ready Reveal Battle");

        if (IsMasterClient)
        {
            EncounterSession.Instance.RPC_Clients("StartEncounterRevealBattle", m_AllClientAtEncounterStart,
                "Ready Reveal Battle",
                m_ThisPlayer,
                m_AllCombtatants,
                new string[] { _enemy.ToString() },
                m_EncounterLocation,
                m_HexLandIDs[0],
                -1);
        }
    }

    public void CommenceNextEncounter()
    {
        // Advances to the next EncounterData; EncounterFinished checks first that one exists.
        m_ActiveEncounterIndex++;
        InitiateNextEncounter();
    }

    public void CommenceStair()
    {
        // For stairs the context holds a message id. If one is set it is shown first, and
        // CommenceStair2 runs when the message finishes.
        GridEditor.FTK_Message.ID _messageID = (FTK_Message.ID)m_EncounterContext;
        if (_messageID != FTK_Message.ID.None)
        {
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(this.CommenceStair2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.MessageID, _messageID);
        }
        else
        {
            CommenceStair2();
        }
    }

    public void CommenceStair2()
    {
        FTKPlayerID _playerID = m_ThisPlayer;
        // Only the owner of m_ThisPlayer's character opens the dungeon menu.
        _playerID.GetCow().RPCOwner("ShowDungeonMenu");
    }

    private void CommenceClear()
    {
    }

    private void CommenceReadyVote()
    {
        // Sent to all instances so every copy sees the Ready vote before the vote FSM starts.
        m_VoteType = VoteType.Ready;
        RPCAllSelf("SetVoteType", (int)m_VoteType);
        m_VoteFSM.enabled = true;
    }

    private void CommenceVoteEncounter()
    {
        // Sized for the player cap; CommenceVoteEncounter2 fills it with the alive players.
        m_FightOrder = new List<EncounterSessionMC.FightOrderEntry>(FTKNetworkMC.MaxPlayers);

        bool _introEvent = false;
        if (m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
        {
            // For a dungeon mini encounter, object 0 names the encounter and object 1, if present,
            // names the market type for shop generation.
            FTK_dungeonMiniEncounter.ID _enc = FTK_dungeonMiniEncounter.GetEnum(EncounterSession.Instance.m_EncounterObjects[0]);
            if (_enc != FTK_dungeonMiniEncounter.ID.None)
            {
                FTK_dungeonMiniEncounter _dme = FTK_dungeonMiniEncounterDB.Get(_enc);
                _introEvent = _dme.HasStartEngageEvents();
                if (_dme.m_GenerateMarket)
                {
                    string _type = string.Empty;
                    if (m_EncounterObjects.Length > 1)
                    {
                        _type = m_EncounterObjects[1];
                    }
                    m_POI.GenerateShopItems(false, false, true, _type);
                }
            }
            else
            {
                Debug.LogError("This is strange");
            }
        }

        // Shows at most one intro message, in this order: the mini encounter's start events,
        // session engage events, then a context message id for mini encounters. Each path resumes
        // in CommenceVoteEncounter2; with none, it goes there directly.
        if (_introEvent)
        {
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceVoteEncounter2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.DungeonMiniEncounterStart, EncounterSession.Instance.m_ActiveDiorama.m_DungeonEncounter.m_EncounterObject.m_DungeonMiniEncounterID);
        }
        else if (EncounterSession.Instance.HasEngageEvents())
        {
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceVoteEncounter2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.SessionDialogue, -1);
        }
        else
        {
            if (m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
            {
                FTK_Message.ID _messageID = (FTK_Message.ID)m_EncounterContext;
                if (_messageID != FTK_Message.ID.None)
                {
                    _introEvent = true;
                    MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceVoteEncounter2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.MessageID, _messageID);
                }
            }
            if (!_introEvent)
            {
                CommenceVoteEncounter2();
            }
        }
    }

    private void CommenceVoteEncounter2()
    {
        // Every alive player gets entry id 0, so only their TTA decides order when this list is
        // sorted.
        foreach (FTKPlayerID _pid in m_AllCombtatantsAlive)
        {
            m_FightOrder.Add(new FightOrderEntry(_pid, 0));
        }

        // Maps the room type to a vote type. Types not listed keep whatever m_VoteType already
        // held.
        switch (m_EncounterType)
        {
            case MiniHexDungeon.EncounterType.DeadAdventurer:
            case MiniHexDungeon.EncounterType.UnlockedChest:
            case MiniHexDungeon.EncounterType.UnlockedChestMimic:
            case MiniHexDungeon.EncounterType.RoyalChest:
                m_VoteType = VoteType.Unlocked;
                break;
            case MiniHexDungeon.EncounterType.LockedChest:
            case MiniHexDungeon.EncounterType.LockedChestMimic:
                m_VoteType = VoteType.Locked;
                break;
            case MiniHexDungeon.EncounterType.Door:
                m_VoteType = VoteType.LockedDoor;
                break;
            case MiniHexDungeon.EncounterType.Trap1:
            case MiniHexDungeon.EncounterType.Trap2:
            case MiniHexDungeon.EncounterType.Trap3:
                m_VoteType = VoteType.Trap;
                break;
            case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
                m_VoteType = EncounterSession.Instance.GetCurrentDungeonMiniEncounterDB().m_VoteType;
                break;
        }
        RPCAllSelf("SetVoteType", (int)m_VoteType);
        m_VoteFSM.enabled = true;
    }

    [PunRPC]
    public void CommenceBattleRPC(FTKPlayerID[] _fightOrder)
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "CommenceBattleRPC");
        // Turn count 0 marks the opening attack, which StartNextCombatRound2 reports to
        // EngageBattle and uses for the Defend targeting rule.
        m_CombatTurnCount = 0;

        // Merge m_CombatInitiative into fightOrder.
        FTKPlayerID _firstAttacker = FTKPlayerID.Null;
        // Ambush puts combatant 0 first. Defend and FightDefend put enemy 0 first, or, when that
        // enemy is a kraken head, enemy 1 or 2 at even odds. Any other initiative adds no forced
        // first attacker.
        if (m_CombatInitiative == GameFlow.CombatType.Ambush)
        {
            // Player's turn.  Separate the player's fid as the first attacker.
            _firstAttacker = new FTKPlayerID(m_AllCombtatants[0]);
        }
        else if (m_CombatInitiative == GameFlow.CombatType.Defend || m_CombatInitiative == GameFlow.CombatType.FightDefend)
        {
            if (m_EnemyStatuses[new FTKPlayerID(0, -1)].m_EnemyType == FTK_enemyCombat.ID.krakenHead.ToString())
            {
                _firstAttacker = new FTKPlayerID((UnityEngine.Random.value > 0.5f) ? 1 : 2, -1);
            }
            else
            {
                _firstAttacker = new FTKPlayerID(0, -1);
            }
        }

        Dictionary<FTKPlayerID, float> _speedTable = new Dictionary<FTKPlayerID, float>();

        Debug.LogWarning("[EncounterSessionMC.CommenceBattleRPC] Fight order count: " + _fightOrder.Length + "\r\nDummy count: " + EncounterSession.Instance.m_Dummies.Keys.Count);

        // A combatant whose quickness lookup throws is logged and left out of the speed table, so
        // it gets no timeline entry from ComputeFightOrder.
        foreach (FTKPlayerID _fid in _fightOrder)
        {
            try
            {
                CharacterDummy _cd = EncounterSession.Instance.GetDummyByFID(_fid);
                float _actualQuickness = _cd.GetCombatQuickness(true);
                float _time = FTKUtil.GetQuicknessToTime(_actualQuickness);
                _speedTable[_fid] = _time;
            }
            catch (Exception _ex)
            {
                Debug.LogError("[EncounterSessionMC.CommenceBattleRPC] Got exception gettign quickness: " + _ex.Message);
                Debug.LogError(_ex);
            }
        }

        //  Get the dynamic turn order list.
        m_FightOrder = ComputeFightOrder(_fightOrder, _firstAttacker, _speedTable);

        // The same speeds are copied into a Photon Hashtable so they can travel as one RPC
        // argument.
        ExitGames.Client.Photon.Hashtable _initValues = new ExitGames.Client.Photon.Hashtable();
        foreach (var tEntry in _speedTable)
        {
            _initValues[tEntry.Key] = tEntry.Value;
        }

        FightOrderEntry[] _actualFight = FTKUtil.ListToArray(m_FightOrder);

        if (IsMasterClient)
        {
            // Clients build the timeline, and StartNextCombatRound runs once all of them have
            // finished.
            EncounterSession.Instance.RPC_Clients("InitAttackTimeline", m_AllClientAtEncounterStart, _actualFight, _initValues, new ContinueFSM(StartNextCombatRound, ContinueFSM.WaitClients.All));
        }
    }

    public void CommenceEmptyRoom()
    {
        // An empty room shows a context message, or else session engage events, and then finishes
        // the encounter as a win.
        GridEditor.FTK_Message.ID _messageID = (FTK_Message.ID)m_EncounterContext;
        bool _foundMessage = false;
        if (_messageID != FTK_Message.ID.None)
        {
            _foundMessage = true;
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceEmptyRoom2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.MessageID, _messageID);
        }
        else if (EncounterSession.Instance.m_EngageEvents != null && EncounterSession.Instance.m_EngageEvents.Length > 0)
        {
            _foundMessage = true;
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceEmptyRoom2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.SessionDialogue, m_EncounterContext);
        }
        if (!_foundMessage)
        {
            CommenceEmptyRoom2();
        }
    }
    public void CommenceEmptyRoom2()
    {
        EncounterFinished(true, false);
    }

    public void CommenceExitRoom()
    {
        FTKUI.Instance.EnableExploreDungeonMenu();
    }

    private string[] _getEnemiesDrops()
    {
        // Only enemies that died normally give drops. Those that fled, were black-holed, or had
        // drops turned off are skipped. For example, statuses {goblin dead, wolf fled} return
        // ["goblin"].
        List<string> _deadEnemies = new List<string>();
        foreach (var _pair in m_EnemyStatuses)
        {
            EnemyStatus _es = _pair.Value;
            if (!_es.m_Alive && !_es.m_Fled && !_es.m_BlackHoled && _es.m_DoDrops)
            {
                _deadEnemies.Add(_es.m_EnemyType);
            }
        }
        return FTKUtil.ListToArray(_deadEnemies);
    }

    public void CommenceSinglePlayerLoot()
    {
        // Loot comes from the encounter's object names plus any dead enemies' drops, and goes to
        // m_ThisPlayer.
        CombatPlayerVictory(m_EncounterObjects, _getEnemiesDrops(), m_ThisPlayer, m_EncounterType);
    }

    public void SetKeepDiorama(bool _keep)
    {
        m_DoKeepDiorama = _keep;
        // m_DoKeepDiorama is ExplicitSync, so the new value is pushed to other instances here.
        SyncMember("m_DoKeepDiorama");
    }

    public bool IsLastEncounterActive()
    {
        // Also true when there is no data, or when the list is empty (Count - 1 is -1). For
        // example, with 3 encounters, index 2 is the last.
        return m_SessionData == null || m_ActiveEncounterIndex >= (m_SessionData.EncounterDatas.Count - 1);
    }

    public EncounterData GetCurrentEncounter()
    {
        // Returns null when the index has run past the list, so callers such as
        // CombatPlayerVictory fall back to empty rewards.
        if (m_SessionData != null &&
            m_ActiveEncounterIndex < m_SessionData.EncounterDatas.Count)
        {
            return m_SessionData.EncounterDatas[m_ActiveEncounterIndex];
        }
        return null;
    }

    public void StartNextCombatRound()
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StartNextCombatRound");
        // A sunk boat ends combat before any turn is taken.
        if (EncounterSession.Instance.m_Boat)
        {
            MiniHexBoat _tboat = EncounterSession.Instance.m_Boat;
            if (_tboat.m_Health <= 0f)
            {
                CombatCycleEnd();
                return;
            }
        }

        m_FirstCombatantDie = false;
        // Forces one time broadcast in UpdateTime at the start of every round.
        m_UpdateTimeFlag = true;

        UpdateTime(0);
    }

    private void UpdateTime(int _debugCount)
    {
        // Each time step re-enters this method with the count raised by one. After 50 steps it
        // logs an error and pauses the editor with Debug.Break.
        if (_debugCount > 50)
        {
            Debug.LogError("Combat Error Detected, get Robin!");
            Debug.Break();
        }
        if (m_AllCombtatantsAlive.Count == 0)
        {
            CombatCycleEnd();
            return;
        }

        // Despite its name, _areAnyAlive stays true only when every enemy status is dead, and in
        // that case combat ends.
        bool _areAnyAlive = true;
        foreach (var _pair in m_EnemyStatuses)
        {
            if (_pair.Value.m_Alive)
            {
                _areAnyAlive = false;
                break;
            }
        }
        if (_areAnyAlive)
        {
            CombatCycleEnd();
            return;
        }

        // It broadcasts a time step while the round flag, a first death or a positive
        // m_CombatTimeElapsed calls for one. The flags are cleared first, so the loop only
        // continues while m_CombatTimeElapsed stays above zero or a death sets m_FirstCombatantDie
        // again.
        if (m_UpdateTimeFlag || m_FirstCombatantDie || m_CombatTimeElapsed > 0f)
        {
            m_FirstCombatantDie = false;
            m_UpdateTimeFlag = false;
            FightOrderEntry[] _fo = FTKUtil.DupFightOrderListToArray(m_FightOrder);
            StartCoroutine(CallUpdateTime(_fo, _debugCount));
        }
        else
        {
            StartNextCombatRound2();
        }
    }

    private IEnumerator CallUpdateTime(FightOrderEntry[] fightOrder, int _debugCount)
    {
        // Waits one frame before broadcasting. Once every client has applied the step, UpdateTime
        // runs again with the count raised by one.
        yield return null;
        EncounterSession.Instance.RPC_Clients("UpdateTime", m_AllClientAtEncounterStart, m_CombatTimeElapsed, fightOrder, m_ActiveTimePortraitID, new ContinueFSM(() => { UpdateTime(_debugCount + 1); }, ContinueFSM.WaitClients.All));
    }

    public void StartNextCombatRound2()
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StartNextCombatRound2");
        // The same end checks as UpdateTime are repeated, since a combatant may have been removed
        // during the time steps.
        if (m_AllCombtatantsAlive.Count == 0)
        {
            CombatCycleEnd();
            return;
        }

        bool _areAnyAlive = true;
        foreach (var _pair in m_EnemyStatuses)
        {
            if (_pair.Value.m_Alive)
            {
                _areAnyAlive = false;
                break;
            }
        }
        if (_areAnyAlive)
        {
            CombatCycleEnd();
            return;
        }

        // The head of the fight order acts this turn.
        FTKPlayerID _cur = m_FightOrder[0].m_Pid;
        // Decided once per turn, before the actor is chosen, and passed along with the
        // EngageBattle call.
        bool _doCheer = UnityEngine.Random.value <  VisualParams.Instance.m_ChanceCheerWhenDie || VisualParams.Instance.m_AlwaysCheerWhenDie;
        // Passes the last value of the session's shared random generator, so every receiver of
        // EngageBattle gets the same number.
        int _monNum = EncounterSession.Instance.m_Random.LastRandom();
        if (_cur.IsPlayer())
        {
            // A player's attack carries no target; target choice is left to the player's own
            // dummy.
            m_PlayerAttacker = _cur;
            CharacterDummy _thisdummy = FTKHub.Instance.GetCharacterOverworldByFID(_cur).m_CurrentDummy;
            if (IsMasterClient)
            {
                _thisdummy.RPCAllSelf("EngageBattle", _monNum, m_CombatTurnCount == 0, null, _doCheer);
            }
        }
        else
        {
            EnemyDummy _edummy = (EnemyDummy)EncounterSession.Instance.GetDummyByFID(_cur);

            // Tendency checking is sort of inconsistent.  There isn't a universal method I feel comfortable
            // with using to check for a tendency to target.  Therefore, we should only use the tendencies
            // that are being used now, and make a different general method.
            List<FTKPlayerID> _taunting = new List<FTKPlayerID>();
            // A tendency applies only if the chosen attack has a proficiency and a roll below that
            // proficiency's tendency weight succeeds. For example, a weight of 0.3 applies the
            // tendency about 30% of the time.
            CharacterStats.EnemyTendency _tendency = CharacterStats.EnemyTendency.None;
            EnemyAttackDecision _attackDecision = _edummy.SetAttackDecision();
            if (_attackDecision.m_Prof != FTK_proficiencyTable.ID.None && UnityEngine.Random.value < FTK_proficiencyTableDB.Get(_attackDecision.m_Prof).m_TendencyWeight)
            {
                _tendency = FTK_proficiencyTableDB.Get(_attackDecision.m_Prof).m_Tendency;
            }
            foreach (FTKPlayerID _pid in m_AllCombtatantsAlive)
            {
                CharacterDummy _dummyTemp = EncounterSession.Instance.GetDummyByFID(_pid);
                if (_dummyTemp.Taunting || _dummyTemp.m_CharacterOverworld.m_CharacterStats.m_EnemyTargetOverride)
                {
                    _taunting.Add(_pid);
                }
            }

            FTKPlayerID _tauntTarget = new FTKPlayerID();
            // Target priority: a random taunter or override target, then the tendency target, then
            // the last attacker for retaliating enemies, then a random non-petrified player, then
            // a random petrified one. A retaliation target must still be alive, in combat and not
            // petrified.
            if (_taunting.Count > 0)
            {
                _tauntTarget = _taunting[UnityEngine.Random.Range(0, _taunting.Count)];
            }
            else if (_tendency != CharacterStats.EnemyTendency.None)
            {
                CharacterOverworld _targetCOWByTendency = EncounterSession.Instance.GetPlayerTargetByTendency(_tendency);
                _tauntTarget = _targetCOWByTendency.m_FTKPlayerID;
                if (Application.isEditor && FTKVersion.Instance.m_BuildType == FTKVersion.BuildType.Regular)
                {
                    Debug.Log("Enemy Tendency: " + _tendency + ", Target: " + _targetCOWByTendency.m_CharacterStats.m_CharacterName);
                }
            }
            else
            {
                if (_edummy.m_EnemyCombat.m_Retaliates && _edummy.m_LastAttackedBy != null && !_edummy.m_LastAttackedBy.m_CharacterOverworld.m_WaitForRespawn && _edummy.m_LastAttackedBy.m_CharacterOverworld.m_CharacterStats.m_IsInCombat && !_edummy.m_LastAttackedBy.Petrified)
                {
                    _tauntTarget = _edummy.m_LastAttackedBy.FID;
                }
                else // Randomize
                {
                    List<FTKPlayerID> _validChars = new List<FTKPlayerID>();
                    List<FTKPlayerID> _invalidChars = new List<FTKPlayerID>();
                    foreach (FTKPlayerID _pidTemp in m_AllCombtatantsAlive)
                    {
                        CharacterDummy _dummyTemp = EncounterSession.Instance.GetDummyByFID(_pidTemp);
                        if (_dummyTemp.Petrified)
                        {
                            _invalidChars.Add(_pidTemp);
                        }
                        else
                        {
                            _validChars.Add(_pidTemp);
                        }
                    }
                    if (_validChars.Count > 0)
                    {
                        _tauntTarget = new FTKRandom().GetRandomElementFromList(_validChars);
                    }
                    else if (_invalidChars.Count > 0)
                    {
                        _tauntTarget = new FTKRandom().GetRandomElementFromList(_invalidChars);
                    }
                    else
                    {
                        Debug.LogError("No Player Targets!");
                    }
                }
            }

            // In a defended fight the opening enemy attack always goes to m_ThisPlayer if that
            // player is alive, overriding any taunt or tendency target chosen above.
            if (m_CombatInitiative == GameFlow.CombatType.Defend || m_CombatInitiative == GameFlow.CombatType.FightDefend)
            {
                if (m_CombatTurnCount == 0)
                {
                    // Make sure this player will be attacked first.
                    for (int _i = 0; _i < m_AllCombtatantsAlive.Count; ++_i)
                    {
                        if (m_AllCombtatantsAlive[_i] == m_ThisPlayer)
                        {
                            _tauntTarget = m_ThisPlayer;
                            break;
                        }
                    }
                }
            }
            if (IsMasterClient)
            {
                _edummy.RPCAllSelf("EngageBattle", _monNum, m_CombatTurnCount == 0, _tauntTarget, _doCheer);
            }
        }
        // Counted on every instance, not only the master, so the first-turn checks agree on every
        // client.
        ++m_CombatTurnCount;
    }

    [PunRPC]
    public void CombatCycleEnd()
    {
        // _areAnyAlive is true if any alive-listed player's dummy still reports alive;
        // _areEnemyAlive is true if any enemy status is alive.
        bool _areAnyAlive = false;
        bool _areEnemyAlive = false;
        foreach (FTKPlayerID _pid in m_AllCombtatantsAlive)
        {
            CharacterDummy _dummy = EncounterSession.Instance.GetDummyByFID(_pid);
            bool _alive = _dummy.m_IsAlive;
            if (_alive)
            {
                _areAnyAlive = true;
                break;
            }
        }
        foreach (var _enemyPair in m_EnemyStatuses)
        {
            if (_enemyPair.Value.m_Alive)
            {
                _areEnemyAlive = true;
                break;
            }
        }


        // Despite its name, this path runs when no player is left standing. It ends the fight with
        // the die delay, and keeps the diorama only in Endless Dungeon mode.
        Action doIfPlayerVictory = () =>
        {
            m_WaitForClientAck.Wait("ReturnToOverworld", "Wait for Return To Overworld");
            if (IsMasterClient)
            {
                if (GameLogic.Instance.GetGameDef().m_ModeType == GameDefinitionBase.ModeType.EndlessDungeon)
                {
                    SetKeepDiorama(true);
                }
                else
                {
                    SetKeepDiorama(false);
                }
                EncounterSession.Instance.RPC_Clients("StartEndCombatSequence", m_AllClientAtEncounterStart, "Wait for Return To Overworld", true, m_RetWorldTimeDie);
            }
        };

        // Outcome order: sunk boat, then any kraken part removed, then a normal next round, then a
        // party wipe, then victory. A final else covers the case where both sides are gone.
        if (EncounterSession.Instance.m_Boat && EncounterSession.Instance.m_Boat.m_Health <= 0f)
        {
            m_WaitForClientAck.Wait("ReturnToOverworld", "Wait for Return To Overworld");
            if (IsMasterClient)
            {
                m_DoKeepDiorama = false;
                SyncMember("m_DoKeepDiorama");
                EncounterSession.Instance.RPC_Clients("StartEndCombatSequence", m_AllClientAtEncounterStart, "Wait for Return To Overworld", true, m_RetWorldTimeDie);
            }
        }
        else if (m_KrakenHead != null || m_KrakenTentacles.Count > 0)
        {
            // Any kraken part removed ends the fight as a win. The remaining enemies play their
            // death animation, and the first hex's POI is detached.
            foreach (var _enemyPair in m_EnemyStatuses)
            {
                if (_enemyPair.Value.m_Alive)
                {
                    CharacterDummy _dummy = EncounterSession.Instance.GetDummyByFID(_enemyPair.Key);
                    _dummy.PlayAnim(CharacterEventListener.CombatAnimTrigger.Death);
                }
            }
            HexLand _kHL = FTKHex.Instance.GetHexLand(m_HexLandIDs[0]);
            if (_kHL.m_POI)
            {
                _kHL.m_POI.RPCAllSelf("DetachPOI", true);
            }
            FTKPlayerID _winningPlayerID = m_PlayerAttacker;
            EncounterSession.Instance.RPCAllSelf("CombatDummyVictory", FTKUtil.ListToArray(m_AllCombtatantsAlive));
            CombatPlayerVictory(m_EncounterObjects, _getEnemiesDrops(), _winningPlayerID, m_EncounterType);
        }
        else if (_areEnemyAlive)
        {
            // Both sides still have fighters, so the timeline is refreshed and the next round
            // starts.
            if (_areAnyAlive)
            {
                UpdateFightOrder();
            }
            else
            {
                doIfPlayerVictory();
            }
        }
        else if(_areAnyAlive)
        {
            // Find a player to loot to.
            FTKPlayerID _winningPlayerID = m_PlayerAttacker;
            // Victory loot goes to m_PlayerAttacker, the player who acted last.
            // CombatPlayerVictory swaps in another player if that one is waiting to respawn.
            EncounterSession.Instance.RPCAllSelf("CombatDummyVictory", FTKUtil.ListToArray(m_AllCombtatantsAlive));
            CombatPlayerVictory(m_EncounterObjects, _getEnemiesDrops(), _winningPlayerID, m_EncounterType);
        }
        else
        {
            doIfPlayerVictory();
        }
    }

    [PunRPC]
    public void CombatPlayerFlee(FTKPlayerID _fid)
    {
        CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
        // Fleeing inside a dungeon removes the player from this fight but keeps them for later
        // encounters in the session.
        m_SomeoneFledThisTurn = true;
        if (!_cow.IsInDungeon())
        {
            m_FleePlayerList.Add(_cow);
        }
        RemoveCombatant(_fid);
    }

    public void CombatEnemyFlee(FTKPlayerID _enemyID)
    {
        // The enemy status must exist; it is flagged as fled before removal, so _getEnemiesDrops
        // and the enemy-set loot both see the escape.
        m_EnemyStatuses[_enemyID].m_Fled = true;
        m_SomeoneFledThisTurn = true;
        RemoveCombatant(_enemyID);
    }

    public void CombatEnemyBlackHoled(FTKPlayerID _enemyID)
    {
        // Black-holed enemies give no normal drops, but CombatPlayerVictory adds an orbGroupShield
        // for each one.
        m_EnemyStatuses[_enemyID].m_BlackHoled = true;
        RemoveCombatant(_enemyID);
    }

    [PunRPC]
    public void CombatPlayerDie(FTKPlayerID _victim, FTKPlayerID _attacker)
    {
        RemoveCombatant(_victim);
    }

    [PunRPC]
    public void CombatEnemyDie(FTKPlayerID _victim, FTKPlayerID _attacker)
    {
        RemoveCombatant(_victim);
    }

    public void DeactivateEnemyStatus(FTKPlayerID _fid)
    {
        // Unknown ids are ignored. Known ones move to the inactive list, not away entirely.
        if (m_EnemyStatuses.ContainsKey(_fid))
        {
            m_InactiveEnemyStatuses.Add(m_EnemyStatuses[_fid]);
            m_EnemyStatuses.Remove(_fid);
        }
    }

    public void AddEnemyStatus(FTKPlayerID pPlayerID, string pEnemyType, HexLandID pHexLandID = null, int pQuestID = 0)
    {
        // Overwrites any existing status with the same id, and always enables drops.
        m_EnemyStatuses[pPlayerID] = new EnemyStatus(pEnemyType, pHexLandID, true, pQuestID);
    }

    public void RemoveCombatant(FTKPlayerID _fid)
    {
        // Removing the entry from the timeline first means the combatant cannot be chosen as the
        // next actor.
        FTKUtil.RemoveFromFightList(m_FightOrder, _fid);

        if (_fid.IsPlayer())
        {
            // The player is expected to still be in m_AllCombtatantsAlive. For example, with [A,
            // B, C], removing B gives index 1. If the player is absent, the loop runs to Count.
            int _cowIndex = 0;
            FTKHub.Instance.GetCharacterOverworldByFID(_fid).RPC_Clients("SetInCombat", m_AllClientAtEncounterStart, false);
            foreach (FTKPlayerID _pidTemp in m_AllCombtatantsAlive)
            {
                if (_pidTemp == _fid)
                {
                    break;
                }
                ++_cowIndex;
            }
            m_AllCombtatantsAlive.RemoveAt(_cowIndex);

            // Trigger rotation of player victims.
            EncounterSession.Instance.m_PlayerJustDie = true;
            // m_PlayerJustDie is ExplicitSync, so it is synced right after being set.
            EncounterSession.Instance.SyncMember("m_PlayerJustDie");
        }
        else
        {
            // Kraken parts are remembered here; CombatCycleEnd then ends the fight as a victory.
            if (m_EnemyStatuses[_fid].m_EnemyType == FTK_enemyCombat.ID.krakenTentacle.ToString() || m_EnemyStatuses[_fid].m_EnemyType == FTK_enemyCombat.ID.krakenTentacleMirror.ToString())
            {
                m_KrakenTentacles.Add(m_EnemyStatuses[_fid]);
            }

            if (m_EnemyStatuses[_fid].m_EnemyType == FTK_enemyCombat.ID.krakenHead.ToString())
            {
                m_KrakenHead = m_EnemyStatuses[_fid];
            }

            // The enemy's quest count goes down by one. For example, a bounty with 2 enemies
            // reaches 0 after both die, which lets CombatPlayerVictory grant its reward.
            m_EnemyStatuses[_fid].m_Alive = false;
            int _qid = m_EnemyStatuses[_fid].m_QuestID;
            if (m_QuestEnemyCounts.ContainsKey(_qid))
            {
                m_QuestEnemyCounts[_qid] = m_QuestEnemyCounts[_qid] - 1;
            }

            UpdateEnemyStatus();
        }
    }

    public void UpdateEnemyStatus()
    {
        // Works from the first hex. Only the master client changes POIs.
        if (m_HexLandIDs == null || m_HexLandIDs.Length == 0)
        {
            return;
        }

        HexLand _hl = FTKHex.Instance.GetHexLand(m_HexLandIDs[0]);

		if (!IsMasterClient)
		{
			return;
		}

        if (_hl.GetPOI() && _hl.GetPOI() is MiniHexDungeon)
        {
            MiniHexDungeon _poi = (MiniHexDungeon)_hl.GetPOI();
            int _enemiesAliveCount = 0;
            foreach (EnemyStatus _enemyStatus in m_EnemyStatuses.Values)
            {
                if (_enemyStatus.m_Alive)
                {
                    ++_enemiesAliveCount;
                }
            }
            // Dungeon POIs get the types of the enemies still alive, or null once none remain.
            string[] _enemTypes = null;
            if (_enemiesAliveCount > 0)
            {
                _enemTypes = new string[_enemiesAliveCount];
                int _kt = 0;
                foreach (EnemyStatus _enemyStatus in m_EnemyStatuses.Values)
                {
                    if (_enemyStatus.m_Alive)
                    {
                        _enemTypes[_kt++] = _enemyStatus.m_EnemyType;
                    }
                }
            }

            _poi.RPCAllSelf("UpdateEnemy", _enemTypes);
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
        {
            if (m_IsEnemyCamp)
            {

                // allDead starts true and is ANDed with each status, so an empty dictionary also
                // counts as all dead.
                bool allDead = true;
                foreach (var _stat in m_EnemyStatuses.Values)
                {
                    allDead&= !_stat.m_Alive;
                }
                if (allDead)
                {
                    if (_hl.GetPOI())
                    {
                        _hl.m_POI.RPCAllSelf("DetachPOI", true);
                        GameLogic.Instance.m_EnemyManager.AddToEnemyTargetCoolDown(_hl);
                    }
                    else
                    {
                        Debug.Log("Enemy POI already detached?");
                    }
                }

            }
            else if (!(m_HexLandIDs[0].GetHexLand().GetPOI() && m_HexLandIDs[0].GetHexLand().GetPOI() is MiniEncounter))
            {
                // Outside camps and mini encounters, each dead enemy with its own hex has that
                // hex's enemy POI detached and put on the enemy cooldown.
                foreach (var _stat in m_EnemyStatuses.Values)
                {
                    if (!_stat.m_Alive && _stat.m_HexLandID != null)
                    {
                        HexLand _hll = _stat.m_HexLandID.GetHexLand();
                        if (_hll.GetPOI())
                        {
                            bool doCleanUp = false;

                            // Mini encounters get detached in split mobs because the event is pinned on the last mob being defeated.
                            if (_hll.GetPOI() is MiniHexEnemy)
                            {
                                doCleanUp = true;

                            }
                            if (doCleanUp)
                            {
                                _hll.GetPOI().RPCAllSelf("DetachPOI", true);
                                GameLogic.Instance.m_EnemyManager.AddToEnemyTargetCoolDown(_hll);
                            }
                        }

                    }

                }


            }
        }
    }


    /// <summary>
    /// Stops all dummy FSMs, picks a living winner, and builds parallel arrays of loot tables and
    /// loot levels. It adds quest and enemy-set rewards, fills the lootDropItems list, and then
    /// starts the loot screen through m_LootCollectionFSM.
    /// </summary>
    public void CombatPlayerVictory(string[] _nonEnemyDrop, string[] _enemyDrop, FTKPlayerID _winningPlayerID, MiniHexDungeon.EncounterType _encounterType)
    {
        // Stop dummy FSMs.
        foreach (FTKPlayerID _fid in m_AllCombtatants)
        {
            CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
            CharacterDummy _dummy = _cow.m_CurrentDummy;
            if (IsMasterClient)
            {
                _dummy.RPCAllSelf("StopDummyFSM");
            }
        }

        if (IsMasterClient)
        {
            foreach (EnemyDummy _dummy in EncounterSession.Instance.m_EnemyDummies.Values)
            {
                _dummy.RPCAllSelf("StopDummyFSM");
            }
        }

        {
            CharacterOverworld _winningPlayer = FTKHub.Instance.GetCharacterOverworldByFID(_winningPlayerID);
            m_WinningPlayerID = _winningPlayerID;
            GridEditor.FTK_enemySet.ID _setID = (FTK_enemySet.ID)m_EncounterContext;
            bool _isEndDungeon = false;

            // Handle the case where the winner died but there was no one else fighting until the
            // the end of combat.
            if (_winningPlayer.m_WaitForRespawn)
            {
                // If the winner is waiting to respawn, the first player dummy that is not waiting
                // takes over. If none is found, the original winner stays.
                foreach (FTKPlayerID _fid in EncounterSession.Instance.m_PlayerDummies.Keys)
                {
                    _winningPlayerID = _fid;
                    _winningPlayer = FTKHub.Instance.GetCharacterOverworldByFID(_winningPlayerID);
                    if (!_winningPlayer.m_WaitForRespawn)
                    {
                        m_WinningPlayerID = _winningPlayerID;
                        break;
                    }
                }
                if (_winningPlayer.m_WaitForRespawn)
                {
                    Debug.Log("CombatPlayerVictory: all characters are dead?");
                }
            }

            // Item/Gold/XP Drops
            PlayMakerArrayListProxy _lootItemList = FTKUtil.GetPlaymakerListByName(gameObject, "lootDropItems");
            // The stage's item level, capped by the dungeon's loot level when the winner is inside
            // a dungeon.
            int _dropLevel = GameLogic.Instance.GetGameDef().GetGameStage().GetItemLevel();
            if (_winningPlayer.IsInDungeon())
            {
                MiniHexDungeon _mhd = (MiniHexDungeon)_winningPlayer.m_HexLand.GetPOI();
                if (_mhd)
                {
                    _dropLevel = Mathf.Min(_dropLevel, _mhd.GetDungeonLootLevel());
                }
                else
                {
                    Debug.Log("ERROR, NOT IN DUNGEON");
                }
                _isEndDungeon = _mhd.GetDungeonDefinition().m_IsEndDungeon;
            }

            // Non-enemy loot fills the first slots and enemy drops follow. For example, 1 chest
            // and 2 dead enemies make 3 slots: the chest at 0 and the enemies at 1 and 2.
            FTK_enemyCombat.ItemDrops[] _lootArray = new FTK_enemyCombat.ItemDrops[_nonEnemyDrop.Length + _enemyDrop.Length];
            int[] _lootLevelArray = new int[_lootArray.Length];
            int _extraGold = 0;
            List<FTK_itembase.ID> _goldenChaosHammers = new List<FTK_itembase.ID>();
            // Items and gold that dead, non-fled, dropping enemies had stolen are added on top of
            // the loot tables.
            if (_encounterType == MiniHexDungeon.EncounterType.Enemy)
            {
                foreach (EnemyDummy _enemyDummy in EncounterSession.Instance.m_EnemyDummies.Values)
                {
                    if (!m_EnemyStatuses[_enemyDummy.FID].m_Alive)
                    {
                        if (!m_EnemyStatuses[_enemyDummy.FID].m_Fled && m_EnemyStatuses[_enemyDummy.FID].m_DoDrops)
                        {
                            // All items are to be considered additional loot.
                            _goldenChaosHammers.AddRange(_enemyDummy.m_StolenItems);

                            _extraGold += _enemyDummy.m_StolenGold;
                        }
                        // A dead kraken head switches the reward set to the kraken enemy set.
                        if (_enemyDummy.m_EnemyType == FTK_enemyCombat.ID.krakenHead.ToString())
                        {
                            _setID = FTK_enemySet.ID.kraken;
                        }
                    }
                    if (m_EnemyStatuses[_enemyDummy.FID].m_BlackHoled)
                    {
                        _goldenChaosHammers.Add(FTK_itembase.ID.orbGroupShield);
                    }
                }
            }
            else if (_encounterType == MiniHexDungeon.EncounterType.DeadAdventurer)
            {
                // For dead adventurers and dungeon mini encounters, object 0 is looked up by
                // string id in the dead adventurer table.
                _lootArray[0] = FTK_deadAdventurerDB.GetDB().GetEntryByStringID(_nonEnemyDrop[0]).m_ItemDrops;
                _lootLevelArray[0] = _dropLevel;
            }
            else if (_encounterType == MiniHexDungeon.EncounterType.MiniEncounter)
            {
                FTK_miniEncounter.ID _enum = FTK_miniEncounter.GetEnum(_nonEnemyDrop[0]);
                if (FTK_miniEncounterDB.Get(_enum).m_Collect)
                {
                    _lootArray[0] = GameLogic.Instance.GetBasicTreasureChest().m_ItemDrops;
                    _lootLevelArray[0] = _dropLevel;
                }
                else
                {
                    _lootArray[0] = FTK_miniEncounterDB.GetDB().GetEntry(_enum).m_ItemDrops;
                    _lootLevelArray[0] = _dropLevel;
                }
            }
            else if (_encounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
            {
                _lootArray[0] = FTK_deadAdventurerDB.GetDB().GetEntryByStringID(_nonEnemyDrop[0]).m_ItemDrops;
                _lootLevelArray[0] = _dropLevel;
            }
            else if (_encounterType == MiniHexDungeon.EncounterType.UnlockedChest ||
                _encounterType == MiniHexDungeon.EncounterType.LockedChest ||
                _encounterType == MiniHexDungeon.EncounterType.RoyalChest)
            {
                FTK_treasureChests _chest = FTK_treasureChestsDB.GetDB().GetEntryByStringID(_nonEnemyDrop[0]);
                if (_chest != null)
                {
                    _lootArray[0] = _chest.m_ItemDrops;
                }
                else
                {
                    _lootArray[0] = FTK_treasureChestsDB.GetDB().GetEntryByStringID(FTK_treasureChests.ID.treasureA.ToString()).m_ItemDrops;
                }
                _lootLevelArray[0] = _dropLevel;
            }
            else if (_encounterType == MiniHexDungeon.EncounterType.JustLoots)
            {
            }
            // Each enemy's loot level comes from the enemy's own rule, applied to the shared drop
            // level.
            for (int _et = 0; _et < _enemyDrop.Length; ++_et)
            {
                FTK_enemyCombat _ec = FTK_enemyCombatDB.GetDB().GetEntryByStringID(_enemyDrop[_et]);
                _lootArray[_nonEnemyDrop.Length + _et] = _ec.m_ItemDrops;
                _lootLevelArray[_nonEnemyDrop.Length + _et] = _ec.GetEnemyLootLevel(_dropLevel);
            }

            RewardData _rewards = null;
            // Calculated extra rewards for just the encounter.
            {
                // The current encounter's extra rewards always apply.
                EncounterData _currentEncounterData = GetCurrentEncounter();
                if (_currentEncounterData != null)
                {
                    _rewards = new RewardData(_currentEncounterData.ExtraRewards);
                }
                else
                {
                    _rewards = new RewardData();
                }
            }

            // Add extra rewards ONLY if the encounter session is complete.
            if (IsLastEncounterActive())
            {
                // Session-wide extras are added only on the last encounter, so a multi-encounter
                // session pays them once.
                _rewards.AddRewards(m_SessionData.ExtraRewards);
            }


            {
                bool _completedBounty = false;
                foreach (var _questQty in m_QuestEnemyCounts)
                {
                    QuestLogicBase _quest = GameLogic.Instance.GetQuestByID(_questQty.Key);

                    // A bounty whose enemies are all dead gives its quest rewards, and then the
                    // enemy-set loot below is skipped.
                    if (_questQty.Value == 0 && _quest.IsQuestType(QuestLogicBase.Type.Bounty, QuestLogicBase.Type.BountySiege))
                    {
                        _quest.GetRewards(ref _rewards);
                        _quest.m_IsLootGiven = true;
                        _completedBounty = true;
                    }
                }
                // HINT: Fled encounter
                if (!_completedBounty)
                {
                    // If any enemy fled, the enemy set's item drops are not added.
                    bool _fledBattle = false;
                    foreach (var _enemyTemp in m_EnemyStatuses.Values)
                    {
                        if (_enemyTemp.m_Fled)
                        {
                            _fledBattle = true;
                            break;
                        }
                    }

                    // HINT: Enemy Combat Loot
                    if (_encounterType == MiniHexDungeon.EncounterType.Enemy && _setID != FTK_enemySet.ID.None)
                    {
                        List<FTK_enemyCombat.ItemDrops> _ldzz = new List<FTK_enemyCombat.ItemDrops>();
                        foreach (FTK_enemyCombat.ItemDrops _dtemp in _lootArray)
                        {
                            _ldzz.Add(_dtemp);
                        }
                        if (!_fledBattle)
                        {
                            _ldzz.Add(FTK_enemySetDB.Get(_setID).m_ItemDrops);
                        }
                        _lootArray = FTKUtil.ListToArray(_ldzz);

                        List<int> _lldzz = new List<int>();
                        foreach (int _dtemp in _lootLevelArray)
                        {
                            _lldzz.Add(_dtemp);
                        }
                        _lldzz.Add(_dropLevel);
                        _lootLevelArray = FTKUtil.ListToArray(_lldzz);
                    }
                }
            }

            // Apply loot drops.
            if (_lootArray == null)
            {
                Debug.LogError("CombatPlayerVictory Error");
            }
            int _goldDrop = 0;
            int _xpDrop = 0;
            // Stolen gold is added to the rewards before the loot list is filled.
            _rewards.AddGold(_extraGold);

            if (_goldenChaosHammers.Count > 0)
            {
                _rewards.AddItems(_goldenChaosHammers);
            }

            // The alive player count is passed along with the loot tables, and the total gold and
            // XP are returned through the ref arguments.
            GameLogic.FillLootDropList(_lootItemList.arrayList, m_AllCombtatantsAlive.Count, _lootArray, _lootLevelArray, _rewards, ref _goldDrop, ref _xpDrop, _isEndDungeon);

            // Set locally, not over RPC, since every instance runs this method.
            SetVoteType((int)VoteType.Loot);
            {
                m_LootCollectionFSM.FsmVariables.GetFsmInt("goldCount").Value = _goldDrop;
                m_LootCollectionFSM.FsmVariables.GetFsmInt("xpCount").Value = _xpDrop;
                m_LootCollectionFSM.FsmVariables.GetFsmInt("chaosCount").Value = _rewards.Chaos;
                m_VoteType = VoteType.Loot;

                if (IsMasterClient)
                {
                    m_ShowGoldXPPlayerIndex = 0;

                    // The combat loot screen appears only after the last encounter of a
                    // non-overworld session. Earlier encounters and overworld fights use the other
                    // loot screen.
                    if (m_EncounterLocation == EncounterLocation.Overworld)
                    {
                        m_LootCollectionFSM.SendEvent("initializeOtherLootScreen");
                    }
                    else
                    {
                        if (IsLastEncounterActive())
                        {
                            m_LootCollectionFSM.SendEvent("initializeCombatLootScreen");
                        }
                        else
                        {
                            m_LootCollectionFSM.SendEvent("initializeOtherLootScreen");
                        }
                    }
                }
            }
        }
    }

    public void CheckShowXPGold(int _xp, int _gold)
    {
        // Zero gold and XP skips straight on. Otherwise each call shows the award for one alive
        // player in turn. For example, with 2 players the first two calls show awards and the
        // third continues.
        if (_xp == 0 && _gold == 0)
        {
            m_LootCollectionFSM.SendEvent("Continue");
        }
        else
        {
            if (m_ShowGoldXPPlayerIndex < m_AllCombtatantsAlive.Count)
            {
                // Wait for UI feedback...
                m_WaitForClientAck.Wait("ShowNextXPGold", "ShowXPGold");
                EncounterSession.Instance.RPC_Clients("GiveOutLootXPGold", m_AllClientAtEncounterStart,
                    "ShowXPGold",
                    m_AllCombtatantsAlive[m_ShowGoldXPPlayerIndex],
                    _xp,
                    _gold);
                ++m_ShowGoldXPPlayerIndex;
            }
            else
            {
                m_LootCollectionFSM.SendEvent("Continue");
            }
        }
    }

    public void CheckShowChaos(int _decChaos)
    {
        // Any chaos change is shown as a message relative to the current chaos, and the loot FSM
        // continues afterwards.
        if (_decChaos == 0)
        {
            m_LootCollectionFSM.SendEvent("Continue");
        }
        else
        {
            // Show the total chaos that was decreased, good or bad, vs. a per-screen party chaos expectation.
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(
                this.ShowChaosComplete, ContinueFSM.WaitClients.Self),
                MessageCoordinator.MessageType.ChaosChange,
                GameFlow.Instance.m_Chaos, -_decChaos);
        }
    }

    public void ShowChaosComplete()
    {
        m_LootCollectionFSM.SendEvent("Continue");
    }

    [PunRPC]
    public void ShowNextXPGold()
    {
        m_LootCollectionFSM.SendEvent("nextPlayer");
    }

    [PunRPC]
    public void SetVoteType(int _voteType)
    {
        // The EncounterSession copy is updated too, since it also reads the vote type.
        m_VoteType = (VoteType)_voteType;
        EncounterSession.Instance.m_VoteType = m_VoteType;
    }

    /// <summary>
    /// Placeholder loot entries (gold, XP, lore, chaos, life) and quest-rarity items are never
    /// taken. Any other item is taken only if the haunt test passes.
    /// </summary>
    public bool CheckLeprechaunScourge(string _item)
    {
        // Decide to Leprechaun your loot?
        if (_item.Contains("_gold_") || _item.Contains("_xp_") || _item.Contains("_lore_") || _item.Contains("_chaos_") || _item.Contains("_life_"))
        {
            // Empty placeholders.
            return false;
        }

        FTK_itembase.ID _id = FTK_itembase.GetEnum(_item);
        FTK_itembase _ib = FTK_itembase.GetItemBase(_id);
        FTK_itemRarityLevel.ID _rid = _ib.m_ItemRarity;
        if (_rid == FTK_itemRarityLevel.ID.quest)
        {
            return false;
        }

        return HauntManager.TestScourge(HauntManager.Scourge.Fergus, true);
    }

    /// <summary>
    /// Rebuilds the vote queue and starts voting through the loot FSM (for Loot) or the vote FSM.
    /// If no one can vote, it switches to NoVote and shows a reason message.
    /// </summary>
    public void VotePrepare()
    {
        PlayMakerFSM _fsm;
        if (m_VoteType == VoteType.Loot)
        {
            _fsm = m_LootCollectionFSM;
        }
        else
        {
            _fsm = m_VoteFSM;
        }

        m_VoteReadyCount = 0;
        UpdateVoteQueue();

        // In online or local multiplayer an empty queue means nobody qualifies. AttemptNoSlot goes
        // to noSlot; other types show a reason message and then send noVote.
        if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
        {
            if (m_VoteType == VoteType.Loot)
            {
                m_LootCollectionFSM.SendEvent("nextPlayer");
            }
            else
            {
                if (m_VoteQueue.Count == 0)
                {
                    if (m_VoteType == VoteType.AttemptNoSlot)
                    {
                        _fsm.SendEvent("noSlot");
                    }
                    else
                    {
                        string _reason = "STR_no_tool_open";
                        if (m_VoteType == VoteType.Sanctum)
                        {
                            _reason = "STR_noOneCanDevote";
                        }

                        m_VoteType = VoteType.NoVote;
                        RPCAllSelf("SetVoteType", (int)m_VoteType);
                        MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(_fsm.Fsm, "noVote", ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.GlobalMessageCOW, new OnlineText(new OnlineText.Data(_reason, false, OnlineText.Data.LocTable.TextMisc), OnlineText.FormatType.None, 0), 0f);
                    }
                }
                else
                {
                    m_VoteFSM.SendEvent("nextPlayer");
                }
            }
        }
        else
        {
            // In single player, Loot, Unlocked, LockedDoor, Trap and Attempt votes go ahead even
            // with an empty queue. Other types need someone in the queue.
            if (m_VoteType == VoteType.Loot || m_VoteType == VoteType.Unlocked || m_VoteType == VoteType.LockedDoor || m_VoteType == VoteType.Trap || m_VoteType == VoteType.Attempt)
            {
                _fsm.SendEvent("singlePlayer");
            }
            else
            {
                if (m_VoteQueue.Count > 0)
                {
                    _fsm.SendEvent("singlePlayer");
                }
                else if (m_VoteType == VoteType.AttemptNoSlot)
                {
                    _fsm.SendEvent("noSlot");
                }
                else
                {
                    string _reason = "STR_no_tool_open";
                    if (m_VoteType == VoteType.Sanctum)
                    {
                        _reason = "STR_noOneCanDevote";
                    }

                    m_VoteType = VoteType.NoVote;
                    RPCAllSelf("SetVoteType", (int)m_VoteType);
                    MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(_fsm.Fsm, "noVote", ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.GlobalMessageCOW, new OnlineText(new OnlineText.Data(_reason, false, OnlineText.Data.LocTable.TextMisc), OnlineText.FormatType.None, 0), 0f);
                }
            }
        }
    }

    public void VoteNextPlayer()
    {
        // Only checks the type. Every known vote type is a no-op here, and any other type is
        // logged as an error.
        switch (m_VoteType)
        {
            case VoteType.Loot:
                break;
            case VoteType.Locked:
                break;
            case VoteType.Unlocked:
            case VoteType.LockedDoor:
            case VoteType.Trap:
            case VoteType.Attempt:
            case VoteType.Ready:
            case VoteType.Shop:
            case VoteType.Sanctum:
                break;
            default:
                Debug.LogErrorFormat("VoteNextPlayer {0}", m_VoteType.ToString());
                break;
        }
    }

    public void UpdateVoteQueue()
    {
        // Rebuilds the queue in turn order, starting from the primary player, and then syncs it.
        m_VoteQueue.Clear();
        if (m_VoteType == VoteType.AttemptNoSlot)
        {
            // AttemptNoSlot leaves the queue empty and makes the first alive player the voter.
            m_VotingPlayerID = m_AllCombtatantsAlive[0];
        }
        else
        {
            FTKPlayerID _primary = FTKPlayerID.Null;
            // The primary is m_ThisPlayer if alive, or the first alive player. Loot votes always
            // start with the winner.
            _getPrimaryPlayerID(ref _primary, true);
            if (m_VoteType == VoteType.Loot)
            {
                _primary = m_WinningPlayerID;
            }
            if (_primary != FTKPlayerID.Null)
            {
                int _pidIndex = m_AllCombtatantsAlive.FindIndex(t => { return t == _primary; });
                // A primary not in the alive list (index -1) is clamped to slot 0.
                _pidIndex = Mathf.Clamp(_pidIndex, 0, m_AllCombtatantsAlive.Count - 1);
                for (int _i = 0; _i < m_AllCombtatantsAlive.Count; ++_i)
                {
                    CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(m_AllCombtatantsAlive[_pidIndex]);
                    bool _addToQueue = true;
                    // Locked votes need lockpicks, and Sanctum votes need a player without a
                    // sanctum. For example, alive [A, B, C] with primary B, where only A and C
                    // hold lockpicks, gives the queue [C, A].
                    if (m_VoteType == VoteType.Locked)
                    {
                        _addToQueue = _cow.HasInventoryItem(FTK_itembase.ID.conLockpicks);
                    }
                    else if (m_VoteType == VoteType.Sanctum)
                    {
                        _addToQueue = _cow.m_CharacterStats.m_MySanctumID == FTK_sanctumStats.ID.None;
                    }
                    if (_addToQueue)
                    {
                        m_VoteQueue.Add(m_AllCombtatantsAlive[_pidIndex]);
                    }
                    _pidIndex = (_pidIndex + 1) % m_AllCombtatantsAlive.Count;
                }
            }

            // The voter is the first queued player, or Null if the queue is empty.
            m_VotingPlayerID = FTKPlayerID.Null;
            if (m_VoteQueue.Count > 0)
            {
                m_VotingPlayerID = m_VoteQueue[0];
            }
        }
        SyncMember(m_VoteQueue);
    }

    private void UpdateVotePlayerFSM()
    {
        m_VoteFSM.FsmVariables.GetFsmObject("compVoteCOW").Value = this;
    }

    public void VoteShowButtons()
    {
        // In multiplayer, only the current voter gets buttons. The exception is online Ready or
        // Shop votes in a turnless dungeon, where every queued player gets them at once.
        if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
        {
            if (GameLogic.Instance.IsMultiplayer() && EncounterSession.Instance.m_IsTurnlessDungeon)
            {
                if (m_VoteType == VoteType.Ready || m_VoteType == VoteType.Shop)
                {
                    FTKPlayerID[] _ftpids = new FTKPlayerID[m_VoteQueue.Count];
                    int _index = 0;
                    foreach (FTKPlayerID _fid in m_VoteQueue)
                    {
                        _ftpids[_index++] = _fid;
                    }
                    EncounterSession.Instance.RPCAllSelf("ShowVoteButton", _ftpids, m_VoteType, true);
                    return;
                }
            }
            FTKPlayerID _fotp = m_VotingPlayerID;
            EncounterSession.Instance.RPCAllSelf("ShowVoteButton", new FTKPlayerID[] { _fotp }, m_VoteType, true);
        }
        else
        {
            // Local play lets every qualifying alive player pick from the buttons. The queue must
            // be non-empty here, because its first entry becomes the attacker that receives input
            // focus.
            m_PlayerAttacker = m_VoteQueue[0];

            EncounterSession.Instance.m_VoteInputFocus.m_Selectables.Clear();
            EncounterSession.Instance.m_VoteInputFocusFirstButtons.Clear();
            EncounterSession.Instance.m_VoteInputFocus.m_FirstSelected = null;
            foreach (FTKPlayerID _pid in m_AllCombtatantsAlive)
            {
                CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(_pid);
                bool _go = !_cow.m_WaitForRespawn;
                if (m_VoteType == VoteType.Locked)
                {
                    _go = false;
                    if (_cow.HasInventoryItem(FTK_itembase.ID.conLockpicks))
                    {
                        _go = true;
                    }
                }
                else if (m_VoteType == VoteType.Trap || m_VoteType == VoteType.Sanctum)
                {
                    // For traps and sanctums, a button appears only for players already in the
                    // queue.
                    _go = m_VoteQueue.Contains(_cow.m_FTKPlayerID);
                }

                if (_go)
                {
                    // HINT: m_VoteType was getting reset after engaging the first game object.
                    EncounterSession.Instance.m_VoteType = m_VoteType;
                    bool _showInteraction = !(m_VoteType == VoteType.None || m_VoteType == VoteType.Loot);
                    _cow.m_UIPlayMainHud.SetInteraction(_showInteraction, _showInteraction);
                    _cow.m_UIPlayMainHud.SetCombatTurnUi(false, true);
                    _cow.ShowVoteButtons(m_VoteType);
                }
            }
            EncounterSession.Instance.m_VoteInputFocus.FixNavigation();
            FTKInput.Instance.m_CurrentVoteCOW = FTKHub.Instance.GetCharacterOverworldByFID(m_PlayerAttacker);
            FTKInput.Instance.SetFocus(EncounterSession.Instance.m_VoteInputFocus, null, false);
            FTKUI.Instance.UpdatePlayerMouseInputStatus();

        }
    }

    /// <summary>
    /// Loot votes hand the item to the voter and move them to the back of the queue. Other votes
    /// trigger the open or bash action that matches the room type.
    /// </summary>
    public void VoteAccept(bool _isBashDoor)
    {
        CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(m_VotingPlayerID);
        if (m_VoteType == VoteType.Loot)
        {
            _cow.m_RecievedItemThisTurn = true;
            EncounterSession.Instance.RPC_Client("LootAccept", _cow.m_FTKPlayerID, _cow.m_FTKPlayerID, m_VoteOption);
            ReQueue(m_VotingPlayerID);
        }
        else
        {
            bool _useLockpick = false;
            if (m_EncounterType == MiniHexDungeon.EncounterType.Door)
            {
                if (_isBashDoor)
                {
                    m_VoteFSM.SendEvent("bashDoor");
                }
                else
                {
                    _useLockpick = true;
                    _cow.RPCAllSelf("DoorOpen", true, false);
                }

            }
            else if (m_EncounterType == MiniHexDungeon.EncounterType.LockedChest || m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic)
            {
                _cow.RPCAllSelf("EncounterOpen");
                _useLockpick = true;

            }
            else if (m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChest ||
                m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic ||
                m_EncounterType == MiniHexDungeon.EncounterType.RoyalChest)
            {
                _cow.RPCAllSelf("EncounterOpen");
            }
            else if (m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
            {
                _cow.RPCAllSelf("EncounterOpen");
            }

            // Opening a locked door or chest uses up one lockpick from the voter's backpack.
            if (_useLockpick)
            {
                // Remove a lockpick!
                FTKItemName.FTKItem _itemTemp = FTKItemName.FTKItem.Get(FTK_itembase.ID.conLockpicks);
                _itemTemp.OnUse(_cow, _cow.m_PlayerInventory.m_ContainerBackpack.m_ID);
                _itemTemp.UsingFinished(true);
            }
        }
    }

    public void VotePass()
    {
        // In multiplayer loot, a pass that wraps past the last voter starts a new round and hides
        // the item. Otherwise the next player is up.
        if (m_VoteType == VoteType.Loot)
        {
            if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
            {
                if (VoteNextQueue())
                {
                    m_LootCollectionFSM.SendEvent("newRound");
                    EncounterSession.Instance.RPCAllSelf("HideLootItem");
                }
                else
                {
                    m_LootCollectionFSM.SendEvent("nextPlayer");
                }
            }
            else
            {
                EncounterSession.Instance.RPCAllSelf("HideLootItem");
            }
        }
        else if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
        {
            if (m_VoteType == VoteType.Unlocked ||
                m_VoteType == VoteType.Locked ||
                m_VoteType == VoteType.Shop ||
                m_VoteType == VoteType.Ready ||
                m_VoteType == VoteType.Sanctum)
            {
                // For these vote types, a full pass around the queue completes the vote.
                if (VoteNextQueue())
                {
                    m_VoteFSM.SendEvent("voteComplete");
                }
                else
                {
                    m_VoteFSM.SendEvent("nextPlayer");
                }
            }
            else
            {
                // For other types the queue advances, but passing never completes the vote.
                VoteNextQueue();
                m_VoteFSM.SendEvent("nextPlayer");
            }
        }
        else
        {
            m_VoteFSM.SendEvent("voteComplete");
        }
    }

    public void VoteComplete()
    {
        // Ready resumes the caller's ContinueFSM. The listed rooms finish as a win and may
        // continue the session.
        if (m_EncounterType == MiniHexDungeon.EncounterType.Ready)
        {
            m_ContinueFSM.Continue();
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.LockedChest ||
            m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChest ||
            m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic ||
            m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic ||
            m_EncounterType == MiniHexDungeon.EncounterType.Trap1 ||
            m_EncounterType == MiniHexDungeon.EncounterType.Trap2 ||
            m_EncounterType == MiniHexDungeon.EncounterType.Trap3 ||
            m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter ||
            m_EncounterType == MiniHexDungeon.EncounterType.Break)
        {
            EncounterFinished(true, false);
        }
        else
        {
            // Any other type (for example a Door) finishes as a loss from a dialog. A loss always
            // ends the whole session, even if more encounters remain.
            EncounterFinished(false, true);
        }
    }

    public bool VoteNextQueue()
    {
        // Returns true when the current voter was the last in the queue, and wraps to the first.
        // For example, with [A, B, C] and C voting, A becomes the voter and the result is true. An
        // unknown voter gives index -1, so the first player becomes the voter. The queue must not
        // be empty.
        int _pidIndex = m_VoteQueue.FindIndex(x=>{return x==m_VotingPlayerID;});
        bool _cycled = false;
        if (_pidIndex == (m_VoteQueue.Count - 1))
        {
            _cycled = true;
        }
        m_VotingPlayerID = m_VoteQueue[(_pidIndex + 1) % m_VoteQueue.Count];
        return _cycled;
    }

    public bool RemoveFromQueue(FTKPlayerID _playerID)
    {
        // Returns true when the queue is, or becomes, empty.
        if (m_VoteQueue.Count == 0)
        {
            return true;
        }

        int _pidIndex = m_VoteQueue.FindIndex(x => { return x == _playerID; });
        // The next voter is chosen before removal. For example, removing B from [A, B, C] makes C
        // the voter; removing C makes A the voter.
        m_VotingPlayerID = m_VoteQueue[(_pidIndex + 1) % m_VoteQueue.Count];
        m_VoteQueue.RemoveAt(_pidIndex);
        if (m_VoteQueue.Count == 0)
        {
            return true;
        }
        return false;
    }

    public bool ReQueue(FTKPlayerID _playerID)
    {
        // Moves the player to the back, and the new front becomes the voter. For example, [A, B]
        // with A re-queued gives [B, A], with B voting and false returned.
        int _pidIndex = m_VoteQueue.FindIndex(x => { return x == _playerID; });
        bool _roundEnd = false;
        if (_pidIndex == (m_VoteQueue.Count-1))
        {
            _roundEnd = true;
        }
        CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(m_VoteQueue[_pidIndex]);
        m_VoteQueue.Remove(_cow.m_FTKPlayerID);
        m_VoteQueue.Add(_cow.m_FTKPlayerID);
        m_VotingPlayerID = m_VoteQueue[0];
        SyncMember(m_VoteQueue);
        return _roundEnd;
    }

    [PunRPC]
    public void VoteButtonClick(FTKPlayerID _playerID, VoteButton.VoteOption _voteOption)
    {
        // Turns the chosen button into an FSM event name. Any option not listed becomes "accept".
        m_VoteOption = _voteOption;
        string _message;
        if (_voteOption == VoteButton.VoteOption.Pass)
        {
            _message = "pass";
        }
        else if (_voteOption == VoteButton.VoteOption.Ready)
        {
            _message = "ready";
        }
        else if (_voteOption == VoteButton.VoteOption.Knockdown)
        {
            _message = "bashDoor";
        }
        else if (_voteOption == VoteButton.VoteOption.Disarm)
        {
            _message = "trapDisarm";
        }
        else if (_voteOption == VoteButton.VoteOption.Proceed)
        {
            _message = "trapProceed";
        }
        else if (_voteOption == VoteButton.VoteOption.Attempt)
        {
            _message = "attempt";
        }
        else if (_voteOption == VoteButton.VoteOption.Identify)
        {
            _message = "identifyChest";
        }
        else if (_voteOption == VoteButton.VoteOption.Shop)
        {
            _message = "shop";
        }
        else if (_voteOption == VoteButton.VoteOption.Destroy)
        {
            _message = "destroyTrap";
        }
        else if (_voteOption == VoteButton.VoteOption.PartyHeal)
        {
            _message = "partyHeal";
        }
        else if (_voteOption == VoteButton.VoteOption.DungeonRest)
        {
            _message = "dungeonRest";
        }
        else
        {
            _message = "accept";
        }

        // Get the FSM to receive the vote message.
        PlayMakerFSM _fsm = null;
        if (m_VoteType == VoteType.Loot)
        {
            _fsm = m_LootCollectionFSM;
        }
        else
        {
            _fsm = m_VoteFSM;
        }

        // The event is sent at end of frame, after the voter has been switched to the clicking
        // player.
        StartCoroutine(DelaySendVoteFSMEvent(_playerID, _fsm, _message));

        // This refreshes the voter as it stands before the coroutine switches to the clicking
        // player.
        FTKHub.Instance.GetCharacterOverworldByFID(m_VotingPlayerID).m_UIPlayMainHud.RefreshQuickItems();
    }

    private IEnumerator DelaySendVoteFSMEvent(FTKPlayerID _playerID, PlayMakerFSM _fsm, string _event)
    {
        // Waiting for end of frame keeps the voter change and the FSM event out of the current
        // frame's button handling.
        yield return new WaitForEndOfFrame();
        m_VotingPlayerID = _playerID;
        if (GameLogic.Instance.IsMultiplayer() && EncounterSession.Instance.m_IsTurnlessDungeon)
        {
            if ( m_VoteType == VoteType.Ready || m_VoteType == VoteType.Shop)
            {
                // Online turnless Ready and Shop votes: ready or pass removes the player, and the
                // vote completes when no one is left. Shop opens the shop for that player. Heal
                // and rest act and then show that player's buttons again.
                if (_event == "ready" || _event == "pass")
                {
                    RemoveFromQueue(m_VotingPlayerID);
                    SyncMember(m_VoteQueue);

                    if (m_VoteQueue.Count == 0)
                    {
                        VoteComplete();
                    }
                }
                else if (_event == "shop")
                {
                    EncounterSession.Instance.RPC_Client("ShowDungeonShopRPC", m_VotingPlayerID, new ContinueFSM(ContinueFSM.WaitClients.Self), m_VotingPlayerID);
                }
                else if (_event == "partyHeal" || _event == "dungeonRest")
                {
                    CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(m_VotingPlayerID);
                    if (_event == "partyHeal")
                    {
                        _cow.RPCAllSelf("PartyHeal");
                    }
                    else
                    {
                        _cow.RPCAllSelf("PartyRest");
                    }
                    // Re-shows the buttons so the same player can still choose ready, pass or shop
                    // after healing or resting.
                    EncounterSession.Instance.RPCAllSelf("ShowVoteButton", new FTKPlayerID[] { m_VotingPlayerID }, m_VoteType, true);
                }
                else
                {
                    _fsm.SendEvent(_event);
                }
                yield break;
            }
        }
        // Elsewhere the FSM has no separate ready event, so ready is sent as a pass.
        if (_event == "ready")
        {
            _event = "pass";
        }
        _fsm.SendEvent(_event);
    }

    public int VoteGetFirstPlayerWithLockPick(int _startAt)
    {
        // Scans the alive list in a circle, starting at _startAt, for a backpack holding at least
        // one lockpick. For example, with 3 players, start 2 and only player 0 holding one, it
        // checks 2, then 0, and returns 0. It returns -1 if nobody has one.
        for (int _i = 0; _i < m_AllCombtatantsAlive.Count; ++_i)
        {
            int _index = (_startAt + _i) % m_AllCombtatantsAlive.Count;
            CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(m_AllCombtatantsAlive[_index]);
            Dictionary<FTK_itembase.ID, int> _inventory = _cow.m_PlayerInventory.Get(PlayerInventory.ContainerID.Backpack).m_CountDictionary;
            if (_inventory.ContainsKey(FTK_itembase.ID.conLockpicks))
            {
                int _compCount = _inventory[FTK_itembase.ID.conLockpicks];
                if (_compCount > 0)
                {
                    return _index;
                }
            }
        }
        return -1;
    }

    public void SendVotePlayerRunning(ContinueFSM _cfsm)
    {
        CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(m_VotingPlayerID);
        // The callback waits for all clients before firing.
        _cfsm.MakeWaitAllClient();
        _cow.m_CurrentDummy.Run(_cfsm);
    }

    #region Trap Methods
    public void WaitForTrapReset()
    {
        StartCoroutine(WaitForTrapReset_CR());
    }

    IEnumerator WaitForTrapReset_CR()
    {
        Diorama dio = EncounterSession.Instance.m_ActiveDiorama;
        DioramaDungeon dd = (DioramaDungeon)dio;

        // Polls every frame until the active trap's base animator layer reaches the Idle state.
        // The active diorama must be a dungeon diorama.
        while (!dd.m_ActiveTrap.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            yield return null;
        }
        m_VoteFSM.SendEvent("WaitTrapReset");
    }
    #endregion

    public void AnyPlayerLeft()
    {
        // Collects dead combatants who have a sanctum, revives them one at a time, and then tells
        // the vote FSM whether anyone is queued.
        m_SanctumeRevive = new List<CharacterOverworld>();
        foreach (FTKPlayerID _pid in m_AllCombtatants)
        {
            CharacterOverworld _cow = _pid.GetCow();
            if (_cow.m_WaitForRespawn)
            {
                if (_cow.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
                {
                    m_SanctumeRevive.Add(_cow);
                }
            }
        }
        VoteSanctumReviveContinue();
    }

    private void VoteSanctumReviveContinue()
    {
        // With everyone revived, the vote FSM gets "true" if the queue still has players and
        // "false" if it is empty.
        if (m_SanctumeRevive.Count == 0)
        {
            if (m_VoteQueue.Count > 0)
            {
                m_VoteFSM.SendEvent("true");
            }
            else
            {
                m_VoteFSM.SendEvent("false");
            }
        }
        else
        {
            CharacterOverworld _cow = m_SanctumeRevive[0];
            m_SanctumeRevive.RemoveAt(0);
            // Each respawn continues back into this method once all clients have finished, so
            // revivals happen strictly one after another.
            _cow.RPCAllSelf("RespawnRPC", m_HexLandIDs[0], CharacterOverworld.ResurrectionType.Sanctum, new ContinueFSM(VoteSanctumReviveContinue, ContinueFSM.WaitClients.All));
        }
    }

    public void DungeonMiniEncounterCompleteMC()
    {
        EncounterSession.Instance.RPCAllSelf("DungeonMiniEncounterComplete", m_VotingPlayerID);
    }

    public void ShowDungeonShop()
    {
        // The shop's close resumes the vote FSM with closeShop.
        EncounterSession.Instance.RPC_Client("ShowDungeonShopRPC", m_VotingPlayerID, new ContinueFSM(m_VoteFSM.Fsm, "closeShop", ContinueFSM.WaitClients.Self), m_VotingPlayerID);
    }

    public void CheckUnloadDungeon(ContinueFSM _cfsm)
    {
        RPC("CheckUnloadDungeonRPC", _cfsm);
    }

    [PunRPC]
    public void CheckUnloadDungeonRPC(ContinueFSM _cfsm)
    {
        m_ContinueFSM = _cfsm;

        // Nothing happens unless the diorama was kept. The stored callback is then left for the
        // end sequence.
        if (!m_DoKeepDiorama)
        {
            return;
        }

        SetKeepDiorama(false);

        m_WaitForClientAck.Wait("ReturnToOverworld", "Wait for Return To Overworld");
        if (IsMasterClient)
        {
            EncounterSession.Instance.RPC_Clients("StartEndCombatSequence", m_AllClientAtEncounterStart, "Wait for Return To Overworld", false, m_RetWorldDungeonMenu);
        }
    }

    [PunRPC]
    public void EncounterFinished(bool _encounterVictory, bool _callFromDialog)
    {
        // The loot FSM is always told to continue, including when no loot screen is open.
        m_LootCollectionFSM.SendEvent("Continue");
        // A loss, or the last encounter, ends the session. A win with more encounters left first
        // checks the quest, then starts the next encounter.
        if (IsLastEncounterActive() || !_encounterVictory)
        {
            SessionFinished(_encounterVictory, _callFromDialog);
        }
        else
        {
            FinishCurrentEncounter(_encounterVictory);
            CommenceNextEncounter();
        }
    }

    public void SessionFinished(bool _encounterVictory, bool _callFromDialog)
    {
        bool _yesEventMessage = false;
        // A dungeon mini encounter with end events shows them first; FinalEncounterFinished runs
        // after the message.
        if(m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
        {
            FTK_dungeonMiniEncounter.ID _messageID = EncounterSession.Instance.m_ActiveDiorama.m_DungeonEncounter.m_EncounterObject.m_DungeonMiniEncounterID;
            FTK_dungeonMiniEncounter _dungeonMiniEncounter = FTK_dungeonMiniEncounterDB.Get(_messageID);
            if (_dungeonMiniEncounter.HasEndEngageEvents())
            {
                _yesEventMessage = true;
                Action _endMessage = () =>
                {
                    FinalEncounterFinished(_encounterVictory, _callFromDialog);

                };
                MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(_endMessage, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.DungeonMiniEncounterEnd, _messageID);
            }
        }

        if (!_yesEventMessage)
        {
            FinalEncounterFinished(_encounterVictory, _callFromDialog);
        }
        
    }

    private void FinishCurrentEncounter(bool _encounterVictory)
    {
        if (m_QuestOnThisHex != null)
        {
            if (_encounterVictory)
            {
                // On a win, the hex quest is force-completed when this was its last encounter. For
                // example, 3 quest encounters complete at index 2.
                int _encounterCount = m_QuestOnThisHex.m_Encounters.Count;
                if (_encounterCount >= 1)
                {
                    if (m_ActiveEncounterIndex == (_encounterCount - 1))
                    {
                        m_QuestOnThisHex.m_IsForceComplete = true;
                    }
                }
            }
        }
    }

    private void FinalEncounterFinished(bool _encounterVictory, bool _callFromDialog)
    {
        m_IsEncounterCleared = _encounterVictory;

        // The diorama is kept while more encounters remain. It is also kept for an uncleared
        // dungeon when the next player is in the same dungeon, or in Endless Dungeon mode.
        bool _doKeepDiorama = !IsLastEncounterActive();

        if (m_HexLandIDs != null && m_HexLandIDs.Length > 0)
        {
            if (m_EncounterLocation == EncounterLocation.Dungeon)
            {

                MiniHexDungeon _mhd = (MiniHexDungeon)m_POI;

                if (!_mhd.IsDungeonCleared())
                {
                    HexLand _hl = FTKHex.Instance.GetHexLand(m_HexLandIDs[0]);
                    if (_hl.GetPOI() && _hl.GetPOI().m_MiniHexType == MiniHexInfo.MiniHexType.Dungeon)
                    {
                        bool _isInDungeon = GameFlowMC.Instance.IsNexPlayerInSameDungeon(_hl.GetPOI());
                        if (_isInDungeon)
                        {
                            _doKeepDiorama = true;
                        }
                        else
                        {
							if (GameLogic.Instance.GetGameDef().m_ModeType == GameDefinitionBase.ModeType.EndlessDungeon)
							{
								_doKeepDiorama = true;
							}
                        }
                    }
                }
            }
            else if (m_EncounterType == MiniHexDungeon.EncounterType.Enemy && m_POI != null && m_POI is MiniEncounter)
            {
                // A mini encounter POI is used up only on a win in the last encounter.
                if (_encounterVictory && IsLastEncounterActive())
                {
                    MiniEncounter _miniEncounter = (MiniEncounter)m_POI;
                    _miniEncounter.UseMiniEncounter(FTKPlayerID.Null, true,true,true);
                }
            }
        }
        if (_encounterVictory && IsLastEncounterActive() && m_QuestOnThisHex != null && m_QuestOnThisHex.m_Encounters.Count >= 1)
        {
            m_QuestOnThisHex.m_IsForceComplete = true;
        }

        SetKeepDiorama(_doKeepDiorama);


        m_WaitForClientAck.Wait("ReturnToOverworld", "Wait for Return To Overworld");
        if (IsMasterClient)
        {
            // The delay defaults to the no-menu time. A win raises it to the victory time, a
            // dialog call lowers it to the menu time, and a kept diorama sets it to 0; each later
            // rule overrides the earlier ones. For example, a win from a dialog gives
            // m_RetWorldDungeonMenu.
            float _delay = m_RetWorldDungeonNoMenu;
            if (_encounterVictory)
            {
                _delay = m_RetWorldTimeVictory;
            }
            if (_callFromDialog)
            {
                _delay = m_RetWorldDungeonMenu;
            }
            if (_doKeepDiorama)
            {
                _delay = 0f;
            }
            EncounterSession.Instance.RPC_Clients("StartEndCombatSequence", m_AllClientAtEncounterStart, "Wait for Return To Overworld", false, _delay);
        }
    }

    private void ReturnToOverworld()
    {
        // Runs on every instance. Only the master changes character flags and hands control back
        // to the turn player.
        m_IsInCombat = false;
        if (IsMasterClient)
        {
            if (m_AllCombtatants != null)
            {
                foreach (FTKPlayerID _id in m_AllCombtatants)
                {
                    CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(_id);
                    _cow.RPCAllSelf("SetInCombat", false);
                }
            }
            bool _isInDungeon = false;
            HexLand _hl = FTKHex.Instance.GetHexLand(m_HexLandIDs[0]);

            if (m_HexLandIDs != null && m_HexLandIDs.Length > 0 && _hl.GetPOI() && _hl.GetPOI().m_MiniHexType == MiniHexInfo.MiniHexType.Dungeon)
            {
                _isInDungeon = true;
            }

            // A won dungeon room is marked cleared once, and then the flag is reset.
            if (m_EncounterLocation == EncounterLocation.Dungeon && m_IsEncounterCleared)
            {
                MiniHexDungeon _mhd = (MiniHexDungeon)m_POI;
                _mhd.RPCAllSelf("ClearedRoom");
                m_IsEncounterCleared = false;
            }

            bool _atBottom = false;
            CharacterOverworld _rCOW = FTKHub.Instance.GetCharacterOverworldByFID(GameFlowMC.Instance.m_PlayerCurrentTurn);
            // _atBottom is set when the current-turn player fled from an enemy POI on this same
            // hex.
            if (_hl.GetPOI() && _hl.GetPOI() is MiniHexEnemy && m_FleePlayerList.Contains(_rCOW) && _rCOW.m_HexLand == _hl)
            {
                _atBottom = true;
            }
            // If an encounter started, the turn player's owner finishes it and carries on with the
            // stored callback. Otherwise the callback resumes right away.
            if (m_EncounterStarted)
            {
                m_EncounterStarted = false;
                _rCOW.RPCOwner("EncounterFinish", false, _isInDungeon, _atBottom, m_ContinueFSM);
            }
            else
            {
                m_ContinueFSM.Continue();
            }
        }
        // The per-session lists are emptied on every instance. m_AllCombtatantsAlive is cleared
        // rather than dropped, since InitiateEncounterSessionRPC rebuilds it anyway.
        m_AllCombtatants = null;
        if (m_FightOrder != null)
            m_FightOrder.Clear();
        m_AllCombtatantsAlive.Clear();
        m_FleePlayerList.Clear();
    }

    public void PlayerDisconnect(PhotonPlayer otherPlayer)
    {

        // Every combatant dummy owned by the departed Photon player gets a Disconnect RPC with the
        // client list from before removal.
        FTKPlayerID[] _oldFIDList = m_AllClientAtEncounterStart;
        foreach (FTKPlayerID _fid in m_AllClientAtEncounterStart)
        {
            if (_fid.PhotonID == otherPlayer.ID)
            {
                CharacterDummy _dummy = FTKHub.Instance.GetCharacterOverworldByFID(_fid).m_CurrentDummy;
                _dummy.RPCAllCombat("Disconnect", _oldFIDList, otherPlayer, null);
            }
        }

        // The player is removed by Photon id from every list and from the acknowledgement helper's
        // client and wait lists.
        FTKUtil.RemoveFIDFromList(m_AllCombtatantsAlive, otherPlayer.ID);
        FTKUtil.RemoveFIDFromArray(ref m_AllCombtatants, otherPlayer.ID);
        FTKUtil.RemoveFIDFromArray(ref m_AllClientAtEncounterStart, otherPlayer.ID);
        FTKUtil.RemoveFightEntryFromList(m_FightOrder, otherPlayer.ID);
        FTKUtil.RemoveFIDFromArray(ref m_WaitForClientAck.m_AllClients, otherPlayer.ID);
        FTKUtil.RemoveIntFromList(m_WaitForClientAck.m_WaitList, otherPlayer.ID);
    }

    public List<FTKPlayerID> ComputeCombatInitiative(bool _ignoreFled = false)
    {
        FTK_enemyCombatDB _enemyDB = GridEditor.TableManager.Instance.Get<FTK_enemyCombatDB>();

        foreach(EnemyStatus _enemyStatus in m_EnemyStatuses.Values)
        {
            GridEditor.FTK_enemyCombat _enemyCombat = _enemyDB.GetEntryByStringID(_enemyStatus.m_EnemyType);
            // Enemy initiative is the awareness mod plus a random 0..1 roll.
            _enemyStatus.m_Initiative = _enemyCombat.m_AwarenessMod + UnityEngine.Random.value;
        }

        List<InitList> _lInits = new List<InitList>();

        for (int _i = 0; _i < m_AllCombtatants.Length; ++_i)
        {
            CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(m_AllCombtatants[_i]);
            // Player initiative is Talent plus a random 0..1 roll. Players come from
            // m_AllCombtatants, so respawning players are included.
            float _init = _cow.m_CharacterStats.Talent + UnityEngine.Random.value;
            _lInits.Add(new InitList(m_AllCombtatants[_i], _init));
        }
        foreach (var _enemyPair in m_EnemyStatuses)
        {
            float _init = _enemyPair.Value.m_Initiative;
            _lInits.Add(new InitList(_enemyPair.Key, _init));
        }
        // Sorted from highest to lowest. For example, a player at 0.7 + 0.2 = 0.9 and an enemy at
        // 0.5 + 0.6 = 1.1 put the enemy first.
        _lInits.Sort((x, y) => { return x.initiative.CompareTo(y.initiative) * -1; });
        List<FTKPlayerID> _listFightOrder = new List<FTKPlayerID>(_lInits.Count);
        for (int _i = 0; _i < _lInits.Count; ++_i)
        {
            _listFightOrder.Add(_lInits[_i].player);
        }
        return _listFightOrder;
    }

    private List<FightOrderEntry> ComputeFightOrder(FTKPlayerID[] _fightOrder, FTKPlayerID _firstAttacker, Dictionary<FTKPlayerID, float> _speedTable)
    {
        List<FightOrderEntry> _fightOrderList = new List<FightOrderEntry>();

        m_ActiveTimePortraitID = 0;
        float _minTime = float.MaxValue;
        List<FTKPlayerID> _fidList = new List<FTKPlayerID>();
        foreach (var _playerSpeedPair in _speedTable)
        {
            _fidList.Add(_playerSpeedPair.Key);
            // Each dummy's time to attack is set from the speed table, and the smallest time is
            // tracked for the expansion.
            CharacterDummy _dummy = EncounterSession.Instance.m_Dummies[_playerSpeedPair.Key];
            _dummy.m_TimeToAttack = _playerSpeedPair.Value;
            _minTime = Mathf.Min(_minTime, _dummy.m_TimeToAttack);
        }

        FTKUtil.ExpandFightOrderList(_fidList, _minTime, _fightOrderList, ref m_ActiveTimePortraitID);

        // Every entry is shifted back by the first entry's time, so the list starts at the current
        // moment.
        float _timeIknow = _fightOrderList[0].m_TTA;
        foreach (FightOrderEntry _fo in _fightOrderList)
        {
            _fo.AdvanceTime(_timeIknow);
        }

        _fightOrderList.Sort();
        // The speed table is shifted by the same amount and floored at zero.
        List<FTKPlayerID> _keys = new List<FTKPlayerID>(_speedTable.Keys);
        foreach (FTKPlayerID _fid in _keys)
        {
            _speedTable[_fid] = Mathf.Max(0.0f, _speedTable[_fid] - _timeIknow);
        }

        // The forced first attacker goes in front with time 0 and takes the next portrait id.
        if (_firstAttacker != FTKPlayerID.Null)
        {
            FightOrderEntry _foe = new FightOrderEntry(_firstAttacker, m_ActiveTimePortraitID++);
            _foe.m_TTA = 0f;
            _fightOrderList.Insert(0, _foe);
            _speedTable[_firstAttacker] = 0f;
        }
        return _fightOrderList;
    }

    private void UpdateFightOrder()
    {
        FightOrderEntry[] _fo = FTKUtil.DupFightOrderListToArray(m_FightOrder);
        // Sends a copy of the current timeline; StartNextCombatRound runs after all clients have
        // updated.
        EncounterSession.Instance.RPCAllSelf("UpdateAttackTimeline", true, _fo, m_ActiveTimePortraitID, new ContinueFSM(StartNextCombatRound, ContinueFSM.WaitClients.All));
    }

    public static void InsertFightOrder(List<FightOrderEntry> _foes, FightOrderEntry _foe)
    {
        int _foeIndex = 0;
        // Inserts before the first entry with an equal or later time. For example, inserting 2
        // into [1, 2, 2, 3] lands at index 1, ahead of the existing 2s.
        for (; _foeIndex < _foes.Count && _foe.m_TTA > _foes[_foeIndex].m_TTA; ++_foeIndex) { }
        _foes.Insert(_foeIndex, _foe);
    }

    public void RunAllTrapPlayers(ContinueFSM _cfsm)
    {
        StartCoroutine(RunAllTrapPlayersSequence(_cfsm));
    }

    private void RunComplete()
    {
        m_BlockRunLoop = false;
    }

    private IEnumerator RunAllTrapPlayersSequence(ContinueFSM _cfsm)
    {
        // The voter is taken out first so they run last, with the caller's callback.
        m_VoteQueue.Remove(m_VotingPlayerID);
        yield return new WaitForSeconds(1f);
        while (m_VoteQueue.Count > 0)
        {
            FTKPlayerID _nextPlayerID = m_VoteQueue[0];
            m_VoteQueue.RemoveAt(0);
            CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(_nextPlayerID);
            // Each queued player runs in turn, and the loop waits until RunComplete fires before
            // moving to the next one.
            m_BlockRunLoop = true;
            _cow.m_CurrentDummy.Run(new ContinueFSM(RunComplete, ContinueFSM.WaitClients.Self));
            while (m_BlockRunLoop)
            {
                yield return null;
            }
        }
        m_VoteQueue.Clear();
        FTKHub.Instance.GetCharacterOverworldByFID(m_VotingPlayerID).m_CurrentDummy.Run(_cfsm);
    }

    [PunRPC]
    public void VoteSlotFinished(SlotSystemBase.SlotType _type, FTK_slotOutputMeaning.ID _meaning, int _value, bool _passed, GameStage.GenericRewardTier _xpReward)
    {
        // Only the result that brings the count to zero is kept, and then slotsFinished is sent.
        // SetVoteClientCount must run before the first result arrives.
        m_VoteClientCount--;
        if (m_VoteClientCount == 0)
        {
            m_SlotOutput = new uiSlotLegend.SlotOutput();
            m_SlotOutput.m_Meaning = _meaning;
            m_SlotOutput.m_Value = _value;
            m_SlotOutput.m_Passed = _passed;
            m_SlotOutput.m_XpReward = _xpReward;
            m_VoteFSM.SendEvent("slotsFinished");
        }
    }

    public void SetVoteClientCount()
    {
        // One result is expected from every Photon player in the room.
        m_VoteClientCount = PhotonNetwork.playerList.Length;
    }

    public void VoteDoorBash()
    {
        // Reads the stored slot result, so it must run after VoteSlotFinished has stored one.
        if (m_SlotOutput.m_Passed)
        {
            m_VoteFSM.SendEvent("true");
        }
        else
        {
            m_VoteFSM.SendEvent("false");
        }
    }

    public void VoteDisarm()
    {
        if (m_SlotOutput.m_Passed)
        {
            m_VoteFSM.SendEvent("true");
        }
        else
        {
            m_VoteFSM.SendEvent("false");
        }
    }
}
