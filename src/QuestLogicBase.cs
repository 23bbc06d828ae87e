/*
 * Holds the runtime state of one quest and builds it either from a story quest definition or from
 * side quest properties. The quest then picks destinations, commences on the master client, has
 * its completion checked, and finishes through OnCompleteQuest. Concrete subclasses are picked by
 * quest type in the static factory methods, either by reflection or through a JSON round-trip, and
 * the base virtuals that throw must be overridden there. Multi quests refer to their sub-quests
 * only by ID through GameLogic.Instance.GetQuestByID, and many queries are passed on to the
 * current sub-quest. A cached array of 15 message strings feeds the localized one-line text. After
 * a save loads, PostDeserialized and CorrectQuestPropertiesAtLoadGame repair older or partial
 * state.
 */
using System;
using System.Collections.Generic;
using FTK;
using GridEditor;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Fields without JsonIgnore or NonSerialized are written to save data, so adding or renaming one
/// changes what loads. Fields marked JsonIgnore and the cached properties are rebuilt at runtime.
/// </summary>
public class QuestLogicBase
{
    /// <summary>
    /// Maps each quest type to the localization key of its one-line description. BountySiege reuses
    /// the Bounty key, and PlayerPickOneChosen reuses the PlayerPickOne key. OpenEnded and
    /// RandomPickOneSideQuest have no entry, so GetOneLineDesc throws KeyNotFoundException for them
    /// unless the quest definition supplies an override.
    /// </summary>
    public static Dictionary<QuestLogicBase.Type, string> OneLinerLookup = new Dictionary<QuestLogicBase.Type, string>()
    {
        {
            QuestLogicBase.Type.Visit,
            "STR_Visit_OneLine"
        },
        {
            QuestLogicBase.Type.Delivery,
            "STR_Delivery_OneLine"
        },
        {
            QuestLogicBase.Type.Fetch,
            "STR_Fetch_OneLine"
        },
        {
            QuestLogicBase.Type.Fetch2,
            "STR_Fetch2_OneLine"
        },
        {
            QuestLogicBase.Type.Bounty,
            "STR_Bounty_OneLine"
        },
        {
            QuestLogicBase.Type.BountySiege,
            "STR_Bounty_OneLine"
        },
        {
            QuestLogicBase.Type.Dungeon,
            "STR_Dungeon_OneLine"
        },
        {
            QuestLogicBase.Type.MiniEncounter,
            "STR_MiniEncounter_OneLine"
        },
        {
            QuestLogicBase.Type.Multi,
            "STR_Multi_OneLine"
        },
        {
            QuestLogicBase.Type.MultiMainDungeons,
            "STR_Multi_MainDungeonsOneLine"
        },
        {
            QuestLogicBase.Type.MultiSequential,
            "N/A"
        },
        {
            QuestLogicBase.Type.RandomPickOne,
            "N/A"
        },
        {
            QuestLogicBase.Type.PlayerPickOne,
            "STR_Multi_PlayerPickOneLine"
        },
        {
            QuestLogicBase.Type.PlayerPickOneChosen,
            "STR_Multi_PlayerPickOneLine"
        },
        {
            QuestLogicBase.Type.ArenaChallenge,
            "STR_Arena_OneLine"
        }
    };
    /// <summary>
    /// Holds exactly two types, ArenaChallenge and BountySiege.
    /// </summary>
    public static QuestLogicBase.Type[] CombatPOIQuestTypes = new QuestLogicBase.Type[2]
    {
        QuestLogicBase.Type.ArenaChallenge,
        QuestLogicBase.Type.BountySiege
    };
    /// <summary>
    /// Both data-driven constructors reset this to FTKPlayerID.Null.
    /// </summary>
    public FTKPlayerID m_QuestItemGivenTo;
    public int m_QuestID;
    public QuestLogicBase.Type m_Type;
    public FTK_itembase.ID m_RewardItem = FTK_itembase.ID.None;
    public FTK_talkingHead.ID m_QuestTalker;
    public FTK_talkingHead.ID m_GoToPerson;
    /// <summary>
    /// -1 means no template. When m_IsSpecialQuestTemplate is set, AssignDescription casts this
    /// value to FTK_questTemplateSpecial.ID.
    /// </summary>
    public int m_QuestTemplateID = -1;
    public int m_RewardLevel;
    public QuestLogicBase.Reward m_RewardType;
    public int m_RewardAmount;
    /// <summary>
    /// Hash of the story quest definition. Zero marks a side quest (see HasQuestDefID), and the
    /// non-serialized m_QuestDef is looked up again from this value.
    /// </summary>
    public int m_StoryQuestID;
    public FTK_questOneLine.ID m_OnelineID;
    public FTK_itembase.ID m_DeliveryItem;
    /// <summary>
    /// ID of the parent multi quest, or 0 when there is none. Several methods test for 0 before
    /// calling GetQuestByID.
    /// </summary>
    public int m_MasterQuestID;
    public QuestLogicBase.DeliveryType m_DeliveryType;
    public int m_DeliveryAmount;
    public FTK_enemySet.ID m_EnemySetID = FTK_enemySet.ID.None;
    /// <summary>
    /// m_Destination is the first target. m_Destination2 is the second one, used after a fetch item
    /// is picked up, and it is copied from the first when left unset.
    /// </summary>
    public HexLandID m_StartHex;
    public HexLandID m_Destination;
    public HexLandID m_Destination2;
    /// <summary>
    /// -99 means the stage index has not been resolved. CorrectQuestPropertiesAtLoadGame replaces
    /// it with the realm's first stage index.
    /// </summary>
    public int m_DestStageIndex = -99;
    public int m_DestStageIndex2 = -99;
    public FTK_realm.ID m_DestRealm;
    public FTK_realm.ID m_DestRealm2;
    public FTK_progressionTier.ID m_ProgressTier;
    /// <summary>
    /// Latched to true by CheckIsComplete and never cleared in this class. GetMultiOneCurrent uses
    /// it to find the active sub-quest.
    /// </summary>
    public bool m_IsCompleted;
    public bool m_GeneratedProperly;
    public bool m_ShowLootsWhenComplete;
    public bool m_ShowDeliveryItems;
    public bool m_RemoveGivenItems;
    public FTK_chooseReward.ID m_ChooseReward = FTK_chooseReward.ID.None;
    public bool m_IsItemPickedUp;
    public bool m_IsSpecialQuestTemplate;
    public bool m_IsLootGiven;
    public bool m_IsStapleQuest;
    public bool m_IsLastQuest;
    /// <summary>
    /// -1 means not yet commenced. Commence records the round number only once, and
    /// IsExpiredSideQuest and CheckIsCompleteNotSet both treat -1 as not started.
    /// </summary>
    public int m_CommenceAtRound = -1;
    /// <summary>
    /// Sub-quest IDs are resolved through GameLogic.Instance.GetQuestByID. The order matters,
    /// because GetMultiOneCurrent returns the first incomplete entry.
    /// </summary>
    public List<int> m_SubQuestIDs = new List<int>();
    public float m_RewardsPerHex;
    /// <summary>
    /// Not saved. AssignDescription fills it from either the special template table or the one-line
    /// table.
    /// </summary>
    [JsonIgnore]
    public string m_SideQuestDescriptionID;
    /// <summary>
    /// Not saved. QuestDefFillOutInfo or AssignDescription fills it, and GetLocalizedOneLineDesc
    /// uses it as the localization key.
    /// </summary>
    [JsonIgnore]
    public string m_OneLineDesc;
    /// <summary>
    /// Delegates created lazily in _getHexLandSpawnDestination and then reused, so repeated
    /// destination searches share one instance of each.
    /// </summary>
    private static System.Func<HexLand, bool> s_validPoiTargetLand;
    private static System.Func<HexLand, bool> s_validPoiTarget;
    /// <summary>
    /// Runtime-only link to the definition. GetQuestDef reloads it from m_StoryQuestID when it is
    /// missing.
    /// </summary>
    [NonSerialized]
    [JsonIgnore]
    public QuestDefBase m_QuestDef;
    /// <summary>
    /// Saved with the quest. PostDeserialized rebuilds it when a save left it empty.
    /// </summary>
    public List<EncounterData> m_Encounters = new List<EncounterData>();
    /// <summary>
    /// When set, CheckIsComplete and IsRawComplete report completion whatever the world state is.
    /// It is not saved.
    /// </summary>
    [JsonIgnore]
    public bool m_IsForceComplete;
    /// <summary>
    /// Set on a master quest in PostDeserialized when a child definition becomes a side quest. It
    /// holds that child's quest ID.
    /// </summary>
    [JsonIgnore]
    public int m_AdditionalCommenceQuest;

    /// <summary>
    /// Parameterless constructor used by Newtonsoft.Json when loading saves and when re-typing in
    /// _getNewQuestLogicTypeInstanceFromOldQuestLogic.
    /// </summary>
    public QuestLogicBase()
    {
    }

    /// <summary>
    /// Reached through GetQuestLogicTypeInstance, which uses Activator with a single Type argument,
    /// so each subclass needs a matching constructor.
    /// </summary>
    public QuestLogicBase(QuestLogicBase.Type _questType)
    {
        this.SetQuestType(_questType);
    }

    /// <summary>
    /// Builds a story quest from its definition. It clears all hex IDs, copies definition data, and
    /// chooses destinations only for the current quest. It then mirrors the first destination into
    /// the second when needed, records both hexes in the caller's shared list, and finally runs the
    /// subclass hook.
    /// </summary>
    public QuestLogicBase(QuestDefBase _questDef, HexLandID _start, bool pIsCurrent, int _masterQuestID, List<HexLand> pDestHexes)
    {
        this.m_MasterQuestID = _masterQuestID;
        this.m_Destination = this.m_Destination2 = this.m_StartHex = HexLandID.NullHexLandID;
        this.m_QuestItemGivenTo = FTKPlayerID.Null;
        this.m_ShowDeliveryItems = false;
        this.m_ShowLootsWhenComplete = false;
        this.m_StoryQuestID = _questDef.HashID;
        this.m_StartHex = _start;
        this.m_QuestDef = _questDef;
        this.m_IsCompleted = false;
        // An explicit go-to person on the definition wins. Otherwise the stage's regional message
        // talker is used.
        this.m_GoToPerson = _questDef.m_GoToPersonOverride == FTK_talkingHead.ID.None ? _questDef.m_Stage.m_RegionalMessageTalker : _questDef.m_GoToPersonOverride;
        // True only for the last quest of the last stage. Either condition alone is not enough.
        this.m_IsLastQuest = _questDef.IsLastQuestOfStage && _questDef.m_Stage.IsLastStage();
        this.SetQuestType(_questDef.GetQuestType());
        // Quests that are not current keep a null destination here. LateDetermineDestinations
        // chooses one for them later.
        if (HexLandID.IsNull(this.m_Destination) && pIsCurrent)
            this.DetermineDestinations(pDestHexes);
        // A quest with a single target still gets a valid second destination, realm and stage, so
        // code that switches to m_Destination2 after pickup keeps working.
        if (HexLandID.IsNull(this.m_Destination2))
        {
            this.m_Destination2 = this.m_Destination;
            this.m_DestRealm2 = this.m_DestRealm;
            this.m_DestStageIndex2 = this.m_DestStageIndex;
        }
        // The Contains checks keep the shared list free of duplicate hexes when several quests
        // pick the same place. The same list was just passed to DetermineDestinations.
        if (pDestHexes != null)
        {
            if (!HexLandID.IsNull(this.m_Destination) && !pDestHexes.Contains(this.m_Destination.GetHexLand()))
                pDestHexes.Add(this.m_Destination.GetHexLand());
            if (!HexLandID.IsNull(this.m_Destination2) && !pDestHexes.Contains(this.m_Destination2.GetHexLand()))
                pDestHexes.Add(this.m_Destination2.GetHexLand());
        }
        // Called last so the virtual subclass hook sees every field already set.
        this.InitializeFromQuestDef(_questDef);
    }

    /// <summary>
    /// Builds a side quest from generated properties. m_StoryQuestID stays 0, so HasQuestDefID is
    /// false and every definition-based branch is skipped.
    /// </summary>
    public QuestLogicBase(SideQuestProperties _sideQuest)
    {
        this.m_Destination = this.m_Destination2 = this.m_StartHex = HexLandID.NullHexLandID;
        this.m_Type = _sideQuest.m_QuestType;
        this.m_QuestItemGivenTo = FTKPlayerID.Null;
        this.m_IsItemPickedUp = false;
        this.m_ShowDeliveryItems = false;
        this.m_ShowLootsWhenComplete = false;
        this.m_StartHex = _sideQuest.m_StartHex.GetHexLandID();
        this.m_Destination = _sideQuest.m_Destination.GetHexLandID();
        this.m_Destination2 = _sideQuest.m_Destination2.GetHexLandID();
        this.m_DestRealm = _sideQuest.m_DestRealm;
        this.m_DestRealm2 = _sideQuest.m_DestRealm2;
        this.m_DestStageIndex = _sideQuest.m_DestStageIndex;
        this.m_DestStageIndex2 = _sideQuest.m_DestStageIndex2;
        this.m_DeliveryItem = _sideQuest.m_DeliveryItem;
        this.m_RewardAmount = _sideQuest.m_RewardAmount;
        this.m_RewardItem = _sideQuest.m_RewardItem;
        this.m_RewardType = _sideQuest.m_RewardType;
        this.m_RemoveGivenItems = _sideQuest.m_RemoveGivenItems;
        this.m_ShowLootsWhenComplete = _sideQuest.m_ShowLootsWhenComplete;
        this.m_ShowDeliveryItems = _sideQuest.m_ShowDeliveryItems;
        this.m_IsSpecialQuestTemplate = _sideQuest.m_IsSpecialQuestTemplate;
        this.m_IsStapleQuest = _sideQuest.m_IsStapleQuest;
        this.m_QuestTemplateID = _sideQuest.m_QuestTemplateID;
        // Enemy IDs become strings for the encounter parameters. With two enemies the array has
        // length 2. With no enemies and no enemy set, no encounter is added.
        string[] pEncounterParam = new string[_sideQuest.m_Enemies.Count];
        for (int index = 0; index < _sideQuest.m_Enemies.Count; ++index)
            pEncounterParam[index] = _sideQuest.m_Enemies[index].ToString();
        if (pEncounterParam.Length > 0 || _sideQuest.m_EnemySetID != FTK_enemySet.ID.None)
            this.m_Encounters.Add(new EncounterData(MiniHexDungeon.EncounterType.Enemy, (int) _sideQuest.m_EnemySetID, pEncounterParam, (StoryEvent.Event[]) null));
        // The enemy set is stored even when it is None. GetRewards and BuildSideQuestEncounterList
        // branch on it.
        this.m_EnemySetID = _sideQuest.m_EnemySetID;
        this.m_OnelineID = _sideQuest.m_OneLineID;
    }

    /// <summary>
    /// Caches for the two destination hexes, filled by GetHexLandDestination. They are not saved,
    /// and they go stale if the IDs change without a refresh.
    /// </summary>
    [JsonIgnore]
    private HexLand _hexLandDestination { get; set; }

    [JsonIgnore]
    private HexLand _hexLandDestination2 { get; set; }

    protected List<QuestLogicBase> _questsToDisplay { get; set; }

    private string[] _messageParams { get; set; }

    /// <summary>
    /// Resolves both destination hexes and caches them, resolving again only when a cache is null
    /// or _forceRefresh is set. It returns the second destination once the item has been picked up
    /// and the first one otherwise.
    /// </summary>
    public HexLand GetHexLandDestination(bool _forceRefresh = false)
    {
        if (this._hexLandDestination == null || _forceRefresh)
            this._hexLandDestination = this.m_Destination.GetHexLand();
        if (this._hexLandDestination2 == null || _forceRefresh)
            this._hexLandDestination2 = this.m_Destination2.GetHexLand();
        return this.m_IsItemPickedUp ? this._hexLandDestination2 : this._hexLandDestination;
    }

    /// <summary>
    /// Forces a refresh, so the answer reflects the current destination IDs rather than the cached
    /// hexes.
    /// </summary>
    public bool HasDestination()
    {
        return this.GetHexLandDestination(true) != null;
    }

    /// <summary>
    /// Points both destinations at one hex and refreshes the caches at once, so later calls do not
    /// return the old hex.
    /// </summary>
    public void OverrideHexLandDestination(HexLandID _newHex)
    {
        this.m_Destination2 = this.m_Destination = _newHex;
        this.GetHexLandDestination(true);
    }

    /// <summary>
    /// Only commenced side quests can expire. Story quests and quests with m_CommenceAtRound == -1
    /// never do. For example, with a lifetime of 10 and a commence round of 4, the quest is expired
    /// from round 14 on.
    /// </summary>
    public bool IsExpiredSideQuest()
    {
        if (this.HasQuestDefID() || this.m_CommenceAtRound == -1 || GameFlow.Instance.m_RoundCount - this.m_CommenceAtRound < GameLogic.SideQuestLifeTime)
            return false;
        return true;
    }

    /// <summary>
    /// Must be overridden by each concrete quest type. The base throws.
    /// </summary>
    public virtual bool ValidForQuest()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Subclass test of whether the quest's goal is met for the given character.
    /// CheckIsCompleteNotSet calls it.
    /// </summary>
    public virtual bool IsCompleteState(CharacterOverworld pCurrentCOW)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Subclass hook that places a story quest on a hex once DetermineDestinations has set the
    /// realm and stage.
    /// </summary>
    protected virtual void _determineDestinationFromQuestDef(List<HexLand> pDestList = null, bool _forceNewLocation = false)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Commence calls this only on the master client. Subclasses can override it to wrap
    /// _internalCommenceQuest.
    /// </summary>
    protected virtual void _doCommenceQuest()
    {
        this._internalCommenceQuest();
    }

    protected virtual void _internalCommenceQuest()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Empty in the base. The story quest constructor calls it last.
    /// </summary>
    public virtual void InitializeFromQuestDef(QuestDefBase _questDef)
    {
    }

    /// <summary>
    /// Completed quests and multi quests are skipped. For the rest, any destination stage index
    /// still at -99 with a known realm is set to that realm's first stage index, for each of the
    /// two destinations independently.
    /// </summary>
    public void CorrectQuestPropertiesAtLoadGame()
    {
        if (this.IsRawComplete() || this is MultiQuestLogic)
            return;
        if (this.m_DestRealm != FTK_realm.ID.None && this.m_DestStageIndex == -99)
            this.m_DestStageIndex = GameLogic.Instance.GetGameDef().GetFirstStageIndexOfRealm(this.m_DestRealm);
        if (this.m_DestRealm2 == FTK_realm.ID.None || this.m_DestStageIndex2 != -99)
            return;
        this.m_DestStageIndex2 = GameLogic.Instance.GetGameDef().GetFirstStageIndexOfRealm(this.m_DestRealm2);
    }

    /// <summary>
    /// Built once and cached. An invisible quest shows nothing, and any other quest shows only
    /// itself. pSubQuestIndex is not used here, and m_QuestDef must be non-null on the first call.
    /// </summary>
    public virtual List<QuestLogicBase> GetActualQuestToDisplay(int pSubQuestIndex)
    {
        if (this._questsToDisplay == null)
            this._questsToDisplay = !this.m_QuestDef.m_IsInvisibleQuest ? new List<QuestLogicBase>() { this } : new List<QuestLogicBase>();
        return this._questsToDisplay;
    }

    /// <summary>
    /// The base ignores pUseRawType and returns the stored type. The method is virtual, so
    /// subclasses can report a different effective type.
    /// </summary>
    public virtual QuestLogicBase.Type GetQuestType(bool pUseRawType = false)
    {
        return this.m_Type;
    }

    public void SetQuestType(QuestLogicBase.Type pQuestType)
    {
        this.m_Type = pQuestType;
    }

    public bool IsQuestType(QuestLogicBase.Type pType)
    {
        return pType == this.GetQuestType();
    }

    /// <summary>
    /// True if any listed type matches. An empty argument list gives false.
    /// </summary>
    public bool IsQuestType(params QuestLogicBase.Type[] pTypes)
    {
        for (int index = 0; index < pTypes.Length; ++index)
        {
            if (this.IsQuestType(pTypes[index]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// A non-empty one-liner override on the definition takes priority over the per-type key in
    /// OneLinerLookup.
    /// </summary>
    public string GetOneLineDesc()
    {
        if (this.m_QuestDef != null && !string.IsNullOrEmpty(this.m_QuestDef.m_OnelinerOverride))
            return this.m_QuestDef.m_OnelinerOverride;
        return QuestLogicBase.OneLinerLookup[this.GetQuestType()];
    }

    /// <summary>
    /// The base always reports one encounter, whatever is in m_Encounters.
    /// </summary>
    public int GetEncounterCount()
    {
        return 1;
    }

    /// <summary>
    /// Builds the parameters on first use, when the array is empty, or when asked to refresh. The
    /// static slots are filled first and the player-dependent slots after, because SetMessageParams
    /// allocates a new array that SetMessageDynamicParams then writes into.
    /// </summary>
    public string[] GetMessageParams(bool _refresh = false)
    {
        if (this._messageParams == null || this._messageParams.Length == 0 || _refresh)
        {
            this.SetMessageParams();
            this.SetMessageDynamicParams();
        }
        return this._messageParams;
    }

    /// <summary>
    /// With pAsKeyInfo the value is wrapped as rich text in the story quest colour. Any exception,
    /// such as a null array or an index past 14, is logged instead of thrown.
    /// </summary>
    public void SetMessageParam(int pIndex, string pValue, bool pAsKeyInfo)
    {
        try
        {
            if (pAsKeyInfo)
                this._messageParams[pIndex] = FTKUI.GetKeyInfoRichText((Color32) VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, pValue);
            else
                this._messageParams[pIndex] = pValue;
        }
        catch (System.Exception ex)
        {
            Debug.LogError((object) ex.Message);
        }
    }

    /// <summary>
    /// Quest types whose sub-quests are all active together.
    /// </summary>
    public static bool IsMultiMany(QuestLogicBase.Type _t)
    {
        if (_t != QuestLogicBase.Type.Multi)
            return _t == QuestLogicBase.Type.MultiMainDungeons;
        return true;
    }

    public bool IsMultiMany()
    {
        return QuestLogicBase.IsMultiMany(this.GetQuestType());
    }

    /// <summary>
    /// Quest types where only one sub-quest is active at a time. Many getters pass on to
    /// GetMultiOneCurrent when this is true.
    /// </summary>
    public bool IsMultiOne()
    {
        switch (this.GetQuestType())
        {
            case QuestLogicBase.Type.RandomPickOne:
            case QuestLogicBase.Type.RandomPickOneSideQuest:
            case QuestLogicBase.Type.PlayerPickOneChosen:
            case QuestLogicBase.Type.MultiSequential:
                return true;
            default:
                return false;
        }
    }

    public bool IsMultiPickOne()
    {
        return this.GetQuestType() == QuestLogicBase.Type.PlayerPickOne;
    }

    public bool IsMultiPickOneChosen()
    {
        return this.GetQuestType() == QuestLogicBase.Type.PlayerPickOneChosen;
    }

    /// <summary>
    /// Tests the saved hash. HasQuestDef tests the runtime object, which can be null after a load
    /// until GetQuestDef runs.
    /// </summary>
    public bool HasQuestDefID()
    {
        return this.m_StoryQuestID != 0;
    }

    public bool HasQuestDef()
    {
        return this.m_QuestDef != null;
    }

    /// <summary>
    /// Loads the definition, links it back to this logic, and copies reward and enemy settings from
    /// it. Encounters are built only outside game start, since PostDeserialized handles saved
    /// games, and the one-liner key is resolved last.
    /// </summary>
    public void QuestDefFillOutInfo(bool pIsStartGame)
    {
        if (this.GetQuestDef(pIsStartGame) == null)
            return;
        this.m_QuestDef.MyQuestLogic = this;
        // The reward item is cleared. Story quests read their item rewards from the definition in
        // GetRewardItemArray instead.
        this.m_RewardItem = FTK_itembase.ID.None;
        if (this.m_QuestDef.m_ChooseReward != FTK_chooseReward.ID.None)
        {
            this.m_ChooseReward = this.m_QuestDef.m_ChooseReward;
            this.m_ShowLootsWhenComplete = true;
        }
        // Any reward items on the definition switch the reward type to Item and turn on the loot
        // display.
        if (this.m_QuestDef.m_RewardItems != null && this.m_QuestDef.m_RewardItems.Count > 0)
        {
            this.m_RewardType = QuestLogicBase.Reward.Item;
            this.m_ShowLootsWhenComplete = true;
        }
        this.m_EnemySetID = this.m_QuestDef.GetEnemySetID();
        if (!pIsStartGame)
            this.BuildQuestDefEncounterList();
        this.m_OneLineDesc = this.GetOneLineDesc();
        Debug.Log((object) (this.m_QuestDef.m_StoryQuestID + " QuestDefFillOut"));
    }

    /// <summary>
    /// Rebuilds m_Encounters from the definition at a difficulty computed once. Only the last
    /// encounter carries the quest win messages. With 3 encounters, index 2 gets them. An entry the
    /// definition returns as null is logged and skipped, so the list can be shorter than the count.
    /// </summary>
    public void BuildQuestDefEncounterList()
    {
        int encounterCount = this.m_QuestDef.GetEnemyEncounterCount();
        this.m_Encounters.Clear();
        int difficulty = this.GetDifficulty();
        for (int pEncounterIndex = 0; pEncounterIndex < encounterCount; ++pEncounterIndex)
        {
            MiniHexDungeon.RoomInfo encounter = this.m_QuestDef.GetEncounter(pEncounterIndex, difficulty);
            if (encounter != null)
            {
                OnlineText pOnlineWinMessage = null;
                OnlineText pOnlineWinMessageFriend = null;
                if (pEncounterIndex == encounterCount - 1)
                {
                    pOnlineWinMessage = new OnlineText(FTK.TextMisc.STR_lootQuestSuccess);
                    pOnlineWinMessageFriend = new OnlineText(FTK.TextMisc.STR_lootQuestDelivery);
                }
                EncounterData encounterData = new EncounterData(encounter);
                encounterData.Initialize(GameFlow.CombatType.Fight, null, 0, 0, 0, 0, 0, pOnlineWinMessage, pOnlineWinMessageFriend);
                this.m_Encounters.Add(encounterData);
            }
            else
                Debug.LogError((object) ("Failed to fill out Encounter Data for quest: " + this.m_QuestDef.m_StoryQuestID + " [Encounter Index: " + pEncounterIndex.ToString() + " of " + encounterCount.ToString() + "]"));
        }
    }

    /// <summary>
    /// Gives a side quest a single encounter. It comes from the enemy set when one exists,
    /// otherwise from the enemy type of a MiniHexEnemy point of interest at the destination. If
    /// neither exists, m_Encounters is left as it was.
    /// </summary>
    public void BuildSideQuestEncounterList()
    {
        if (this.m_EnemySetID != FTK_enemySet.ID.None)
        {
            this.m_Encounters = new List<EncounterData>();
            this.m_Encounters.Add(new EncounterData(new MiniHexDungeon.RoomInfo((List<StoryEvent.Event>) null, this.m_EnemySetID)));
        }
        else
        {
            if (this.GetHexLandDestination() == null || this.GetHexLandDestination().GetPOI() == null || !(this.GetHexLandDestination().GetPOI() is MiniHexEnemy))
                return;
            MiniHexEnemy poi = this.GetHexLandDestination().GetPOI() as MiniHexEnemy;
            this.m_Encounters = new List<EncounterData>();
            List<FTK_enemyCombat.ID> pEnemySet = new List<FTK_enemyCombat.ID>() { FTK_enemyCombat.GetEnum(poi.m_EnemyType) };
            int num = -1;
            MiniHexDungeon.RoomInfo pRoomInfo = new MiniHexDungeon.RoomInfo((List<StoryEvent.Event>) null, pEnemySet, num);
            this.m_Encounters.Add(new EncounterData(pRoomInfo));
        }
    }

    /// <summary>
    /// Allocates the 15 slots named by QuestMessageIndex and fills the static ones. These are
    /// Origin (0), Destination (1), GotoPerson (3), ThisRealm (4), DestRealm (5), Dungeon (8) and
    /// EndDungeon (11). Slot 8 can be written twice, and the start hex realm's main dungeon
    /// overwrites the destination realm's value.
    /// </summary>
    public virtual void SetMessageParams()
    {
        this._messageParams = new string[15];
        RealmProperties realmProperties = GameLogic.Instance.GetGameDef().GetRealmProperties(this.m_DestRealm, this.m_DestStageIndex);
        if (realmProperties == null)
            Debug.Log((object) ("RealmProperties do not exist yet for " + this.GetType().ToString() + ", " + this.m_QuestDef.m_StoryQuestID));
        HexLand hexLand = FTKHex.Instance.GetHexLand(this.m_StartHex);
        // The point-of-interest reference is tested as a Unity object. Without one, the origin
        // slot gets an empty coloured string.
        if (hexLand.m_POI)
            this.SetMessageParam(0, hexLand.m_POI.GetPOIDisplayValue(), true);
        else
            this.SetMessageParam(0, string.Empty, true);
        // GotoPerson and the destination realm's main dungeon are filled only for story quests.
        if (this.HasQuestDefID())
        {
            if (this.m_GoToPerson != FTK_talkingHead.ID.None)
                this.SetMessageParam(3, FTK_talkingHeadDB.GetDB().GetEntry(this.m_GoToPerson).GetDisplayName(), true);
            if (!HexLandID.IsNull(this.m_Destination) && realmProperties != null)
            {
                FTK_dungeonEncounter.ID mainDungeon = realmProperties.m_MainDungeon;
                this.SetMessageParam(8, MiniHexInfo.GetPOIDisplayValue(MiniHexInfo.MiniHexType.Dungeon, mainDungeon.ToString()), true);
            }
        }
        this.SetMessageParam(4, hexLand.GetRealmDisplayValue(), true);
        RealmProperties realmProperties1 = hexLand.GetRealmProperties();
        if (realmProperties1.m_MainDungeon != FTK_dungeonEncounter.ID.None)
        {
            MiniHexDungeon specificDungeon = FTKHex.Instance.GetSpecificDungeon(realmProperties1.m_MainDungeon, hexLand.m_HexInfo.m_Realm, hexLand.m_HexInfo.m_StageIndex);
            if (specificDungeon != null)
                this.SetMessageParam(8, specificDungeon.GetPOIDisplayValue(), true);
        }
        if (!HexLandID.IsNull(this.m_Destination) && this.m_Destination.GetHexLand().GetPOI())
            this.SetMessageParam(1, this.m_Destination.GetHexLand().GetPOI().GetPOIDisplayValue(), true);
        // The localization key comes from the realm enum name, as "STR_" + name + "Display".
        string str = "STR_" + this.m_DestRealm.ToString() + "Display";
        this.SetMessageParam(5, FTKHub.Localized<Google2u.TextLore>(str), true);
        MiniHexDungeon endDungeon = FTKHex.Instance.GetEndDungeon();
        this.SetMessageParam(11, endDungeon != null ? endDungeon.GetPOIDisplayValue() : string.Empty, true);
    }

    /// <summary>
    /// True when this quest has a parent and that parent is a MultiMainDungeons quest.
    /// </summary>
    private bool _isMultiMainDungeonsSub()
    {
        if (this.m_MasterQuestID != 0 && GameLogic.Instance.GetQuestByID(this.m_MasterQuestID).IsQuestType(QuestLogicBase.Type.MultiMainDungeons))
            return true;
        return false;
    }

    /// <summary>
    /// Counts completed sub-quests. With the flag set, only those whose definition uses the
    /// parent's completion event pool count. For example, three sub-quests with two complete, one
    /// of them using the pool, give 2, or 1 with the flag.
    /// </summary>
    public int GetSubQuestCompletedCount(bool _useParentCompleteEventPoolOnly = false)
    {
        int num = 0;
        foreach (int subQuestId in this.m_SubQuestIDs)
        {
            QuestLogicBase questById = GameLogic.Instance.GetQuestByID(subQuestId);
            if (questById.m_IsCompleted)
            {
                if (_useParentCompleteEventPoolOnly)
                {
                    if (questById.m_QuestDef.m_UseParentsCompleteEventsPool)
                        ++num;
                }
                else
                    ++num;
            }
        }
        return num;
    }

    /// <summary>
    /// Fills the player and progress slots. AllPlayers (13) gets one coloured name, or a localized
    /// format with two or three coloured names. With more than three players only the first three
    /// are used. Returns early when the array was never built.
    /// </summary>
    public void SetMessageDynamicParams()
    {
        if (this._messageParams == null)
            return;
        if (FTKHub.Instance.m_CharacterOverworlds != null && FTKHub.Instance.m_CharacterOverworlds.Count > 0)
        {
            if (FTKHub.Instance.m_CharacterOverworlds.Count == 1)
            {
                this.SetMessageParam(13, FTKHub.Instance.m_CharacterOverworlds[0].m_CharacterStats.m_CharacterName, true);
            }
            else
            {
                string str;
                if (FTKHub.Instance.m_CharacterOverworlds.Count == 2)
                {
                    string a = FTKHub.Localized<Google2u.TextLore>("STR_FORMAT_NAMES_2");
                    str = string.Format(a, (object) FTKUI.GetKeyInfoRichText((Color32) VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, FTKHub.Instance.m_CharacterOverworlds[0].m_CharacterStats.m_CharacterName), (object) FTKUI.GetKeyInfoRichText((Color32) VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, FTKHub.Instance.m_CharacterOverworlds[1].m_CharacterStats.m_CharacterName));
                }
                else
                {
                    string a = FTKHub.Localized<Google2u.TextLore>("STR_FORMAT_NAMES_3");
                    str = string.Format(a, (object) FTKUI.GetKeyInfoRichText((Color32) VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, FTKHub.Instance.m_CharacterOverworlds[0].m_CharacterStats.m_CharacterName), (object) FTKUI.GetKeyInfoRichText((Color32) VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, FTKHub.Instance.m_CharacterOverworlds[1].m_CharacterStats.m_CharacterName), (object) FTKUI.GetKeyInfoRichText((Color32) VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, FTKHub.Instance.m_CharacterOverworlds[2].m_CharacterStats.m_CharacterName));
                }
                this.SetMessageParam(13, str, false);
            }
        }
        // For a sub-quest of a MultiMainDungeons parent, slot 12 holds how many of the parent's
        // sub-quests are not complete. Four sub-quests with one complete give "3".
        if (this._isMultiMainDungeonsSub())
        {
            QuestLogicBase questById = GameLogic.Instance.GetQuestByID(this.m_MasterQuestID);
            int completedCount = questById.GetSubQuestCompletedCount();
            this._messageParams[12] = (questById.m_SubQuestIDs.Count - completedCount).ToString();
        }
        // Colour-wraps every slot from 12 to the end, which covers MainDungeonsLeft, AllPlayers
        // and DeliveryAmount, each time this method runs.
        for (int index = 12; index < this._messageParams.Length; ++index)
            this._messageParams[index] = FTKUI.GetKeyInfoRichText((Color32) VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, this._messageParams[index]);
    }

    /// <summary>
    /// GetMessageParams runs first so the array exists before slot 2 (ThisPerson) is written
    /// without colour.
    /// </summary>
    public void SetMessageTalkerParam(FTK_talkingHead.ID _talker)
    {
        this.GetMessageParams();
        this._messageParams[2] = FTK_talkingHeadDB.Get(_talker).GetDisplayName();
    }

    /// <summary>
    /// Writes slot 2 directly, so the array must already exist. Call GetMessageParams first.
    /// </summary>
    public void SetMessageTalkerParam(string _userNPC)
    {
        this._messageParams[2] = GameLogic.Instance.GetGameDef().GetUserNPC(_userNPC).Name;
    }

    /// <summary>
    /// Special template quests take their one-liner key from the special template table. Other side
    /// quests take it from the one-line table entry for m_OnelineID.
    /// </summary>
    public void AssignDescription()
    {
        string str = string.Empty;
        if (this.m_IsSpecialQuestTemplate)
            str = FTK_questTemplateSpecialDB.Get((FTK_questTemplateSpecial.ID) this.m_QuestTemplateID).m_QuestOneLineID;
        else
            str = FTK_questOneLineDB.Get(this.m_OnelineID).m_QuestOneLineID;
        this.m_SideQuestDescriptionID = str;
        this.m_OneLineDesc = this.GetOneLineDesc();
    }

    public bool HasDioramaOverride()
    {
        return !string.IsNullOrEmpty(this.GetDioramaOverride());
    }

    /// <summary>
    /// Returns null for side quests and for a definition that is not loaded.
    /// </summary>
    public string GetDioramaOverride()
    {
        if (this.m_QuestDef != null)
            return this.m_QuestDef.m_DioramaOverride;
        return null;
    }

    /// <summary>
    /// A multi-one quest answers for its current sub-quest. Otherwise the result is true only when
    /// the definition has at least one start event, and false with a logged error when there is no
    /// definition.
    /// </summary>
    public bool HasStartQuestMessage()
    {
        if (this.m_QuestDef != null)
        {
            if (this.IsMultiOne() && this.GetMultiOneCurrent() != null)
                return this.GetMultiOneCurrent().HasStartQuestMessage();
            if (this.m_QuestDef.m_StartEvents != null && this.m_QuestDef.m_StartEvents.Count > 0)
                return true;
        }
        else
            Debug.LogError((object) string.Empty);
        return false;
    }

    /// <summary>
    /// Same lookup as HasStartQuestMessage but returns the events. It returns null when there are
    /// none.
    /// </summary>
    public List<StoryEvent.Event> GetStartQuestMessage()
    {
        if (this.IsMultiOne() && this.GetMultiOneCurrent() != null)
            return this.GetMultiOneCurrent().GetStartQuestMessage();
        if (this.m_QuestDef != null)
        {
            if (this.m_QuestDef.m_StartEvents != null && this.m_QuestDef.m_StartEvents.Count > 0)
                return this.m_QuestDef.m_StartEvents;
        }
        else
            Debug.LogError((object) "Cannot call GetStartMessage for side quest");
        return (List<StoryEvent.Event>) null;
    }

    /// <summary>
    /// Same delegation as the start message, for post-start events. It returns false without
    /// logging when there is no definition.
    /// </summary>
    public bool HasPostStartMessage()
    {
        if (this.m_QuestDef != null)
        {
            if (this.IsMultiOne() && this.GetMultiOneCurrent() != null)
                return this.GetMultiOneCurrent().HasPostStartMessage();
            if (this.m_QuestDef.m_PostStartEvents != null && this.m_QuestDef.m_PostStartEvents.Count > 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the post-start events of the current sub-quest or of this definition, or null.
    /// </summary>
    public List<StoryEvent.Event> GetPostStartMessage()
    {
        if (this.IsMultiOne() && this.GetMultiOneCurrent() != null)
            return this.GetMultiOneCurrent().GetPostStartMessage();
        if (this.m_QuestDef != null)
        {
            if (this.m_QuestDef.m_PostStartEvents != null && this.m_QuestDef.m_PostStartEvents.Count > 0)
                return this.m_QuestDef.m_PostStartEvents;
        }
        else
            Debug.LogError((object) "Cannot call GetPostStartMessage for side quest");
        return (List<StoryEvent.Event>) null;
    }

    /// <summary>
    /// Same pattern for pre-encounter events.
    /// </summary>
    public bool HasPreEncounterQuestMessage()
    {
        if (this.m_QuestDef != null)
        {
            if (this.IsMultiOne() && this.GetMultiOneCurrent() != null)
                return this.GetMultiOneCurrent().HasPreEncounterQuestMessage();
            if (this.m_QuestDef.m_PreEncounterEvents != null && this.m_QuestDef.m_PreEncounterEvents.Count > 0)
                return true;
        }
        else
            Debug.LogError((object) string.Empty);
        return false;
    }

    /// <summary>
    /// Returns the pre-encounter events, or null and logs when there is no definition.
    /// </summary>
    public List<StoryEvent.Event> GetPreEncounterQuestMessage()
    {
        if (this.IsMultiOne() && this.GetMultiOneCurrent() != null)
            return this.GetMultiOneCurrent().GetPreEncounterQuestMessage();
        if (this.m_QuestDef != null)
        {
            if (this.m_QuestDef.m_PreEncounterEvents != null && this.m_QuestDef.m_PreEncounterEvents.Count > 0)
                return this.m_QuestDef.m_PreEncounterEvents;
        }
        else
            Debug.LogError((object) "Cannot call GetPreEncounterQuestMessage for side quest");
        return (List<StoryEvent.Event>) null;
    }

    /// <summary>
    /// Reloads the definition from m_StoryQuestID when it is missing, and always at game start, so
    /// loaded games re-link to fresh definitions. Any exception yields null with a log message.
    /// </summary>
    public QuestDefBase GetQuestDef(bool pIsGameStart = false)
    {
        try
        {
            if (!this.HasQuestDef() || pIsGameStart)
                this.m_QuestDef = GameLogic.Instance.GetGameDef().GetQuestByHashID(this.m_StoryQuestID, pIsGameStart);
            return this.m_QuestDef;
        }
        catch
        {
            Debug.Log((object) ("Could not get StoryQuest by HashID: " + this.m_StoryQuestID.ToString()));
            return null;
        }
    }

    /// <summary>
    /// These four getters dereference GetQuestDef directly, so they need a loadable definition.
    /// </summary>
    public List<StoryEvent.Event> GetPreQuestEvents()
    {
        return this.GetQuestDef().m_PreQuestEvents;
    }

    public List<StoryEvent.Event> GetPostQuestEvents()
    {
        return this.GetQuestDef().m_PostQuestEvents;
    }

    public List<StoryEvent.Event> GetEngageQuestEvents()
    {
        return this.GetQuestDef().m_EngageEvents;
    }

    public List<StoryEvent.Event> GetPostRewardtEvents()
    {
        return this.GetQuestDef().m_PostRewardEvents;
    }

    /// <summary>
    /// Checked in order. A multi-one quest passes to its current sub-quest, and side quests give
    /// false. The quest's own complete events give true, except for a MultiMainDungeons sub-quest
    /// once every sibling is complete. Otherwise the result comes from the parent's shared event
    /// pool.
    /// </summary>
    public bool HasCompleteQuestMessage()
    {
        if (this.IsMultiOne() && this.GetMultiOneCurrent() != null)
            return this.GetMultiOneCurrent().HasCompleteQuestMessage();
        if (!this.HasQuestDefID())
            return false;
        if (this.m_QuestDef.m_CompleteEvents != null && this.m_QuestDef.m_CompleteEvents.Count > 0)
        {
            if (this._isMultiMainDungeonsSub())
            {
                QuestLogicBase questById = GameLogic.Instance.GetQuestByID(this.m_MasterQuestID);
                if (questById.GetSubQuestCompletedCount() == questById.m_SubQuestIDs.Count)
                    return false;
            }
            return true;
        }
        if (this.m_MasterQuestID == 0 || !this.m_QuestDef.m_UseParentsCompleteEventsPool)
            return false;
        QuestLogicBase questById1 = GameLogic.Instance.GetQuestByID(this.m_MasterQuestID);
        if (questById1.m_QuestDef.m_SubQuestCompleteEventsPool.Count <= 0)
            return false;
        // The pool is indexed by how many pool-using siblings are complete, minus one. With two
        // complete, entry 1 is used. With none complete, or with more completions than pool
        // entries, the result is false.
        int num = questById1.GetSubQuestCompletedCount(true) - 1;
        // The one-element list always has a count of 1, so this reduces to the index range test.
        return num >= 0 && num < questById1.m_QuestDef.m_SubQuestCompleteEventsPool.Count && new List<StoryEvent.Event>() { questById1.m_QuestDef.m_SubQuestCompleteEventsPool[num] }.Count > 0;
    }

    /// <summary>
    /// Mirrors HasCompleteQuestMessage but returns the events, as a one-element list when taken
    /// from the parent's pool. Unlike that method it has no side-quest or all-siblings-complete
    /// check and needs m_QuestDef to be non-null.
    /// </summary>
    public List<StoryEvent.Event> GetCompleteQuestMessage()
    {
        if (this.IsMultiOne() && this.GetMultiOneCurrent() != null)
            return this.GetMultiOneCurrent().GetCompleteQuestMessage();
        if (this.m_QuestDef.m_CompleteEvents != null && this.m_QuestDef.m_CompleteEvents.Count > 0)
            return this.m_QuestDef.m_CompleteEvents;
        if (this.m_MasterQuestID != 0 && this.m_QuestDef.m_UseParentsCompleteEventsPool)
        {
            QuestLogicBase questById = GameLogic.Instance.GetQuestByID(this.m_MasterQuestID);
            if (questById.m_QuestDef.m_SubQuestCompleteEventsPool.Count > 0)
            {
                int num = questById.GetSubQuestCompletedCount(true) - 1;
                if (num >= 0 && num < questById.m_QuestDef.m_SubQuestCompleteEventsPool.Count)
                    return new List<StoryEvent.Event>()
          {
            questById.m_QuestDef.m_SubQuestCompleteEventsPool[num]
          };
            }
        }
        return (List<StoryEvent.Event>) null;
    }

    /// <summary>
    /// A multi-one quest passes to its current sub-quest, and a random pick-one quest to its first
    /// sub-quest. Otherwise the localized template is filled with the message parameters, with "("
    /// + localized STR_Optional + ") " added in front when the definition is optional anywhere in
    /// its hierarchy.
    /// </summary>
    public string GetLocalizedOneLineDesc()
    {
        string pMessageKey = null;
        if (this.IsMultiOne() && this.GetMultiOneCurrent() != null)
            return this.GetMultiOneCurrent().GetLocalizedOneLineDesc();
        if (this.GetQuestType() == QuestLogicBase.Type.RandomPickOne || this.GetQuestType() == QuestLogicBase.Type.RandomPickOneSideQuest)
        {
            pMessageKey = GameLogic.Instance.GetQuestByID(this.m_SubQuestIDs[0]).GetLocalizedOneLineDesc();
        }
        else
        {
            pMessageKey = string.Format(FTKHub.Localized(typeof (Google2u.TextQuest), this.m_OneLineDesc), (object[]) this.GetMessageParams());
            if (this.m_QuestDef != null && this.m_QuestDef.IsOptionalInHierarchy())
            {
                string str = FTKHub.Localized(typeof (Google2u.TextMisc), "STR_Optional");
                pMessageKey = "(" + str + ") " + pMessageKey;
            }
        }
        return pMessageKey;
    }

    /// <summary>
    /// True only for fetch types whose item is not yet picked up while the current character stands
    /// on the first destination.
    /// </summary>
    public bool CheckPickups()
    {
        if (this.GetQuestType() == QuestLogicBase.Type.Fetch || this.GetQuestType() == QuestLogicBase.Type.Fetch2)
        {
            if (!this.m_IsItemPickedUp && GameLogic.Instance.GetCurrentCOW().m_HexLand.GetHexLandID() == this.m_Destination)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only on the first destination before pickup, it registers the pickup with GameLogic. It then
    /// moves the quest marker by clearing it on the first destination's point of interest and
    /// setting it on the second's, for all clients.
    /// </summary>
    public void SetFetchMarkers()
    {
        if (this.m_IsItemPickedUp || GameLogic.Instance.GetCurrentCOW().m_HexLand.GetHexLandID() != this.m_Destination)
            return;
        GameLogic.Instance.SetQuestItemPickup(this);
        MiniHexInfo poi = this.m_Destination.GetHexLand().GetPOI();
        poi.RPCAllSelf("SetQuestMarker", new object[] { false, this.m_QuestID });
        poi = this.m_Destination2.GetHexLand().GetPOI();
        poi.RPCAllSelf("SetQuestMarker", new object[] { true, this.m_QuestID });
    }

    /// <summary>
    /// Adds either the typed reward amount or the reward items. When an enemy set is attached, it
    /// also adds that set's gold, XP and lore for m_ProgressTier, plus loot at the current stage's
    /// item level.
    /// </summary>
    public void GetRewards(ref RewardData pRewards)
    {
        if (this.m_RewardType != QuestLogicBase.Reward.Item)
            pRewards.AddReward(this.m_RewardType, this.m_RewardAmount);
        else
            pRewards.AddItems(this.GetRewardItemArray());
        if (!(this.m_EnemySetID != FTK_enemySet.ID.None))
            return;
        FTK_enemyCombat.ItemDrops itemDrops = FTK_enemySetDB.Get(this.m_EnemySetID).m_ItemDrops;
        pRewards.AddGold(itemDrops.GetGold(this.m_ProgressTier));
        pRewards.AddXP(itemDrops.GetXP(this.m_ProgressTier));
        pRewards.AddLore(itemDrops.GetLore(this.m_ProgressTier));
        pRewards.AddItems(itemDrops.GetLootItems(GameLogic.Instance.GetGameDef().GetGameStage().GetItemLevel(), false));
    }

    /// <summary>
    /// Gives nothing for non-item rewards and a single item for side quests. A story quest gives
    /// its fixed item list, or a random draw without replacement. For example, 4 items with a count
    /// of 2 draws one of 4 and then one of the remaining 3. The count must not exceed the list
    /// length.
    /// </summary>
    public FTK_itembase.ID[] GetRewardItemArray()
    {
        if (this.m_RewardType != QuestLogicBase.Reward.Item)
            return new FTK_itembase.ID[0];
        if (!this.HasQuestDefID())
            return new FTK_itembase.ID[1]{ this.m_RewardItem };
        if (!this.m_QuestDef.m_IsRewardRandomItems)
            return FTKUtil.ListToArray<FTK_itembase.ID>(this.m_QuestDef.m_RewardItems);
        FTK_itembase.ID[] idArray = new FTK_itembase.ID[this.m_QuestDef.m_RewardRandomItemsCount];
        List<FTK_itembase.ID> range = new List<FTK_itembase.ID>((IEnumerable<FTK_itembase.ID>) this.m_QuestDef.m_RewardItems);
        for (int index = 0; index < this.m_QuestDef.m_RewardRandomItemsCount; ++index)
        {
            int index1 = UnityEngine.Random.Range(0, range.Count);
            idArray[index] = range[index1];
            range.RemoveAt(index1);
        }
        return idArray;
    }

    /// <summary>
    /// Quests that have not commenced are never complete here. Null states are logged but not
    /// guarded, and the subclass test runs on the current character.
    /// </summary>
    private bool CheckIsCompleteNotSet()
    {
        if (this.m_CommenceAtRound == -1)
            return false;
        CharacterOverworld currentCow = GameLogic.Instance.GetCurrentCOW();
        if (currentCow == null)
            Debug.Log((object) "CheckIsCompleteNotSet: cow == null");
        if (currentCow.m_HexLand == null)
            Debug.Log((object) "CheckIsCompleteNotSet: cow.m_HexLand == null");
        return this.IsCompleteState(currentCow);
    }

    /// <summary>
    /// Dummy story quests never count as complete and optional ones always do. Everything else uses
    /// the raw completed or forced flags.
    /// </summary>
    public bool IsConsiderComplete()
    {
        if (this.HasQuestDefID() && this.GetQuestDef() != null)
        {
            if (this.GetQuestDef().m_DummyQuest)
                return false;
            if (this.GetQuestDef().IsOptional())
                return true;
        }
        return this.IsRawComplete();
    }

    public bool IsRawComplete()
    {
        return this.m_IsForceComplete || this.m_IsCompleted;
    }

    /// <summary>
    /// A forced completion or a met goal latches m_IsCompleted to true. A later false result does
    /// not clear it.
    /// </summary>
    public bool CheckIsComplete()
    {
        bool flag = this.m_IsForceComplete || this.CheckIsCompleteNotSet();
        if (flag)
            this.m_IsCompleted = true;
        return flag;
    }

    /// <summary>
    /// Picks destinations for quests skipped at construction. It recurses into all sub-quests of a
    /// multi-many quest and into the first sub-quest of a multi-one quest. Each leaf records its
    /// ID, chooses destinations, adds both hexes to the shared list without duplicates, and then
    /// mirrors the first destination into the second if needed.
    /// </summary>
    public void LateDetermineDestinations(List<int> _quests, List<HexLand> _destList)
    {
        if (this.IsMultiMany())
        {
            foreach (int subQuestId in this.m_SubQuestIDs)
                GameLogic.Instance.GetQuestByID(subQuestId).LateDetermineDestinations(_quests, _destList);
        }
        else if (this.IsMultiOne())
        {
            this.GetFirstSubQuest().LateDetermineDestinations(_quests, _destList);
        }
        else
        {
            _quests.Add(this.m_QuestID);
            this.DetermineDestinations(_destList);
            if (_destList != null)
            {
                if (!_destList.Contains(this.m_Destination.GetHexLand()))
                    _destList.Add(this.m_Destination.GetHexLand());
                if (!_destList.Contains(this.m_Destination2.GetHexLand()))
                    _destList.Add(this.m_Destination2.GetHexLand());
            }
            if (!HexLandID.IsNull(this.m_Destination2))
                return;
            this.m_Destination2 = this.m_Destination;
            this.m_DestRealm2 = this.m_DestRealm;
            this.m_DestStageIndex2 = this.m_DestStageIndex;
        }
    }

    /// <summary>
    /// Virtual, so subclasses with other destination rules can redefine it.
    /// </summary>
    public virtual bool IsDestinationDetermined()
    {
        return !HexLandID.IsNull(this.m_Destination);
    }

    /// <summary>
    /// Finds a spawn hex in three steps. First a random hex near players, for definitions that ask
    /// for it. Next the first queued area for this stage and realm that yields a hex, spaced from
    /// the avoid list. Last any valid target in the realm stage. It returns null and logs when all
    /// three fail.
    /// </summary>
    protected HexLand _getHexLandSpawnDestination(FTK_realm.ID _realm, int _stageIndex, List<HexLand> _avoidList = null, bool _awayFromAvoid = false)
    {
        GameDefinition gameDef = GameLogic.Instance.GetGameDef();
        if (this.HasQuestDefID() && this.m_QuestDef is SingleQuestDefBase)
        {
            SingleQuestDefBase questDef = this.m_QuestDef as SingleQuestDefBase;
            if (questDef.m_SpawnNearPlayers)
            {
                HexLand hexNearPlayers = FTKHex.Instance.GetRandomHexNearPlayers(10f, 5f, true, false, true, true, true, _realm);
                if (hexNearPlayers != null)
                    return hexNearPlayers;
            }
        }
        HexLand pOriginHex = null;
        // In the ocean realm, sea hexes are added as candidates and the stricter IsValidPoiTarget
        // test is used instead of the land-only one.
        bool pAllowTile = gameDef.GetOceanRealmID() != _realm;
        List<HexLand.Type> pHexTypes = new List<HexLand.Type>() { HexLand.Type.Land };
        System.Func<HexLand, bool> fnValidTarget = QuestLogicBase.s_validPoiTargetLand ?? (QuestLogicBase.s_validPoiTargetLand = new System.Func<HexLand, bool>(HexLand.Helpers.IsValidPoiTargetLand));
        if (!pAllowTile)
        {
            fnValidTarget = QuestLogicBase.s_validPoiTarget ?? (QuestLogicBase.s_validPoiTarget = new System.Func<HexLand, bool>(HexLand.Helpers.IsValidPoiTarget));
            pHexTypes.Add(HexLand.Type.Sea);
        }
        for (int index = 0; index < FTKHex.Instance.m_StoryQuestRealmStageQueue[_stageIndex][_realm].Count; ++index)
        {
            HexInfo pInfo = FTKHex.Instance.m_StoryQuestRealmStageQueue[_stageIndex][_realm][index];
            List<HexLand> list = FTKUtil.ArrayToList<HexLand>(pInfo.m_HexLands);
            pOriginHex = FTKHex.Instance.GetRandomHexSpaceOut(list, pAllowTile, _avoidList, _awayFromAvoid);
            if (pOriginHex)
            {
                // A used area is removed from the queue, so the next quest placed in this realm
                // stage starts from a different area. The immediate return makes removing the
                // entry inside the loop harmless.
                FTKHex.Instance.m_StoryQuestRealmStageQueue[_stageIndex][_realm].RemoveAt(index);
                return pOriginHex;
            }
        }
        List<HexLand> pOriginList = new List<HexLand>((IEnumerable<HexLand>) FTKHex.Instance.m_HexLandInRealmStage[_stageIndex][_realm]);
        pOriginHex = FTKHex.GetPoiTargetFromList(pOriginList, 3, pHexTypes, fnValidTarget);
        if (pOriginHex)
            return pOriginHex;
        Debug.LogError((object) ("There is no HexLand destination that meets these requirements. " + (object) _realm + "." + (object) _stageIndex));
        return null;
    }

    /// <summary>
    /// Multi quests have no destination of their own. For story quests, the destination realm and
    /// stage come from the stage's allocation or the definition's specified values, and the
    /// subclass hook then picks the hex. Side quests are handled by type.
    /// </summary>
    public void DetermineDestinations(List<HexLand> _destList = null)
    {
        if (this is MultiQuestLogic)
            return;
        Debug.Log((object) (this.GetType().ToString() + " DetermineDestination"));
        if (this.HasQuestDefID())
        {
            if (this.m_QuestDef is SingleQuestDefBase)
            {
                SingleQuestDefBase questDef = this.m_QuestDef as SingleQuestDefBase;
                switch (questDef.m_DestinationRealmType)
                {
                    case QuestLogicBase.DestinationRealmType.Allocated:
                        // The allocation key is split into a realm name at [0] and a stage index
                        // at [1]. int.Parse throws if the second part is not numeric.
                        string val = questDef.m_Stage.PopDestRealmStage();
                        string[] strArray = PreGenHexInfo.SplitRealmStageKey(val);
                        FTK_realm.ID realmId = FTK_realm.GetEnum(strArray[0]);
                        int stageIndex = int.Parse(strArray[1]);
                        this.m_DestRealm2 = this.m_DestRealm = realmId;
                        this.m_DestStageIndex2 = this.m_DestStageIndex = stageIndex;
                        break;
                    case QuestLogicBase.DestinationRealmType.Specified:
                        this.m_DestRealm2 = this.m_DestRealm = questDef.m_SpecifiedRealm;
                        this.m_DestStageIndex2 = this.m_DestStageIndex = questDef.m_SpecifiedRealmStageIndex;
                        break;
                }
            }
            this._determineDestinationFromQuestDef(_destList);
        }
        else
        {
            switch (this.GetQuestType(true))
            {
                // These side quest types keep the destinations copied from their properties.
                case QuestLogicBase.Type.Visit:
                case QuestLogicBase.Type.Delivery:
                case QuestLogicBase.Type.Fetch:
                case QuestLogicBase.Type.Fetch2:
                    break;
                case QuestLogicBase.Type.Bounty:
                    // A special template bounty stays in its start hex's realm and stage. It picks
                    // a hex spaced away from the towns of that realm and only logs if none is
                    // found.
                    if (this.m_IsSpecialQuestTemplate)
                    {
                        HexLand hexLand1 = this.m_StartHex.GetHexLand();
                        this.m_DestRealm2 = this.m_DestRealm = this.m_StartHex.GetHexLand().m_HexInfo.m_Realm;
                        this.m_DestStageIndex2 = this.m_DestStageIndex = this.m_StartHex.GetHexLand().m_HexInfo.m_StageIndex;
                        List<HexLand> realmStageHexList = FTKHex.Instance.GetRealmStageHexList(this.m_DestRealm, this.m_DestStageIndex);
                        List<HexLand> hexLandList1 = new List<HexLand>();
                        using (List<MiniHexInfo>.Enumerator enumerator = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town).GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                MiniHexInfo current = enumerator.Current;
                                if (current.m_HexLand.m_HexInfo.m_Realm == this.m_DestRealm)
                                    hexLandList1.Add(current.m_HexLand);
                            }
                        }
                        HexLand hexSpaceOut = FTKHex.Instance.GetRandomHexSpaceOut(realmStageHexList, true, hexLandList1, true);
                        if (hexSpaceOut)
                            this.m_Destination2 = this.m_Destination = hexSpaceOut.GetHexLandID();
                        else
                            Debug.Log((object) ("Special bounty quest finding hex failed " + this.m_QuestTemplateID.ToString()));
                        break;
                    }
                    // A normal bounty uses the realm and stage already stored on the quest, and
                    // picks a random hex there that avoids the realm's towns.
                    List<HexLand> realmStageHexList1 = FTKHex.Instance.GetRealmStageHexList(this.m_DestRealm, this.m_DestStageIndex);
                    List<HexLand> hexLandList2 = new List<HexLand>();
                    using (List<MiniHexInfo>.Enumerator enumerator = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town).GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            MiniHexInfo current = enumerator.Current;
                            if (current.m_HexLand.m_HexInfo.m_Realm == this.m_DestRealm)
                                hexLandList2.Add(current.m_HexLand);
                        }
                    }
                    HexLand randomRealmHex = FTKHex.Instance.GetRandomRealmHex(this.m_DestRealm, this.m_DestStageIndex, true, realmStageHexList1, hexLandList2, true);
                    this.m_Destination2 = this.m_Destination = randomRealmHex.GetHexLandID();
                    break;
                default:
                    Debug.LogError((object) (this.m_Type.ToString() + " not supported as side quest"));
                    break;
            }
        }
    }

    /// <summary>
    /// All clients activate the definition, register side-quest conversions and set the progression
    /// tier. Only the master client goes on to run the subclass commence, record the start round
    /// and place the quest marker.
    /// </summary>
    public void Commence()
    {
        Debug.Log((object) ("Commencing " + this.GetType().ToString()));
        if (this.HasQuestDef() && this.GetQuestDef() != null)
        {
            this.GetQuestDef().OnActivateQuestDef(false);
            if (this.m_QuestDef.m_BecomeSideQuest)
            {
                GameEventManager.Instance.m_SideQuestIDs.Add(this.m_QuestID);
                uiGameTrackerHUD.Instance.RefreshSideQuestDisplay();
            }
        }
        try
        {
            GameStage gameStage = null;
            if (this.HasQuestDef())
            {
                QuestDefBase questDef = this.GetQuestDef();
                if (questDef.m_Stage != null)
                    gameStage = questDef.m_Stage;
            }
            // The definition's stage is preferred, then the game's current stage. Any failure
            // falls back to Tier1.
            if (gameStage == null)
                gameStage = GameLogic.Instance.GetGameDef().GetGameStage();
            this.m_ProgressTier = gameStage.GetCurrentProgressionTier();
        }
        catch
        {
            Debug.LogError((object) "No game stage?");
            this.m_ProgressTier = FTK_progressionTier.ID.Tier1;
        }
        if (!GameLogic.Instance.IsMasterClient)
            return;
        this._doCommenceQuest();
        if (this.m_Destination == null)
        {
            Debug.LogError((object) "There is no Destination set");
            return;
        }
        // The round is recorded only the first time, so commencing again keeps the original start
        // round for expiry checks.
        if (this.m_CommenceAtRound == -1)
            this.m_CommenceAtRound = GameFlow.Instance.m_RoundCount;
        if (this is MultiQuestLogic)
            return;
        try
        {
            MiniHexInfo poi = this.m_Destination.GetHexLand().GetPOI();
            // The hex is highlighted only when its point of interest is revealed and not hidden,
            // but the marker is sent to all clients either way. Any exception here is swallowed.
            if (poi.IsRevealed() && !poi.m_Hidden)
                poi.HighlightHex(true, false);
            poi.RPCAllSelf("SetQuestMarker", new object[] { true, this.m_QuestID });
        }
        catch
        {
        }
    }

    /// <summary>
    /// Fetch2 shares the Fetch label, so the key is "STR_QuestType_Fetch".
    /// </summary>
    public string GetTypeString()
    {
        if (this.GetQuestType() == QuestLogicBase.Type.Fetch2)
            return FTKHub.Localized<Google2u.TextMenu>("STR_QuestType_" + QuestLogicBase.Type.Fetch.ToString());
        return FTKHub.Localized<Google2u.TextMenu>("STR_QuestType_" + this.GetQuestType(true).ToString());
    }

    public string GetRewardTypeString()
    {
        return FTKHub.Localized<Google2u.TextMenu>("STR_RewardType_" + this.m_RewardType.ToString());
    }

    /// <summary>
    /// Amount-based rewards are prefixed with their number. For example, 50 Gold gives "50 "
    /// followed by the localized label, and Item gives the item's localized name alone.
    /// </summary>
    public string GetRewardString()
    {
        switch (this.m_RewardType)
        {
            case QuestLogicBase.Reward.None:
                return this.GetRewardTypeString();
            case QuestLogicBase.Reward.Gold:
                return this.m_RewardAmount.ToString() + " " + this.GetRewardTypeString();
            case QuestLogicBase.Reward.XP:
                return this.m_RewardAmount.ToString() + " " + this.GetRewardTypeString();
            case QuestLogicBase.Reward.Life:
                return this.m_RewardAmount.ToString() + " " + this.GetRewardTypeString();
            case QuestLogicBase.Reward.Item:
                string localizedName = FTK_itembase.GetItemBase(this.m_RewardItem).GetLocalizedName();
                return localizedName;
            case QuestLogicBase.Reward.Chaos:
                return this.GetRewardTypeString();
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Multi-many quests concatenate their sub-quests' entries, and multi-one quests use the
    /// current sub-quest. A multi-one quest with no current sub-quest gives an empty list. Leaf
    /// quests give their first destination, plus the second for fetch types when it differs.
    /// </summary>
    public List<QuestDestInfo> GetDestinationInfos()
    {
        List<QuestDestInfo> questDestInfoList = new List<QuestDestInfo>();
        if (this.IsMultiMany())
        {
            using (List<int>.Enumerator enumerator = this.m_SubQuestIDs.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    int current = enumerator.Current;
                    questDestInfoList.AddRange((IEnumerable<QuestDestInfo>) GameLogic.Instance.GetQuestByID(current).GetDestinationInfos());
                }
            }
        }
        else if (this.IsMultiOne())
        {
            QuestLogicBase multiOneCurrent = this.GetMultiOneCurrent();
            if (multiOneCurrent != null)
                return this.GetMultiOneCurrent().GetDestinationInfos();
        }
        else
        {
            if (!HexLandID.IsNull(this.m_Destination))
            {
                questDestInfoList.Add(new QuestDestInfo(this, this.m_Destination));
                if ((this.GetQuestType() == QuestLogicBase.Type.Fetch || this.GetQuestType() == QuestLogicBase.Type.Fetch2) && this.m_Destination2 != this.m_Destination)
                    questDestInfoList.Add(new QuestDestInfo(this, this.m_Destination2));
            }
        }
        return questDestInfoList;
    }

    /// <summary>
    /// Returns the first sub-quest in list order whose m_IsCompleted is false, descending through
    /// nested multi-one quests. It returns null when all are complete, and forced completion is not
    /// considered.
    /// </summary>
    public QuestLogicBase GetMultiOneCurrent()
    {
        foreach (int subQuestId in this.m_SubQuestIDs)
        {
            QuestLogicBase questById = GameLogic.Instance.GetQuestByID(subQuestId);
            if (!questById.m_IsCompleted)
            {
                if (questById.IsMultiOne())
                    return questById.GetMultiOneCurrent();
                return questById;
            }
        }
        return null;
    }

    /// <summary>
    /// Any failure, such as an empty list, yields null instead of throwing.
    /// </summary>
    public QuestLogicBase GetFirstSubQuest()
    {
        try
        {
            return GameLogic.Instance.GetQuestByID(this.m_SubQuestIDs[0]);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Multi-one quests use their current sub-quest, which must exist. Fetch quests use the first
    /// or second hex depending on pickup. Others use the second destination, or the realm's average
    /// centre when that hex's point of interest is hidden.
    /// </summary>
    public Vector3 GetCurrentDestinationLocation()
    {
        if (this.IsMultiOne())
            return this.GetMultiOneCurrent().GetCurrentDestinationLocation();
        if (this.GetQuestType() == QuestLogicBase.Type.Fetch || this.GetQuestType() == QuestLogicBase.Type.Fetch2)
        {
            if (!this.m_IsItemPickedUp)
                return this.m_Destination.GetHexLand().transform.position;
            return this.m_Destination2.GetHexLand().transform.position;
        }
        if (this.m_Destination2.GetHexLand().GetPOI().m_Hidden)
            return FTKHex.Instance.m_RealmAverageCenters[this.m_DestStageIndex2][this.m_DestRealm2];
        return this.m_Destination2.GetHexLand().transform.position;
    }

    /// <summary>
    /// Side quests and unloaded definitions give 0. Progression difficulty reads the tier's quest
    /// difficulty, and PlayerAverage truncates the average level, so 4.7 gives 4. The adjustment is
    /// added and floored at 0, so a base of 3 with an adjustment of -5 gives 0.
    /// </summary>
    public int GetDifficulty()
    {
        if (this.HasQuestDefID() && this.HasQuestDef())
        {
            if (this.m_QuestDef.m_Difficulty == QuestDefBase.QuestDifficultyType.None)
                return 0;
            if (this.m_QuestDef.m_Difficulty == QuestDefBase.QuestDifficultyType.Override)
                return this.m_QuestDef.m_DifficultyOverride;
            int num = 0;
            if (this.m_QuestDef.m_Difficulty == QuestDefBase.QuestDifficultyType.Progression)
            {
                FTK_progressionTier.ID pProgressTierID = this.m_ProgressTier;
                if (pProgressTierID == FTK_progressionTier.ID.None)
                    pProgressTierID = GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTier();
                if (pProgressTierID != FTK_progressionTier.ID.None)
                    num = FTK_progressionTierDB.Get(pProgressTierID).m_QuestDifficulty;
            }
            else if (this.m_QuestDef.m_Difficulty == QuestDefBase.QuestDifficultyType.PlayerAverage)
                num = (int) GameFlow.Instance.AveragePlayerLevel;
            return Mathf.Max(num + this.m_QuestDef.m_DifficultyAdjust, 0);
        }
        return 0;
    }

    /// <summary>
    /// Clears this quest's marker from the current destination when it is present there. Story
    /// definitions are then notified with the first destination hex.
    /// </summary>
    public void OnCompleteQuest()
    {
        if (!(this is MultiQuestLogic))
        {
            MiniHexInfo poi = this.GetHexLandDestination().GetPOI();
            if (poi && poi.m_QuestMarkers.ContainsKey(this.m_QuestID))
                poi.SetQuestMarker(false, this.m_QuestID);
        }
        if (this.HasQuestDefID())
        {
            this.m_QuestDef.OnCompleteQuestDef(this, this.m_Destination.GetHexLand());
            this.m_QuestDef.OnCompleteQuestDefCustom(this, this.m_Destination.GetHexLand());
        }
        Debug.Log((object) (this.m_QuestID.ToString() + ", " + this.GetQuestType(true).ToString() + " is completed"));
    }

    /// <summary>
    /// Repairs loaded state. Old bounty saves get their encounters back, missing story encounter
    /// lists are rebuilt, and each child is re-linked to its master quest's sub-quest list. It
    /// returns false when the definition cannot load, or when a child of a PlayerPickOneChosen
    /// master is not already in its list.
    /// </summary>
    public bool PostDeserialized(bool pIsGameStart)
    {
        if (pIsGameStart && !this.IsRawComplete() && this.IsQuestType(QuestLogicBase.Type.Bounty) && (this.m_Encounters == null || this.m_Encounters.Count == 0))
        {
            if (this.HasQuestDefID())
            {
                Debug.Log((object) "Bounty Story Quest - Post Deserialize [LEGACY CORRECTION]");
                if (this.GetQuestDef(pIsGameStart) == null)
                    return false;
                this.SetQuestType(this.m_QuestDef.GetQuestType());
                int difficulty = this.GetDifficulty();
                int enemyEncounterCount = this.m_QuestDef.GetEnemyEncounterCount();
                for (int pEncounterIndex = 0; pEncounterIndex < enemyEncounterCount; ++pEncounterIndex)
                    this.m_Encounters.Add(new EncounterData(this.m_QuestDef.GetEncounter(pEncounterIndex, difficulty)));
            }
            else
            {
                Debug.Log((object) "Bounty Side Quest - Post Deserialize [LEGACY CORRECTION]");
                QuestGenerator.RegenerateBountySideQuestEnemyEncountersForLegacyCorrection(this);
            }
        }
        if (this.HasQuestDefID())
        {
            if (this.GetQuestDef(pIsGameStart) == null)
                return false;
            if (this.GetQuestDef().GetEnemyEncounterCount() > 0 && (this.m_Encounters == null || this.m_Encounters.Count == 0))
            {
                Debug.Log((object) "Rebuilding Save Game Encounter List [LEGACY CORRECTION]");
                this.BuildQuestDefEncounterList();
            }
            if (this.m_MasterQuestID != 0)
            {
                QuestLogicBase questById = GameLogic.Instance.GetQuestByID(this.m_MasterQuestID);
                if (questById.m_SubQuestIDs == null)
                    questById.m_SubQuestIDs = new List<int>();
                if (this.GetQuestDef().m_BecomeSideQuest)
                {
                    questById.m_AdditionalCommenceQuest = this.m_QuestID;
                }
                else
                {
                    // For a chosen pick-one master, only the picked child stays listed, so
                    // unlisted siblings report failure instead of being added back.
                    if (questById.GetQuestType() == QuestLogicBase.Type.PlayerPickOneChosen && !questById.m_SubQuestIDs.Contains(this.m_QuestID))
                        return false;
                    if (questById.m_SubQuestIDs.Count == 0 || !questById.m_SubQuestIDs.Contains(this.m_QuestID))
                    {
                        Debug.Log((object) "Multi Quest - Post Deserialize [LEGACY CORRECTION]");
                        int index;
                        // Walks past every ID larger than this one and inserts before the first
                        // one that is not, which keeps a descending list sorted. For example,
                        // inserting 5 into [9,7,3] gives [9,7,5,3].
                        for (index = 0; index < questById.m_SubQuestIDs.Count && this.m_QuestID < questById.m_SubQuestIDs[index]; ++index)
                        {
                        }
                        questById.m_SubQuestIDs.Insert(index, this.m_QuestID);
                    }
                    // Walks backwards and removes any entry that occurs more than once, which
                    // leaves the first occurrence. For example, [4,6,4] becomes [4,6].
                    for (int index1 = this.m_SubQuestIDs.Count - 1; index1 >= 0; --index1)
                    {
                        int num = 0;
                        for (int index2 = 0; index2 < this.m_SubQuestIDs.Count; ++index2)
                        {
                            if (this.m_SubQuestIDs[index2] == this.m_SubQuestIDs[index1])
                                ++num;
                        }
                        if (num > 1)
                        {
                            Debug.Log((object) ("Removing duped quest ID: " + (object) this.m_SubQuestIDs[index1]));
                            this.m_SubQuestIDs.RemoveAt(index1);
                        }
                    }
                }
            }
        }
        else if (this.GetQuestType(true) == QuestLogicBase.Type.Bounty && (this.m_Encounters == null || this.m_Encounters.Count == 0))
        {
            Debug.Log((object) "Rebuilding Side Quest Encounter [LEGACY CORRECTION]");
            this.BuildSideQuestEncounterList();
        }
        return true;
    }

    /// <summary>
    /// Counts sub-quests not yet complete, with forced completion counting as complete, so the
    /// result is the number remaining.
    /// </summary>
    public int GetMultiProgress()
    {
        int num = 0;
        using (List<int>.Enumerator enumerator = this.m_SubQuestIDs.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (!GameLogic.Instance.GetQuestByID(enumerator.Current).IsRawComplete())
                    ++num;
            }
        }
        return num;
    }

    /// <summary>
    /// Maps a quest type to its logic class. PlayerPickOneChosen and OpenEnded are absent, so they
    /// log an error and return null.
    /// </summary>
    private static System.Type _getQuestLogicSystemTypeFromQuestType(QuestLogicBase.Type pQuestType)
    {
        switch (pQuestType)
        {
            case QuestLogicBase.Type.Bounty:
            case QuestLogicBase.Type.BountySiege:
                return typeof (BountyQuestLogic);
            case QuestLogicBase.Type.Visit:
            case QuestLogicBase.Type.Delivery:
            case QuestLogicBase.Type.Fetch:
            case QuestLogicBase.Type.Fetch2:
                return typeof (VisitQuestLogic);
            case QuestLogicBase.Type.Dungeon:
                return typeof (DungeonQuestLogic);
            case QuestLogicBase.Type.MiniEncounter:
                return typeof (MiniEncounterQuestLogic);
            case QuestLogicBase.Type.Multi:
            case QuestLogicBase.Type.MultiMainDungeons:
            case QuestLogicBase.Type.MultiSequential:
            case QuestLogicBase.Type.RandomPickOne:
            case QuestLogicBase.Type.RandomPickOneSideQuest:
            case QuestLogicBase.Type.PlayerPickOne:
                return typeof (MultiQuestLogic);
            case QuestLogicBase.Type.ArenaChallenge:
                return typeof (ArenaQuestLogic);
            default:
                Debug.LogError((object) (pQuestType.ToString() + " not accounted for!"));
                return null;
        }
    }

    /// <summary>
    /// Changes an existing logic to the right subclass by serializing it and deserializing as that
    /// class. The definition's type wins over the stored one when the definition loads. JsonIgnore
    /// and NonSerialized state, such as m_QuestDef and the caches, is not carried over.
    /// </summary>
    public static QuestLogicBase _getNewQuestLogicTypeInstanceFromOldQuestLogic(QuestLogicBase pOldQuestLogic)
    {
        try
        {
            string stringToDeserialize = JsonConvert.SerializeObject((object) pOldQuestLogic);
            QuestLogicBase.Type type = pOldQuestLogic.GetQuestType();
            if (pOldQuestLogic.GetQuestDef() != null)
                type = pOldQuestLogic.GetQuestDef().GetQuestType();
            switch (type)
            {
                case QuestLogicBase.Type.Bounty:
                case QuestLogicBase.Type.BountySiege:
                    return JsonConvert.DeserializeObject<BountyQuestLogic>(stringToDeserialize);
                case QuestLogicBase.Type.Visit:
                case QuestLogicBase.Type.Delivery:
                case QuestLogicBase.Type.Fetch:
                case QuestLogicBase.Type.Fetch2:
                    return JsonConvert.DeserializeObject<VisitQuestLogic>(stringToDeserialize);
                case QuestLogicBase.Type.Dungeon:
                    return JsonConvert.DeserializeObject<DungeonQuestLogic>(stringToDeserialize);
                case QuestLogicBase.Type.MiniEncounter:
                    return JsonConvert.DeserializeObject<MiniEncounterQuestLogic>(stringToDeserialize);
                case QuestLogicBase.Type.Multi:
                case QuestLogicBase.Type.MultiMainDungeons:
                case QuestLogicBase.Type.MultiSequential:
                case QuestLogicBase.Type.RandomPickOne:
                case QuestLogicBase.Type.RandomPickOneSideQuest:
                case QuestLogicBase.Type.PlayerPickOne:
                    return JsonConvert.DeserializeObject<MultiQuestLogic>(stringToDeserialize);
                case QuestLogicBase.Type.ArenaChallenge:
                    return JsonConvert.DeserializeObject<ArenaQuestLogic>(stringToDeserialize);
                default:
                    Debug.LogError((object) (pOldQuestLogic.GetQuestType().ToString() + " not accounted for!"));
                    return null;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError((object) ("Could not create a new instance of QuestLogicBase because: " + ex.Message));
            return null;
        }
    }

    /// <summary>
    /// The chosen class needs a public constructor taking a Type. Failures, including a null class,
    /// are logged and return null.
    /// </summary>
    public static QuestLogicBase GetQuestLogicTypeInstance(QuestLogicBase.Type _questType)
    {
        try
        {
            System.Type systemType = QuestLogicBase._getQuestLogicSystemTypeFromQuestType(_questType);
            return Activator.CreateInstance(systemType, (object) _questType) as QuestLogicBase;
        }
        catch (System.Exception ex)
        {
            Debug.LogError((object) ("Error when trying to create quest logic for quest type of " + (object) _questType + " because: " + ex.Message));
            return null;
        }
    }

    /// <summary>
    /// Has no catch, so a missing class or constructor failure reaches the caller. The class needs
    /// the five-argument story quest constructor.
    /// </summary>
    public static QuestLogicBase GetQuestLogicTypeInstanceFromQuestDef(QuestDefBase _questDef, HexLandID _start, bool _isCurrent, int _masterQuestID, List<HexLand> _destHexes)
    {
        System.Type systemType = QuestLogicBase._getQuestLogicSystemTypeFromQuestType(_questDef.GetQuestType());
        return Activator.CreateInstance(systemType, (object) _questDef, (object) _start, (object) _isCurrent, (object) _masterQuestID, (object) _destHexes) as QuestLogicBase;
    }

    /// <summary>
    /// Uses the side quest properties constructor. Failures are logged and return null.
    /// </summary>
    public static QuestLogicBase GetQuestLogicTypeInstanceFromSideQuestProperties(SideQuestProperties _sideQuestProperties)
    {
        try
        {
            System.Type systemType = QuestLogicBase._getQuestLogicSystemTypeFromQuestType(_sideQuestProperties.m_QuestType);
            return Activator.CreateInstance(systemType, (object) _sideQuestProperties) as QuestLogicBase;
        }
        catch (System.Exception ex)
        {
            Debug.LogError((object) ("Error when trying to create quest logic for quest type of " + (object) _sideQuestProperties.m_QuestType + " because: " + ex.Message));
            return null;
        }
    }

    /// <summary>
    /// Names the slots of the message parameter array. COUNT is 15, matching the size allocated in
    /// SetMessageParams.
    /// </summary>
    public enum QuestMessageIndex
    {
        Origin,
        Destination,
        ThisPerson,
        GotoPerson,
        ThisRealm,
        DestRealm,
        Item,
        Enemy,
        Dungeon,
        Destination2,
        DestRealm2,
        EndDungeon,
        MainDungeonsLeft,
        AllPlayers,
        DeliveryAmount,
        COUNT,
    }

    public enum DeliveryType
    {
        Item,
        Gold,
        XP,
    }

    public enum DeliveryInstruction
    {
        None,
        Deliver,
        Fetch,
        FetchAndReturn,
    }

    /// <summary>
    /// Newtonsoft.Json writes enums as numbers by default, so changing these values changes how
    /// saved quests load.
    /// </summary>
    public enum Type
    {
        OpenEnded = -1,
        Visit = 0,
        Delivery = 1,
        Fetch = 2,
        Bounty = 3,
        Dungeon = 4,
        MiniEncounter = 5,
        Fetch2 = 6,
        Multi = 7,
        MultiMainDungeons = 8,
        MultiSequential = 9,
        RandomPickOne = 10,
        RandomPickOneSideQuest = 11,
        BountySiege = 12,
        ArenaChallenge = 13,
        PlayerPickOne = 14,
        PlayerPickOneChosen = 15,
    }

    /// <summary>
    /// GetRewardString formats Gold, XP and Life with the amount, Item with the item name, and None
    /// and Chaos with the label alone.
    /// </summary>
    public enum Reward
    {
        None,
        Gold,
        XP,
        Life,
        Item,
        Chaos,
    }

    public enum DestinationType
    {
        None,
        OtherRealmTown,
        RandomRealmPoi,
        RandomAreaPoi,
        RealmCapital,
        RealmNonCapital,
        RealmMiniEncounter,
        RelatedQuestDest,
        RealmSanctum,
        RealmArena,
    }

    /// <summary>
    /// Only Allocated and Specified set a realm in DetermineDestinations. None leaves the realm
    /// unchanged.
    /// </summary>
    public enum DestinationRealmType
    {
        None = -1,
        Allocated = 0,
        Specified = 1,
    }
}
