/*
 * Runs each client's side of an encounter. Photon RPCs start a session or a follow-up encounter;
 * the code then logs the setup, seeds m_Random, resets per-encounter state, picks music, loads or
 * reuses a diorama and fills m_Dummies, m_PlayerDummies and m_EnemyDummies. Combat turns pass
 * through InitAttackTimeline, UpdateTime and UpdateAttackTimeline, whose static helpers reorder
 * EncounterSessionMC.FightOrderEntry lists and build per-entry animation positions for
 * uiActiveTime. Endings go through CombatDummyVictory, StartEndCombatSequence and the loot, XP and
 * gold RPCs. Several steps finish by sending "Acknowledge" to EncounterSessionMC with the stored
 * m_AckID and the local player ID. The static timeline helpers reach session state through
 * Instance, so they need the scene's EncounterSession to exist.
 */
using UnityEngine;
using System.Collections;
using GridEditor;
using System.Collections.Generic;
using StatsAchievements;

using ExitGames.Client.Photon;

using HutongGames.PlayMaker;
using System;
using Photon;
using FTK;
using Google2u;
using FTKHelp;
using FTKItemName;
using FTKLog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
/// <summary>
/// Derives from FTKNetworkNonMC, which supplies the inherited members used below: Awake, RPCAllSelf
/// and IsMasterClient. The class keeps one encounter's state at a time. Each new session or
/// follow-up encounter overwrites that state rather than stacking it.
/// </summary>
public class EncounterSession : FTKNetworkNonMC
{
    public float m_XPGoldWaitTime = 0.5f;
    public float m_XPDropWaitTime = 1.75f;
    public float m_GoldDropWaitTime = 1.75f;

    /// <summary>
    /// Fetched once in Awake from FTKUI's reward window. The start methods write the loot title and
    /// subtitle into it, and the end and hide paths switch all of its panels off.
    /// </summary>
    private uiRewardWindowHUD m_RewardWindowHUD;

    /// <summary>
    /// Found by name ("encounterEndFlow") in Awake. StartEndCombatSequence sends it either
    /// "StartEndCombatSequence" or "StartEndCombatSequenceDioramaRemain". Before the first of these
    /// events it also writes the "waitTime" float.
    /// </summary>
    public PlayMakerFSM m_FSM;
    /// <summary>
    /// Found by name ("showXPGold") in Awake. DisplayLootItem fills its _gold, _xp, _lore, _chaos,
    /// _life and itemName variables before sending one toggle event. GiveOutLootXPGold sends it
    /// "toggleVictoryBanner".
    /// </summary>
    public PlayMakerFSM m_ShowXPGoldFSM;
    public uiEnemyHUD m_EnemyHud;
    /// <summary>
    /// Backing field for Instance; it is filled lazily on the first read, not in Awake.
    /// </summary>
    private static EncounterSession _instance;

    /// <summary>
    /// Participants of the session. In multiplayer and local multiplayer
    /// StartEncounterSession_Actual reorders them by TurnIndex modulo the player count; in single
    /// player they keep the order the RPC sent. StartNextEncounter_Actual keeps this array
    /// unchanged.
    /// </summary>
    public FTKPlayerID[] m_Players;
    /// <summary>
    /// The player whose CharacterOverworld supplies the POI passed to InitializeDiorama, the
    /// end-turn button owner and the character checked for a boat in InitEncounterAudio.
    /// </summary>
    public FTKPlayerID m_CurrentPlayer;
    /// <summary>
    /// Set to the ID of the first enemy dummy that InitEnemyDummiesForCombat creates, and reset to
    /// FTKPlayerID.Null when that method starts. GetCurrentEnemy reads it.
    /// </summary>
    public FTKPlayerID m_CurrentEnemy;
    /// <summary>
    /// Non-null only when the encounter location is Dungeon. The Harazuel checks, the dungeon music
    /// level and InitEncounterAudio's last-room test all read it.
    /// </summary>
    public MiniHexDungeon m_DungeonPOI;
    /// <summary>
    /// Set true by InitPlayerDummiesForCombat and ResetPlayerDummiesForNextEncounter, and cleared
    /// by StartEndCombatSequence. StartEncounterRevealBattle builds player dummies only while it is
    /// false.
    /// </summary>
    public bool m_PlayerDummiesInitiated;
    /// <summary>
    /// Written only through SetCombatMusicLevel and read back through GetCombatMusicLevel.
    /// </summary>
    public AudioManager.CombatLevel m_CombatDifficultyLevel;
    public CharacterOverworld m_LastCowFocusRefund;
    public bool m_SkipEnemy;
    public bool m_SkipPlayer;
    public bool m_ForceProficiency;
    public int m_FleePath;
    /// <summary>
    /// Raw loot string stored by DisplayLootItem. LootAccept later looks in it for the "_gold_",
    /// "_xp_", "_chaos_" and "_life_" markers; anything else is parsed as an item ID.
    /// </summary>
    public string m_LootItem;
    /// <summary>
    /// Number parsed from the text after a gold, XP or lore marker in DisplayLootItem. LootAccept
    /// gives out gold and XP only when it is above zero.
    /// </summary>
    public int m_LootItemCount;
	[NonSerialized]
	public int m_TotalPartyArmor;
	[NonSerialized]
	public int m_TotalPartyResist;
	[NonSerialized]
	public float m_TotalPartyEvade;
    [NonSerialized]
    public HexLandID[] m_EncounterHexes;
	[NonSerialized]
	public bool m_IsEnemyCamp;
	public MiniHexDungeon.EncounterType m_EncounterType;
    /// <summary>
    /// Context value from the RPC. DetermineCombatMusicLevel casts it to FTK_enemySet.ID, and any
    /// value other than None selects Boss music. InitDungeonScroll and the RoomInfo also receive
    /// it.
    /// </summary>
    public int m_EncounterContext;
    /// <summary>
    /// Position in m_EncounterTypes. It is 0 for a new session or reveal battle and is set from the
    /// RPC for follow-up encounters. InitEncounterAudio and ToggleGameTrackerMode compare it
    /// against that array.
    /// </summary>
    public int m_EncounterIndex;
    public MiniHexDungeon.EncounterType[] m_EncounterTypes;
    /// <summary>
    /// Encounter indices that InitEncounterAudio treats as boss fights, giving them the High battle
    /// level in arenas.
    /// </summary>
    public int[] m_BossEncounterIndices;
	[NonSerialized]
    public EncounterSessionMC.EncounterLocation m_EncounterLocation;
    [NonSerialized]
    public FTKInputFocus m_VoteInputFocus;
    [NonSerialized]
    public Dictionary<CharacterOverworld, FTKSelectable> m_VoteInputFocusFirstButtons = new Dictionary<CharacterOverworld, FTKSelectable>();
    [NonSerialized]
    public EncounterSessionMC.VoteType m_VoteType = EncounterSessionMC.VoteType.None;
    [NonSerialized]
    public int m_FlasherShownCounter;
	[NonSerialized]
	public bool m_IsTurnlessDungeon;
    [NonSerialized]
    public bool m_IsFirstEncounterAfterResume;
    [NonSerialized, ExplicitSync]
    public bool m_IsFakeEmptyGeneratedAlready;

    /// <summary>
    /// Acknowledgement ID stored by every start, end and reward RPC. It is echoed in each
    /// "Acknowledge" call to EncounterSessionMC, so a later RPC that overwrites it changes which
    /// step the next acknowledgement answers.
    /// </summary>
    private string m_AckID;
    /// <summary>
    /// Turns counted by UpdateAttackTimeline2 and converted into m_CombatRoundCount. It is reset to
    /// zero at session and next-encounter start, in InitAttackTimeline and in
    /// InitializeCombatMusicInfo.
    /// </summary>
    private int m_CombatTurnCount;
    [NonSerialized]
    public int m_CombatRoundCount;
	[NonSerialized]
	public bool m_HasEnemyAttacked;
    [NonSerialized]
    public bool m_AlreadyInDiorama;
    [NonSerialized]
    public MiniHexBoat m_Boat;
    [NonSerialized]
    public bool m_IsInCombat;
    [NonSerialized]
    public bool m_PlayCombatMusic;
    [NonSerialized, ExplicitSync]
    public bool m_PlayerJustDie;
    [NonSerialized]
    public FTKPlayerID m_PreviousAttacker;
    [NonSerialized]
    public string[] m_EncounterObjects;
    [NonSerialized]
    public string m_LootTitle;
    [NonSerialized]
    public string m_LootMsg;
    /// <summary>
    /// Decoded by _decompressEngageEvents from the RPC's byte array. It is null when decoding
    /// throws or when a "$type" in the JSON fails the assembly check.
    /// </summary>
    [NonSerialized]
    public StoryEvent.Event[] m_EngageEvents;

    /// <summary>
    /// Every combatant, players and enemies together, keyed by FTKPlayerID. m_PlayerDummies and
    /// m_EnemyDummies hold subsets under the same keys. Enemy keys are built as new FTKPlayerID(i,
    /// -1) from each enemy's position in the type list.
    /// </summary>
    public Dictionary<FTKPlayerID, CharacterDummy> m_Dummies = new Dictionary<FTKPlayerID, CharacterDummy>();
    public Dictionary<FTKPlayerID, CharacterDummy> m_PlayerDummies = new Dictionary<FTKPlayerID, CharacterDummy>();
    public Dictionary<FTKPlayerID, EnemyDummy> m_EnemyDummies = new Dictionary<FTKPlayerID, EnemyDummy>();

    //Effects
    protected HashSet<ProficiencyBase.Category> m_PartyImmunities = new HashSet<ProficiencyBase.Category>();
    
	//Dungeon Party death Cheers
	[NonSerialized]
	public bool m_CheerIfDie;
	
    //Harazuel rumble sound trigger
    private bool m_HarazuelRumbleSoundPlaying;

    //Dungeon shop
    private ContinueFSM m_DungeonShopCFSM;
    /// <summary>
    /// Players to offer the Shop vote once the shop closes. It starts with the shopping player, and
    /// in turnless multiplayer dungeons it also holds local players from EncounterSessionMC's vote
    /// queue.
    /// </summary>
    private List<FTKPlayerID> m_TurnlessShop = new List<FTKPlayerID>();

	//debug
	[NonSerialized]
	public bool m_DebugOn;
	
	//Timeline
    [NonSerialized]
    public List<EncounterSessionMC.FightOrderEntry> m_FightOrderVisual;
    [NonSerialized]
    float m_TimelineConstant;
    
    [NonSerialized]
    public bool m_SomeoneFledThisTurn;

	//Combat Log
    FTKLog.GameLogger m_EncounterSessionGameLog = new FTKLog.GameLogger( 1u );

    /// <summary>
    /// Session random generator exposed as m_Random. SetRandomSeed replaces it with one seeded from
    /// the master seed in the start RPC. GetRandomEnemyTarget, GetPlayerTargetByTendency and the
    /// taunt stagger use UnityEngine.Random, not this.
    /// </summary>
    private FTKRandom pRandom = new FTKRandom();

    #region Accessors
    public FTKRandom m_Random
    {
    	get
    	{
			return pRandom;
    	}
    }
    #endregion

    public Diorama m_ActiveDiorama { get; set; }

    /// <summary>
    /// Requires m_CurrentEnemy to be a key of m_Dummies, as set by InitEnemyDummiesForCombat. The
    /// dictionary indexer throws for any other ID, including FTKPlayerID.Null before enemies exist.
    /// The cast also assumes the entry is an EnemyDummy.
    /// </summary>
    public EnemyDummy GetCurrentEnemy()
    {
        if( m_Dummies != null )
        {
            return (EnemyDummy)m_Dummies[m_CurrentEnemy];
        }
        return null;
    }

    /// <summary>
    /// Group shield counter. It is reset to 0 at each session and next-encounter start, set
    /// directly by SetPlayerGroupShieldStrength and lowered by one per
    /// DecrementPlayerShieldStrength call without a lower bound.
    /// </summary>
    private int _playerGroupShieldStrength { get; set; }

    /// <summary>
    /// Lazy scene lookup. The first read searches with FindObjectOfType and caches the result, so a
    /// scene without an EncounterSession keeps returning null and repeats the search. The static
    /// timeline helpers go through this property.
    /// </summary>
    public static EncounterSession Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EncounterSession>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Needs FTKUI.Instance and its reward window to exist when this component wakes. It publishes
    /// this component in the global PlayMaker object variable "compEncounterSession" so FSM graphs
    /// can reach it. It also adds the FTKInputFocus that Update polls for vote input, set to the
    /// InGameVoteUI input mode.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_RewardWindowHUD = FTKUI.Instance.m_RewardWindow.GetComponent<uiRewardWindowHUD>();

        m_FSM = FTKUtil.GetPlaymakerFSMByName(gameObject, "encounterEndFlow");
        m_ShowXPGoldFSM = FTKUtil.GetPlaymakerFSMByName(gameObject, "showXPGold");

        FsmObject encounterSessionFsmObject = FsmVariables.GlobalVariables.GetFsmObject("compEncounterSession");
        encounterSessionFsmObject.Value = this;

        m_VoteInputFocus = gameObject.AddComponent<FTKInputFocus>();
        m_VoteInputFocus.m_InputMode = FTKInput.InputMode.InGameVoteUI;
    }

    /// <summary>
    /// Picks a special layout only when the first encounter object's string equals the kraken head
    /// or sea king enum name. An empty list, or any other first entry, gives Default.
    /// </summary>
    public Diorama.LayoutID GetDioramaLayoutID()
    {
        if (m_EncounterObjects.Length > 0)
        {
            if (m_EncounterObjects[0] == FTK_enemyCombat.ID.krakenHead.ToString())
            {
                return Diorama.LayoutID.Kraken;
            }
            else if (m_EncounterObjects[0] == FTK_enemyCombat.ID.seaKing.ToString())
            {
                return Diorama.LayoutID.KrakenGod;
            }
        }

        return Diorama.LayoutID.Default;
    }

    /// <summary>
    /// Replaces the generator rather than reseeding it, so any references to the old FTKRandom keep
    /// their own sequence.
    /// </summary>
    public void SetRandomSeed( int _seed )
    {
		pRandom = new FTKRandom( _seed );

        GameLogic.DebugLog(FTKLog.LogGroup.Encounter, "Random Seed - " + _seed);
    }

    /// <summary>
    /// Any exception in the lookup, such as an empty m_EncounterObjects or a string that does not
    /// map to an FTK_dungeonMiniEncounter, is logged and turned into null. Callers must handle a
    /// null result.
    /// </summary>
    public FTK_dungeonMiniEncounter GetCurrentDungeonMiniEncounterDB()
    {
        try
        {
            return FTK_dungeonMiniEncounterDB.Get(FTK_dungeonMiniEncounter.GetEnum(m_EncounterObjects[0]));
        }
        catch
        {
            Debug.LogError("No MiniEncounter set as current Encounter");
            return null;
        }
    }

    /// <summary>
    /// Checks in order: a character waiting to respawn cannot flee, a water primary hex blocks
    /// fleeing, and the primary hex's POI must exist and allow fleeing. Only then is the answer
    /// whether the character's own hex has a flee hex. Any exception is logged and counts as no
    /// flee.
    /// </summary>
    public bool CanPlayerFlee( CharacterOverworld _cow )
    {
        try
        {
            if( _cow.m_WaitForRespawn )
            {
                return false;
            }

            var curHexLand = m_EncounterHexes[ 0 ].GetHexLand();
            if( curHexLand.IsWater() )
            {
                return false;
            }

            if( curHexLand.GetPOI() && curHexLand.GetPOI().AllowPlayerFlee() )
            {
                return _cow.m_HexLand.HasFleeHex();
            }
            else
            {
                return false;
            }
        }
        catch
        {
            Debug.LogError("Can player flee error");
            return false;
        }
    }

    /// <summary>
    /// Skips the asking character's own combat dummy and returns true at the first other player
    /// dummy that is alive and has not fled. Every key of m_PlayerDummies must also be in
    /// m_Dummies, because GetDummyByFID indexes that dictionary.
    /// </summary>
    public bool HasOtherCombatPlayers( CharacterOverworld _cow )
    {
        foreach( FTKPlayerID playerID in m_PlayerDummies.Keys )
        {
            CharacterDummy dd = GetDummyByFID( playerID );
            if( dd == _cow.GetCombatDummy() )
            {
                continue;
            }

            if( dd.m_IsAlive && !dd.m_DidFlee )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Like HasOtherCombatPlayers but looks for a dead teammate. Fled status is not checked, so a
    /// fled dummy counts only if it is also marked dead.
    /// </summary>
    public bool HasOtherCombatDeadPlayers( CharacterOverworld _cow )
    {
        foreach( FTKPlayerID playerID in m_PlayerDummies.Keys )
        {
            CharacterDummy dd = GetDummyByFID( playerID );
            if( dd == _cow.GetCombatDummy() )
            {
                continue;
            }

            if( !dd.m_IsAlive )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts living entries of m_Dummies on both sides, including dummies that fled but are still
    /// alive. UpdateAttackTimeline2 divides the turn count by this value.
    /// </summary>
    public int GetLiveCombatantCount()
    {
        int count = 0;
        foreach( var entry in m_Dummies )
        {
            if( entry.Value.m_IsAlive )
            {
                count++;
            }
        }

        return count;
    }

    public int GetLiveEnemyCount()
    {
        int count = 0;
        foreach( var entry in m_EnemyDummies )
        {
            if( entry.Value.m_IsAlive )
            {
                count++;
            }
        }

        return count;
    }

    public void SetPlayerGroupShieldStrength( int _shieldStrength )
    {
        _playerGroupShieldStrength = _shieldStrength;
    }

    public void DecrementPlayerShieldStrength()
    {
        _playerGroupShieldStrength--;
    }

    public int GetPlayerShieldStrength()
    {
        return _playerGroupShieldStrength;
    }

    /// <summary>
    /// Returns a new list each call, so changing it does not touch m_PartyImmunities.
    /// </summary>
    public List<ProficiencyBase.Category> GetAllPartyImmunities()
    {
        return new List<ProficiencyBase.Category>( m_PartyImmunities );
    }

    public bool HasEngageEvents()
    {
        return m_EngageEvents != null && m_EngageEvents.Length > 0;
    }


    /// <summary>
    /// Includes player dummies whose character is not waiting to respawn and whose dummy has not
    /// fled; the dummy's alive flag is not checked. Results follow the iteration order of
    /// m_PlayerDummies.
    /// </summary>
    public List<CharacterOverworld> GetActiveSessionCows()
    {
        List<CharacterOverworld> cows = new List<CharacterOverworld>();

        foreach( CharacterDummy dummy in m_PlayerDummies.Values )
        {
            if( !dummy.m_CharacterOverworld.m_WaitForRespawn && !dummy.m_DidFlee )
            {
                cows.Add( dummy.m_CharacterOverworld );
            }
        }

        return cows;
    }

    /// <summary>
    /// Same order as GetActiveSessionCows, taking each character's FTKPlayerID.
    /// </summary>
    public FTKPlayerID[] GetActiveSessionCowsIDs()
    {
        List<CharacterOverworld> allCows = GetActiveSessionCows();

        FTKPlayerID[] activeCowIDs = new FTKPlayerID[allCows.Count];

        for( int i = 0; i < allCows.Count; ++i )
        {
            activeCowIDs[ i ] = allCows[ i ].m_FTKPlayerID;
        }

        return activeCowIDs;
    }

    #region Dioramas
    /// <summary>
    /// Direct cast: an active diorama that is not a DioramaDungeon throws InvalidCastException,
    /// while a null diorama comes back as null.
    /// </summary>
    public DioramaDungeon GetDioramaDungeon()
    {
        return ( DioramaDungeon ) m_ActiveDiorama;
    }

    /// <summary>
    /// Order matters: the diorama is activated before its assets are reset and its sound loaded. An
    /// optional SequencePlayer is started next, then lighting is updated. The overlay camera is
    /// positioned last, with or without a transition depending on _isCameraTransition.
    /// </summary>
    public void OnSetDiorama( Diorama _diorama, bool _isCameraTransition = true )
    {
        m_ActiveDiorama = _diorama;
        m_ActiveDiorama.gameObject.SetActive( true );
        m_ActiveDiorama.ResetDioramaAssets( true );
        m_ActiveDiorama.LoadSound();

        var sp = m_ActiveDiorama.GetComponent<SequencePlayer>();
        if (sp)
            sp.Play();

        m_ActiveDiorama.UpdateLighting();
        OverlayCamera.Instance.GetStartPosition( _isCameraTransition );
    }

    /// <summary>
    /// Resets active diorama assets and other dioram objects for next encounter.
    /// Called between combats.
    /// </summary>
    public void ResetDioramaObjectsForNextEncounter()
    {
        // Nothing is set before the first OnSetDiorama, so there is nothing to reset.
        if( m_ActiveDiorama == null )
        {
            return;
        }

        m_ActiveDiorama.StopSoundEvent();

        //Reset assets
        m_ActiveDiorama.ResetDioramaAssets( true );

        //Clean up diorama
        m_ActiveDiorama.CleanUpDiorama( true );
    }

    /// <summary>
    /// Full teardown used before swapping dioramas. It stops sound, cleans the active diorama,
    /// resets every hub dummy's combat state and deactivates the diorama. For dungeon dioramas the
    /// paired dungeon object is cleaned and hidden as well, so neither half stays visible.
    /// </summary>
    public void TurnOffDioramaObjects()
    {
        if( m_ActiveDiorama == null )
            return;

        m_ActiveDiorama.StopSoundEvent();

        //Do clean up
        m_ActiveDiorama.CleanUpDiorama( false );
        FTKHub.Instance.ResetAllDummiesCombat();
        m_ActiveDiorama.gameObject.SetActive( false );

        if (m_ActiveDiorama is DioramaDungeon)
        {
            DioramaDungeon dd = m_ActiveDiorama as DioramaDungeon;
            DioramaDungeon mirror = DioramaManager.Instance.GetDungeonPair(dd) as DioramaDungeon;

            //If this is the dungeon (not the sliced prefab), we need to cleanup the slice's assets
            if (mirror)
            {
                mirror.CleanUpDiorama(false);
                mirror.gameObject.SetActive(false);
            }
            else
            {
                //else if this is the prefab shared by all the slices, cleanup each of the slice's assets
                SceneDiorama sc = dd.m_SceneDiorama;
                sc.m_Prefab.CleanUpDiorama(false);
                sc.gameObject.SetActive(false);

                // In this branch the pair lookup starts from the scene diorama's prefab, and its
                // result is used without a null test, so a pair must be registered for that
                // prefab.
                mirror = DioramaManager.Instance.GetDungeonPair((DioramaDungeon)sc.m_Prefab) as DioramaDungeon;
                mirror.CleanUpDiorama(false);
                mirror.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Requires m_ActiveDiorama to be set. Every hub dummy that carries an EnemyDummy component
    /// finishes combat and is hidden; player dummies are not touched. The soundbank is unloaded
    /// only when _unloadSoundbank is true.
    /// </summary>
    public void CleanupDioramaObjects( bool _unloadSoundbank )
    {
        m_ActiveDiorama.CleanUpDiorama( false );

        //Do clean up
        foreach( GameObject dummyObj in FTKHub.Instance.m_Dummies )
        {
            EnemyDummy enemyDummy = dummyObj.GetComponent<EnemyDummy>();

            if( enemyDummy )
            {
                enemyDummy.CombatFinished();
                enemyDummy.gameObject.SetActive( false );
            }
        }

        if( _unloadSoundbank )
        {
            m_ActiveDiorama.UnloadSound();
        }
    }

    /// <summary>
    /// True only while the overlay camera object is active and the active diorama is a
    /// DioramaDungeon.
    /// </summary>
    public bool IsDungeonDioramaLoaded()
    {
        bool isLoaded = OverlayCamera.Instance.gameObject.activeSelf && m_ActiveDiorama != null && m_ActiveDiorama is DioramaDungeon;

        return isLoaded;
    }
    #endregion

    #region Dungeon Stuff
    public GridEditor.FTK_dungeonEncounter.ID GetCurrentDungeon()
    {
        if( m_DungeonPOI )
        {
            return m_DungeonPOI.m_ID;
        }
        return GridEditor.FTK_dungeonEncounter.ID.Mine;    //No dungeon, must be an enemy encounter
    }
    #endregion

    /// <summary>
    /// Runs on every client that receives it and starts the encounter menu's slot display coroutine
    /// for the named player, with the roll results, success count and spent focus.
    /// </summary>
    [PunRPC]
    public void SetEncounterSlotResults( FTKPlayerID _playerID, GridEditor.FTK_slotOutput.ID _slotOutputID, string[] _slotResults, int _slotSuccess, int _spentFocus )
    {
        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( _playerID );

        StartCoroutine( FTKUI.Instance.m_EncounterMenu.m_SlotPanel.DisplaySlots( cow, _slotOutputID, _slotResults, _slotSuccess, _spentFocus ) );
    }

    /// <summary>
    /// Only characters whose PhotonView is owned locally are changed. Interaction flags are set,
    /// the combat turn UI is switched off and quick items are refreshed.
    /// </summary>
    [PunRPC]
    public void TurnOffAllPlayerHuds()
    {
        foreach ( CharacterOverworld cd in FTKHub.Instance.m_CharacterOverworlds )
        {
            if ( cd.m_PhotonView.isMine )
            {
                cd.m_UIPlayMainHud.SetInteraction( true, false );
                cd.m_UIPlayMainHud.SetOtherInteraction( true, false );
                cd.m_UIPlayMainHud.SetCombatTurnUi( false, cd.m_UIPlayMainHud.m_IsFullyOpaque );
                cd.m_UIPlayMainHud.RefreshQuickItems();
            }
        }
    }

    /// <summary>
    /// With _on, each character listed in _cows either shows vote buttons when locally owned or a
    /// "deciding" indicator when not. Characters not listed lose HUD interaction and combat turn
    /// UI. With _on false, only the listed players' loot collection buttons are hidden, and
    /// m_VoteType is left unchanged.
    /// </summary>
    [PunRPC]
    public void ShowVoteButton( FTKPlayerID[] _cows, EncounterSessionMC.VoteType _voteType, bool _on )
    {
        if ( _on )
        {
            m_VoteType = _voteType;
			// Turnless dungeons clear the vote focus's first selected item and selectables, so the
			// buttons shown by this vote can register fresh ones.
			if (m_IsTurnlessDungeon)
			{
				m_VoteInputFocus.m_FirstSelected = null;
				m_VoteInputFocus.m_Selectables.Clear();
			}
			
            foreach ( CharacterOverworld cd in FTKHub.Instance.m_CharacterOverworlds )
            {
                bool isActor = false;
                foreach( FTKPlayerID p in _cows )
                {
                    if( p == cd.m_FTKPlayerID )
                    {
                        isActor = true;
                        break;
                    }
                }

                if( isActor )
                {
                    if ( cd.IsOwner )
                    {
                        cd.ShowVoteButtons(_voteType);
                        // m_VoteType was just set to _voteType, so this is true for every vote
                        // kind except None and Loot. That is the same test Update uses for the
                        // inventory shortcut.
                        bool InLootRequest2 = this.m_VoteType != EncounterSessionMC.VoteType.None && this.m_VoteType != EncounterSessionMC.VoteType.Loot;
                        cd.m_UIPlayMainHud.SetInteraction(InLootRequest2, InLootRequest2);
                        cd.m_UIPlayMainHud.SetCombatTurnUi(true, true);
                    }
                    else
                    {
                        cd.ShowVoteDeciding(_voteType);
                    }
                }
                else
                {
					// In turnless dungeons, players outside a Ready or Shop vote keep their
					// current HUD state instead of being locked out.
					if (m_IsTurnlessDungeon && (_voteType == EncounterSessionMC.VoteType.Ready || _voteType == EncounterSessionMC.VoteType.Shop))
						continue;
						
                    cd.m_UIPlayMainHud.SetInteraction( false, false );
                    cd.m_UIPlayMainHud.SetCombatTurnUi( false, false );
                }
            }
        }
        else
        {
            foreach ( FTKPlayerID playerID in _cows )
            {
                CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( playerID );
                cow.m_UIPlayMainHud.m_LootCollectionButtons.Hide();
            }
        }
    }

    /// <summary>
    /// Entry RPC for a new session. It starts a coroutine whose first step calls
    /// StartEncounterSession_Actual and then ends. Unity runs a coroutine up to its first yield
    /// inside StartCoroutine, so the setup finishes before this method returns.
    /// </summary>
    [PunRPC]
    public void StartEncounterSession( string _ackID, int _masterSeed, FTKPlayerID _currentPlayer, FTKPlayerID[] _players, string _diorama,
        EncounterSessionMC.EncounterLocation _encounterLocation, HexLandID[] _hexIDs, string _dioramaExtra, MiniHexDungeon.EncounterType _encounterType, int _encounterContext, string[] _enemyTypes, OnlineText _lootTile, OnlineText _lootMsg, HexLandID _boatHex, MiniHexDungeon.EncounterType[] _encounterTypes, int[] _bossIndices, byte[] _engageEvents )
    {
        StartCoroutine(WaitForPOI_CR(_ackID, _masterSeed, _currentPlayer, _players, _diorama, _encounterLocation, _hexIDs, _dioramaExtra, _encounterType, _encounterContext, _enemyTypes, _lootTile, _lootMsg, _boatHex, _encounterTypes, _bossIndices, _engageEvents));
    }
    
	IEnumerator WaitForPOI_CR( string _ackID, int _masterSeed, FTKPlayerID _currentPlayer, FTKPlayerID[] _players, string _diorama,
		EncounterSessionMC.EncounterLocation _encounterLocation, HexLandID[] _hexIDs, string _dioramaExtra, MiniHexDungeon.EncounterType _encounterType, int _encounterContext, string[] _enemyTypes, OnlineText _lootTile, OnlineText _lootMsg, HexLandID _boatHex, MiniHexDungeon.EncounterType[] _encounterTypes, int[] _bossIndices, byte[] _engageEvents )
	{
		StartEncounterSession_Actual(_ackID, _masterSeed, _currentPlayer, _players, _diorama, _encounterLocation, _hexIDs, _dioramaExtra, _encounterType, _encounterContext, _enemyTypes, _lootTile, _lootMsg, _boatHex, _encounterTypes, _bossIndices, _engageEvents);
		yield break;
	}

	/// <summary>
	/// Order of work: log the setup, seed the random generator, reset per-encounter state and
	/// decode engage events, prepare combat HUDs, store location and hexes, start music, order the
	/// players, close open UI and clear dummies. Last it chooses between reusing, loading or
	/// skipping a diorama, and each branch ends in an acknowledgement.
	/// </summary>
	public void StartEncounterSession_Actual( string _ackID, int _masterSeed, FTKPlayerID _currentPlayer, FTKPlayerID[] _players, string _diorama,
		EncounterSessionMC.EncounterLocation _encounterLocation, HexLandID[] _hexIDs, string _dioramaExtra, MiniHexDungeon.EncounterType _encounterType, int _encounterContext, string[] _enemyTypes, OnlineText _lootTile, OnlineText _lootMsg, HexLandID _boatHex, MiniHexDungeon.EncounterType[] _encounterTypes, int[] _bossIndices, byte[] _engageEvents )
	{
		// A fresh logger for every session, so static lines from an earlier session are not
		// carried over.
		m_EncounterSessionGameLog = new FTKLog.GameLogger( 25u );

		//Dump encounter session info
		m_EncounterSessionGameLog.AddToStaticLog( string.Format("Location Type: {0}, {1}", _encounterLocation.ToString(), _diorama ) );
		m_EncounterSessionGameLog.AddToStaticLog( string.Format( "Encounter: {0}", _encounterType ) );
		m_EncounterSessionGameLog.AddToStaticLog( string.Format("Random Seed: {0}", _masterSeed) );
		string hexLog = string.Empty;

		// hexLog stays empty when there are no hexes, becomes "null?" when the first entry is
		// null, and "POI is null?" when the primary hex has no POI. Otherwise it holds the POI's
		// type name and display value.
		if( _hexIDs.Length > 0 )
		{
			if( _hexIDs[0] != null )
			{
				if( _hexIDs[0].GetHexLand().GetPOI() )
				{
					MiniHexInfo POIInfo = _hexIDs[0].GetHexLand().GetPOI();
					hexLog = POIInfo.GetType().Name + " " + POIInfo.GetPOIDisplayValue();
				}
				else
				{
					hexLog = "POI is null?";
				}
			}
			else
			{
				hexLog = "null?";
			}
		}
		m_EncounterSessionGameLog.AddToStaticLog( string.Format("Primary Hex: {0}", hexLog) );
		foreach (FTKPlayerID fid in _players)
		{
			CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( fid );
			m_EncounterSessionGameLog.AddToStaticLog( string.Format( "Player: {0}", cow.GetEquipmentLog() ) );
		}
		foreach (string enemy in _enemyTypes)
		{
			m_EncounterSessionGameLog.AddToStaticLog( string.Format( "Enemy: {0}", enemy) );
		}

		GameLogic.DebugLog(FTKLog.LogGroup.Combat, string.Format( "StartEncounterSession {0} {1} {2}", _encounterLocation.ToString(), _diorama, _encounterType.ToString() ));
        
	    // Seeded before any later step in this method can draw from m_Random.
	    SetRandomSeed( _masterSeed );

        m_PreviousAttacker = FTKPlayerID.Null;
        m_FlasherShownCounter = 0;
        m_PlayerJustDie = false;
		m_CurrentPlayer = _currentPlayer;
		m_EncounterType = _encounterType;
        m_EncounterContext = _encounterContext;
        m_EncounterIndex = 0;
        m_EncounterTypes = _encounterTypes;
        m_BossEncounterIndices = _bossIndices;
        _playerGroupShieldStrength = 0;
        // Decoded before the RoomInfo further down is built from m_EngageEvents; a failed decode
        // leaves it null.
        _decompressEngageEvents( _engageEvents );

        m_EncounterObjects = _enemyTypes;

		m_IsInCombat = false;
		m_PlayCombatMusic = false;
		m_HarazuelRumbleSoundPlaying = false;

		m_VoteType = EncounterSessionMC.VoteType.None;
		// Only Enemy encounters switch into combat mode. Every character's HUD loses interaction,
		// and the second SetCombatTurnUi argument is true only for session participants.
		if ( _encounterType == MiniHexDungeon.EncounterType.Enemy )
		{
			m_IsInCombat = true;
			foreach (CharacterOverworld cd in FTKHub.Instance.m_CharacterOverworlds)
			{
				bool isActor = false;
				foreach (FTKPlayerID p in _players)
				{
					if (p == cd.m_FTKPlayerID)
					{
						isActor = true;
						break;
					}
				}

				cd.m_UIPlayMainHud.SetInteraction(false, false);
				cd.m_UIPlayMainHud.SetCombatTurnUi(false, isActor);
			}

            AttemptFlashActiveScourges(_enemyTypes);
		}

        {
            // Read before the diorama branch below because the non-dungeon path passes this POI to
            // InitializeDiorama. It comes from the current player's hex, which can differ from the
            // primary hex.
            MiniHexInfo playerPOI = FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer).m_HexLand.GetPOI();
            //Keep this even on dungeon, need for RPC call and Collection Ids
            m_AckID = _ackID;
            m_EncounterLocation = _encounterLocation;
            m_EncounterHexes = _hexIDs;
            m_IsEnemyCamp = false;
            m_Boat = null;
            // A boat hex other than NullHexLandID must hold a MiniHexBoat POI, since the cast is
            // unchecked.
            if(_boatHex != HexLandID.NullHexLandID)
            {
                m_Boat = (MiniHexBoat)_boatHex.GetHexLand().m_POI; 
            }

            if (m_EncounterHexes != null && m_EncounterHexes.Length > 0
                && m_EncounterHexes[0].GetHexLand().m_POI
                && m_EncounterHexes[0].GetHexLand().m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
            {
                m_IsEnemyCamp = true;
            }

            m_AlreadyInDiorama = false;
            // An empty diorama name on a dungeon session means the dungeon diorama is already
            // loaded. The loading branch below is then skipped in favour of reuse.
            if(m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon && _diorama == string.Empty)
            {
                m_AlreadyInDiorama = true;
            }

            if (m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon)
            {
                //Hexes should be "pregenerated" at this point, so we don't need to worry about wait for encounterscroll cr delay
                m_DungeonPOI = FTKHex.Instance.GetHexLand(_hexIDs[0]).GetPOI() as MiniHexDungeon;
            }
            else
            {
                m_DungeonPOI = null;
            }

            InitEncounterAudio();
            // Sets the global PlayMaker int "Combat" to 1; it is not cleared in this class.
            FsmVariables.GlobalVariables.GetFsmInt("Combat").Value = 1;
            m_SkipEnemy = false;
            m_SkipPlayer = false;
            m_FleePath = 0;
            // Null loot texts become empty strings, so the reward window never shows leftover text
            // from the last encounter.
            m_LootTitle = _lootTile != null ? _lootTile.GetText() : string.Empty;
            m_LootMsg = _lootMsg != null ? _lootMsg.GetText() : string.Empty;
            m_RewardWindowHUD.m_LootScreenTitle.text = m_LootTitle;
            m_RewardWindowHUD.m_LootScreenSubTitle.text = m_LootMsg;

            m_Players = _players;
            // Orders players by TurnIndex modulo the player count and always takes the lowest
            // remaining. Example with three players, TurnIndex 2, 0 and 1: the modulo values are
            // 2, 0, 1, giving the order 0, 1, 2. With TurnIndex 4 and 1 among two players, 4 % 2 =
            // 0 comes before 1 % 2 = 1. On equal values the first one found wins, because the
            // comparison is strict.
            if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
            {
                //Order the players by turn
                List<FTKPlayerID> remaining = FTKUtil.ArrayToList(_players);
                m_Players = new FTKPlayerID[_players.Length];
                FTKPlayerID next = FTKPlayerID.Null;
                int index = 0;
                while (remaining.Count > 0)
                {
                    // The starting value 10000 is only a ceiling. Each modulo result is below
                    // _players.Length, so the first remaining player always replaces it.
                    int lowestTurn = 10000;
                    foreach (FTKPlayerID pid in remaining)
                    {
                        int turn = pid.TurnIndex % _players.Length;
                        if (turn < lowestTurn)
                        {
                            next = pid;
                            lowestTurn = turn;
                        }
                    }
                    m_Players[index++] = next;
                    remaining.Remove(next);
                }
            }

            DummyStatusManager.Instance.Reset();
            FTKUI.Instance.m_PlayerInventory.OnClose();
            FTKUI.Instance.m_PlayerMiniInventory.OnClose();
            if (FTKUI.Instance.m_ItemCardDisplay.gameObject.activeInHierarchy)
            {
                FTKUI.Instance.m_ItemCardDisplay.CloseImmediately(false);
            }

            uiQuestMarkerManager.Instance.gameObject.SetActive(false);

            if (GameFlow.Instance.m_SpectatorMode)
            {
                Movement.Instance.StopSpectator(true);
            }

            FTKUI.Instance.EnableEndTurnButton(false, FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer));
            // All dummies are disabled and all three dictionaries emptied before any branch below
            // can build new dummies, so entries from the previous encounter cannot survive.
            FTKHub.Instance.DisableAllDummies();
            m_Dummies.Clear();
            m_PlayerDummies.Clear();
            m_EnemyDummies.Clear();

            // Three paths. Reuse the dungeon diorama, swapping in an override diorama only when
            // its name differs from the loaded one, then scroll. Or load a diorama for default,
            // Dungeon and Cellar locations. Any other location acknowledges at once without a
            // diorama.
            if (m_AlreadyInDiorama)
            {
                if (m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon)
                {
                    string overrideDiorama = m_DungeonPOI.GetOverrideDungeonDio(m_DungeonPOI.m_Level);
                    if (!string.IsNullOrEmpty(overrideDiorama) && DioramaManager.Instance.m_LoadDioramaName != overrideDiorama)
                    {
                        TurnOffDioramaObjects();
                        DioramaManager.Instance.m_LoadDioramaName = overrideDiorama;
                        Diorama diorama = DioramaManager.Instance.LoadDiorama(true);
                        OnSetDiorama(diorama, true);
                    }
                }

                InitDungeonScroll(true);
                FTKHub.Instance.m_PortraitRoot.SetActive(false);
                uiActionPointLabel.Instance.Hide();
                FTKUI.Instance.ScreenTransitionWipe();
            }
            else if (m_EncounterLocation == default(EncounterSessionMC.EncounterLocation)
                || m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon
                || m_EncounterLocation == EncounterSessionMC.EncounterLocation.Cellar)
            {
                DioramaManager.Instance.m_LoadDioramaName = _diorama;
                DioramaManager.Instance.m_DioramaExtras = _dioramaExtra;

                // A dungeon level with an override diorama tears down the current diorama objects
                // and loads the override name instead of the RPC's name.
                if (m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon)
                {
                    string overrideDiorama = m_DungeonPOI.GetOverrideDungeonDio(m_DungeonPOI.m_Level);
                    if (!string.IsNullOrEmpty(overrideDiorama))
                    {
                        TurnOffDioramaObjects();
                        DioramaManager.Instance.m_LoadDioramaName = overrideDiorama;
                    }
                }

                OverworldCamera.Instance.m_FSM.SendEvent("Camera Encounter Battle");

                if (m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon)
                {
                    // Dungeon sessions wait for the camera zoom and then start the dungeon scroll
                    // without acknowledging here; DungeonScrollComplete sends the acknowledgement.
                    // Other locations initialize the diorama now and acknowledge through its
                    // callback.
                    StartCoroutine(WaitForCameraToZoomIN(true));
                }
                else
                {
                    MiniHexDungeon.RoomInfo roomInfo = new MiniHexDungeon.RoomInfo(m_EncounterType, FTKUtil.ArrayToList(m_EngageEvents), -1);
                    roomInfo.m_EncounterObjects = new List<string>(_enemyTypes);
                    roomInfo.m_Context = m_EncounterContext;
                    // Needs m_ActiveDiorama to be set already. The RoomInfo carries the encounter
                    // type, engage events, enemy IDs and context. The SessionEvent callback sends
                    // this client's "Acknowledge" once the diorama is ready.
                    m_ActiveDiorama.InitializeDiorama(this, playerPOI, roomInfo, true, false, true, new SessionEvent(_acknowledgeEncounter), false);
                }

                FTKHub.Instance.m_PortraitRoot.SetActive(false);
                uiActionPointLabel.Instance.Hide();
                FTKUI.Instance.ScreenTransitionWipe();
            }
            else
            {
                // No diorama is needed here, so the acknowledgement goes out straight away.
                _acknowledgeEncounter();
            }
        }

		// The turn counter is zeroed on every path, including those that acknowledge immediately.
		m_CombatTurnCount = 0;
    }

    /// <summary>
    /// Each active scourge is checked on its own. HangMan flashes once, at the first matching
    /// enemy. WitchDoctor has no break, so FlashScourgeIfActive can be called once per matching
    /// enemy. Enemy strings are converted with FTK_enemyCombat.GetEnum before the checks.
    /// </summary>
    public void AttemptFlashActiveScourges( string[] pEnemyTypes )
    {
        if( HauntManager.IsScourgeActive( HauntManager.Scourge.HangMan ) )
        {
            foreach( string enemyType in pEnemyTypes )
            {
                FTK_enemyCombat.ID enemyID = FTK_enemyCombat.GetEnum( enemyType );
                if( GameLogic.Instance.m_HauntManager.IsHangManEnemy( enemyID ) )
                {
                    HauntManager.FlashScourgeIfActive( HauntManager.Scourge.HangMan, true );
                    break;
                }
            }
        }

        if( HauntManager.IsScourgeActive( HauntManager.Scourge.WitchDoctor ) )
        {
            foreach( string enemyType in pEnemyTypes )
            {
                FTK_enemyCombat.ID enemyID = FTK_enemyCombat.GetEnum( enemyType );
                if( GameLogic.Instance.m_HauntManager.IsWitchDoctorEnemy( enemyID ) )
                {
                    HauntManager.FlashScourgeIfActive( HauntManager.Scourge.WitchDoctor, true );
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.75 s and clears any pending left click before starting the follow-up encounter. The
    /// delay only applies to this RPC path; StartNextEncounter_Actual itself has none.
    /// </summary>
    IEnumerator WaitForNextEncounterPOI_CR( string _ackID, int _encounterIndex, MiniHexDungeon.EncounterType _encounterType, int _encounterContext, string[] _enemyTypes, byte[] _engageEvents, OnlineText _lootTitle, OnlineText _lootMsg )
    {
        yield return new WaitForSeconds( 0.75f );
        FTKInput.Instance.ResetLeftClick();
        StartNextEncounter_Actual( _ackID, _encounterIndex, _encounterType, _encounterContext, _enemyTypes, _engageEvents, _lootTitle, _lootMsg );
    }

    [PunRPC]
    public void StartNextEncounter( string _ackID, int _encounterIndex, MiniHexDungeon.EncounterType _encounterType, int _encounterContext, string[] _enemyTypes, byte[] _engageEvents, OnlineText _lootTitle, OnlineText _lootMsg )
    {
        StartCoroutine( WaitForNextEncounterPOI_CR( _ackID, _encounterIndex, _encounterType, _encounterContext, _enemyTypes, _engageEvents, _lootTitle, _lootMsg ) );
    }

    /// <summary>
    /// Follow-up encounter inside an existing session. m_Players, m_PlayerDummies and the loaded
    /// diorama are kept, m_Dummies and m_EnemyDummies are emptied and the diorama is reinitialized
    /// in place. Keeping m_PlayerDummies is what lets ResetPlayerDummiesForNextEncounter rebuild
    /// players from its keys afterwards, and enemies must be re-created after that because it
    /// clears m_Dummies.
    /// </summary>
    public void StartNextEncounter_Actual( string _ackID, int _encounterIndex, MiniHexDungeon.EncounterType _encounterType, int _encounterContext, string[] _encounterObjects, byte[] _engageEvents, OnlineText _lootTitle, OnlineText _lootMsg )
    {
        // Appends to the logger created at session start; no new logger is made for follow-up
        // encounters.
        foreach( FTKPlayerID fid in m_Players )
        {
            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( fid );
            m_EncounterSessionGameLog.AddToStaticLog( "Player: " + cow.GetEquipmentLog() );
        }
        foreach( string enemy in _encounterObjects )
        {
            m_EncounterSessionGameLog.AddToStaticLog( "Enemy: " + enemy );
        }

        GameLogic.DebugLog( FTKLog.LogGroup.Combat, string.Format( "StartNextEncounter: {0}", _encounterType.ToString() ) );

        m_PreviousAttacker = FTKPlayerID.Null;
        m_FlasherShownCounter = 0;
        m_PlayerJustDie = false;
        _playerGroupShieldStrength = 0;
        m_EncounterType = _encounterType;
        m_EncounterContext = _encounterContext;
        m_EncounterIndex = _encounterIndex;
        _decompressEngageEvents( _engageEvents );
        m_EncounterObjects = _encounterObjects;

        // Writes the loot texts straight into the reward window; m_LootTitle and m_LootMsg keep
        // the session's values.
        m_RewardWindowHUD.m_LootScreenTitle.text = _lootTitle != null ? _lootTitle.GetText() : string.Empty;
        m_RewardWindowHUD.m_LootScreenSubTitle.text = _lootMsg != null ? _lootMsg.GetText() : string.Empty;

        m_IsInCombat = false;
        m_PlayCombatMusic = false;
        m_HarazuelRumbleSoundPlaying = false;

        m_VoteType = EncounterSessionMC.VoteType.None;
        if( _encounterType == MiniHexDungeon.EncounterType.Enemy )
        {
            m_IsInCombat = true;
            foreach( CharacterOverworld cd in FTKHub.Instance.m_CharacterOverworlds )
            {
                bool isActor = false;
                foreach( FTKPlayerID p in m_Players )
                {
                    if( p == cd.m_FTKPlayerID )
                    {
                        isActor = true;
                        break;
                    }
                }

                cd.m_UIPlayMainHud.SetInteraction( false, false );
                cd.m_UIPlayMainHud.SetCombatTurnUi( false, isActor );
            }

            AttemptFlashActiveScourges( _encounterObjects );
        }

        // Always true here, since a follow-up encounter reuses the diorama already loaded.
        m_AlreadyInDiorama = true;
        ResetDioramaObjectsForNextEncounter();
        InitEncounterAudio();
        FsmVariables.GlobalVariables.GetFsmInt( "Combat" ).Value = 1;
        m_SkipEnemy = false;
        m_SkipPlayer = false;
        m_FleePath = 0;

        DummyStatusManager.Instance.Reset();
        FTKUI.Instance.m_PlayerInventory.OnClose();
        FTKUI.Instance.m_PlayerMiniInventory.OnClose();
        if( FTKUI.Instance.m_ItemCardDisplay.gameObject.activeInHierarchy )
        {
            FTKUI.Instance.m_ItemCardDisplay.CloseImmediately( false );
        }

        if( GameFlow.Instance.m_SpectatorMode )
        {
            Movement.Instance.StopSpectator( true );
        }

        FTKUI.Instance.EnableEndTurnButton( false, FTKHub.Instance.GetCharacterOverworldByFID( m_CurrentPlayer ) );
        FTKHub.Instance.DisableAllDummies();
        m_Dummies.Clear();
        m_EnemyDummies.Clear();
        m_CombatTurnCount = 0;

        MiniHexInfo playerPOI = FTKHub.Instance.GetCharacterOverworldByFID( m_CurrentPlayer ).m_HexLand.GetPOI();
        MiniHexDungeon.RoomInfo roomInfo = new MiniHexDungeon.RoomInfo( m_EncounterType, FTKUtil.ArrayToList( m_EngageEvents ), -1 );
        roomInfo.m_EncounterObjects = new List<string>( _encounterObjects );
        roomInfo.m_Context = m_EncounterContext;

        // Outside dungeons there is no room sequence, so the encounter counts as the last room.
        // Inside, the dungeon POI decides.
        bool isLastRoom = true;
        if( m_DungeonPOI != null )
        {
            isLastRoom = m_DungeonPOI.IsInLastRoom();
        }
        m_ActiveDiorama.InitializeDiorama( this, playerPOI, roomInfo, isLastRoom, true, false, new SessionEvent( _acknowledgeEncounter ), false );
    }

    /// <summary>
    /// Decompresses the bytes into JSON and parses it into a JToken. The tree is checked for
    /// "$type" entries before deserializing to StoryEvent.Event[] with TypeNameHandling.Auto, which
    /// lets "$type" pick concrete subclasses. Any exception, or a failed check, leaves
    /// m_EngageEvents null instead of throwing to the RPC caller.
    /// </summary>
    private void _decompressEngageEvents( byte[] _compressed )
    {
        try
        {
            int offset = 0;
            string json = GameSerialize.Decompress( _compressed, ref offset );
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            JToken token = JToken.Parse( json );
            if( !_hasOnlyEventAssemblyTypes( token ) )
            {
                m_EngageEvents = null;
                return;
            }
            m_EngageEvents = token.ToObject<StoryEvent.Event[]>( JsonSerializer.Create( settings ) );
        }
        catch
        {
            m_EngageEvents = null;
        }
    }

    /// <summary>
    /// Walks the JSON tree recursively. Each "$type" property must be a string that Type.GetType
    /// resolves to a type in the same assembly as StoryEvent.Event; non-"$type" property values and
    /// array items are checked the same way. Plain values pass. A single type in another assembly,
    /// or a name Type.GetType cannot resolve, makes the whole result false.
    /// </summary>
    private static bool _hasOnlyEventAssemblyTypes( JToken _token )
    {
        if( _token is JObject )
        {
            foreach( JProperty property in ( (JObject)_token ).Properties() )
            {
                if( property.Name == "$type" )
                {
                    if( property.Value.Type != JTokenType.String )
                    {
                        return false;
                    }
                    Type type = Type.GetType( (string)property.Value, false );
                    if( type == null || type.Assembly != typeof( StoryEvent.Event ).Assembly )
                    {
                        return false;
                    }
                }
                else if( !_hasOnlyEventAssemblyTypes( property.Value ) )
                {
                    return false;
                }
            }
        }
        else if( _token is JArray )
        {
            foreach( JToken child in (JArray)_token )
            {
                if( !_hasOnlyEventAssemblyTypes( child ) )
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reports that this client finished the current step, using the stored m_AckID and the local
    /// PhotonNetwork player ID.
    /// </summary>
    private void _acknowledgeEncounter()
    {
        EncounterSessionMC.Instance.RPC( "Acknowledge", new object[] { m_AckID, PhotonNetwork.player.ID } );
    }

    /// <summary>
    /// Reads only the primary hex's POI and needs m_EncounterHexes to be set. Arena utilities
    /// choose a battle level from the encounter index. Other Enemy encounters choose a CombatLevel
    /// from the enemy list, with separate handling for mini-encounter, haunt, dungeon and open-map
    /// POIs. Non-enemy encounters outside arenas start no music here.
    /// </summary>
    public void InitEncounterAudio()
    {
        if( m_EncounterHexes.Length > 0 )
        {
            HexLand hex = m_EncounterHexes[ 0 ].GetHexLand();
            MiniHexInfo poi = hex.GetPOI();
            if( poi != null )
            {
                bool useDefaultMusic = true;
                // The cast assumes every Utility POI is a MiniHexUtility.
                if( poi.m_MiniHexType == MiniHexInfo.MiniHexType.Utility )
                {
                    MiniHexUtility utility = poi as MiniHexUtility;
                    if( utility.m_ID == FTK_utility.ID.AztecArena || utility.m_ID == FTK_utility.ID.LocalArena || utility.m_ID == FTK_utility.ID.TempleTop )
                    {
                        useDefaultMusic = false;
                        SetCombatMusicLevel( AudioManager.CombatLevel.Arena );
                        AudioManager.BattleLevel battleLevel = AudioManager.BattleLevel.Encounter;
                        // Example with m_EncounterTypes [Enemy, MiniEncounter, Enemy, Enemy] and
                        // bosses [2]: index 0 gives Low, index 3 gives High as the last Enemy,
                        // index 2 gives High as a boss, and index 1 is not an Enemy encounter so
                        // it stays Encounter. Index 0 wins over the other tests because it is
                        // checked first.
                        if( m_EncounterType == MiniHexDungeon.EncounterType.Enemy )
                        {
                            if( m_EncounterIndex == 0 )
                            {
                                battleLevel = AudioManager.BattleLevel.Low;
                            }
                            else if( m_EncounterIndex == GetIndexOfLastEncounterOfType( MiniHexDungeon.EncounterType.Enemy ) )
                            {
                                battleLevel = AudioManager.BattleLevel.High;
                            }
                            else if( Extensions.Contains( m_BossEncounterIndices, m_EncounterIndex ) )
                            {
                                battleLevel = AudioManager.BattleLevel.High;
                            }
                            else
                            {
                                battleLevel = AudioManager.BattleLevel.Mid;
                            }
                        }
                        AudioManager.Instance.StartCombatMusic( battleLevel );
                    }
                }

                if( useDefaultMusic && m_EncounterType == MiniHexDungeon.EncounterType.Enemy )
                {
                    CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( m_CurrentPlayer );
                    AudioManager.CombatLevel combatLevel = AudioManager.CombatLevel.Easy;
                    if( poi.m_MiniHexType == MiniHexInfo.MiniHexType.MiniEncounter )
                    {
                        combatLevel = AudioManager.CombatLevel.Easy;
                        foreach( string enemy in m_EncounterObjects )
                        {
                            FTK_enemyCombat ec = FTK_enemyCombatDB.GetDB().GetEntryByStringID( enemy );
                            // Keeps the highest CombatLevel by integer value across all enemies,
                            // so the result depends on the enum's numeric order.
                            // DetermineCombatMusicLevel returns the same special level for every
                            // enemy during the Harazuel arrival or a boss context.
                            combatLevel = (AudioManager.CombatLevel)Mathf.Max( (int)combatLevel, (int)DetermineCombatMusicLevel( ec ) );
                        }
                        SetCombatMusicLevel( combatLevel );
                        AudioManager.Instance.PlayEnemyEncounter();
                        // Mini-encounter fights do not start battle music here. Update starts it
                        // on its next pass through this flag.
                        m_PlayCombatMusic = true;
                        AudioManager.Instance.AudioEvent( "Play_mus_scourage_sting", null );
                        return;
                    }

                    // Haunt POIs always use Boss level and Low battle music, whatever the enemies
                    // are.
                    if( poi.m_MiniHexType == MiniHexInfo.MiniHexType.Haunt )
                    {
                        SetCombatMusicLevel( AudioManager.CombatLevel.Boss );
                        AudioManager.Instance.StartCombatMusic( AudioManager.BattleLevel.Low );
                        AudioManager.Instance.AudioEvent( "Play_mus_scourage_sting", null );
                        return;
                    }

                    if( poi.m_MiniHexType == MiniHexInfo.MiniHexType.Dungeon )
                    {
                        combatLevel = AudioManager.CombatLevel.Easy;
                        foreach( string enemy in m_EncounterObjects )
                        {
                            FTK_enemyCombat ec = FTK_enemyCombatDB.GetDB().GetEntryByStringID( enemy );
                            combatLevel = (AudioManager.CombatLevel)Mathf.Max( (int)combatLevel, (int)DetermineCombatMusicLevel( ec ) );
                        }
                        SetCombatMusicLevel( combatLevel );
                        AudioManager.Instance.PlayEnemyEncounter();
                        return;
                    }

                    combatLevel = AudioManager.CombatLevel.Easy;
                    foreach( string enemy in m_EncounterObjects )
                    {
                        FTK_enemyCombat ec = FTK_enemyCombatDB.GetDB().GetEntryByStringID( enemy );
                        combatLevel = (AudioManager.CombatLevel)Mathf.Max( (int)combatLevel, (int)DetermineCombatMusicLevel( ec ) );
                    }

                    // More than one enemy fought after leaving a boat replaces the computed level
                    // with Naval.
                    if( m_EncounterObjects.Length > 1 && cow.m_BoatBeforeEncounter.m_WasOnBoat )
                    {
                        combatLevel = AudioManager.CombatLevel.Naval;
                    }

                    SetCombatMusicLevel( combatLevel );
                    AudioManager.Instance.StartCombatMusic( AudioManager.BattleLevel.Low );
                }
            }
        }
    }

    /// <summary>
    /// Copies the session's player, diorama, encounter type and context into the shared
    /// DungeonScroller and resets the section's assets. It then hands the scroller and
    /// CameraCutManager to the dungeon flow FSM and re-enables that FSM. The variables are assigned
    /// before the re-enable, so the flow sees this encounter's values.
    /// </summary>
    public void InitDungeonScroll( bool _playStartCameraCut )
    {
        DungeonScroller scroller = GameLogic.Instance.m_DungeonScroller;
        scroller.m_CurrentPlayer = m_CurrentPlayer;
        // Requires the active diorama to be a DioramaDungeon; the cast throws otherwise.
        scroller.m_SectionCurrent = (DioramaDungeon)m_ActiveDiorama;
        scroller.m_SectionCurrent.ResetDioramaAssets( false );
        scroller.m_EncounterType = m_EncounterType;
        scroller.m_EncounterContext = m_EncounterContext;
        scroller.m_PlayStartCameraCut = _playStartCameraCut;

        // Dungeon music starts here only when no start camera cut plays and the encounter is not a
        // fight.
        if( !_playStartCameraCut && m_EncounterType != MiniHexDungeon.EncounterType.Enemy )
        {
            AudioManager.Instance.PlayDungeonMusic();
        }

        PlayMakerFSM dungeonFlow = GameLogic.Instance.m_DungeonFlow;
        dungeonFlow.FsmVariables.GetFsmObject( "compDungeonScroller" ).Value = scroller;
        dungeonFlow.FsmVariables.GetFsmObject( "compCameraCut" ).Value = CameraCutManager.Instance;
        GameLogic.Instance.m_DungeonFlow.enabled = false;
        GameLogic.Instance.m_DungeonFlow.enabled = true;
    }

    public void DungeonScrollComplete()
    {
        EncounterSessionMC.Instance.RPC( "Acknowledge", new object[] { m_AckID, PhotonNetwork.player.ID } );
    }

    /// <summary>
    /// Polls the overlay camera once per frame until its transition ends. It then either starts the
    /// dungeon scroll or acknowledges directly.
    /// </summary>
    IEnumerator WaitForCameraToZoomIN( bool _scrollDungeon )
    {
        OverlayCamera oc = FTKHub.Instance.m_OverlayCamera.GetComponent<OverlayCamera>();
        while( !oc.IsTransitioningFinished() )
        {
            yield return null;
        }

        if( _scrollDungeon )
        {
            InitDungeonScroll( false );
        }
        else
        {
            GameLogic.DebugLog( FTKLog.LogGroup.Combat, "WaitForCameraToZoomIN" );
            _acknowledgeEncounter();
        }
    }

    [PunRPC]
    public void DungeonMiniEncounterComplete( FTKPlayerID _votingPlayer )
    {
        StartCoroutine( DungeonMiniEncounterCompleteSequence( _votingPlayer ) );
    }

    /// <summary>
    /// Runs on every client. When the dungeon encounter has a slot output, it waits 0.25 s and
    /// finishes the slot display first. After a further 1 s it sends the DB entry's callback name
    /// as a Unity message to the encounter object with the voting player's character. An empty
    /// callback name is only logged.
    /// </summary>
    IEnumerator DungeonMiniEncounterCompleteSequence( FTKPlayerID _votingPlayer )
    {
        DioramaDungeon dd = GetDioramaDungeon();
        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( _votingPlayer );

        if( dd.m_DungeonEncounter.m_SlotOutput != null )
        {
            yield return new WaitForSeconds( 0.25f );
            FTKUI.Instance.m_PlayerSlots.FinishedDungeonEncounter( dd.m_DungeonEncounter.m_SlotOutput, cow );
        }

        yield return new WaitForSeconds( 1f );

        string callback = dd.m_DungeonEncounter.m_EncounterObject.GetDBEntry().m_CallBack;
        if( !string.IsNullOrEmpty( callback ) )
        {
            dd.m_DungeonEncounter.SendMessage( callback, cow );
        }
        else
        {
            Debug.LogError( "No callback assigned to " + dd.m_DungeonEncounter.m_EncounterObject.m_DungeonMiniEncounterID );
        }
    }

    /// <summary>
    /// Starts a fight that appears mid-encounter. Music comes from the first enemy type only, and
    /// state is set as an Enemy encounter at index 0. Dungeon POIs get the enemies and a
    /// "ScrollEnd" camera cut. Player dummies are built only if none exist yet, enemy dummies are
    /// always built, and the acknowledgement waits for the camera cut to end.
    /// </summary>
    [PunRPC]
    public void StartEncounterRevealBattle( string _ackID, FTKPlayerID _currentPlayer, FTKPlayerID[] _players, string[] _enemyTypes, EncounterSessionMC.EncounterLocation _encounterLocation, HexLandID _hexID, int _encounterContext )
    {
        AudioManager.CombatLevel combatLevel = DetermineCombatMusicLevel( FTK_enemyCombatDB.GetDB().GetEntryByStringID( _enemyTypes[ 0 ] ) );
        SetCombatMusicLevel( combatLevel );
        AudioManager.Instance.PlayEnemyEncounter();
        AudioManager.Instance.StartCombatMusic( AudioManager.BattleLevel.Low );
        AudioManager.Instance.AudioEvent( "Play_mus_scourage_sting", null );

        if( uiStaticMessageHud.Instance.m_StaticMessageOn )
        {
            uiStaticMessageHud.Instance.DisableStaticMessage();
        }

        m_EncounterType = MiniHexDungeon.EncounterType.Enemy;
        m_EncounterObjects = _enemyTypes;
        m_EncounterContext = _encounterContext;
        m_EncounterIndex = 0;
        m_AckID = _ackID;
        m_EncounterLocation = _encounterLocation;

        if( m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon )
        {
            m_DungeonPOI = FTKHex.Instance.GetHexLand( _hexID ).GetPOI() as MiniHexDungeon;
            m_DungeonPOI.SetEncounterObjects( 1, _enemyTypes );
            CameraCutManager.Instance.PlayCameraCutSequence( "ScrollEnd", null, false );
        }
        else
        {
            m_DungeonPOI = null;
        }

        if( !m_PlayerDummiesInitiated )
        {
            InitPlayerDummiesForCombat( true );
        }

        InitEnemyDummiesForCombat( _enemyTypes, false, false );
        StartCoroutine( WaitCameraCutFinish() );

        m_CombatTurnCount = 0;
        m_VoteType = EncounterSessionMC.VoteType.None;
    }

    /// <summary>
    /// Polls CameraCutManager each frame and acknowledges only when no camera cut is running.
    /// </summary>
    IEnumerator WaitCameraCutFinish()
    {
        while( CameraCutManager.IsCameraCutRunning )
        {
            yield return null;
        }

        EncounterSessionMC.Instance.RPC( "Acknowledge", new object[] { m_AckID, PhotonNetwork.player.ID } );
    }

    /// <summary>
    /// Broadcasts the new value to all clients, including this one, through UpdateEnemyHealthRPC,
    /// so the change here and on the other clients goes through the same path.
    /// </summary>
    public void UpdateEnemyHealth( FTKPlayerID _enemyID, int _health )
    {
        RPCAllSelf( "UpdateEnemyHealthRPC", new object[] { _enemyID, _health } );
    }

    /// <summary>
    /// Walks m_Players, not m_PlayerDummies, so every player must have an entry in m_Dummies.
    /// </summary>
    public bool AnyPlayersTaunting()
    {
        foreach( FTKPlayerID playerID in m_Players )
        {
            CharacterDummy dummy = GetDummyByFID( playerID );
            if( dummy.m_IsAlive && dummy.Taunting )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Both overloads switch every player dummy's dungeon look-at mode. This one aims at a fixed
    /// world position; the other follows a Transform.
    /// </summary>
    public void LookAtAllPlayerDummies( Vector3 _pos )
    {
        foreach( FTKPlayerID playerID in m_PlayerDummies.Keys )
        {
            CharacterDummy dummy = m_PlayerDummies[ playerID ];
            dummy.m_EventListener.m_DungeonLookAtMode = CharacterEventListener.DungeonLookAtMode.FixedPosition;
            dummy.m_EventListener.m_FixedLookAtPosition = _pos;
        }
    }

    public void LookAtAllPlayerDummies( Transform _t )
    {
        foreach( FTKPlayerID playerID in m_PlayerDummies.Keys )
        {
            CharacterDummy dummy = m_PlayerDummies[ playerID ];
            dummy.m_EventListener.m_DungeonLookAtMode = CharacterEventListener.DungeonLookAtMode.Target;
            dummy.m_EventListener.m_LookAtTarget = _t;
        }
    }

    public bool HasPartyImmunity( ProficiencyBase.Category _type )
    {
        return m_PartyImmunities.Contains( _type );
    }

    /// <summary>
    /// Sums party armor, resist and evade and unions immunities over every character not waiting to
    /// respawn, whether or not that character is in this combat. Each counted character's HUD is
    /// refreshed.
    /// </summary>
    public void TallyPartyBuffs()
    {
        m_TotalPartyArmor = 0;
        m_TotalPartyResist = 0;
        m_TotalPartyEvade = 0f;
        m_PartyImmunities.Clear();

        foreach( CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds )
        {
            if( !cow.m_WaitForRespawn )
            {
                m_TotalPartyArmor += cow.m_CharacterStats.m_PartyCombatArmor;
                m_TotalPartyResist += cow.m_CharacterStats.m_PartyCombatResist;
                m_TotalPartyEvade += cow.m_CharacterStats.m_PartyCombatEvade;
                m_PartyImmunities.UnionWith( cow.m_CharacterStats.GetAllPartyImmunities() );
                cow.m_UIPlayMainHud.UpdateHud();
            }
        }
    }

    /// <summary>
    /// Needs at least one player, since players[0] is read. Slots are walked in turn order starting
    /// at the lowest participant TurnIndex and wrapping by the total character count. Example with
    /// four characters and players of TurnIndex 3 and 1: turns 1, 2, 3, 0 are visited, so only 1
    /// and 3 get dummies, in that order. Dead characters are registered but marked not alive and
    /// hidden.
    /// </summary>
    public void InitPlayerDummiesForCombat( bool _playIntroAnim = true )
    {
        m_PlayerDummiesInitiated = true;
        m_PlayerDummies.Clear();

        bool hasFleeHex = m_EncounterHexes[ 0 ].GetHexLand().HasFleeHex();
        List<FTKPlayerID> players = new List<FTKPlayerID>( m_Players );
        players.Sort( ( x, y ) => x.TurnIndex.CompareTo( y.TurnIndex ) );

        int firstTurn = players[ 0 ].TurnIndex;
        for( int i = 0; i < FTKHub.Instance.m_CharacterOverworlds.Count; ++i )
        {
            int turn = ( firstTurn + i ) % FTKHub.Instance.m_CharacterOverworlds.Count;
            CharacterOverworld cow = null;
            foreach( FTKPlayerID pid in players )
            {
                if( pid.TurnIndex == turn )
                {
                    cow = pid.GetCow();
                    break;
                }
            }

            if( !cow )
            {
                continue;
            }

            cow.m_CurrentDummy.gameObject.SetActive( true );

            // A character standing off the primary hex can always flee; one on it can flee only
            // when that hex has a flee hex.
            bool canFlee = cow.m_HexLand != m_EncounterHexes[ 0 ].GetHexLand() || hasFleeHex;
            bool isDefaultLocation = false;
            if( m_EncounterLocation == default( EncounterSessionMC.EncounterLocation ) )
            {
                isDefaultLocation = true;
            }

            cow.m_CurrentDummy.InitDummyForCombat( canFlee, isDefaultLocation );
            // Indexer assignment, so a repeated key overwrites rather than throws.
            m_Dummies[ cow.m_FTKPlayerID ] = cow.m_CurrentDummy;
            m_PlayerDummies[ cow.m_FTKPlayerID ] = cow.m_CurrentDummy;
            cow.m_CurrentDummy.m_CharacterDummyFSM.enabled = true;

            if( cow.IsStillAlive() )
            {
                if( _playIntroAnim )
                {
                    cow.m_CurrentDummy.PlayIntroAnim();
                }
            }
            else
            {
                cow.m_CurrentDummy.m_IsAlive = false;
                cow.m_CurrentDummy.gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Rebuilds player dummies for a follow-up encounter from the keys still in m_PlayerDummies,
    /// dropping those that fled. Because m_Dummies is cleared here too, enemy dummies must be
    /// created after this call. Dungeon characters only re-enable their dummy FSM; others replay
    /// the intro animation.
    /// </summary>
    public void ResetPlayerDummiesForNextEncounter()
    {
        bool hasFleeHex = m_EncounterHexes[ 0 ].GetHexLand().HasFleeHex();
        List<FTKPlayerID> players = new List<FTKPlayerID>();
        foreach( FTKPlayerID pid in m_PlayerDummies.Keys )
        {
            if( !m_PlayerDummies[ pid ].m_DidFlee )
            {
                players.Add( pid );
            }
        }

        Debug.Log( "###################################################" );

        m_PlayerDummiesInitiated = true;
        m_Dummies.Clear();
        m_PlayerDummies.Clear();

        players.Sort( ( x, y ) => x.TurnIndex.CompareTo( y.TurnIndex ) );

        // Needs at least one unfled player; otherwise players[0] throws.
        int firstTurn = players[ 0 ].TurnIndex;
        for( int i = 0; i < FTKHub.Instance.m_CharacterOverworlds.Count; ++i )
        {
            int turn = ( firstTurn + i ) % FTKHub.Instance.m_CharacterOverworlds.Count;
            CharacterOverworld cow = null;
            foreach( FTKPlayerID pid in players )
            {
                if( pid.TurnIndex == turn )
                {
                    cow = pid.GetCow();
                    break;
                }
            }

            if( !cow )
            {
                continue;
            }

            cow.m_CurrentDummy.gameObject.SetActive( true );

            bool canFlee = cow.m_HexLand != m_EncounterHexes[ 0 ].GetHexLand() || hasFleeHex;
            bool isDefaultLocation = false;
            if( m_EncounterLocation == default( EncounterSessionMC.EncounterLocation ) )
            {
                isDefaultLocation = true;
            }

            cow.m_CurrentDummy.InitDummyForCombat( canFlee, isDefaultLocation );
            // Add does not meet an existing key here, because both dictionaries were cleared above
            // and each character is found for one turn value only.
            m_Dummies.Add( cow.m_FTKPlayerID, cow.m_CurrentDummy );
            m_PlayerDummies.Add( cow.m_FTKPlayerID, cow.m_CurrentDummy );

            if( cow.IsInDungeon() )
            {
                cow.m_CurrentDummy.m_CharacterDummyFSM.enabled = true;
            }
            else
            {
                cow.m_CurrentDummy.PlayIntroAnim();
            }
        }
    }

    /// <summary>
    /// Each enemy type takes the first hub dummy that has an EnemyDummy component and is not
    /// already used. It gets ID new FTKPlayerID(i, -1), so ["a", "b"] becomes (0,-1) and (1,-1).
    /// Types beyond the number of such dummies get none. With _nextEncounter the old avatars are
    /// cleaned and m_EnemyDummies emptied first, and reused IDs overwrite their m_Dummies entries.
    /// </summary>
    public void InitEnemyDummiesForCombat( string[] _enemyTypes, bool _nextEncounter, bool _softTransition )
    {
        Debug.LogWarning( "[EncounterSession.InitEnemyDummiesForCombat] ENTERED with types: " + string.Join( ", ", _enemyTypes ) );

        m_CurrentEnemy = FTKPlayerID.Null;
        bool isDefaultLocation = false;
        if( m_EncounterLocation == default( EncounterSessionMC.EncounterLocation ) )
        {
            isDefaultLocation = true;
        }

        if( _nextEncounter )
        {
            CleanupEnemyDummyAvatars( _softTransition );
        }

        List<EnemyDummy> usedDummies = new List<EnemyDummy>( _enemyTypes.Length );
        for( int i = 0; i < _enemyTypes.Length; ++i )
        {
            for( int j = 0; j < FTKHub.Instance.m_Dummies.Length; ++j )
            {
                EnemyDummy enemyDummy = FTKHub.Instance.m_Dummies[ j ].GetComponent<EnemyDummy>();
                if( enemyDummy && !usedDummies.Contains( enemyDummy ) )
                {
                    enemyDummy.gameObject.SetActive( true );
                    usedDummies.Add( enemyDummy );
                    enemyDummy.PreInit( new FTKPlayerID( i, -1 ), _enemyTypes[ i ] );

                    // The enemy at position 0 becomes m_CurrentEnemy, which GetCurrentEnemy reads.
                    if( i == 0 )
                    {
                        m_CurrentEnemy = enemyDummy.FID;
                    }

                    m_Dummies[ enemyDummy.FID ] = enemyDummy;
                    m_EnemyDummies[ enemyDummy.FID ] = enemyDummy;
                    enemyDummy.InitEnemyDummyForCombat( isDefaultLocation, _nextEncounter, _softTransition );
                    enemyDummy.PlayIntroAnim();

                    // Soft transitions add a smoke-bomb effect as each enemy appears.
                    if( _softTransition )
                    {
                        enemyDummy.m_DummyFX.SmokeBomb();
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Empties m_EnemyDummies but leaves their entries in m_Dummies. It then asks every hub
    /// EnemyDummy to clean up its avatar, passing the soft-transition flag through.
    /// </summary>
    public void CleanupEnemyDummyAvatars( bool pSoftTransition )
    {
        m_EnemyDummies.Clear();
        for( int i = 0; i < FTKHub.Instance.m_Dummies.Length; ++i )
        {
            EnemyDummy enemyDummy = FTKHub.Instance.m_Dummies[ i ].GetComponent<EnemyDummy>();
            if( enemyDummy )
            {
                enemyDummy.AttemptCleanupAvatar( pSoftTransition );
            }
        }
    }

    /// <summary>
    /// Judges teammates by their character stats (in combat and health above zero), not by the
    /// dummy's alive or fled flags.
    /// </summary>
    public List<CharacterDummy> GetOtherCombatPlayerMembers( CharacterDummy _source )
    {
        List<CharacterDummy> members = new List<CharacterDummy>();
        foreach( CharacterDummy dummy in m_PlayerDummies.Values )
        {
            if( dummy.m_CharacterOverworld.m_CharacterStats.m_IsInCombat && dummy.m_CharacterOverworld.m_CharacterStats.m_HealthCurrent > 0 && dummy != _source )
            {
                members.Add( dummy );
            }
        }

        return members;
    }

    public List<CharacterDummy> GetAliveCombatEnemies()
    {
        List<CharacterDummy> enemies = new List<CharacterDummy>();
        foreach( EnemyDummy dummy in m_EnemyDummies.Values )
        {
            if( dummy.m_IsAlive )
            {
                enemies.Add( dummy );
            }
        }

        return enemies;
    }

    public List<CharacterDummy> GetOtherCombatEnemyMembers( EnemyDummy _source )
    {
        List<CharacterDummy> members = new List<CharacterDummy>();
        foreach( EnemyDummy dummy in m_EnemyDummies.Values )
        {
            if( dummy.m_IsAlive && dummy != _source )
            {
                members.Add( dummy );
            }
        }

        return members;
    }

    public void TurnOffAllEnemyMarkers()
    {
        foreach( EnemyDummy dummy in m_EnemyDummies.Values )
        {
            dummy.SetMarkersOffRPC();
        }
    }

    public void TurnOffAllPlayerMarkers()
    {
        foreach( CharacterDummy dummy in m_PlayerDummies.Values )
        {
            dummy.SetMarkersOffRPC();
        }
    }

    public void TurnOffAllMarkers()
    {
        TurnOffAllPlayerMarkers();
        TurnOffAllEnemyMarkers();
    }

    /// <summary>
    /// The main target's marker comes from the target type: None gives Normal, Aoe and
    /// OthersFriendly give AOE, and every other type gives SplashCentre. Each extra target then
    /// takes the marker GetAoeTargets stored at the same position. _broadcast true calls
    /// SetDefendMarker; false calls SetDefendMarkerRPC.
    /// </summary>
    public void SetAllDefendMarkers( FTKPlayerID _target, CharacterDummy.TargetType _targetType, bool _broadcast )
    {
        CharacterDummy target = GetDummyByFID( _target );
        List<CharacterDummy.DefendMarkerType> markerTypes = new List<CharacterDummy.DefendMarkerType>();
        List<CharacterDummy> aoeTargets = GetAoeTargets( target, _targetType, markerTypes );

        CharacterDummy.DefendMarkerType markerType = CharacterDummy.DefendMarkerType.Normal;
        switch( _targetType )
        {
            case CharacterDummy.TargetType.None:
                break;
            case CharacterDummy.TargetType.Aoe:
            case CharacterDummy.TargetType.OthersFriendly:
                markerType = CharacterDummy.DefendMarkerType.AOE;
                break;
            default:
                markerType = CharacterDummy.DefendMarkerType.SplashCentre;
                break;
        }

        if( _broadcast )
        {
            target.SetDefendMarker( markerType );
        }
        else
        {
            target.SetDefendMarkerRPC( markerType );
        }

        int index = 0;
        foreach( CharacterDummy dummy in aoeTargets )
        {
            if( _broadcast )
            {
                dummy.SetDefendMarker( markerTypes[ index++ ] );
            }
            else
            {
                dummy.SetDefendMarkerRPC( markerTypes[ index++ ] );
            }
        }
    }

    /// <summary>
    /// Uses UnityEngine.Random, not the session's seeded m_Random. It needs at least one living
    /// enemy, since Range(0, 0) returns 0 and indexing an empty list throws.
    /// </summary>
    public EnemyDummy GetRandomEnemyTarget()
    {
        List<EnemyDummy> aliveEnemies = new List<EnemyDummy>();
        foreach( EnemyDummy dummy in m_EnemyDummies.Values )
        {
            if( dummy.m_IsAlive )
            {
                aliveEnemies.Add( dummy );
            }
        }

        return aliveEnemies[ UnityEngine.Random.Range( 0, aliveEnemies.Count ) ];
    }

    /// <summary>
    /// Returns the extra targets of an attack. The optional marker list is cleared and filled in
    /// step, one marker per target. Aoe and OthersFriendly hit the rest of the target's side;
    /// enemies count when health is above zero and not fled, players when in combat with health
    /// above zero. Splash adds the left and right neighbours. None, PickFriendly and any other type
    /// return no extra targets.
    /// </summary>
    public List<CharacterDummy> GetAoeTargets( CharacterDummy _target, CharacterDummy.TargetType _targetType, List<CharacterDummy.DefendMarkerType> _markerTypes = null )
    {
        List<CharacterDummy> targets = new List<CharacterDummy>();
        if( _markerTypes != null )
        {
            _markerTypes.Clear();
        }

        if( _targetType == CharacterDummy.TargetType.None || _targetType == CharacterDummy.TargetType.PickFriendly )
        {
            return targets;
        }

        if( _targetType == CharacterDummy.TargetType.Aoe || _targetType == CharacterDummy.TargetType.OthersFriendly )
        {
            if( _target is EnemyDummy )
            {
                foreach( EnemyDummy enemy in m_EnemyDummies.Values )
                {
                    if( enemy == _target )
                    {
                        continue;
                    }

                    if( enemy.m_CurrentHealth > 0 && !enemy.m_DidFlee )
                    {
                        targets.Add( enemy );
                        if( _markerTypes != null )
                        {
                            _markerTypes.Add( CharacterDummy.DefendMarkerType.AOE );
                        }
                    }
                }
            }
            else
            {
                foreach( CharacterDummy player in m_PlayerDummies.Values )
                {
                    if( player == _target )
                    {
                        continue;
                    }

                    CharacterOverworld cow = player.m_CharacterOverworld;
                    if( cow.m_CharacterStats.m_IsInCombat && cow.m_CharacterStats.m_HealthCurrent > 0 )
                    {
                        targets.Add( cow.m_CurrentDummy );
                        if( _markerTypes != null )
                        {
                            _markerTypes.Add( CharacterDummy.DefendMarkerType.AOE );
                        }
                    }
                }
            }
        }
        else if( _targetType == CharacterDummy.TargetType.Splash )
        {
            CharacterDummy left = _target.GetLeftDummy();
            if( left )
            {
                targets.Add( left );
                if( _markerTypes != null )
                {
                    _markerTypes.Add( CharacterDummy.DefendMarkerType.SplashLeft );
                }
            }

            CharacterDummy right = _target.GetRightDummy();
            if( right )
            {
                targets.Add( right );
                if( _markerTypes != null )
                {
                    _markerTypes.Add( CharacterDummy.DefendMarkerType.SplashRight );
                }
            }
        }

        return targets;
    }

    /// <summary>
    /// Living, unfled players are candidates. CompareMemberValue fills targets and raises
    /// bestValue, which starts at 0, by the tendency. If no one qualifies, every candidate is
    /// eligible and one is picked with UnityEngine.Random. With no candidates at all the final
    /// index throws.
    /// </summary>
    public CharacterOverworld GetPlayerTargetByTendency( CharacterStats.EnemyTendency _tendency )
    {
        List<CharacterOverworld> targets = new List<CharacterOverworld>();
        List<CharacterOverworld> candidates = new List<CharacterOverworld>();
        float bestValue = 0f;

        foreach( CharacterDummy dummy in m_PlayerDummies.Values )
        {
            if( dummy.m_IsAlive && !dummy.m_DidFlee )
            {
                candidates.Add( dummy.m_CharacterOverworld );
                dummy.m_CharacterOverworld.m_CharacterStats.CompareMemberValue( _tendency, targets, ref bestValue );
            }
        }

        if( targets.Count == 0 )
        {
            Debug.Log( "No targets found for tendency " + _tendency + " , getting random target" );
            targets = new List<CharacterOverworld>( candidates );
        }

        return targets[ UnityEngine.Random.Range( 0, targets.Count ) ];
    }

    /// <summary>
    /// Every member of _group receives the proficiencies. Only entries after index 0 play the intro
    /// animation.
    /// </summary>
    [PunRPC]
    public void CombatPartyBuff( FTK_proficiencyTable.ID[] _prof, FTKPlayerID[] _group )
    {
        for( int i = 0; i < _group.Length; ++i )
        {
            CharacterDummy dummy = GetDummyByFID( _group[ i ] );
            dummy.AddProfToDummy( _prof, false, false );
            if( i != 0 )
            {
                dummy.PlayAnim( CharacterEventListener.CombatAnimTrigger.Intro );
            }
        }
    }

    /// <summary>
    /// Heals every active session character except petrified ones by _healFor and adds _focusGain.
    /// The source player plays the item-use ability with the party-heal sound and the given HUD
    /// text; the others play a taunt animation.
    /// </summary>
    [PunRPC]
    public void CombatPartyHeal( FTKPlayerID _playerSource, string _hud, int _healFor, int _focusGain )
    {
        foreach( FTKPlayerID playerID in GetActiveSessionCowsIDs() )
        {
            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( playerID );
            if( cow.m_WaitForRespawn )
            {
                continue;
            }

            if( cow.m_CurrentDummy.Petrified )
            {
                continue;
            }

            if( _playerSource == playerID )
            {
                cow.m_CurrentDummy.PlayCharacterAbilityPreAttack( CharacterEventListener.CombatAnimTrigger.ItemUse, FTK_hitEffect.ID.None, _hud, "Play_com_abi_party_heal" );
            }
            else
            {
                cow.m_CurrentDummy.CombatTauntAnim();
            }

            cow.m_CurrentDummy.m_DummyFX.ItemFXOn( FTK_itembase.ID.herbGodsbeard1 );
            cow.m_CharacterStats.GainSpecificHealth( _healFor, true, false );
            cow.m_CharacterStats.UpdateFocusPoints( _focusGain, false );
        }
    }

    /// <summary>
    /// Heals every character with health above zero to full, with the overworld ability event and
    /// herb effect. Participation in combat is not checked.
    /// </summary>
    [PunRPC]
    public void OverworldFullPartyHeal()
    {
        foreach( CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds )
        {
            if( cow.m_CharacterStats.m_HealthCurrent > 0 )
            {
                cow.PlayCharacterAbilityEvent( FTK_characterSkill.ID.None );
                cow.m_OverworldDummyFX.ItemFXOn( FTK_itembase.ID.herbGodsbeard1 );
                cow.m_CharacterStats.PlayerFullHeal4( false );
            }
        }
    }

    /// <summary>
    /// Full heal for active session characters in combat, skipping petrified dummies and characters
    /// waiting to respawn.
    /// </summary>
    [PunRPC]
    public void CombatFullPartyHeal()
    {
        foreach( FTKPlayerID playerID in GetActiveSessionCowsIDs() )
        {
            CharacterDummy dummy = GetDummyByFID( playerID );
            if( dummy.Petrified )
            {
                continue;
            }

            if( dummy.m_CharacterOverworld.m_WaitForRespawn )
            {
                continue;
            }

            dummy.PlayCharacterAbilityEvent( FTK_characterSkill.ID.PartyHeal );
            dummy.m_CharacterOverworld.m_CharacterStats.PlayerFullHeal4( false );
        }
    }

    public void CombatGroupTaunt( FTKPlayerID[] _group )
    {
        StartCoroutine( _combatGroupTauntSequence( _group ) );
    }

    /// <summary>
    /// Staggers taunts by a random 0–0.2 s from UnityEngine.Random after each one. Dummies that are
    /// not coherent are skipped without a wait.
    /// </summary>
    IEnumerator _combatGroupTauntSequence( FTKPlayerID[] _group )
    {
        foreach( FTKPlayerID id in _group )
        {
            CharacterDummy dummy = GetDummyByFID( id );
            if( dummy.IsCoherent() )
            {
                dummy.CombatTauntAnim();
                yield return new WaitForSeconds( UnityEngine.Random.Range( 0f, 0.2f ) );
            }
        }
    }

    /// <summary>
    /// Hides the combat HUD elements on every client, then runs the victory animations for the
    /// listed survivors.
    /// </summary>
    [PunRPC]
    public void CombatDummyVictory( FTKPlayerID[] _alive )
    {
        ToggleGameTrackerMode();
        uiActiveTime.Instance.Hide();
        uiBoatHealth.Instance.Hide();
        uiEnemyHUD.Instance.TurnOffEachEnemyHuds();
        StartCoroutine( CombatDummyVictorySequence( _alive ) );
    }

    [PunRPC]
    public void OpenOverworldTreasureChest( FTKPlayerID _player, HexLandID _hexID )
    {
        StartCoroutine( OpenOverworldTreasureChestSequence( _player, _hexID ) );
    }

    /// <summary>
    /// Camera follows the chest. A chest whose DB entry is marked Collect plays "Open"; if not yet
    /// identified, a draw from m_MapGenRandom below the hex's mimic chance turns it into a fight
    /// unless the player has Mimic Whisper. Example: chance 0.25 and a draw of 0.1 means a mimic.
    /// Anything not marked Collect is logged and also goes to the fight path.
    /// </summary>
    IEnumerator OpenOverworldTreasureChestSequence( FTKPlayerID _player, HexLandID _hexID )
    {
        HexLand hex = FTKHex.Instance.GetHexLand( _hexID );
        MiniEncounter miniEncounter = (MiniEncounter)hex.m_POI;
        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( _player );

        OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
        miniEncounter.m_FollowHelper.SetCameraTarget( true );

        bool collect = true;
        if( miniEncounter.GetDBEntry().m_Collect )
        {
            Animator animator = miniEncounter.GetComponentInChildren<Animator>();
            if( animator )
            {
                animator.SetTrigger( "Open" );
            }

            if( !miniEncounter.m_Identified && GameLogic.Instance.m_MapGenRandom.NextFloat() < hex.GetMimicChance() )
            {
                if( cow.m_CharacterStats.m_CharacterSkills.m_MimicWhisper )
                {
                    cow.PlayCharacterAbilityEventRPC( FTK_characterSkill.ID.MimicWhisper );
                }
                else
                {
                    collect = false;
                }
            }
        }
        else
        {
            collect = false;
            Debug.LogError( "Not a chest" );
        }

        // Collect path: after 1.25 s the owner alone delivers the loot, with a callback that
        // continues the encounter menu with "continueMove". Every client marks the encounter used.
        // The fight path waits 1.5 s and the owner continues with "fight".
        if( collect )
        {
            yield return new WaitForSeconds( 1.25f );
            if( cow.IsOwner )
            {
                Action callback = () =>
                {
                    CollectOverworldTreasureChestLootCallBack( _player );
                };
                MiniHexInfo.DeliverLootToPlayer( cow, MiniHexDungeon.EncounterType.MiniEncounter, FTK_miniEncounter.ID.TreasureChest.ToString(),
                    new OnlineText( FTK.TextMisc.STR_TreasureChest, OnlineText.FormatType.None, 0 ),
                    new OnlineText( FTK.TextMisc.STR_TreasureChestMsg, OnlineText.FormatType.None, 0 ),
                    new ContinueFSM( callback, ContinueFSM.WaitClients.Self ) );
            }
            miniEncounter.UseMiniEncounterRPC( _player, false, true, true );
        }
        else
        {
            yield return new WaitForSeconds( 1.5f );
            if( cow.IsOwner )
            {
                FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue( "fight" );
            }
            miniEncounter.UseMiniEncounterRPC( _player, false, true, false );
        }
    }

    private void CollectOverworldTreasureChestLootCallBack( FTKPlayerID _player )
    {
        FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue( "continueMove" );
    }

    /// <summary>
    /// True only in the Harazuel dungeon on its last level and last room. Example: with 3 levels
    /// and 4 rooms on level 2, m_Level 2 and m_RoomIndex 3 give true.
    /// </summary>
    public bool IsKillVexorBattle()
    {
        if( m_DungeonPOI != null && m_DungeonPOI.m_ID == FTK_dungeonEncounter.ID.Harazuel
            && m_DungeonPOI.m_Level == m_DungeonPOI.GetLevelCount() - 1
            && m_DungeonPOI.m_RoomIndex == m_DungeonPOI.GetRoomCount( m_DungeonPOI.m_Level ) - 1 )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same dungeon and last-level tests as IsKillVexorBattle, without the room test, so any room
    /// of the last level matches.
    /// </summary>
    public bool IsJustFinishedKillVexor()
    {
        if( m_DungeonPOI != null && m_DungeonPOI.m_ID == FTK_dungeonEncounter.ID.Harazuel
            && m_DungeonPOI.m_Level == m_DungeonPOI.GetLevelCount() - 1 )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The final battle starts an endless camera shake and the explosion effect, and starts the
    /// rumble loop while setting the flag that StartEndCombatSequence checks to stop it. Each
    /// survivor then loses its proficiencies and gets a HUD refresh, 0.3 s apart, and plays the
    /// victory animation except in that final battle.
    /// </summary>
    IEnumerator CombatDummyVictorySequence( FTKPlayerID[] _alive )
    {
        bool isKillVexorEnding = IsKillVexorBattle();
        m_HarazuelRumbleSoundPlaying = false;

        if( isKillVexorEnding )
        {
            FTKHub.Instance.m_CameraShakeManager.CameraShakeIndef( 7, FTKHub.Instance.m_OverlayCamera );
            // The cast requires the final-battle diorama to be a DioramaDungeonHarazuel2.
            DioramaDungeonHarazuel2 harazuelDiorama = (DioramaDungeonHarazuel2)m_ActiveDiorama;
            harazuelDiorama.m_ExplodeEffect.gameObject.SetActive( true );
            AudioManager.Instance.AudioEvent( "Play_sfx_endgame_rumble_lp", null );
            m_HarazuelRumbleSoundPlaying = true;
        }

        AudioManager.Instance.SetCombatPlayerVictory();

        foreach( FTKPlayerID id in _alive )
        {
            CharacterDummy cd = FTKHub.Instance.GetCharacterOverworldByFID( id ).m_CurrentDummy;
            if( !isKillVexorEnding )
            {
                cd.CombatVictoryAnim();
            }
            cd.RemoveAllProficiencies();
            cd.m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
            yield return new WaitForSeconds( 0.3f );
        }
    }

    /// <summary>
    /// Requires _enemyID to be in m_EnemyDummies. The enemy HUD shows the new value against the
    /// enemy's total health.
    /// </summary>
    [PunRPC]
    public void UpdateEnemyHealthRPC( FTKPlayerID _enemyID, int _newHealth )
    {
        m_EnemyDummies[ _enemyID ].m_CurrentHealth = _newHealth;
        FTKUI.Instance.m_EnemyHud.SetEnemyHealth( m_EnemyDummies[ _enemyID ], _newHealth, m_EnemyDummies[ _enemyID ].m_EnemyCombat.GetHealthTotal() );
    }

    public void SetEnemyDummyDead( FTKPlayerID _fid )
    {
        m_EnemyDummies[ _fid ].m_CurrentHealth = 0;
        m_EnemyDummies[ _fid ].m_IsAlive = false;
    }

    /// <summary>
    /// Stops the rumble loop if it was started and clears m_PlayerDummiesInitiated so the next
    /// reveal battle rebuilds players. It hides combat UI and stores the acknowledgement ID. On
    /// enemy victory the enemies animate, and the boss-wipe achievement needs a boss, exactly three
    /// player dummies and a dead party. Otherwise every enemy's health is set to 0. Overworld
    /// sessions end at once; others go through m_FSM.
    /// </summary>
    [PunRPC]
    public void StartEndCombatSequence( string _ackID, bool _playEnemyVictory, float _waitTime )
    {
        if( m_HarazuelRumbleSoundPlaying )
        {
            AudioManager.Instance.AudioEvent( "Stop_sfx_endgame_rumble_lp", null );
        }
        m_HarazuelRumbleSoundPlaying = false;
        m_PlayerDummiesInitiated = false;

        if( uiStaticMessageHud.Instance.m_StaticMessageOn )
        {
            uiStaticMessageHud.Instance.DisableStaticMessage();
        }

        FTKUI.Instance.m_PlayerSlots.ResetSlots();
        ToggleGameTrackerMode();
        uiActiveTime.Instance.Hide();
        uiBoatHealth.Instance.Hide();
        uiEnemyHUD.Instance.TurnOffEachEnemyHuds();

        m_AckID = _ackID;

        if( _playEnemyVictory )
        {
            AudioManager.Instance.SetCombatEnemyVictory();
            bool bossPresent = false;
            foreach( EnemyDummy enemy in m_EnemyDummies.Values )
            {
                enemy.CombatVictoryAnim();
                if( enemy.m_EnemyCombat.m_IsBoss )
                {
                    bossPresent = true;
                }
            }

            if( bossPresent && m_PlayerDummies.Count == 3 && FTKHub.Instance.IsPartyDead() )
            {
                StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved( FTK_achievement.ID.ACH_PARTY_WIPE_BOSS, true );
            }
        }
        else if( m_EnemyDummies != null )
        {
            foreach( EnemyDummy enemy in m_EnemyDummies.Values )
            {
                enemy.m_CurrentHealth = 0;
            }
        }

        FTKUI.Instance.m_EnemyHud.TurnOffEachEnemyHuds();

        if( m_EncounterLocation == EncounterSessionMC.EncounterLocation.Overworld )
        {
            OnEncounterSessionEnd();
        }
        else if( EncounterSessionMC.Instance.m_DoKeepDiorama )
        {
            m_FSM.SendEvent( "StartEndCombatSequenceDioramaRemain" );
        }
        else
        {
            m_FSM.FsmVariables.GetFsmFloat( "waitTime" ).Value = _waitTime;
            m_FSM.SendEvent( "StartEndCombatSequence" );
        }
    }

    /// <summary>
    /// Returns the last index holding the wanted type, or -1 when none does. Example: [Enemy,
    /// MiniEncounter, Enemy] gives 2 for Enemy.
    /// </summary>
    public int GetIndexOfLastEncounterOfType(MiniHexDungeon.EncounterType pDesiredType)
    {
        int rLastIndex = -1;

        for(int i = 0;  i < m_EncounterTypes.Length; ++i)
        {
            if(m_EncounterTypes[i] == pDesiredType)
            {
                rLastIndex = i;
            }
        }

        return rLastIndex;
    }

    /// <summary>
    /// Dungeons always use Dungeon mode. Otherwise MultiEncounter is shown while more encounters
    /// follow, and Overworld on the last or only one. Example: with three encounter types, index 1
    /// gives MultiEncounter and index 2 gives Overworld.
    /// </summary>
    public void ToggleGameTrackerMode()
    {
        if( m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon )
        {
            uiGameTrackerHUD.Instance.ToggleGameTrackerMode( uiGameTrackerHUD.GameTrackerMode.Dungeon );
        }
        else if( m_EncounterTypes.Length > 1 && m_EncounterIndex < m_EncounterTypes.Length - 1 )
        {
            uiGameTrackerHUD.Instance.ToggleGameTrackerMode( uiGameTrackerHUD.GameTrackerMode.MultiEncounter );
        }
        else
        {
            uiGameTrackerHUD.Instance.ToggleGameTrackerMode( uiGameTrackerHUD.GameTrackerMode.Overworld );
        }
    }

    /// <summary>
    /// Acknowledges first, then hides the reward panels and advances the HUD text counter. Unless
    /// the diorama is kept for a further step, it restores the overworld UI: end-turn button,
    /// portraits, quest markers, spectator mode, action-point label and each character's turn UI
    /// from its m_IsMyTurn flag. It also stops all diorama sound.
    /// </summary>
    public void OnEncounterSessionEnd()
    {
        m_IsInCombat = false;
        m_VoteType = EncounterSessionMC.VoteType.None;
        EncounterSessionMC.Instance.RPC( "Acknowledge", new object[] { m_AckID, PhotonNetwork.player.ID } );

        m_RewardWindowHUD.AllPanelsOff();
        HudTextManager.Instance.IncrementCounter();

        if ( !EncounterSessionMC.Instance.m_DoKeepDiorama )
        {
            FTKUI.Instance.EnableEndTurnButton( true, FTKHub.Instance.GetCharacterOverworldByFID( m_CurrentPlayer ) );
			FTKHub.Instance.m_PortraitRoot.SetActive( true );

            uiQuestMarkerManager.Instance.gameObject.SetActive( true );

            if( GameFlow.Instance.m_SpectatorMode )
            {
                Movement.Instance.StartSpectator();
            }

            uiActionPointLabel.Instance.Show( null );
            foreach(CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds )
            {
                cow.m_UIPlayMainHud.SetCombatTurnUi( cow.m_CharacterStats.m_IsMyTurn, true );
            }

            AudioManager.Instance.AudioEvent( "Stop_all_diorama_sound", null );
        }
	}

    /// <summary>
    /// Applies the looted item for the voting player. A PhotonView that is not local is only
    /// logged; processing goes on. Gold, XP and life markers get their own rules, a chaos marker
    /// does nothing, and any other string is treated as an item ID that can be collected, equipped
    /// or used.
    /// </summary>
    [PunRPC]
    public void LootAccept( FTKPlayerID _playerID, VoteButton.VoteOption _voteOption )
    {
        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( _playerID );

        if(!cow.m_PhotonView.isMine)
        {
            Debug.LogError("LootAccept Error");
        }

        if(m_LootItem.Contains( "_gold_" ) )
        {
            if(m_LootItemCount > 0)
            {
                if(_voteOption == VoteButton.VoteOption.Collect)
                {
                    cow.m_CharacterStats.ChangeGold( m_LootItemCount, false, true, false );
                    // The gold modifier is applied as a bonus above the base amount. Example: 50
                    // gold with modifier 1.2 rounds to 60, so 10 extra is added. A modifier below
                    // 1 gives a negative difference, which is skipped, so nothing is removed.
                    int difference = FTKUtil.RoundToInt(m_LootItemCount * cow.m_CharacterStats.GoldModifier) - m_LootItemCount;
                    if( difference > 0 )
                    {
                        cow.m_CharacterStats.ChangeGold( difference, false, true, true );
                    }
                }
                else if(_voteOption == VoteButton.VoteOption.Share)
                {
                    List<CharacterOverworld> activeCOWs = GetActiveSessionCows();
                    // Integer split across active characters, with the remainder going to the
                    // looter. Example: 10 gold among 3 gives 3 each, and the looter gets 3 + 1 =
                    // 4. Each share gets its own modifier bonus.
                    int eachAmount = m_LootItemCount / activeCOWs.Count;
                    int leftOver = m_LootItemCount % activeCOWs.Count;
                    foreach( CharacterOverworld activeCow in activeCOWs )
                    {
                        int shareAmount = eachAmount;

                        // divide all over the players and give leftover to the one that looted it.
                        if( activeCow == cow)
                        {
                            shareAmount += leftOver;
                        }

                        activeCow.m_CharacterStats.ChangeGold( shareAmount, false, true, false );

                        int difference = FTKUtil.RoundToInt( shareAmount * activeCow.m_CharacterStats.GoldModifier) - shareAmount;
                        if( difference > 0 )
                        {
                            activeCow.m_CharacterStats.ChangeGold( difference, false, true, true );
                        }
                    }
                }
                else
                {
                    Debug.LogError("Gold collect error");
                }
            }
        }
        else if( m_LootItem.Contains( "_xp_" ) )
        {
            if( m_LootItemCount > 0 )
            {
                // XP is not divided: every character not waiting to respawn receives the full
                // count.
                foreach( CharacterOverworld partyMember in FTKHub.Instance.m_CharacterOverworlds )
                {
                    if( !partyMember.m_WaitForRespawn )
                    {
                        partyMember.m_CharacterStats.UpdateXP( m_LootItemCount, true, true);
                    }
                }
            }
        }
        else if( m_LootItem.Contains( "_chaos_" ) )
        {
        }
        else if( m_LootItem.Contains( "_life_" ) )
        {
            // Adds one to the shared life pool on all clients through GameFlow.
            GameFlow.Instance.RPCAllSelf("SetLifePool", new object[] { GameFlow.Instance.m_LifePool + 1 });
        }
        else
        {
            FTK_itembase.ID itemID = FTK_itembase.GetEnum( m_LootItem );
            if(itemID != FTK_itembase.ID.None)
            {
                switch(_voteOption)
                {
                    case VoteButton.VoteOption.Collect:
                        cow.AddItemToBackpack(itemID, true);

                        if (cow.IsOwner)
                        {
                            // Only the owning client looks up a lore unlock, first in the items DB
                            // and then in the weapon stats DB, and reveals the linked statistic
                            // when one is set.
                            string loreItemUnlocked = string.Empty;

                            if (FTK_itemsDB.GetDB().IsContain(itemID))
                            {
                                loreItemUnlocked = FTK_itemsDB.Get(itemID).m_CollectLoreItemUnlock;
                            }
                            else if (FTK_weaponStats2DB.GetDB().IsContain(itemID))
                            {
                                loreItemUnlocked = FTK_weaponStats2DB.Get(itemID).m_CollectLoreItemUnlock;
                            }

                            if (!string.IsNullOrEmpty(loreItemUnlocked))
                            {
                                FTK_statistic.ID selectedStatistics = FTK_loreItemDB.Get(FTK_loreItem.GetEnum(loreItemUnlocked)).GetStatisticID();
                                FTK_statisticDB.Get(selectedStatistics).DoLoreReveal();
                            }
                        }

                        break;

                    case VoteButton.VoteOption.Equip:
                        AudioManager.Instance.AudioEvent( "Play_gui_ex_equip", null );
                        cow.AddItemToBackpack(itemID, true);
                        // Items that PlayerInventory allows to be force-equipped use ForceEquip;
                        // all others go through EquipItem. Both happen after the item is placed in
                        // the backpack.
                        if (PlayerInventory.CanForceEquip(itemID))
                        {
                            cow.ForceEquip(itemID, false);
                        }
                        else
                        {
                            cow.EquipItem(itemID, false);
                        }

                        break;

                    case VoteButton.VoteOption.Use:
                        cow.AddItemToBackpack(FTK_itembase.GetEnum( m_LootItem ), true);
						// The item is added to the backpack first because OnUse is given the
						// backpack container's ID.
						FTKItem.Get(FTK_itembase.GetEnum( m_LootItem ) ).OnUse(cow, cow.m_PlayerInventory.m_ContainerBackpack.m_ID);
                        break;

                    default:
                        Debug.Log("Unhandle loot option " + _voteOption);
                        cow.AddItemToBackpack(FTK_itembase.GetEnum(m_LootItem), true);
                        break;
                }
            }
            else
            {
                Debug.LogError( m_LootItem + " is a bad value at this point. Please fix." );
            }
        }
    }
    
    //Dungeon Stuff
    
    [PunRPC]
    public void ShowDungeonShopRPC(ContinueFSM _cfsm, FTKPlayerID _playerID)
    {
        // Stores the continuation to resume when the shop closes and starts the Shop-vote list
        // with the shopping player. In turnless multiplayer dungeons every local player in
        // EncounterSessionMC's vote queue is added too. The buy menu opens for the primary hex's
        // POI and calls DungeonCloseShop when closed.
        Debug.Log("ShowDungeonShopRPC: CFSM [" + _cfsm.m_ID.ToString() + "]");
        m_DungeonShopCFSM = _cfsm;
        
        HexLand tile = _playerID.GetCow().m_HexLand;
        
        m_TurnlessShop.Clear();
        m_TurnlessShop.Add(_playerID);

        if (GameLogic.Instance.IsMultiplayer() && m_IsTurnlessDungeon)
        {
            foreach (FTKPlayerID id in EncounterSessionMC.Instance.m_VoteQueue)
            {
                if (id.IsLocal())
                {
                    m_TurnlessShop.Add(id);
                }
            }
        }
        
        uiLocationMenuDisplay.Instance.m_IsPeep = false;
        uiBuyMenuHud.Instance.EnableMenu(FTKHub.Localized<Google2u.TextMisc>("STR_dungeonDungeonMerchant"), new ContinueFSM(DungeonCloseShop, ContinueFSM.WaitClients.Self), m_EncounterHexes[0].GetHexLand().GetPOI(), _playerID);
    }
    
    /// <summary>
    /// Shuts down the location menu and resumes the stored continuation. In turnless multiplayer
    /// dungeons it then shows the Shop vote on all clients to the players gathered in
    /// m_TurnlessShop.
    /// </summary>
    public void DungeonCloseShop()
    {
        uiLocationMenuDisplay.Instance.m_FSM.SendEvent("Shutdown");

        Debug.Log("DungeonCloseShop: CFSM [" + m_DungeonShopCFSM.m_ID.ToString() + "]");
        m_DungeonShopCFSM.Continue(null);

        if (GameLogic.Instance.IsMultiplayer() && m_IsTurnlessDungeon)
        {
            FTKPlayerID[] shopPlayers = FTKUtil.ListToArray(m_TurnlessShop);
            RPCAllSelf("ShowVoteButton", new object[] { shopPlayers, EncounterSessionMC.VoteType.Shop, true });
        }
    }

    public bool IsIndoorEncounter()
    {
        return m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon || m_EncounterLocation == EncounterSessionMC.EncounterLocation.Cellar;
    }

    /// <summary>
    /// Only the master client broadcasts; calls on other clients do nothing.
    /// DisplayLootItemAllClient, ShowLeprechaunRewardAllClient and HideLootItemAllClient follow the
    /// same pattern.
    /// </summary>
    public void PlayVictoryCameraCutAllClient()
    {
        if( IsMasterClient )
        {
            RPCAllSelf( "PlayVictoryCameraCut", null );
        }
    }

    [PunRPC]
    public void PlayVictoryCameraCut()
    {
        CameraCutManager.Instance.PlayCameraCutSequence( "Victory", null, true );
    }

    /// <summary>
    /// Gold and XP modifiers come from the receiving character and are rounded after scaling.
    /// Example: 20 gold with modifier 1.5 gives 30. Only the owning client applies the change, but
    /// every client plays the victory banner. The stored acknowledgement ID is sent back later by
    /// ShowVictorBannerFinished.
    /// </summary>
    [PunRPC]
    public void GiveOutLootXPGold( string _ackID, FTKPlayerID _recvPlayer, int _xp, int _gold )
    {
        m_AckID = _ackID;
        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID( _recvPlayer );

        float goldPerPlayer = _gold * cow.m_CharacterStats.GoldModifier;
        float xpPerPlayer = _xp * cow.m_CharacterStats.XpModifier;

        if( cow.IsOwner )
        {
            cow.m_CharacterStats.ChangeGold( FTKUtil.RoundToInt( goldPerPlayer ), false, true, false );
            cow.m_CharacterStats.UpdateXP( FTKUtil.RoundToInt( xpPerPlayer ), true, true );
        }

        m_ShowXPGoldFSM.SendEvent( "toggleVictoryBanner" );
    }

    public void ShowVictorBannerFinished()
    {
        EncounterSessionMC.Instance.RPC( "Acknowledge", new object[] { m_AckID, PhotonNetwork.player.ID } );
    }

    public void DisplayLootItemAllClient( string _item )
    {
        if( IsMasterClient )
        {
            RPCAllSelf( "DisplayLootItem", new object[] { _item } );
        }
    }

    /// <summary>
    /// Parses the loot string on every client and picks a banner event. A marker is stripped and
    /// the rest must be an integer string for Convert.ToInt32; for example "_gold_25" leaves "25".
    /// Gold shows as "coins", lore as "loreBook", and XP keeps the raw string as itemName. Strings
    /// with no marker show through the generic "toggleLootDisplay" event.
    /// </summary>
    [PunRPC]
    public void DisplayLootItem( string _item )
    {
        m_LootItem = _item;
        string N = _item;
        string bannerScale = "toggleLootDisplay";
        if( _item.Contains( "_gold_" ) )
        {
            N = N.Replace( "_gold_", string.Empty );
            m_LootItemCount = Convert.ToInt32( N );
            _item = "coins";
            m_ShowXPGoldFSM.FsmVariables.GetFsmInt( "_gold" ).Value = m_LootItemCount;
            bannerScale = "toggleBonusGold";
        }
        else if( _item.Contains( "_xp_" ) )
        {
            N = N.Replace( "_xp_", string.Empty );
            m_LootItemCount = Convert.ToInt32( N );
            m_ShowXPGoldFSM.FsmVariables.GetFsmInt( "_xp" ).Value = m_LootItemCount;
            bannerScale = "toggleBonusXP";
        }
        else if( _item.Contains( "_lore_" ) )
        {
            N = N.Replace( "_lore_", string.Empty );
            m_LootItemCount = Convert.ToInt32( N );
            m_ShowXPGoldFSM.FsmVariables.GetFsmInt( "_lore" ).Value = m_LootItemCount;
            _item = "loreBook";
            bannerScale = "toggleLoreDisplay";
        }
        else if( _item.Contains( "_chaos_" ) )
        {
            N = N.Replace( "_chaos_", string.Empty );
            m_ShowXPGoldFSM.FsmVariables.GetFsmInt( "_chaos" ).Value = m_LootItemCount;
            bannerScale = "toggleChaosDisplay";
        }
        else if( _item.Contains( "_life_" ) )
        {
            N = N.Replace( "_life_", string.Empty );
            m_ShowXPGoldFSM.FsmVariables.GetFsmInt( "_life" ).Value = m_LootItemCount;
            bannerScale = "toggleLifeDisplay";
        }

        m_ShowXPGoldFSM.FsmVariables.GetFsmString( "itemName" ).Value = _item;
        m_ShowXPGoldFSM.SendEvent( bannerScale );
    }

    public void ShowLeprechaunRewardAllClient()
    {
        if( IsMasterClient )
        {
            RPCAllSelf( "ShowLeprechaunReward", null );
        }
    }

    [PunRPC]
    public void ShowLeprechaunReward()
    {
        m_RewardWindowHUD.ShowLeprechaun();
    }

    public void HideLootItemAllClient()
    {
        if( IsMasterClient )
        {
            RPCAllSelf( "HideLootItem", null );
        }
    }

    [PunRPC]
    public void HideLootItem()
    {
        m_RewardWindowHUD.AllPanelsOff();
    }

    /// <summary>
    /// Starts UpdateTime_CR, which waits for animations to settle before continuing _cfsm or
    /// rebuilding the timeline.
    /// </summary>
    [PunRPC]
    public void UpdateTime( float _elapseTime, EncounterSessionMC.FightOrderEntry[] _foe, int _activeTimePortraitID, ContinueFSM _cfsm)
    {
        StartCoroutine( UpdateTime_CR( _elapseTime, _foe, _activeTimePortraitID, _cfsm ));
    }

    /// <summary>
    /// Keeps entries whose dummy in m_Dummies is alive, on either side. Every entry's ID must be a
    /// key of m_Dummies.
    /// </summary>
    List<EncounterSessionMC.FightOrderEntry> RemoveDeadPlayers( EncounterSessionMC.FightOrderEntry[] _foe )
    {
        List<EncounterSessionMC.FightOrderEntry> res = new List<EncounterSessionMC.FightOrderEntry>();
        foreach( var foe in _foe )
        {
            if( m_Dummies[ foe.m_Pid ].m_IsAlive )
            {
                res.Add( foe );
            }
        }

        return res;
    }

    /// <summary>
    /// After one frame, advances timed proficiencies by _elapseTime for living enemies and, if any
    /// enemy is left, for players, noting deaths and sanctum revivals. It then waits for revived
    /// dummies to return to idle, and for all living dummies to reach "Waiting For Turn" in IDLE.
    /// Each wait gives up after five 5-second stretches. Last it continues _cfsm or rebuilds the
    /// timeline without the dead.
    /// </summary>
    IEnumerator UpdateTime_CR( float _elapseTime, EncounterSessionMC.FightOrderEntry[] _foe, int _activeTimePortraitID, ContinueFSM _cfsm )
    {
        yield return null;
        List<CharacterDummy> revivedDummies = new List<CharacterDummy>();
        bool anyoneDie = false;
        bool allEnemyDead = true;
        // Captured before any proficiency update, so a death of the first combatant during this
        // update can be detected below.
        CharacterDummy firstDummy = m_Dummies[ _foe[ 0 ].m_Pid ];

        foreach( var dummy in m_EnemyDummies.Values )
        {
            if( dummy.m_IsAlive && !dummy.m_DidFlee )
            {
                dummy.UpdateProficiency( _elapseTime );

                if( !dummy.m_IsAlive )
                {
                    anyoneDie = true;
                }

                // Stays true when no living enemy was found at all, which also skips the player
                // update.
                allEnemyDead &= !dummy.m_IsAlive;
            }
        }

        if( !allEnemyDead )
        {
            foreach( var dummy in m_PlayerDummies.Values )
            {
                CharacterOverworld cow = dummy.m_CharacterOverworld;
                if( cow.m_CurrentDummy.m_IsAlive && !cow.m_CurrentDummy.m_DidFlee )
                {
                    cow.m_CurrentDummy.UpdateProficiency( _elapseTime );
                    if( cow.m_CurrentDummy.m_SanctumRevived )
                    {
                        revivedDummies.Add( cow.m_CurrentDummy );
                    }
                    else if( !cow.m_CurrentDummy.m_IsAlive )
                    {
                        anyoneDie = true;
                    }
                }
            }
        }

        int count = 0;
        float timeWarning = 5.0f;
        int tries = 5;
        // Each frame counts revived dummies back at idle. When the 5-second timer runs out it
        // logs, resets and uses up one of five tries, so the wait ends after about 25 seconds even
        // if a dummy never returns.
        while( count != revivedDummies.Count )
        {
            count = 0;
            foreach( CharacterDummy dummy in revivedDummies )
            {
                if( dummy.CheckIsReturnToIdle() )
                {
                    count++;
                }
            }

            timeWarning -= Time.deltaTime;
            if( timeWarning < 0.0f )
            {
                Debug.LogFormat( "UpdateTime_CR {0} {1}", count, revivedDummies.Count );
            }
            if( timeWarning < 0.0f )
            {
                timeWarning = 5.0f;
                tries--;
            }

            if( tries <= 0 )
            {
                break;
            }
            yield return null;
        }

        foreach( CharacterDummy dummy in revivedDummies )
        {
            dummy.m_SanctumRevived = false;
        }

        List<CharacterDummy> dummies = new List<CharacterDummy>();
        foreach( CharacterDummy dummy in m_Dummies.Values )
        {
            if( dummy.m_IsAlive && !dummy.m_DidFlee )
            {
                dummies.Add( dummy );
            }
        }

        timeWarning = 5.0f;
        tries = 5;
        // Second wait, with the same five-try budget. A dummy is ready only in the "Waiting For
        // Turn" FSM state, and, unless petrified, in the "Base Layer.IDLE" animator state with no
        // transition running. These names must match the FSM and animator.
        while( true )
        {
            bool allDummiesReady = true;

            foreach( CharacterDummy dummy in dummies )
            {
                if( dummy.m_CharacterDummyFSM.ActiveStateName != "Waiting For Turn" )
                {
                    allDummiesReady = false;
                    if( timeWarning < 0.0f )
                    {
                        bool isAlive = dummy.m_IsAlive;
                        bool didFlee = dummy.m_DidFlee;
                        string log = string.Format( "UpdateTime_CR A: {0} {1} {2} {3}", dummy.m_CharacterDummyFSM.ActiveStateName, isAlive, didFlee, dummy.m_EventListener.m_LastTrigger.ToString());
                        GameLogic.DebugLog( FTKLog.LogGroup.Combat, log );
                    }
                    break;
                }
                else
                {
                    AnimatorStateInfo stateInfo = dummy.m_EventListener.m_Animator.GetCurrentAnimatorStateInfo( 0 );
                    if( !dummy.Petrified )
                    {
                        if( !stateInfo.IsName( "Base Layer.IDLE" ) || dummy.m_EventListener.m_Animator.IsInTransition( 0 ) )
                        {
                            allDummiesReady = false;
                            if( timeWarning < 0.0f )
                            {
                                GameLogic.DebugLog( FTKLog.LogGroup.Combat, string.Format( "UpdateTime_CR B: {0}", stateInfo.fullPathHash.ToString() ));
                            }
                            break;
                        }
                    }
                }
            }

            if( timeWarning < 0.0f )
            {
                timeWarning = 5.0f;
                tries--;
            }

            timeWarning -= Time.deltaTime;
            if( allDummiesReady || tries <= 0 )
            {
                break;
            }

            yield return null;
        }

        GameLogic.DebugLog( FTKLog.LogGroup.Combat, "UpdateTime_CR return" );

        bool allDead = true;
        foreach( CharacterDummy dummy in m_PlayerDummies.Values )
        {
            if( dummy.m_IsAlive )
            {
                allDead = false;
                break;
            }
        }

        // Fled players still count as alive here, since only m_IsAlive is checked.
        if( allDead )
        {
            _cfsm.Continue( null );
        }
        else
        {
            allDead = true;
            foreach( CharacterDummy dummy in m_EnemyDummies.Values )
            {
                if( dummy.m_IsAlive )
                {
                    allDead = false;
                    break;
                }
            }

            if( allDead )
            {
                _cfsm.Continue( null );
            }
            else if( !firstDummy.m_IsAlive )
            {
                EncounterSessionMC.Instance.m_FirstCombatantDie = true;
                List<EncounterSessionMC.FightOrderEntry> res = RemoveDeadPlayers( _foe );
                _foe = FTKUtil.ListToArray( res );
                UpdateAttackTimeline( false, _foe, _activeTimePortraitID, _cfsm );
            }
            else if( anyoneDie )
            {
                List<EncounterSessionMC.FightOrderEntry> res = RemoveDeadPlayers( _foe );
                _foe = FTKUtil.ListToArray( res );
                UpdateAttackTimeline( false, _foe, _activeTimePortraitID, _cfsm );
            }
            else
            {
                // Nobody died and both sides remain, so the elapsed combat time is cleared before
                // continuing.
                EncounterSessionMC.Instance.m_CombatTimeElapsed = 0.0f;
                _cfsm.Continue( null );
            }
        }
    }

    /// <summary>
    /// Logs a missing ID but still reads the indexer, which then throws KeyNotFoundException.
    /// Callers cannot use this to test for presence.
    /// </summary>
    public CharacterDummy GetDummyByFID( FTKPlayerID _fid )
    {
        if( !m_Dummies.ContainsKey( _fid ) )
        {
            Debug.LogError( "[EncounterSession.GetDummyByFID] id: " + _fid + " not found!" );
        }

        return m_Dummies[ _fid ];
    }

    /// <summary>
    /// Dictionary key for timeline animation data, one per fight-order entry. A player can appear
    /// several times in the order, so the entry ID is part of the key. Default struct equality
    /// compares both fields.
    /// </summary>
    public struct AnimEntryID
    {
        public FTKPlayerID m_PID;
        public int m_EntryID;

        public AnimEntryID( FTKPlayerID _pid, int _eid )
        {
            m_PID = _pid;
            m_EntryID = _eid;
        }
    }

    /// <summary>
    /// m_Pos holds the entry's timeline positions, one per animation step, with -1 where the entry
    /// did not exist yet. m_Stunned marks it for the stun icon.
    /// </summary>
    public class AnimEntry
    {
        public List<float> m_Pos;
        public bool m_Stunned;

        public AnimEntry( List<float> _data )
        {
            m_Pos = _data;
        }
    }

    public enum VoteMode
    {
        Loot = 0,
        Lock = 1,
    }

    //Music Polish Additions
    public void InitializeCombatMusicInfo()
    {
        // Zeroes the round and turn counters that UpdateAttackTimeline2 builds up, and clears the
        // enemy-attacked flag.
        m_CombatRoundCount = 0;
        m_CombatTurnCount = 0;
        m_HasEnemyAttacked = false;
    }

    /// <summary>
    /// True only when every living combatant is below the ratio. Players use character stats and
    /// enemies use current over total health. Example at 0.5: a player at 40/100 and an enemy at
    /// 30/50 (0.6) give false. With no living combatants the result is true.
    /// </summary>
    public bool IsAllHealthBelow( float _tenseHealth )
    {
        bool health = true;
        foreach( CharacterDummy dummy in m_Dummies.Values )
        {
            if( dummy.m_IsAlive )
            {
                // A dummy without a CharacterOverworld is treated as an enemy and cast to
                // EnemyDummy.
                if ( dummy.m_CharacterOverworld )
                {
                    CharacterOverworld cow = dummy.m_CharacterOverworld;
                    health &= (float)cow.m_CharacterStats.m_HealthCurrent / (float)cow.m_CharacterStats.MaxHealth < _tenseHealth;
                }
                else
                {
                    EnemyDummy enemyDummy = (EnemyDummy)dummy;
                    health &= (float)enemyDummy.m_CurrentHealth / (float)enemyDummy.m_EnemyCombat.GetHealthTotal() < _tenseHealth;
                }
            }
        }

        return health;
    }

    /// <summary>
    /// A dead player dummy makes the answer true at once. Otherwise it is true when any living
    /// player's health ratio is below the threshold. Example at 0.25: players at 20/100 and 90/100
    /// give true.
    /// </summary>
    public bool IsAnyPlayerHealthBelow( float _criticalHealth )
    {
        bool health = false;
        foreach( CharacterDummy dummy in m_PlayerDummies.Values )
        {
            if( dummy.m_IsAlive )
            {
                health = (float)dummy.m_CharacterOverworld.m_CharacterStats.m_HealthCurrent / (float)dummy.m_CharacterOverworld.m_CharacterStats.MaxHealth < _criticalHealth;
                if( health )
                {
                    break;
                }
            }
            else
            {
                health = true;
                break;
            }
        }

        return health;
    }

    /// <summary>
    /// Compares each player dummy's FID against the character's ID rather than looking up the
    /// dictionary key.
    /// </summary>
    public bool IsCowInCombat( CharacterOverworld _cow )
    {
        foreach( var entry in m_PlayerDummies )
        {
            if( entry.Value.FID == _cow.m_FTKPlayerID )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checked in order: the Harazuel dungeon's first room on level 0 always uses HarazuelArrival;
    /// any boss context uses Boss; only then does the enemy's own level apply. _ec is read only in
    /// that last case.
    /// </summary>
    public AudioManager.CombatLevel DetermineCombatMusicLevel(FTK_enemyCombat _ec)
    {
        //Special case for the Harazuel Arrival Battle
        if ((m_DungeonPOI != null && m_DungeonPOI.m_ID == FTK_dungeonEncounter.ID.Harazuel && m_DungeonPOI.m_Level == 0 && m_DungeonPOI.m_RoomIndex == 0))
        {
            return AudioManager.CombatLevel.HarazuelArrival;
        }

        //Special case for Bosses
        FTK_enemySet.ID encounter = (FTK_enemySet.ID)m_EncounterContext;
        if (encounter != FTK_enemySet.ID.None)
        {
            return AudioManager.CombatLevel.Boss;
        }

        return _ec.GetCombatMusicLevel();
    }

    public void SetCombatMusicLevel( AudioManager.CombatLevel _combatMusicLevel )
    {
        m_CombatDifficultyLevel = _combatMusicLevel;
    }

    public AudioManager.CombatLevel GetCombatMusicLevel()
    {
        return m_CombatDifficultyLevel;
    }

    /// <summary>
    /// Runs each frame. It starts deferred combat music, handles the vote quick-use shortcut, and
    /// while the game has started toggles stat bars and opens the options menu on Pause. Pause is
    /// blocked while picking, inventory, location menu, chat input, options or credits are open, or
    /// before m_FahrulEntered. Last it opens chat unless an input field is already selected.
    /// </summary>
    public void Update()
    {
        //Delayed Combat Music Start from Layered Music onto a new Music Track
        if( m_IsInCombat && m_PlayCombatMusic )
        {
            AudioManager.Instance.StartCombatMusic( AudioManager.BattleLevel.Low );
            m_PlayCombatMusic = false;
        }

        if( m_VoteInputFocus.m_HasInputFocus )
        {
            CharacterOverworld cow = FTKInput.Instance.GetInputPlayer();
            if( m_VoteType != EncounterSessionMC.VoteType.None && m_VoteType != EncounterSessionMC.VoteType.Loot )
            {
                //inventory button - quickuse input button
                if( m_VoteInputFocus.GetButtonDown( "Inventory" ) )
                {
                    // Outside single player the HUD is made interactive before focus moves to
                    // quick-use, since ShowVoteButton may have locked it for this vote.
                    if( !GameLogic.Instance.IsSinglePlayer() )
                    {
                        cow.m_UIPlayMainHud.SetInteraction( true, true );
                        cow.m_UIPlayMainHud.SetCombatTurnUi( true, true );
                    }

                    FTKInput.Instance.SetFocus( cow.m_UIPlayMainHud.m_QuickUseInput, null, false, null, false );
                }
            }
        }

        if( uiStartGame.Instance.m_GameStarted )
        {
            if( FTKInput.Instance.GetButtonDown( "ToggleStats" ) )
            {
                // The stat toggle always goes through the first character's HUD.
                FTKHub.Instance.m_CharacterOverworlds[ 0 ].m_UIPlayMainHud.StatBarToggleAll();
            }

            if (FTKInput.Instance.GetButtonDown("Pause"))
            {
                if (Movement.Instance.m_PickingMode != Movement.PickingMode.None)
                {
                    // Pause first cancels a picking mode through the movement FSM instead of
                    // opening the options menu.
                    FTKUtil.SendEventSubFSM(Movement.Instance.m_MovementFSM, "cancel");
                }
                else if (!uiPlayerInventory.Instance.m_IsShowing && !uiLocationMenuDisplay.Instance.IsShowing())
                {
                    if (!uiChatBox.Instance || !uiChatBox.Instance.IsTextInputInFocus())
                    {
                        //Do not allow pause menu before it has shown.
                        if (uiStartGame.Instance.m_FahrulEntered)
                        {                 
                            if (!uiOptionsMenu.Instance.m_Showing && !FTKHelp.CreditScreen.Instance.gameObject.activeSelf)
                            {
                                uiOptionsMenu.Instance.Show();
                            }
                        }
                    }
                }
            }
        }

        if (uiChatBox.Instance && FTKInput.Instance.GetButtonDown("Chat"))
        {
            //If an input field is already selected, the chat button must not open the chat again
            GameObject ToSelect = FTKInput.GetSelected();
            if (ToSelect != null && ToSelect.GetComponent<UnityEngine.UI.InputField>())
            {
                return;
            }

            uiChatBox.Instance.OnPressEnter();
        }
    }

    /// <summary>
    /// Linear search by diorama slot; null when no dummy holds that index. The enemy version below
    /// works the same way.
    /// </summary>
    public CharacterDummy GetPlayerDummyByDioramaTargetIndex( int _i )
    {
        foreach( CharacterDummy cd in m_PlayerDummies.Values )
        {
            if( cd.m_DioramaTargetIndex == _i )
            {
                return cd;
            }
        }

        return null;
    }

    public EnemyDummy GetEnemyDummyByDioramaTargetIndex( int _i )
    {
        foreach( EnemyDummy ed in m_EnemyDummies.Values )
        {
            if( ed.m_DioramaTargetIndex == _i )
            {
                return ed;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a slot result and hands it to the active dungeon diorama's object for that slot type:
    /// the door to bash, the active trap (used by both trap types) or the dungeon encounter. Other
    /// slot types are ignored. The active diorama must be a DioramaDungeon.
    /// </summary>
    [PunRPC]
    public void VoteSlotFinished( SlotSystemBase.SlotType _type, FTK_slotOutputMeaning.ID _meaning, int _value, bool _passed, GameStage.GenericRewardTier _xpReward )
    {
        uiSlotLegend.SlotOutput slotOutput = new uiSlotLegend.SlotOutput();
        slotOutput.m_Meaning = _meaning;
        slotOutput.m_Value = _value;
        slotOutput.m_Passed = _passed;
        slotOutput.m_XpReward = _xpReward;

        DioramaDungeon dioDungeon = GetDioramaDungeon();

        switch( _type )
        {
            case SlotSystemBase.SlotType.doorbash:
                dioDungeon.m_DoorToBash.GetComponent<DungeonDoor>().m_DoorOutput = slotOutput;
                break;
            case SlotSystemBase.SlotType.trapproceed:
                dioDungeon.m_ActiveTrap.m_TrapOutput = slotOutput;
                break;
            case SlotSystemBase.SlotType.trapdisarm:
                dioDungeon.m_ActiveTrap.m_TrapOutput = slotOutput;
                break;
            case SlotSystemBase.SlotType.dungeonminiencounter:
                dioDungeon.m_DungeonEncounter.m_SlotOutput = slotOutput;
                break;
        }
    }
	
	/// <summary>
	/// One-shot: it returns at once unless m_CheerIfDie is set, and clears it on any other path.
	/// When a player dies and players remain, living unfled enemies other than the attacker taunt.
	/// When an enemy dies and enemies remain, the other living unfled players taunt.
	/// </summary>
	public void CheckCheerIfDie(CharacterDummy _attackerDummy, bool _isPlayerDie)
	{
		if (!m_CheerIfDie)
			return;	

		m_CheerIfDie = false;
		if(_isPlayerDie)
		{
			int count = 0;
			foreach(CharacterDummy dummy in m_PlayerDummies.Values)
			{
				if(dummy.m_IsAlive)
					count++;	
			}
			if(count > 0)
			{
				List<FTKPlayerID> enemies = new List<FTKPlayerID>();
				foreach(CharacterDummy dummy in m_EnemyDummies.Values)
				{
					if(dummy != _attackerDummy && dummy.m_IsAlive && !dummy.m_DidFlee)
						enemies.Add(dummy.FID);
				}
				if(enemies.Count > 0)
					CombatGroupTaunt(FTKUtil.ListToArray(enemies));
			}
	
		}
		else
		{
			int count = 0;
			foreach(CharacterDummy dummy in m_EnemyDummies.Values)
			{
				if(dummy.m_IsAlive)
					count++;	
			}
			if(count > 0)
			{
				List<FTKPlayerID> players = new List<FTKPlayerID>();
				foreach(CharacterDummy dummy in m_PlayerDummies.Values)
				{
					if(dummy != _attackerDummy && dummy.m_IsAlive && !dummy.m_DidFlee)
						players.Add(dummy.FID);
				}
				if(players.Count > 0)
					CombatGroupTaunt(FTKUtil.ListToArray(players));
			}	
		}
	}
	
	/// <summary>
	/// This and the next two checks look only at living, unfled enemies and return true at the
	/// first match.
	/// </summary>
	public bool AnyEnemyHasArmor()
	{
		foreach(EnemyDummy dummy in m_EnemyDummies.Values)
		{
			if(dummy.m_IsAlive && !dummy.m_DidFlee && dummy.GetArmor() > 0)
				return true;	
		}	
		return false;
	}
	
	public bool AnyEnemyHasResist()
	{
		foreach(EnemyDummy dummy in m_EnemyDummies.Values)
		{
			if(dummy.m_IsAlive && !dummy.m_DidFlee && dummy.GetResist() > 0)
				return true;	
		}	
		return false;
	}	

	public bool AnyEnemyHasTutorialImmmunities()
	{
		foreach(EnemyDummy dummy in m_EnemyDummies.Values)
		{
			if(dummy.m_IsAlive && !dummy.m_DidFlee && dummy.m_EnemyCombat.HasTutorialImmunities())
				return true;	
		}	
		return false;
	}	

	/// <summary>
	/// Stops every coroutine on the shake manager, which includes the endless shake started by the
	/// final-battle victory.
	/// </summary>
	public void StopCameraShake()
	{
		FTKHub.Instance.m_CameraShakeManager.StopAllCoroutines();
	}

	
	/// <summary>
	/// Rewrites m_TTA by position only, so the result keeps the order but drops the timing. With
	/// spacing s, _keepFirst false gives 0, s, 2s..., and true gives s, 2s, 3s.... _isFinal then
	/// adds the first-offset to every entry after index 0. Example: s = 1, offset 0.5, keepFirst
	/// false and final give 0, 1.5, 2.5.
	/// </summary>
	static public List<EncounterSessionMC.FightOrderEntry> AddTimelineSpacing( List<EncounterSessionMC.FightOrderEntry> _fos, bool _keepFirst, bool _isFinal = false )
	{
		List<EncounterSessionMC.FightOrderEntry> result = FTKUtil.DupFightOrderList( _fos );
		float spacing = VisualParams.Instance.m_CombatTimelineSpacing;
		float prev = -spacing;
		for( int i = 0; i < result.Count; ++i )
		{
            if( i == 0 && _keepFirst == true )
            {
                result[ i ].m_TTA = spacing;
            }
            else
            {
                result[ i ].m_TTA = prev + spacing;
            }

            prev = result[ i ].m_TTA;
		}

		if( _isFinal == true )
		{
			for( int i = 1; i < result.Count; ++i )
			{
				result[ i ].m_TTA += VisualParams.Instance.m_CombatTimelineFirstOffset;
			}
		}

		return result;
	}
	
	/// <summary>
	/// Brings every entry in _foe up to the longest existing position list by padding with -1, then
	/// appends its current m_TTA. Example: with lists of length 2, a new entry becomes [-1, -1,
	/// tta], so all entries present end with the same length.
	/// </summary>
	static void AddAnim( Dictionary<AnimEntryID, AnimEntry> _animData, List<EncounterSessionMC.FightOrderEntry> _foe, bool _skipFirst = false )
	{
		int count = 0;
		foreach( AnimEntry ae in _animData.Values )
        {
            count = Mathf.Max( count, ae.m_Pos.Count );
        }

		int i = 0;
		foreach( EncounterSessionMC.FightOrderEntry fo in _foe )
		{
			AnimEntryID key = new AnimEntryID( fo.m_Pid, fo.m_EntryID );
			if( !_animData.ContainsKey( key ) )
			{
				_animData[ key ] = new AnimEntry( new List<float>() );
			}

			if( _animData[ key ].m_Pos.Count < count )
			{
				int num = count - _animData[ key ].m_Pos.Count;
				for( int j = 0; j < num; ++j )
				{
					_animData[ key ].m_Pos.Add( -1f );
				}
			}

			_animData[ key ].m_Pos.Add( fo.m_TTA );

			i++;
		}
	}

	/// <summary>
	/// Deletes animation entries whose key no longer appears in _foe, so departed or used entries
	/// leave the display.
	/// </summary>
	static void RemoveOldAnim( Dictionary<AnimEntryID, AnimEntry> _animData, List<EncounterSessionMC.FightOrderEntry> _foe )
	{
		List<AnimEntryID> remainingAnims = new List<AnimEntryID>();
		foreach( EncounterSessionMC.FightOrderEntry fo in _foe )
		{
			AnimEntryID key = new AnimEntryID( fo.m_Pid, fo.m_EntryID );
			if( _animData.ContainsKey( key ) )
			{
				remainingAnims.Add( key );
			}
		}

		List<AnimEntryID> toRemove = new List<AnimEntryID>();
		foreach( AnimEntryID key in _animData.Keys )
		{
			if( !remainingAnims.Contains( key ) )
			{
				toRemove.Add( key );
			}
		}

		foreach( AnimEntryID key in toRemove )
		{
			_animData.Remove( key );
		}
	}

	/// <summary>
	/// Finds living, unfled dummies under Stunned, Dazed or Entangle. Each one's first entry in
	/// _foe gets the stun icon unless it stands at index 0. The key must already be in _animData,
	/// or the indexer throws.
	/// </summary>
	static void SetStunIcon( Dictionary<AnimEntryID, AnimEntry> _animData, List<EncounterSessionMC.FightOrderEntry> _foe )
	{
		List<FTKPlayerID> stunnedPIDs = new List<FTKPlayerID>();
		foreach( CharacterDummy dummy in Instance.m_Dummies.Values )
		{
			if( !dummy.m_IsAlive || dummy.m_DidFlee )
			{
				continue;
			}

			ProficiencyBase.Category[] stunEffects = new ProficiencyBase.Category[]
			{
				ProficiencyBase.Category.Stunned,
				ProficiencyBase.Category.Dazed,
                ProficiencyBase.Category.Entangle
			};

			bool stunned = false;
			foreach( ProficiencyBase.Category effect in stunEffects )
			{
				if( dummy.m_SufferingProficiencies.ContainsKey( effect ) )
				{
					stunned = true;
					break;
				}
			}

			if( stunned )
			{
				stunnedPIDs.Add( dummy.FID );
			}
		}

		foreach( FTKPlayerID stunnedPID in stunnedPIDs )
		{
			int index = 0;
			foreach( EncounterSessionMC.FightOrderEntry fo in _foe )
			{
				if( fo.m_Pid == stunnedPID )
				{
					_animData[ new AnimEntryID( stunnedPID, fo.m_EntryID ) ].m_Stunned = index == 0 ? false : true;
					break;
				}
				index++;
			}
		}
	}

	static void SetStunStatus( Dictionary<AnimEntryID, AnimEntry> _animData, List<EncounterSessionMC.FightOrderEntry> _foe, float _advanceTime )
	{
		foreach( KeyValuePair<AnimEntryID, AnimEntry> anims in _animData )
		{
			AnimEntryID key = anims.Key;
			EncounterSessionMC.FightOrderEntry _entry = null;
			foreach( EncounterSessionMC.FightOrderEntry fo in _foe )
			{
				if( fo.m_EntryID == key.m_EntryID )
				{
					_entry = fo;
					break;
				}
			}

			if( _entry != null )
			{
				CharacterDummy dummy = Instance.m_Dummies[ _entry.m_Pid ];
				bool stun = false;
				if( dummy.m_SufferingProficiencies.ContainsKey( ProficiencyBase.Category.Stunned ) )
				{
					CharacterDummy.ProficiencyRecord stun_pr = dummy.m_SufferingProficiencies[ ProficiencyBase.Category.Stunned ];
					if( _entry.m_TTA < ( stun_pr.m_Time - _advanceTime ) )
					{
						stun = true;
					}
				}
				if( dummy.m_SufferingProficiencies.ContainsKey( ProficiencyBase.Category.Dazed ) )
				{
					CharacterDummy.ProficiencyRecord dizz_pr = dummy.m_SufferingProficiencies[ ProficiencyBase.Category.Dazed ];
					if( _entry.m_TTA < ( dizz_pr.m_Time - _advanceTime ) )
					{
						stun = true;
					}
				}
				if( dummy.m_SufferingProficiencies.ContainsKey( ProficiencyBase.Category.Entangle ) )
				{
					CharacterDummy.ProficiencyRecord entangle_pr = dummy.m_SufferingProficiencies[ ProficiencyBase.Category.Entangle ];
					if( _entry.m_TTA < ( entangle_pr.m_Time - _advanceTime ) )
					{
						stun = true;
					}
				}
                anims.Value.m_Stunned = stun;
			}
		}
	}

	static int GetEntry( int _startAt, List<EncounterSessionMC.FightOrderEntry> _fightOrder, FTKPlayerID _pid )
	{
		int index = 0;
		foreach( EncounterSessionMC.FightOrderEntry foe in _fightOrder )
		{
			if (index >= _startAt)
			{
				if( foe.m_Pid == _pid )
				{
					return index;
				}
			}
			index++;
		}

		return -1;
	}

	/// <summary>
	/// Sorts flagged combatants into speed-change, stun, interrupt and rush lists, then applies
	/// them in that order, re-sorting the fight order after each dummy. The entry type's own
	/// ordering decides the sort. The ref entry ID supplies IDs for the entries that rushes insert.
	/// </summary>
	static void ApplyProficiencyEffect( List<FTKPlayerID> _combatants, List<EncounterSessionMC.FightOrderEntry> _fightOrder, ref int _nextEntryID )
	{
		List<FTKPlayerID> rushList = new List<FTKPlayerID>();
		List<FTKPlayerID> interruptList = new List<FTKPlayerID>();
		List<FTKPlayerID> changeSpeedList = new List<FTKPlayerID>();
		List<FTKPlayerID> stunnedList = new List<FTKPlayerID>();

		foreach( FTKPlayerID fid in _combatants )
		{
			CharacterDummy dummy = Instance.GetDummyByFID( fid );
			if( dummy.m_RushInterrupt == Proficiency_RushInterrupt.Interrupt )
			{
				interruptList.Add( dummy.FID );
			}

			if( dummy.m_RushInterrupt == Proficiency_RushInterrupt.Rush )
			{
				rushList.Add( dummy.FID );
			}

			if( dummy.m_JustChangedSpeed == true )
			{
				changeSpeedList.Add( dummy.FID );
			}

			if( dummy.m_JustStunned == true )
			{
				stunnedList.Add( dummy.FID );
			}
		}

		// For a changed speed, the dummy's first entry moves by m_SpeedChangeTime, clamped at 0,
		// only while its Time proficiency timer exceeds that entry's m_TTA. Example: change -1,
		// m_TTA 3, timer 5 gives 2. Later entries are placed one quickness interval after the
		// previous entry. A dummy with no entry adjusts m_TimeToAttack directly.
		foreach (FTKPlayerID pid in changeSpeedList)
		{
			float firstValidTTA = -1.0f;
			CharacterDummy dummy = Instance.m_Dummies[pid];
			float timeTimer = 0.0f;
			if (dummy.m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Time))
            {
                timeTimer = dummy.m_SufferingProficiencies[ ProficiencyBase.Category.Time ].m_Time;
            }
            foreach (EncounterSessionMC.FightOrderEntry fo in _fightOrder)
            {
                if (fo.m_Pid == pid)
                {
                    if (firstValidTTA == -1.0f)
                    {
                        if (timeTimer > fo.m_TTA)
                        {
                            fo.m_TTA += dummy.m_SpeedChangeTime;
                            if (fo.m_TTA < 0.0f)
                            {
                                fo.m_TTA = 0.0f;
                            }
                            dummy.m_TimeToAttack = fo.m_TTA;
                        }
                    }
                    else
                    {
                        float willbeTTA = firstValidTTA + FTKUtil.GetQuicknessToTime(dummy.GetCombatQuickness(false));
                        if (timeTimer > willbeTTA)
                        {
                            fo.m_TTA = firstValidTTA + FTKUtil.GetQuicknessToTime(dummy.GetCombatQuickness(true));
                        }
                        else
                        {
                            fo.m_TTA = willbeTTA;
                        }
                    }
                    firstValidTTA = fo.m_TTA;
                }
            }

			if (firstValidTTA == -1.0f)
            {
                if (timeTimer > dummy.m_TimeToAttack)
                {
                    dummy.m_TimeToAttack += Instance.m_Dummies[pid].m_SpeedChangeTime;
                }
            }

			_fightOrder.Sort();

		}

		// A stunned dummy is pushed to its stun duration, but never earlier than just after the
		// first following entry that is not stunned. All its entries shift by the same amount.
		// Example: m_TimeToAttack 1, stun 2, next entry at 3 gives 3.0001, so a shift of 2.0001.
		foreach( FTKPlayerID pid in stunnedList )
		{
			CharacterDummy dummy = Instance.m_Dummies[ pid ];
			EncounterSessionMC.FightOrderEntry prev = null;

			for( int i = 0; i < _fightOrder.Count; ++i )
			{
				if( _fightOrder[ i ].m_Pid == pid )
				{
					for( int j = i; j < _fightOrder.Count; ++j )
					{
						if( !stunnedList.Contains( _fightOrder[ j ].m_Pid ) )
						{
							prev = _fightOrder[ j ];
							break;
						}
					}
					break;
				}
			}

			float stun_time = 0.0f;
			if( Instance.m_Dummies[ pid ].Stunned )
			{
				if( Instance.m_Dummies[ pid ].m_SufferingProficiencies.ContainsKey( ProficiencyBase.Category.Stunned ) )
				{
					stun_time = Instance.m_Dummies[ pid ].m_SufferingProficiencies[ ProficiencyBase.Category.Stunned ].m_Proficiency.m_CustomValue;
				}
				else if( Instance.m_Dummies[ pid ].m_SufferingProficiencies.ContainsKey( ProficiencyBase.Category.Dazed ) )
				{
					stun_time = Instance.m_Dummies[ pid ].m_SufferingProficiencies[ ProficiencyBase.Category.Dazed ].m_Proficiency.m_CustomValue;
				}
				else
				{
					Debug.Log( "Error: ApplyProficiencyEffect - Stunned" );
				}
			}
			else if( Instance.m_Dummies[ pid ].Entangled )
			{
				stun_time = Instance.m_Dummies[ pid ].m_SufferingProficiencies[ ProficiencyBase.Category.Entangle ].m_Proficiency.m_CustomValue;
			}
			if( prev != null )
			{
				stun_time = Mathf.Max( prev.m_TTA + 0.0001f, stun_time );
			}
			float diff = stun_time - dummy.m_TimeToAttack;

			dummy.m_TimeToAttack += diff;
			foreach( EncounterSessionMC.FightOrderEntry fo in _fightOrder )
			{
				if( fo.m_Pid == pid )
				{
					fo.m_TTA += diff;
				}
			}
			_fightOrder.Sort();
		}

		// An interrupt removes the dummy's first entry and resets its time to attack from that
		// entry's m_TTA and its Time timer. Later entries can only lower m_TimeToAttack to their
		// own m_TTA.
		foreach( FTKPlayerID pid in interruptList )
		{
			CharacterDummy dummy = Instance.m_Dummies[ pid ];

			float timeTimer = 0.0f;
			if( dummy.m_SufferingProficiencies.ContainsKey( ProficiencyBase.Category.Time ) )
			{
				timeTimer = dummy.m_SufferingProficiencies[ ProficiencyBase.Category.Time ].m_Time;
			}

			int firstValidIndex = -1;

			int index = 0;
			foreach( EncounterSessionMC.FightOrderEntry fo in _fightOrder )
			{
				if( fo.m_Pid == pid )
				{
					if( firstValidIndex == -1 )
					{
						firstValidIndex = index;

						dummy.ResetTimeToAttack( fo.m_TTA, timeTimer );
					}
					else
					{
						dummy.m_TimeToAttack = Mathf.Min( dummy.m_TimeToAttack, fo.m_TTA );
					}
				}
				index++;
			}

			if( firstValidIndex != -1 )
			{
				_fightOrder.RemoveAt( firstValidIndex );
			}
			_fightOrder.Sort();
		}

		// Each rushing dummy is set to attack at once: its time goes to 0 and a new entry with
		// m_TTA 0 is put at the front under the next entry ID.
		if( rushList.Count > 0 )
		{
			foreach( FTKPlayerID pid in rushList )
			{
				CharacterDummy dummy = Instance.m_Dummies[ pid ];
				dummy.m_TimeToAttack = 0.0f;
				_fightOrder.Insert( 0, new EncounterSessionMC.FightOrderEntry( pid, _nextEntryID++ ) { m_TTA = 0.0f } );
				_fightOrder.Sort();
			}
		}
	}

	/// <summary>
	/// First recalculates the speed-change delta for every dummy flagged as just changed, as the
	/// difference between the time for its current quickness and for its last one. That quickness
	/// then becomes the new baseline. Effects are applied, and true returned, only if some living,
	/// unfled dummy carries a rush, interrupt, speed or stun flag.
	/// </summary>
	static bool CheckProficiencyEffects( List<FTKPlayerID> _combatants, List<EncounterSessionMC.FightOrderEntry> _fightOrder, ref int _nextEntryID )
	{
		foreach( var dummy in Instance.m_Dummies.Values )
		{
			if( dummy.m_IsAlive && !dummy.m_DidFlee && dummy.m_JustChangedSpeed )
			{
				float lastSp = FTKUtil.GetQuicknessToTime( dummy.m_LastQuickness );
				float curSp = FTKUtil.GetQuicknessToTime(dummy.GetCombatQuickness(true));
				dummy.m_SpeedChangeTime = curSp - lastSp;
				dummy.m_LastQuickness = dummy.GetCombatQuickness(true);
			}
		}

		bool change = false;
		foreach( var dummy in Instance.m_Dummies.Values )
		{
			if( dummy.m_IsAlive && !dummy.m_DidFlee )
			{
				if( dummy.m_RushInterrupt != Proficiency_RushInterrupt.None ||
					dummy.m_JustChangedSpeed == true || dummy.m_JustStunned == true )
				{
					change = true;
					break;
				}
			}
		}

		if( change )
		{
			ApplyProficiencyEffect( _combatants, _fightOrder, ref _nextEntryID );
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Clears the one-turn flags on every dummy after the timeline update, so each effect is
	/// applied once.
	/// </summary>
	static void ResetDummyProficiencyCheck()
	{
		foreach( var dummy in Instance.m_Dummies.Values )
		{
			dummy.m_RushInterrupt = Proficiency_RushInterrupt.None;
			dummy.m_JustChangedSpeed = false;
			dummy.m_JustStunned = false;
		}
	}

	/// <summary>
	/// Takes the front entry's m_TTA as the step and passes it to every entry's AdvanceTime, then
	/// re-sorts. Each living, unfled dummy takes m_TimeToAttack from its first remaining entry; a
	/// dummy with no entry subtracts the step instead. Needs a non-empty list. The step returned
	/// becomes EncounterSessionMC's elapsed combat time.
	/// </summary>
	static float AdvanceTimeLine( List<EncounterSessionMC.FightOrderEntry> _fightOrder )
	{
		float advanceTime = _fightOrder[ 0 ].m_TTA;

		for( int i = 0; i < _fightOrder.Count; ++i )
		{
			EncounterSessionMC.FightOrderEntry foe = _fightOrder[ i ];
			foe.AdvanceTime( advanceTime );
		}
		_fightOrder.Sort();

		foreach ( var dummy in Instance.m_Dummies.Values )
		{
			if (dummy.m_IsAlive && !dummy.m_DidFlee)
			{
				bool found = false;
				foreach ( var foe in _fightOrder )
				{
					if (foe.m_Pid == dummy.FID)
					{
						dummy.m_TimeToAttack = foe.m_TTA;
						found = true;
						break;
					}	
				}
				
				if (!found)
				{
					dummy.m_TimeToAttack -= advanceTime;
				}
			}
		}

		return advanceTime;
	}
	
	public FTKLog.GameLogger EncounterSessionGameLog
	{
		get
		{
			return m_EncounterSessionGameLog;
		}
	}

	public void AddCombatEventToActiveLogEntry( string _event, bool _includeInOutputLog = false )
	{
		m_EncounterSessionGameLog.AddEventToActiveLogEntry( _event );
		_includeInOutputLog = true;
		if( _includeInOutputLog )
		{
			Debug.Log( _event );
		}
	}

	/// <summary>
	/// Opens a new combat action entry, which later AddEventToActiveLogEntry calls write into.
	/// </summary>
	public void CreateNewCombatLogEntry()
	{
		m_EncounterSessionGameLog.AddNewLogEntry( new FTKLog.CombatActionLogEntry( FTKLog.LogGroup.Combat ) );
	}

	/// <summary>
	/// Seeds each listed dummy's time to attack from the hashtable, whose values must be floats,
	/// and records its quickness as the baseline for later speed changes. It builds the spaced
	/// visual order and starts every animation entry with two equal positions. It then starts the
	/// UI timeline with the first combatant and shows boat health only for an out-of-dungeon boat
	/// fight on sea.
	/// </summary>
	[PunRPC]
	public void InitAttackTimeline( EncounterSessionMC.FightOrderEntry[] _fightOrder, ExitGames.Client.Photon.Hashtable _initialTTA, ContinueFSM _cfsm )
	{
	    uiGameTrackerHUD.Instance.ToggleGameTrackerMode( uiGameTrackerHUD.GameTrackerMode.Combat );
		foreach ( DictionaryEntry entry in _initialTTA )
		{
			CharacterDummy dummy = Instance.m_Dummies[ (FTKPlayerID)entry.Key ];
			dummy.m_TimeToAttack = (float)entry.Value;
			dummy.m_LastQuickness = dummy.GetCombatQuickness(true);
		}

		List<EncounterSessionMC.FightOrderEntry> foeList = FTKUtil.ArrayToList( _fightOrder );
		m_FightOrderVisual = AddTimelineSpacing( foeList, false, true );
		m_SomeoneFledThisTurn = false;

		Dictionary<AnimEntryID, AnimEntry> vAnim = new Dictionary<AnimEntryID, AnimEntry>();
		foreach( EncounterSessionMC.FightOrderEntry fo in m_FightOrderVisual )
		{
			vAnim.Add( new AnimEntryID( fo.m_Pid, fo.m_EntryID ), new AnimEntry( new List<float>() { fo.m_TTA, fo.m_TTA } ) );
		}

		uiActiveTime.Instance.InitTimeline( vAnim, _fightOrder[ 0 ].m_Pid, _cfsm );

		if ( m_DungeonPOI == null && m_Boat && m_EncounterHexes[ 0 ].GetHexLand().m_Type == HexLand.Type.Sea)
		{
			uiBoatHealth.Instance.Show();
		}
		else
		{
			uiBoatHealth.Instance.Hide();
		}

        m_CombatTurnCount = 0;
        m_CombatRoundCount = 0;
    }

	/// <summary>
	/// Pops the front entry off both lists, so the visual and real orders must share the same
	/// front. If the attacker has another entry, its time comes from that entry. Otherwise it is
	/// one quickness interval, with the choice of quickness set by the Time proficiency timer.
	/// </summary>
	static void RemoveAttacker( List<EncounterSessionMC.FightOrderEntry> fightOrderVisual,List<EncounterSessionMC.FightOrderEntry> fightOrder)
	{
		EncounterSessionMC.FightOrderEntry rm = fightOrder[ 0 ];
		fightOrder.RemoveAt( 0 );
		fightOrderVisual.RemoveAt( 0 );

		CharacterDummy dummy = Instance.m_Dummies[ rm.m_Pid ];
		bool alsoUpdateTTA = false;
		foreach( EncounterSessionMC.FightOrderEntry fo in fightOrder )
		{
			if( fo.m_Pid == rm.m_Pid )
			{
				dummy.m_TimeToAttack = fo.m_TTA;
				alsoUpdateTTA = true;
				break;
			}
		}

		if( !alsoUpdateTTA )
		{
			float timeTimer = 0.0f;
			if( dummy.m_SufferingProficiencies.ContainsKey( ProficiencyBase.Category.Time ) )
			{
				timeTimer = dummy.m_SufferingProficiencies[ ProficiencyBase.Category.Time ].m_Time;
			}

			float willbeTTA = FTKUtil.GetQuicknessToTime( dummy.GetCombatQuickness(false) );
			if( timeTimer > willbeTTA )
			{
				dummy.m_TimeToAttack = FTKUtil.GetQuicknessToTime( dummy.GetCombatQuickness(true) );
			}
			else
			{
				dummy.m_TimeToAttack = willbeTTA;
			}
		}
	}

	/// <summary>
	/// Drops visual entries for combatants with no entry left in the real fight order, such as
	/// those who died or fled.
	/// </summary>
	static void RemoveLeftCombatants( List<EncounterSessionMC.FightOrderEntry> fightOrderVisual, List<EncounterSessionMC.FightOrderEntry> fightOrder )
	{
		List<EncounterSessionMC.FightOrderEntry> toRemove = new List<EncounterSessionMC.FightOrderEntry>();
		foreach( EncounterSessionMC.FightOrderEntry foTemp in fightOrderVisual )
		{
			bool stay = false;
			foreach( EncounterSessionMC.FightOrderEntry fo in fightOrder )
			{
				if( foTemp.m_Pid == fo.m_Pid )
				{
					stay = true;
					break;
				}
			}

			if( !stay )
			{
				toRemove.Add( foTemp );
			}
		}

		foreach( EncounterSessionMC.FightOrderEntry foTemp in toRemove )
		{
			fightOrderVisual.Remove( foTemp );
		}
	}

	/// <summary>
	/// Rebuilds the timeline after a turn. It removes the attacker and departed combatants, then
	/// applies proficiency effects and records respaced positions when the order changed. It adds
	/// upcoming entries, advances time to the next attacker, records the final spacing, clears
	/// flags, drops stale animations and marks stuns. It then stores the new orders and hands the
	/// animation steps to the UI.
	/// </summary>
	[PunRPC]
	public void UpdateAttackTimeline( bool _attacked, EncounterSessionMC.FightOrderEntry[] _foe, int _activeTimePortraitID, ContinueFSM _cfsm )
	{
		List<FTKPlayerID> combatants = new List<FTKPlayerID>();
		float bestQuickness = 0f;
		foreach( var dummy in m_Dummies.Values )
		{
			if( dummy.m_IsAlive && !dummy.m_DidFlee )
			{
				combatants.Add( dummy.FID );
				// Tracks the best of each living combatant's two quickness values; its time
				// equivalent is the span handed to ExpandFightOrderList.
				bestQuickness = Mathf.Max( bestQuickness, Mathf.Max( dummy.GetCombatQuickness(false), dummy.GetCombatQuickness(true) ) );
			}
		}

		float advanceTime = FTKUtil.GetQuicknessToTime( bestQuickness );

		List<EncounterSessionMC.FightOrderEntry> fightOrder = FTKUtil.ArrayToList( _foe );
		List<EncounterSessionMC.FightOrderEntry> fightOrderVisual_updated = 
		new List<EncounterSessionMC.FightOrderEntry>( Instance.m_FightOrderVisual );

        if (_attacked && !m_SomeoneFledThisTurn)
        {
            RemoveAttacker(fightOrderVisual_updated, fightOrder);
        }
		RemoveLeftCombatants( fightOrderVisual_updated, fightOrder );

		Dictionary<AnimEntryID, AnimEntry> vAnim = new Dictionary<AnimEntryID, AnimEntry>();

		foreach ( EncounterSessionMC.FightOrderEntry foVISUAL in fightOrderVisual_updated )
		{
			vAnim[ new AnimEntryID( foVISUAL.m_Pid, foVISUAL.m_EntryID ) ] = new AnimEntry( new List<float>() { foVISUAL.m_TTA } );
		}

		List<EncounterSessionMC.FightOrderEntry> foeListOld = new List<EncounterSessionMC.FightOrderEntry>( fightOrder );
		// The portrait ID doubles as the next entry ID, so rush entries and newly expanded entries
		// take fresh IDs from it.
		if( CheckProficiencyEffects( combatants, fightOrder, ref _activeTimePortraitID ) == true )
		{
			bool change = false;

			// The order counts as changed when the length differs or any position holds a
			// different player. Only then is an extra animation step added.
			if( fightOrder.Count != foeListOld.Count )
			{
				change = true;
			}

			for (int i = 0; i < fightOrder.Count; i ++)
			{
				if( fightOrder[i].m_Pid != foeListOld[i].m_Pid )
				{
					change = true;
					break;
				}
			}

			if ( change )
			{				
				fightOrderVisual_updated = AddTimelineSpacing( fightOrder, true );

				AddAnim( vAnim, fightOrderVisual_updated, true );
			}
		}

        //Find/Place new combatants to the fight order timeline
		FTKUtil.ExpandFightOrderList( combatants, advanceTime, fightOrder, ref _activeTimePortraitID );
        EncounterSessionMC.Instance.m_ActiveTimePortraitID = _activeTimePortraitID;
		fightOrderVisual_updated = AddTimelineSpacing( fightOrder, true );
		AddAnim( vAnim, fightOrderVisual_updated, true );

		//Time Moves to the next combatants
		EncounterSessionMC.Instance.m_CombatTimeElapsed = AdvanceTimeLine( fightOrder );

		//Cancel spacing between ones that reached attack
		//Put next attacker to the front of the timeline
		fightOrderVisual_updated = AddTimelineSpacing( fightOrder, false, true );

		AddAnim( vAnim, fightOrderVisual_updated, false );
		ResetDummyProficiencyCheck();

		RemoveOldAnim( vAnim, fightOrderVisual_updated );
        SetStunIcon( vAnim, fightOrder );

		//for visual only
        Instance.m_FightOrderVisual = fightOrderVisual_updated;

        m_SomeoneFledThisTurn = false;

		FTKPlayerID[] fightOrderArray = new FTKPlayerID[ fightOrder.Count ];
		int id = 0;
		foreach( EncounterSessionMC.FightOrderEntry foe in fightOrder )
        {
            fightOrderArray[ id++ ] = foe.m_Pid;
        }

        EncounterSessionMC.Instance.m_FightOrder = fightOrder;

		Instance.UpdateAttackTimeline2( vAnim, fightOrderArray, _cfsm );
	}

	/// <summary>
	/// Counts turns and converts them into rounds relative to the living combatants. Example with 3
	/// of them: 4/3 rounds to 1, which is not above 1, and 5/3 rounds to 2, so 2 rounds are added
	/// and the turn count restarts.
	/// </summary>
	public void UpdateAttackTimeline2( Dictionary<AnimEntryID, AnimEntry> _animData, FTKPlayerID[] _fightOrderArray, ContinueFSM _cfsm )
    {
        m_CombatTurnCount++;

        float v = ((float)m_CombatTurnCount / GetLiveCombatantCount());
        int t = FTKUtil.RoundToInt(v);

        if (t > 1)
        {
            m_CombatRoundCount += t;
            m_CombatTurnCount = 0;
        }

        StartCoroutine(WaitCameraCutFinish(_animData, _fightOrderArray, _cfsm));
    }

	/// <summary>
	/// Waits for any camera cut to end before animating. The UI is told the number of steps as the
	/// longest position list minus one.
	/// </summary>
	IEnumerator WaitCameraCutFinish( Dictionary<AnimEntryID, AnimEntry> _animData, FTKPlayerID[] _fightOrderArray, ContinueFSM _cfsm )
	{
		while( CameraCutManager.IsCameraCutRunning )
		{
			yield return null;
		}

        int maxCount = 0;
        foreach (var anim in _animData.Values)
        {
            maxCount = Mathf.Max(maxCount, anim.m_Pos.Count - 1);
        }

        uiActiveTime.Instance.UpdateTimeline( _animData, _fightOrderArray, 0, maxCount , _cfsm );
	}
}
