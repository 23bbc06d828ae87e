/*
 * Holds the designer-edited data that every quest definition shares: story event lists for each
 * phase, game states, difficulty settings, rewards and identity fields, plus a few runtime-only
 * members kept out of Json output. The stage reference and the quest logic must be attached at run
 * time. After that, OnActivateQuestDef adds the quest's game states to the stage's game
 * definition, and OnCompleteQuestDef removes them and then runs the completion stat actions.
 * HashID turns the string quest ID into a cached integer, and IsOptionalInHierarchy walks up
 * through master quests looked up by ID. Derived types implement the map, encounter and enemy
 * members declared abstract at the end.
 */
using GridEditor;
using Newtonsoft.Json;
using QuestMaker.Attributes;
using StatsAchievements;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base class for all quest definitions, regardless of their type.
/// </summary>
public abstract class QuestDefBase
{
    /// <summary>
    /// The first member, None, has the value zero, so a field of this type that is never assigned
    /// reads as None.
    /// </summary>
    public enum QuestDifficultyType
    {
        None,
        Progression,
        Override,
        PlayerAverage
    }

    /// <summary>
    /// Kept out of Json and SerializeRules output. OnActivateQuestDef and OnCompleteQuestDef both
    /// dereference m_Stage.m_MyGameDef, so this must be assigned before either is called.
    /// </summary>
    [JsonIgnore]
    [SerializeRules(false)]
    public GameStage m_Stage;

    /// <summary>
    /// A runtime-only event list, excluded from serialized data in the same way as m_Stage.
    /// </summary>
    [SerializeRules(false)]
    [JsonIgnore]
    public List<StoryEvent.Event> m_PreQuestEvents = new List<StoryEvent.Event>();

    [SerializeRules(false)]
    [JsonIgnore]
    public List<StoryEvent.Event> m_PostQuestEvents = new List<StoryEvent.Event>();

    [Label("Message Goto Person Override", "This overrides the GoToPerson for messages, if set to none, it will fall back onto this stage's RealmTalker")]
    public FTK_talkingHead.ID m_GoToPersonOverride = FTK_talkingHead.ID.None;

    [Label("Start Events", "Shown when the objective is displayed")]
    public List<StoryEvent.Event> m_StartEvents = new List<StoryEvent.Event>();

    [Label("Post Start Events", "Shown after all objectives have been given")]
    public List<StoryEvent.Event> m_PostStartEvents = new List<StoryEvent.Event>();

    [Label("Engage Events", "Shown at the start of a Encounter session, once loaded into the diorama")]
    public List<StoryEvent.Event> m_EngageEvents = new List<StoryEvent.Event>();

    [Label("Pre Encounter Events", "Shown at the arrival of the POI for any quest combats, before you're given the option to go into the fight.")]
    public List<StoryEvent.Event> m_PreEncounterEvents = new List<StoryEvent.Event>();

    [Label("Complete Events", "Shown when the objective has been completed, before any reward events")]
    public List<StoryEvent.Event> m_CompleteEvents = new List<StoryEvent.Event>();

    [Label("Sub Quest Complete Events Pool", "Sequential events that display when each sub quest is completed")]
    public List<StoryEvent.Event> m_SubQuestCompleteEventsPool = new List<StoryEvent.Event>();

    [Label("Post Reward Events", "Shown after the reward from a completed quest is given - regardless of if there is any reward")]
    public List<StoryEvent.Event> m_PostRewardEvents = new List<StoryEvent.Event>();

    /// <summary>
    /// The same list object is passed to AddToActiveGameStates on activation and to
    /// RemoveFromActiveGameStates on completion.
    /// </summary>
    [Label("Quest Game States", "The states in this list will become active when the quest starts. They will also be deactivated when the quest is complete")]
    public List<GameStateBase> m_QuestGameStates = new List<GameStateBase>();

    [Label("RelatedQuest", "The ID of a previous quest (part of same multiquest structure) that you want to use data from. Like destination.")]
    public string m_RelatedQuest;

    [Label("Quest Difficulty", "Determines how this quest determines it's difficulty Level.")]
    public QuestDifficultyType m_Difficulty;

    [Label("Quest Difficulty Override", "The starting difficulty for the Quest, when using Override DifficultyType.")]
    public int m_DifficultyOverride;

    [Label("Quest Difficulty Adjust", "The Quest's difficulty adjustment when using Progression or Player Average Difficulty types.")]
    public int m_DifficultyAdjust;

    /// <summary>
    /// Unlike the event lists, this list has no initializer, so it can be null; _executeStatActions
    /// checks for that.
    /// </summary>
    [Label("Complete Stat Actions", "Alerations to player statistics at the completion of this Quest")]
    public List<StatAction> m_CompleteStatActions;

    public FTK_chooseReward.ID m_ChooseReward = FTK_chooseReward.ID.None;

    [Label("Diorama Code Override", "This overrides any Encounter Diorama the Quest's POI would use by default")]
    public string m_DioramaOverride;

    [Label("Message Goto Person Override", "This overrides the GoToPerson for messages, if set to none, it will fall back onto this stage's RealmTalker")]
    public string m_EncounterNameOverride;

    [Label(null, "Must be unique.")]
    public string m_StoryQuestID;
    public string m_DisplayName;
    public bool m_OptionalQuest;
    public bool m_DummyQuest;
    public bool m_BecomeSideQuest;
    public bool m_IsInvisibleQuest;
    public bool m_NoCameraPan;
    public bool m_NoQuestConfirmMsg;
    public bool m_UseParentsCompleteEventsPool;
    public GameStage.GenericRewardTier m_XpReward;
    public GameStage.LoreTier m_LoreReward;
    public bool m_IsRewardRandomItems;
    public int m_RewardRandomItemsCount;
    /// <summary>
    /// This list and m_RemoveOnComplete have no initializer, so they stay null unless data or code
    /// sets them.
    /// </summary>
    public List<FTK_itembase.ID> m_RewardItems;

    [Label(null, "The items that will be removed from all players when the quest is completed. Typically quest items.")]
    public List<FTK_itembase.ID> m_RemoveOnComplete;
    public string m_AchievementID;
    public string m_OnelinerOverride;

    /// <summary>
    /// A read-only static that returns the same constant string on every access, shared by all
    /// derived types.
    /// </summary>
    [SerializeRules(false)]
    protected static string _hiddenOneLine
    {
        get
        {
            return "STR_Hidden_Oneline";
        }
    }

    /// <summary>
    /// Backing cache for HashID; it starts at zero, which HashID treats as not yet computed.
    /// </summary>
    [JsonIgnore]
    [SerializeRules(false)]
    private int _hashID
    {
        get;
        set;
    }

    [JsonIgnore]
    [SerializeRules(false)]
    public int HashID
    {
        get
        {
            // Zero is the not-computed marker. An ID whose hash is zero is therefore never cached:
            // it is recomputed and logs an error on every access.
            if (_hashID == 0)
            {
                _hashID = GetHashID(m_StoryQuestID);
                if (_hashID == 0)
                    Debug.LogError("HashID is still zero");
            }
            return _hashID;
        }
    }

    // The hash must be the same in every process, since saves keep it: a hash of the ID's bytes.
    public static int GetHashID(string _id)
    {
        // Takes the first four bytes of the 16-byte MD5 digest of the ID's UTF-8 encoding and
        // reads them as an int in the machine's byte order. A null ID makes GetBytes throw
        // ArgumentNullException, and distinct IDs can in principle yield the same value.
        return System.BitConverter.ToInt32(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(_id)), 0);
    }

    /// <summary>
    /// Runtime link to this quest's logic; IsOptionalInHierarchy treats null as having no master
    /// quest.
    /// </summary>
    [JsonIgnore]
    [SerializeRules(false)]
    public QuestLogicBase MyQuestLogic
    {
        get;
        set;
    }

    [SerializeRules(false)]
    [JsonIgnore]
    protected bool _isLastQuestOfStage
    {
        get;
        set;
    }

    // ACCESSORS //////////////////////////////////////////////////
    public void OnActivateQuestDef(bool pResumeGame)
    {
        m_Stage.m_MyGameDef.AddToActiveGameStates(pResumeGame, m_QuestGameStates);
    }

    public void OnCompleteQuestDef(QuestLogicBase pLogic, HexLand pDestination)
    {
        // Game states are removed before the stat actions execute.
        m_Stage.m_MyGameDef.RemoveFromActiveGameStates(m_QuestGameStates);
        _executeStatActions();
    }

    private void _executeStatActions()
    {
        // A null or empty list makes this a no-op; otherwise the actions run in list order.
        if (m_CompleteStatActions != null
            && m_CompleteStatActions.Count > 0)
        {
            foreach (StatAction action in m_CompleteStatActions)
            {
                action.Execute();
            }
        }
    }

    /// <summary>
    /// Tells if there are events for after the quest is done and the reward is given
    /// </summary>
    public bool HasPostRewardEvents()
    {
        return m_PostRewardEvents != null && m_PostRewardEvents.Count > 0;
    }

    public bool IsOptional()
    {
        return m_OptionalQuest;
    }

    public bool IsOptionalInHierarchy()
    {
        // A master ID of zero marks a quest with no master, so the walk stops there.
        if (MyQuestLogic != null
            && MyQuestLogic.m_MasterQuestID != 0)
        {
            // The || short-circuits, so the master is looked up only when this quest's own flag is
            // false. The recursion goes upward while each ancestor has logic with a nonzero master
            // ID. Example: child false and master true returns true; all flags false returns false
            // once the top quest is reached.
            return m_OptionalQuest || GameLogic.Instance.GetQuestByID(MyQuestLogic.m_MasterQuestID).GetQuestDef(false).IsOptionalInHierarchy();
        }

        return m_OptionalQuest;
    }

    /// <summary>
    /// Tells if this quest was designated as the last one in the storyStage chain.
    /// </summary>
    public bool IsLastQuestOfStage
    {
        get
        {
            return _isLastQuestOfStage;
        }
    }
    // END ACCESSORS //////////////////////////////////////////////

    public abstract void ComputeMapInfo();
    /// <summary>
    /// Derived quest types implement these members; this base class calls none of them.
    /// </summary>
    public abstract void InitializeAsQuestRunTime(GameStage _stage, bool _isLast, List<StoryEvent.Event> _preQuestEvents, List<StoryEvent.Event> _postQuestEvents);
    public abstract void AddToMultiQuestRunTime(QuestDefBase pQuest);
    public abstract QuestLogicBase.Type GetQuestType();
    public abstract MiniHexDungeon.RoomInfo GetEncounter(int pIndex, int pDifficulty = 0);
    public abstract int GetEnemyEncounterCount();
    public abstract FTK_enemySet.ID GetEnemySetID();
    public abstract void OnCompleteQuestDefCustom(QuestLogicBase pLogic, HexLand pDestination);
}
