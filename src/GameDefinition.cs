/*
 * Holds a game scenario's configuration and the runtime lookups built from it. Initialize indexes
 * stages and quests and chains them in order, ComputeMapInfo then builds the hash lookup for
 * quests and nested sub-quests, and StartGame attaches the per-run Data record that the StageID
 * and StoryQuestID properties read. Getters resolve realm, dungeon, market and weather settings by
 * checking per-game overrides before per-realm database values. Other members pick the starting
 * POI, track active game states, load enemy overrides and user NPCs from the mod folder, and rank
 * players for stone hero rewards.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GridEditor;
using System.IO;
using System.Linq;  // Used for table manipulation
using QuestMaker.Attributes;
using QuestMaker;
using Newtonsoft.Json;


/// <summary>
/// GameDefinitions are the configuration files for game scenarios.
/// Each GameDefinition represents a new game, this required some custom Unity code, but all of it was designed to be used as a "data table."
/// </summary>

public partial class GameDefinition : GameDefinitionBase
{
    #region DataTypes
    public enum GameArea
    {
        All = 0,
        Stage = 1,
    }

    /// <summary>
    /// Used by GetPlayersRanking: None gives every player a bronze stone hero, while Gold and XP
    /// rank the players other than the current one by that stat.
    /// </summary>
    public enum RankBy
    {
        None = 0,
        Gold = 1,
        XP = 2
    }
    #endregion

    #region QuestController Data
    /// <summary>
    /// Every field in this region is marked JsonIgnore and SerializeRules(false), so none is saved;
    /// Initialize rebuilds them on each load.
    /// </summary>
    [JsonIgnore] [SerializeRules(false)] public List<QuestDefBase> m_AllQuestHosts { get; set; } 
    [JsonIgnore] [SerializeRules(false)] public Dictionary<string, GameStage> m_StageLookup { get; set; } 
    [JsonIgnore] [SerializeRules(false)] private Dictionary<string, QuestDefBase> m_QuestLookup { get; set; }
    /// <summary>
    /// Maps each story quest ID to the ID that follows it in the chain built by Initialize; the
    /// last quest has no entry.
    /// </summary>
    [JsonIgnore] [SerializeRules(false)] public Dictionary<string, string> m_NextStoryQuestID { get; set; } // this variable when "StoryQuest" gets complete it finds next storyquest
    /// <summary>
    /// Filled by ComputeMapInfo, not Initialize, so GetQuestByHashID returns null until
    /// ComputeMapInfo has run.
    /// </summary>
    [JsonIgnore] [SerializeRules(false)] private Dictionary<int, QuestDefBase> _questHashLookup { get; set; } // Looks up hashcode of possible quest, use GetQuestByHashID
    #endregion

    /// <summary>
    /// Set by StartGame; StageID and StoryQuestID read through it, so they throw a
    /// NullReferenceException before StartGame is called.
    /// </summary>
    [JsonIgnore] [SerializeRules(false)] public Data m_GameDefData { get; set; }

    [Obsolete("m_Guid needs to die.")]
    public Guid m_GUID;

    /// <summary>
    /// The list index doubles as the stage index used throughout: Initialize links each stage to
    /// the one after it, Data starts a run at index 0, and realm lookups take an index into this
    /// list.
    /// </summary>
    [Label("", "The master list of GameStages. These will get resolved in order.")] 
    public List<GameStage> m_Stages;
    
    public bool m_UnlockProgress = false;
    public bool m_HasTextIntro = false;
    [LocalizationTable(typeof(Google2u.TextStory))] [UserTextLookup]
    public string m_IntroTitle;
    [LocalizationTable(typeof(Google2u.TextStory))] [UserTextLookup]
    public string m_IntroBody;

    [Label("", "The voice that announces all non quest related events. Ex. The Queen")] 
    public FTK_talkingHead.ID m_GeneralMessageTalker = FTK_talkingHead.ID.None;
    [Label("", "The voice that announces all non quest related events. This must be a user defined NPC")]
    public string m_GeneralMessageUserNPC = string.Empty;
      
    [UserTextLookup]
    public string m_LastChaosWarning;
    public bool m_ShowLastChaosWarning = false;
    [LocalizationTable(typeof(Google2u.TextInfo))]
    public string m_EndMessageID;
    public bool m_EndGameAfterLastQuest = false;
    public bool m_EndGameOnFullChaos = false;

    public bool m_StoneHeroEndImage = false;    // Display stone hero end card. 

    public bool m_TwoStageEndGameMusic = false; // Play two stages of end game music, first time through maze and second time "ending of the game"

    //Leaderboard & Stoneherores
    public RankBy m_PlayersRankBy = RankBy.None;

    public bool m_RandomStartPlayer = false;
    
    #region Hide SelectiveEncounters
    public bool m_HideStoneHeroes = false;
    public bool m_HideHaunts = false;
    public bool m_HideSanctums = false;
    public bool m_HideAlluringPools = false;
    public bool m_HideFairyFountain = false;
    #endregion
    #region Limit Selective Encounters
    public int m_MaxStoneTables = 0;
    public int m_MaxFairyFountains;
    public int m_MaxLocalArenas;
    #endregion

    [Label("Reduce Chaos POI", "The poi you want to spawn to provide the player opportunity to reduce chaos.")]
    public FTK_miniEncounter.ID m_ReduceChaosPOI = FTK_miniEncounter.ID.None;
    [Label("Hide Reduce Chaos POI", "Do you want this POI to be hidden when it spawns?")]
    public bool m_HideReduceChaosPOI = false;
    [Label("LoreStoreStore Frequency", "How often the LoreStoreStore will spawn on the timeline")]
    public int m_LoreStoreStoreFrequency = 45;

    public MiniHexInfo.MiniHexType m_StartPOI = MiniHexInfo.MiniHexType.None;
    /// <summary>
    /// GetRealmProperties returns m_OceanRealmProperties for this realm whatever stage index it is
    /// given, so ocean hexes, which map generation tags with stage -1, still resolve.
    /// </summary>
    public FTK_realm.ID m_OceanRealmID = FTK_realm.ID.None;
    public RealmProperties m_OceanRealmProperties = null;

    #region Rain
    public int m_RoundBeforeChaosWarning = 5;

    public float m_ChanceOfRain = 0.2f;

    public float m_ChanceOfStorm = 0.4f;

    public int m_HoldRainForTurns = 3;

    public int m_HoldNoRainForTurns = 12;
    #endregion

    #region Storms
    /// <summary>
    /// When set, GetRainType and GetStormType return m_RainType or m_StormType for every realm and
    /// ignore the realm database.
    /// </summary>
    public bool m_OverrideRainType = false;
    public bool m_OverrideStormType = false;
    public WeatherManager.RainType m_RainType = WeatherManager.RainType.Normal;
    public WeatherManager.StormType m_StormType;

    #region Kraken
    public bool m_HasKraken = false;
    public int m_KrakenWardCount;
    #endregion

    #region Sea Cave
    public int m_SeaCaveCount;
    #endregion

    #region Lighthouse
    public int m_LightHouseCount;
    #endregion

    #endregion

    #region Quests
    public int m_SideQuestsPerTown;

    public Dictionary<QuestLogicBase.Reward, StapleQuestProperties> m_StapleQuests = new Dictionary<QuestLogicBase.Reward, StapleQuestProperties>();

    public int m_SpecialQuestsPerTown = 1;
    public RefreshProperties m_QuestRefresh;
    #endregion

    #region Market Refresh
    public RefreshProperties m_MarketRefresh;
    [Label("Market Properties", "Create custom market properties here. The ID can currently only be referenced as a DungeonEncounter.")]
    public Dictionary<string, MarketProperties> m_MarketPropertiesTable = new Dictionary<string, MarketProperties>();
    #endregion

    public List<FTK_itembase.ID> m_DontDropItems = new List<FTK_itembase.ID>() { };



    #region Dungeons&Mazes
    public bool m_LimitMainDungeons = false;
    public int m_LimitMainDungeonsAmount = 1;

    /// <summary>
    /// GetDungeonDifficultyLevel checks m_DungeonDefOverride by encounter ID first and falls back
    /// to this table by dungeon type; GetArenaDefinition reads the Arena entry from this table.
    /// </summary>
    public Dictionary<MiniHexDungeon.DungeonType, DungeonDefinition> m_DungeonDefType = new Dictionary<MiniHexDungeon.DungeonType, DungeonDefinition>() { };
    public Dictionary<FTK_dungeonEncounter.ID, DungeonDefinition> m_DungeonDefOverride = new Dictionary<FTK_dungeonEncounter.ID, DungeonDefinition>() { };
    public Dictionary<MiniHexDungeon.DungeonType, List<int>> m_DungeonTypeLvlUp;
    #endregion

    #region Timeline and Scourge
    public int m_MiniEncounterSpawnsPerDay = 6;
    public int m_DayRounds = 10; // number of rounds in the day
    public int m_NightRounds = 5; // number of rounds in the night

    [Label("", "How many rounds until another Scourge event is added to timeline")]
    public int m_ScourgeFrequency = 15;

    [Label("", "Limits timeline to a maximum of 1 Scourge")]
    public bool m_ScourgeLimit = true;

    public Dictionary<FTK_miniEncounter.ID, float> m_MiniEncounterOverride = new Dictionary<FTK_miniEncounter.ID, float>();
    #endregion

    #region Game Multiplers
    public float m_DungeonPriceScale = 1.50f;
    public float m_MerchantPriceScale = 0.75f;
    public float m_GoldMultiplier = 1.0f;
    public float m_XpMultiplier = 1.0f;
    public float m_LoreMultiplier = 1.0f;
    public float m_EncounterChanceMultiplier = 1.0f;
    #endregion

    #region Chaos Increase and Decrease
    public List<string> m_ChaosIncreaseMessage = new List<string>();

    public string m_ChaosIncreaseSecondaryMessage;
    public string m_ChaosDecreaseMessage;
    public string m_ChaosDecreaseMessageSecondary;

    public string m_ChaosEnemyHealthWarning;
    public string m_ChaosAttackDamageWarning;

    public string m_ChaosEnviroDmgWarning;
    public string m_ChaosEnviroDmgDisplay;
    #endregion

    #region GameState

    [Label("Game Def States", "The states in this list will become active for the entire adventure. If more control is required, consider Stage States or Quest States")]
    public List<GameStateBase> m_GameDefGameStates = new List<GameStateBase>();
    #endregion

    #region MapGeneration
    [Label("", "One of these will be selected at map generation, determines positioning of realms and map size")]
    public List<MapLayoutData> m_MapLayoutOptions = new List<MapLayoutData>();

    /// <summary>
    /// Lazy cache filled by _pregenNewRealmHex, so each realm's land hex array is converted to a
    /// list only once per GameDefinition.
    /// </summary>
    private Dictionary<GridEditor.FTK_realm.ID, List<HexInfo>> _landHexDBLookup = new Dictionary<FTK_realm.ID, List<HexInfo>>();

    /// <summary>
    /// Multiplies every hex world position that _buildGrid computes.
    /// </summary>
    private float _scaleFactor { get { return 0.962f; } }
    /// <summary>
    /// Width in hexes of the mountain ring on each side. The map grid is the layout size plus twice
    /// this value, for example a 20 by 15 layout becomes 24 by 19, and realm caster centers are
    /// shifted by it into the interior.
    /// </summary>
    private int _borderSize { get { return 2; } }
    #endregion

    #region Initialize Game Definition Data
    public GameDefinition()
    {
    }

    /// <summary>
    /// Must run before ComputeMapInfo, GetCurrentQuest or GetNextQuest, because they read the
    /// lookups built here.
    /// </summary>
    public void Initialize()
    {
        #region Initialze Stages
        m_StageLookup = new Dictionary<string, GameStage>();
        foreach (GameStage stage in m_Stages)
        {
            // A repeated m_ThisStageID overwrites the earlier lookup entry, but both stages stay
            // in m_Stages and are both initialized.
            m_StageLookup[stage.m_ThisStageID] = stage;
            stage.Initialize(this);
        }
        #endregion

        #region Initialize all quests
        for (int stageIndex = 0; stageIndex < m_Stages.Count; stageIndex++)
        {
            try
            {
                // For the last stage, stageIndex + 1 is out of range, so the indexer throws and
                // the catch sets m_NextStageID to null, marking the end of the chain.
                m_Stages[stageIndex].m_NextStageID = m_Stages[stageIndex + 1].m_ThisStageID;
            }
            catch { m_Stages[stageIndex].m_NextStageID = null; }

            

            for (int i = 0; i < m_Stages[stageIndex].m_Quests.Count; i++)
            {

                bool lastQuest = (i == m_Stages[stageIndex].m_Quests.Count - 1);

                QuestDefBase currentQuest = m_Stages[stageIndex].m_Quests[i];
               
                // Stage start events go only to the first quest and stage complete events only to
                // the last, so a stage with one quest gets both; a stage with no quests gets
                // neither.
                List<StoryEvent.Event> startEvents = ( i == 0) ? m_Stages[stageIndex].m_StageStartEvents : new List<StoryEvent.Event>();
                List<StoryEvent.Event> completeEvents = ( lastQuest ) ? m_Stages[stageIndex].m_StageCompleteEvents : new List<StoryEvent.Event>();
                

                currentQuest.InitializeAsQuestRunTime(m_Stages[stageIndex], lastQuest, startEvents, completeEvents);
            }
        }
        m_QuestLookup = new Dictionary<string, QuestDefBase>();
        m_AllQuestHosts = new List<QuestDefBase>();
        foreach (GameStage gstage in m_Stages)
        {
            foreach (QuestDefBase qdef in gstage.m_Quests)
            {
                // A repeated m_StoryQuestID overwrites the lookup entry, yet every quest object is
                // still appended to m_AllQuestHosts.
                m_QuestLookup[qdef.m_StoryQuestID] = qdef;
                m_AllQuestHosts.Add(qdef);
            }
        }

        m_NextStoryQuestID = new Dictionary<string, string>();
        // The chain follows the order in which m_QuestLookup enumerates its keys. For keys A, B, C
        // the entries become A to B and B to C, and C gets none.
        string[] orderedQuestIDs = new string[m_QuestLookup.Keys.Count];
        m_QuestLookup.Keys.CopyTo(orderedQuestIDs, 0);

        for (int i = 0; i < orderedQuestIDs.Length - 1; i++)
        {
            m_NextStoryQuestID[orderedQuestIDs[i]] = orderedQuestIDs[i + 1];
        }
        #endregion

        //modding
        _findAllEnemyGEOverrides();
        _findAllUserNPCs();
    }

    /// <summary>
    /// A missing hash, or a lookup not yet built by ComputeMapInfo, throws inside the try; the
    /// catch logs the ID and returns null.
    /// </summary>
    public QuestDefBase GetQuestByHashID(int pQuestID, bool pOnGameStart = false)
    {
        try
        {
            return _questHashLookup[pQuestID];
        }
        catch
        {
            Debug.LogError(pQuestID + " does not exist in _questHashTable");
            return null;
        }
    }
    #endregion

    #region GetInfo

    /// <summary>
    /// Returns the index of the first stage whose m_RealmStages contains the realm. The -1 for the
    /// ocean and -99 otherwise match the stage indices that map generation gives ocean hexes and
    /// border mountains.
    /// </summary>
    public int GetFirstStageIndexOfRealm(FTK_realm.ID _realm)
    {
        for (int i=0; i < m_Stages.Count;i++)
        {
            if (m_Stages[i].m_RealmStages.ContainsKey(_realm))
                return i;
        }

        //if the return is an ocean realm, it's just -1, otherwise it's a coding issue (because we're checking through stages we *should* find the realm)
        if (_realm == GetOceanRealmID()) return -1;

        return -99;
    }

    /// <summary>
    /// List.IndexOf returns -1 when the stage is not in m_Stages.
    /// </summary>
    public int GetStageIndex(GameStage pStage)
    {
        try
        {
            return m_Stages.IndexOf(pStage);
        }
        catch
        {
            Debug.LogError("Stage not in list!");
            return -1;
        }
    }

    /// <summary>
    /// The first call that finds a POI caches it in _startGamePOI, reveals its hex and finds it if
    /// hidden; later calls return the cache early and repeat none of that. Failures return null
    /// without caching, so the search runs again on the next call.
    /// </summary>
    public MiniHexInfo GetStartGamePOI_MCOnly()
    {
        if (_startGamePOI != null) return _startGamePOI;

        if (m_StartPOI != MiniHexInfo.MiniHexType.None)
        {
            //Get a list of all possible POIs to start at
            List<MiniHexInfo> allPOIs = FTKHex.Instance.GetPOIList(m_StartPOI);
            // Filtering works on this copy while iterating allPOIs, so removing entries never
            // disturbs the loop being walked.
            List<MiniHexInfo> pois = new List<MiniHexInfo>(allPOIs);    //recycle and refine later

            //Clean up the list for only the POIs for the first  stage
            for (int i = 0; i < m_Stages.Count; i++) //search through each stage
            {
                // Removes POIs on hexes whose stage and realm pair is listed with m_GameStartRealm
                // false. POIs in realms that no stage lists, such as the ocean, are kept.
                foreach (FTK_realm.ID realm in m_Stages[i].m_RealmStages.Keys)  //for all the realms within the stage (that's not the first realm)
                {
                    if (!m_Stages[i].m_RealmStages[realm].m_GameStartRealm)
                    {
                        for (int j = 0; j < allPOIs.Count; j++) //for the potential game start pi
                        {
                            if ((allPOIs[j].m_HexLand.m_HexInfo.m_StageIndex == i) && (allPOIs[j].m_HexLand.m_HexInfo.m_Realm == realm))
                            {
                                if (pois.Contains(allPOIs[j]))
                                {
                                    pois.Remove(allPOIs[j]);//remove the unwanted POIs. Start stage only!
                                }
                            }
                        }
                    }
                }
            }


            //Add conditional statementes as required
            if (pois.Count == 0)
            {
                // If the filter removed everything, the unfiltered list is used instead; only a
                // list with no POIs at all gives up.
                if (allPOIs.Count == 0) // absolute failsafe
                {
                    Debug.LogError("No valid POIs");
                    return null;
                }

                pois = new List<MiniHexInfo>(allPOIs); // Just
            }

            // Shuffling makes the pois[0] fallbacks below a random pick rather than the first in
            // list order.
            pois.Shuffle();
            switch (m_StartPOI)
            {
                // Return the Main town / mian dungeon in the list, there should be one in every FTKList. Also there should only be 1 in the range provided above
                case MiniHexInfo.MiniHexType.Town:
                    // The foreach casts every entry to MiniHexTown, so this case relies on
                    // GetPOIList returning towns for the Town type.
                    foreach (MiniHexTown a in pois)
                    {
                        if (a.GetTownDBEntry().m_RealmCapital)
                        {
                            _startGamePOI = a;
                            break;
                        }
                    }
                    if (_startGamePOI == null)
                    {
                        Debug.LogError("No realm capital found. Returning first town in list.");
                        _startGamePOI = pois[0];
                    }
                    break;
                case MiniHexInfo.MiniHexType.Dungeon:
                    // This case searches the filtered pois, so the start-realm filter applies when
                    // it picks a main dungeon.
                    foreach (MiniHexDungeon a in pois)
                    {
                        // The first Main dungeon in shuffled order wins, so when several exist the
                        // choice is random.
                        if (a.m_Type == MiniHexDungeon.DungeonType.Main)
                        {
                            _startGamePOI = a;
                            break;
                        }
                    }
                    if (_startGamePOI == null)
                    {
                        Debug.LogError("No main dungeon found. Returning first dungeon in list.");
                        _startGamePOI = pois[0];
                    }
                    break;
                default:
                    _startGamePOI = pois[0];
                    break;
            }
        }
        else
        {
            Debug.LogError("StartPOI == None!");
            return null;
        }

        if (_startGamePOI == null)
        {
            Debug.LogError("No valid POI.");
            return null;
        }

        // Runs only on the first successful call, because a cached POI returns before reaching
        // this point.
        _startGamePOI.m_HexLand.Reveal();

        if (_startGamePOI.m_Hidden) _startGamePOI.FindPoi(false, false);
        return _startGamePOI;
    }

    public string GetIntroTitle()
    {
        // Localizes the stored ID through the TextStory table, then passes both the raw ID and the
        // localized text to GetUserModText.
        string IntroTitle = FTKHub.Localized<Google2u.TextStory>(m_IntroTitle);
        return GetUserModText(m_IntroTitle, IntroTitle);
    }

    public string GetIntroBody()
    {
        string IntroBody = FTKHub.Localized<Google2u.TextStory>(m_IntroBody);
        return GetUserModText(m_IntroBody, IntroBody);
    }

    public string GetLastChaosWarning()
    {
        // Uses the TextMisc table, unlike the intro strings, which use TextStory.
        string warning = FTKHub.Localized<Google2u.TextMisc>(m_LastChaosWarning);

        return GetUserModText(m_LastChaosWarning, warning);
    }

    /// <summary>
    /// A user NPC name takes precedence over the talking head; with neither set the result is an
    /// empty string.
    /// </summary>
    public string GetQuestHasFailedMsg()
    {
        //user npc
        if (!string.IsNullOrEmpty(m_GeneralMessageUserNPC))
        {
            UserNPC pUNPC = GetUserNPC(m_GeneralMessageUserNPC);
            return pUNPC.QuestHasFailed;
        }

        //talking head
        if (m_GeneralMessageTalker == FTK_talkingHead.ID.None) return string.Empty;
        return FTKHub.Localized<Google2u.TextMisc>(FTK_talkingHeadDB.Get(m_GeneralMessageTalker).m_QuestHasFailed);
    }
    #endregion

    #region GameDefinitionHelpers
    /// <summary>
    /// Requires Initialize first, since it reads m_StageLookup and m_AllQuestHosts. Top-level
    /// quests are added with Add, so a repeated HashID among them throws out of this method.
    /// </summary>
    public void ComputeMapInfo()
    {
       foreach (GameStage gstage in m_StageLookup.Values) gstage.ComputeMapInfo();

        _questHashLookup = new Dictionary<int, QuestDefBase>();
        foreach (QuestDefBase qdef in m_AllQuestHosts)
        {
            _questHashLookup.Add(qdef.HashID, qdef);
            if(qdef is MultiQuestDef)
                GetSubQuests(qdef as MultiQuestDef);
        }
    }

    /// <summary>
    /// Walks nested MultiQuestDefs depth first. An Add that throws on a repeated hash is caught and
    /// logged, and the nested quests under that sub-quest are then skipped.
    /// </summary>
    private void GetSubQuests(MultiQuestDef pMultiQuest)
    {
        foreach (QuestDefBase qdef in pMultiQuest.m_SubQuests)
        {
            try
            {
                _questHashLookup.Add(qdef.HashID, qdef);
                if (qdef is MultiQuestDef)
                    GetSubQuests(qdef as MultiQuestDef);
            }
            catch
            {
                Debug.Log("?");
            }
        }
    }

    /// <summary>
    /// A non-null argument is a resumed run and is adopted as is; null starts a fresh Data at the
    /// first stage and quest.
    /// </summary>
    public GameDefinition.Data StartGame(GameDefinition.Data _gameDefData)
    {
        if (_gameDefData != null)
        {
            m_GameDefData = _gameDefData;
        }
        else
        {
            m_GameDefData = new GameDefinition.Data(this);
        }

        return m_GameDefData;
    }

    /// <summary>
    /// Only the iteration where i equals _stageIndex can match, so an out-of-range index never
    /// matches and falls back to the current game stage, which may be null.
    /// </summary>
    public GameStage GetRealmStage(FTK_realm.ID _realmID, int _stageIndex)
    {
        //All realm loaded
        for (int i=0;i<m_Stages.Count;i++)
        {
            if (i==_stageIndex && m_Stages[_stageIndex].m_RealmStages.ContainsKey(_realmID))
                return m_Stages[_stageIndex];
        }

        //no realm populated or realm never references
        return GetGameStage();
    }

    /// <summary>
    /// Never returns a stage later than the current one. For example, a realm stage at index 2
    /// while the game is at index 1 yields stage 1. When the game stage is null its index is -1, so
    /// any found realm stage is replaced by null.
    /// </summary>
    public GameStage GetCappedStage(FTK_realm.ID _realm, int _stageIndex )
    {
        GameStage _rstage = GetRealmStage(_realm, _stageIndex);
        GameStage _gstage = GetGameStage();
        if( (_rstage != null && GetStageIndex(_rstage) > GetStageIndex(_gstage)) || (_rstage==null))
            _rstage = _gstage;
        return _rstage;
    }

    /// <summary>
    /// Returns null when m_GameDefData is unset or StageID is not a known stage, because either
    /// failure throws inside the try.
    /// </summary>
    public GameStage GetGameStage()
    {
        try
        {
            return m_StageLookup[StageID];
        }
        catch
        {
            return null;
        }
    }

    public QuestDefBase GetCurrentQuest()
    {
        try
        {
            return m_QuestLookup[StoryQuestID];
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Increments the quests-taken stat on every call, even when no next quest exists. It only
    /// looks up the next quest; StoryQuestID stays unchanged.
    /// </summary>
    public QuestDefBase GetNextQuest()
    {
        FTKGameStats.Inst.m_QuestTaken++;
        if (m_NextStoryQuestID.ContainsKey(StoryQuestID))
        {
            return m_QuestLookup[m_NextStoryQuestID[StoryQuestID]];
        }
        return null;
    }

    [JsonIgnore] public string StageID { get { return m_GameDefData.m_StageID; } }
    [JsonIgnore] public string StoryQuestID { get { return m_GameDefData.m_StoryQuestID; } }

    public EnviroHealthProperties GetEnviroHealth(HexLand _hexLand)
    {
        // Goes through GetRealmProperties, so a realm and stage pair that is not configured gives
        // null there and throws here.
        return GetRealmProperties(_hexLand.m_HexInfo.m_Realm, _hexLand.m_HexInfo.m_StageIndex).m_EnvironmentHealth;
    }

    public FTK_realm.ID GetOceanRealmID() { return m_OceanRealmID; }

    public DungeonDefinition GetArenaDefinition()
    {
        if (m_DungeonDefType != null && m_DungeonDefType.ContainsKey(MiniHexDungeon.DungeonType.Arena))
            return m_DungeonDefType[MiniHexDungeon.DungeonType.Arena];
        else
            return null;
    }

    /// <summary>
    /// The ocean check comes before the stage index is used, so the ocean's -1 stage never reaches
    /// the indexer. Any other bad index or missing realm is caught, logged and returns null.
    /// </summary>
    public RealmProperties GetRealmProperties(FTK_realm.ID _realm, int _stageIndex)
    {
        try
        {
            if (_realm == m_OceanRealmID) // if Realm = ocean then we check otherwise go to regular realm check.
                return m_OceanRealmProperties;
            else
                return m_Stages[_stageIndex].m_RealmStages[_realm];
        }
        catch
        {
            Debug.Log(_realm + "_" + _stageIndex + " is not in RealmProperties ");
            return null;
        }
    }

    public OverworldRealmProperties GetOverworldRealmProperties(FTK_realm.ID _realm, int _stageIndex)
    {
        RealmProperties pRealm = GetRealmProperties(_realm, _stageIndex);
        // Either the realm database defaults or the game's own override is returned; choosing
        // overrides without supplying one throws instead of returning null.
        if(pRealm.m_UseTypicalOverworldProperties)
        {
            return FTK_realmDB.Get(_realm).m_OverworldRealmProperties;
        }
        else
        {
            if(pRealm.m_OverworldRealmPropertiesOverride == null)
                throw new Exception("The Overworld Realm Properties are set to use overrides: but no overrides exist.");
            return pRealm.m_OverworldRealmPropertiesOverride;
        }
    }


    public MarketProperties GetMarketLookUpProperties(string _key)
    {
        if (m_MarketPropertiesTable != null && m_MarketPropertiesTable.ContainsKey(_key))
            return m_MarketPropertiesTable[_key];
        else
            return null;
    }

    public int GetDungeonDifficultyLevel(FTK_dungeonEncounter.ID _id, MiniHexDungeon.DungeonType _type, FTK_realm.ID _realm, int _stageIndex, int _level, int _instanceID)
    {
        // An encounter-specific override wins; otherwise the type table must contain _type, or its
        // indexer throws.
        if (m_DungeonDefOverride != null && m_DungeonDefOverride.ContainsKey(_id))
            return m_DungeonDefOverride[_id].GetDifficulty(_id, _type, _realm, _stageIndex, _level, _instanceID);
        else
            return m_DungeonDefType[_type].GetDifficulty(_id, _type, _realm, _stageIndex, _level, _instanceID);
    }

    public WeatherManager.RainType GetRainType(FTK_realm.ID _realm)
    {
        // Order of precedence: the game-wide override, then Normal for realm None, then the realm
        // database value.
        if (m_OverrideRainType)
        {
            return m_RainType;
        }
        else if (_realm == FTK_realm.ID.None)
        {
            return WeatherManager.RainType.Normal;
        }
        else
        {
            return FTK_realmDB.Get(_realm).m_RainType;
        }
    }

    /// <summary>
    /// The game definition can override the storm type found in the realm data base. It's in a conditional to set the StormType without damaging the game definition.
    /// </summary>
    /// <param name="_realm"></param>
    /// <returns></returns>
    public WeatherManager.StormType GetStormType(FTK_realm.ID _realm)
    {
        // Same precedence as GetRainType, except that realm None yields StormType.None.
        if (m_OverrideStormType)
        {
            return m_StormType;
        }
        else if (_realm == FTK_realm.ID.None)
        {
            return WeatherManager.StormType.None;
        }
        else
        {
            return FTK_realmDB.Get(_realm).m_StormType;
        }
    }


    public T GetActiveGameState<T>() where T:class
    {
        if (_activeGameStates != null)
        {
            for(int i=0;i<_activeGameStates.Count;i++)
            {
                // Matches the exact runtime type only, so an instance of a subclass of T is not
                // returned; the first match wins, and none gives null.
                if(_activeGameStates[i].GetType()== typeof(T))
                {
                    return _activeGameStates[i] as T;
                }
            }
        }
        return default(T);
    }

    /// <summary>
    /// Creates the active list on first use. A state already in the list is logged and neither
    /// added nor activated again; a new one is added before ActivateGameState runs with
    /// pResumeGame.
    /// </summary>
    public void AddToActiveGameStates(bool pResumeGame, List<GameStateBase> pStates)
    {
        if(pStates !=null && pStates.Count > 0)
        {
            for (int i = 0; i < pStates.Count; i++)
            {
                if (_activeGameStates == null) _activeGameStates = new List<GameStateBase>();
                if (_activeGameStates.Contains(pStates[i]))
                {
                    Debug.LogError("This" + pStates[i].GetType() + " already exists in active list");
                }
                else
                {
                    Debug.Log("Adding "+ pStates[i].GetType() +" to active states");
                    _activeGameStates.Add(pStates[i]);
                    pStates[i].ActivateGameState(pResumeGame);
                }
            }
        }
    }

    public void RemoveFromActiveGameStates(List<GameStateBase> pStates)
    {
        if (pStates != null && pStates.Count > 0)
        {
            if(_activeGameStates == null)
            {
                Debug.LogError("There are no active game states!");
            }
            else
            {
                for (int i = 0; i < pStates.Count; i++)
                {
                    
                    // Each state is deactivated only if it was in the list; unknown states are
                    // logged and skipped.
                    if (_activeGameStates.Contains(pStates[i]))
                    {
                        Debug.Log("Removing " + pStates[i].GetType() + " from active states");
                        _activeGameStates.Remove(pStates[i]);
                        pStates[i].DeactivateGameState();
                    }
                    else
                    {
                        Debug.LogError("This " + pStates[i].GetType() + " is not in active list");
                    }
                }
            }
        }
    }

    #region Mod Work
    [JsonIgnore] [SerializeRules(false)] private RealmProperties _oceanRealmProperties { get; set; }
    /// <summary>
    /// Cache for GetStartGamePOI_MCOnly; null means no start POI has been chosen yet.
    /// </summary>
    [JsonIgnore] [SerializeRules(false)] private MiniHexInfo _startGamePOI { get; set; }
    [JsonIgnore] [SerializeRules(false)] private FTK_realm.ID _oceanRealmID { get; set; }
    [JsonIgnore] [SerializeRules(false)] private List<GameStateBase> _activeGameStates { get; set; }
    [JsonIgnore] [SerializeRules(false)] private Dictionary<FTK_enemyCombat.ID, Dictionary<string, object>> _enemyGEOverrides { get; set; }
    [SerializeRules(false)] [JsonIgnore] private Dictionary<string, UserNPC> _userNPCs { get; set; }
    
    /// <summary>
    /// Returns the enemyGE override value. Only works for int, float, bool, string.
    /// </summary>
    /// <param name="pEnemy"></param>
    /// <returns></returns>
    public Dictionary<string,object> GetEnemyGEOverride(FTK_enemyCombat.ID pEnemy)
    {
        try
        {
            // A missing enemy key, or a dictionary not yet built, is caught and gives null.
            return _enemyGEOverrides[pEnemy];
        }
        catch
        {
            return null;
        }
    }

    public UserNPC GetUserNPC(string pUserNPC)
    {
        try
        {
            return _userNPCs[pUserNPC];
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Reads every .txt file in the mod folder's enemies directory. The file name must parse to an
    /// enemy ID, and the JSON object becomes a name-to-value map; Newtonsoft returns JSON integers
    /// as long and decimals as double.
    /// </summary>
    private void _findAllEnemyGEOverrides()
    {
        // The dictionary survives repeated Initialize calls, so reloading overwrites enemies that
        // still have files and keeps the rest.
        if (_enemyGEOverrides == null) _enemyGEOverrides = new Dictionary<FTK_enemyCombat.ID, Dictionary<string, object>>();

        DirectoryInfo dir = _getModFolder("enemies");
        if (dir.Exists)
        {
            FileInfo[] files = dir.GetFiles("*.txt");
            foreach (FileInfo f in files)
            {
                try
                {
                    string enemyName = Path.GetFileNameWithoutExtension(f.FullName);
                    FTK_enemyCombat.ID pEnemy = FTK_enemyCombat.GetEnum(enemyName);
                    if (pEnemy != FTK_enemyCombat.ID.None)
                    {
                        //1. Creates a map of string to object. Works for integers
                        _enemyGEOverrides[pEnemy] =(JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(f.FullName)));
                        
                        Debug.Log("GEOVERRIDE: Successfully Found " + enemyName);
                    }
                    else
                    {
                        Debug.LogError("GEOVERRIDE: " + f.Name + " is not a valid enemy ID");
                    }
                }
                catch(System.Exception e)
                {
                    // Each file has its own try, so one malformed file is logged without stopping
                    // the others.
                    Debug.LogError("GEOVERRIDE: " + f.Name + " is not setup properly for enemy override: "+e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Each subdirectory of the mod folder's npcs directory is one NPC, keyed by the folder name
    /// and read from the first .txt file returned; subfolders without a .txt file are skipped.
    /// </summary>
    private void _findAllUserNPCs()
    {
        if (_userNPCs == null) _userNPCs = new Dictionary<string, UserNPC>();

        DirectoryInfo dir = _getModFolder("npcs");
        if (dir.Exists)
        {
            DirectoryInfo[] subDirs = dir.GetDirectories();
            foreach(DirectoryInfo d in subDirs)
            {
                //get all the files in the directory exept the image
                FileInfo[] files = d.GetFiles("*.txt");
                if(files.Length >0)
                {
                    // Takes the folder name from the file path, so npcs/Guard/info.txt is stored
                    // under the key Guard.
                    string pFolderName = Path.GetFileName(Path.GetDirectoryName(files[0].FullName));
                    try
                    {
                        _userNPCs[pFolderName] = JsonConvert.DeserializeObject<UserNPC>(File.ReadAllText(files[0].FullName));
                        Texture2D pImage = FTKUtil.LoadImage(FTKUtil.GetImageFile(files[0].DirectoryName, UserNPC.NPC_PORTRAIT));
                        if (pImage)
                        {
                            // The portrait uses the whole texture with a centered pivot; a missing
                            // image leaves Portrait unset without failing the load.
                            _userNPCs[pFolderName].Portrait = Sprite.Create(pImage, new Rect(0, 0, pImage.width, pImage.height), new Vector2(0.5f, 0.5f));
                        }
                        Debug.Log("USER_NPC: Successfully Found " + pFolderName);
                    }
                    catch(System.Exception e)
                    {
                        Debug.LogError(e);
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Joins m_ModFolderPath and the name with the platform separator; the default empty name
    /// yields the mod root followed by a separator.
    /// </summary>
    private DirectoryInfo _getModFolder(string pFolderName = "")
    {
        return new DirectoryInfo(m_ModFolderPath + Path.DirectorySeparatorChar + pFolderName);
    }
    #endregion
    /// <summary>
    /// This is where we switch the quest to accept the pirate end game.
    /// This isn't really a great way of doing it, just easier than changing all the references through the entire game.
    /// </summary>
    /// <returns></returns>
    public bool IsPirateAdventure()
    {
        Debug.LogWarning("Stop using this!");
        // Compares the save file name after lowercasing, so any capitalization of pirates matches.
        return (m_SaveFileName.ToLower() == "pirates");
    }

    // Function to find where players end up in mini stone hero dungeons. 
    public Dictionary<CharacterOverworld, MiniHexStoneHero.StoneHeroType> GetPlayersRanking()
    {
        // The current player always takes gold when ranking is enabled. With two players the other
        // gets silver; with three the other two are compared; with any other count only the
        // current player is ranked.
        Dictionary<CharacterOverworld, MiniHexStoneHero.StoneHeroType> returnValue = new Dictionary<CharacterOverworld, MiniHexStoneHero.StoneHeroType>();

        if (m_PlayersRankBy == RankBy.None)  // if m_PlayerRankBy set to none - every player gets a bronze stone hero
        {
            foreach (CharacterOverworld c in FTKHub.Instance.m_CharacterOverworlds)
            {
                returnValue.Add(c, MiniHexStoneHero.StoneHeroType.StoneHeroBronze);
            }

            return returnValue;
        }
        else // for rankby gold and xp.
        {
            List<CharacterOverworld> TempList = new List<CharacterOverworld>(FTKHub.Instance.m_CharacterOverworlds);
            returnValue.Add(GameLogic.Instance.GetCurrentCOW(), MiniHexStoneHero.StoneHeroType.StoneHeroGold);
            TempList.Remove(GameLogic.Instance.GetCurrentCOW());

            if (FTKHub.Instance.m_CharacterOverworlds.Count == 2)
            {
                returnValue.Add(TempList[0], MiniHexStoneHero.StoneHeroType.StoneHeroSilver);
            }
            else if (FTKHub.Instance.m_CharacterOverworlds.Count == 3)
            {
                // Gold ranks by m_Gold; XP, and any value other than Gold, ranks by m_PlayerXP.
                Func<CharacterOverworld, int> compareByFunction = null;
                if (m_PlayersRankBy == RankBy.Gold)
                {
                    compareByFunction = x => x.m_CharacterStats.m_Gold;
                }
                else
                {
                    compareByFunction = x => x.m_CharacterStats.m_PlayerXP;
                }

                // A tie gives both silver; otherwise the higher gets silver and the lower bronze,
                // for example 50 gold against 30 gives silver and bronze.
                if (compareByFunction(TempList[0]) == compareByFunction(TempList[1]))
                {
                    returnValue.Add(TempList[0], MiniHexStoneHero.StoneHeroType.StoneHeroSilver);
                    returnValue.Add(TempList[1], MiniHexStoneHero.StoneHeroType.StoneHeroSilver);
                }
                else if (compareByFunction(TempList[0]) > compareByFunction(TempList[1]))
                {
                    returnValue.Add(TempList[0], MiniHexStoneHero.StoneHeroType.StoneHeroSilver);
                    returnValue.Add(TempList[1], MiniHexStoneHero.StoneHeroType.StoneHeroBronze);
                }
                else
                {
                    returnValue.Add(TempList[1], MiniHexStoneHero.StoneHeroType.StoneHeroSilver);
                    returnValue.Add(TempList[0], MiniHexStoneHero.StoneHeroType.StoneHeroBronze);
                }
            }

            return returnValue;
        }
    }

    /// <summary>
    /// Writes each quest hash and its story quest ID as indented JSON under Application.dataPath,
    /// named after the save file; ComputeMapInfo must have built _questHashLookup first.
    /// </summary>
    public void MapQuestHashesToFile()
    {
        Dictionary<int, string> fileMap = new Dictionary<int, string>();
        foreach (int index in _questHashLookup.Keys)
        {
            string error = _questHashLookup[index].m_StoryQuestID;
            fileMap.Add(index, error);
        }
        FileSystemHelper.PutFile(Application.dataPath + "/hashmap_output_" +m_SaveFileName+ ".json", JsonConvert.SerializeObject(fileMap, Formatting.Indented));
    }
    #endregion

    #region Data
    /// <summary>
    /// Per-run progress that is saved and restored, unlike the JsonIgnore lookups on
    /// GameDefinition.
    /// </summary>
    [Serializable]
    public class Data
    {
        //  Functions
        #region Sumary Function
        public int m_MainDungeonCleared = 0;
        public int m_MiniDungeonCleared = 0;
        public int m_SeaCaveCleared = 0;
        public string m_StageID;
        public string m_StoryQuestID;
        public List<bool> m_StageCompleted;
        public List<AllocDestRealmData> m_AllocDestRealm;
        //what level the progression system is at
        public int m_ProgressionTier;

        public Data(GameDefinition _gdef)
        {
            // The argument only sets capacity; the list starts empty and gets one false entry per
            // stage below, in m_Stages order.
            m_StageCompleted = new List<bool>(_gdef.m_Stages.Count);

            m_AllocDestRealm = new List<AllocDestRealmData>(_gdef.m_Stages.Count);

            foreach (GameStage s in _gdef.m_Stages)
            {
                // Only logs a null m_ActualRealms; the AllocDestRealmData constructor still
                // receives it on the next line.
                if(s.m_ActualRealms == null)
                {
                    Debug.LogError("Actual Realms has no value");
                }

                AllocDestRealmData d = new AllocDestRealmData(s.m_ActualRealms);

                m_AllocDestRealm.Add(d);

                m_StageCompleted.Add(false);
            }

            // Starts the run at the first stage's first quest, so m_Stages needs at least one
            // stage with at least one quest.
            m_StageID = _gdef.m_Stages[0].m_ThisStageID;
            m_StoryQuestID = _gdef.m_Stages[0].m_Quests[0].m_StoryQuestID;
            m_MainDungeonCleared = 0;
            m_MiniDungeonCleared = 0;
            m_SeaCaveCleared = 0;
            m_ProgressionTier = 0;
        }

        /// <summary>
        /// Dungeon types other than Main, Mini and SeaCave are not counted.
        /// </summary>
        public void TallyClearedDungeon(MiniHexDungeon.DungeonType pType)
        {
            switch (pType)
            {
                case MiniHexDungeon.DungeonType.Main:
                    m_MainDungeonCleared++;
                    break;
                case MiniHexDungeon.DungeonType.Mini:
                    m_MiniDungeonCleared++;
                    break;
                case MiniHexDungeon.DungeonType.SeaCave:
                    m_SeaCaveCleared++;
                    break;
            }
        }

        #endregion

    }

    /// <summary>
    /// For one stage, holds the realms whose database entry is flagged m_Allocated, in shuffled
    /// order, and hands them out in rotation.
    /// </summary>
    [Serializable]
    public class AllocDestRealmData
    {
        public int m_AllocDestUsedIndex = 0;
        public List<FTK_realm.ID> m_AllocDestRealm;

        public AllocDestRealmData(List<FTK_realm.ID> _stageRealms)
        {
            m_AllocDestRealm = new List<FTK_realm.ID>();
            //copy it into editable list and shuffle it

            for (int i=0; i < _stageRealms.Count;i++)
            {
                if(FTK_realmDB.Get(_stageRealms[i]).m_Allocated)
                    m_AllocDestRealm.Add(_stageRealms[i]);

            }
            m_AllocDestRealm.Shuffle();
            
            m_AllocDestUsedIndex = 0;
        }

        public FTK_realm.ID PopDestRealm()
        {
            FTK_realm.ID returnValue = m_AllocDestRealm[m_AllocDestUsedIndex];

            // Wraps with modulo, so with three realms the indices go 0, 1, 2, 0 and so on. An
            // empty list throws on the read above before this line runs.
            m_AllocDestUsedIndex = (m_AllocDestUsedIndex + 1) % m_AllocDestRealm.Count;

            return returnValue;
        }
    }

    /// <summary>
    /// Holds a game definition and its stages as named string records, with quests nested as a
    /// tree.
    /// </summary>
    [Serializable]
    public class GameDefinitionSerialize
    {
        public string m_GOName;
        public string m_GameDefinition;


        public List<StageData> m_GameStages;

        public GameDefinitionSerialize()
        {

        }

        [Serializable]
        public class StageData
        {
            public string m_GOName;
            public string m_Data;

            public List<QuestData> m_SubEvents;

            /// <summary>
            /// The body is empty, so every field stays at its default value.
            /// </summary>
            public StageData(GameStage _gs)
            {

            }
        }

        [Serializable]
        public class QuestData
        {
            /// <summary>
            /// Marks whether a QuestData record holds a story quest or a story event; m_SubEvents
            /// nests further records of either kind.
            /// </summary>
            public enum DataType
            {
                StoryQuest,
                StoryEvent
            }

            public string m_GOName;
            public DataType m_Type;
            public string m_Data;
            public List<QuestData> m_SubEvents;

        }
    }
    #endregion
}
