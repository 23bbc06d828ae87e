/*
 * Holds one authored stage of a game definition and answers questions about it at run time.
 * Serialized fields describe the stage. The JsonIgnore members are filled in later: Initialize
 * links the stage to its GameDefinition, and ComputeMapInfo builds m_ActualRealms once the map
 * data exists. Most getters find this stage's slot through the game definition's stage index and
 * read per-stage data there. Reward getters scale with a progression tier from
 * GetCurrentProgressionTier, which blends m_ProgressionStart and m_ProgressionEnd by how far the
 * stage has advanced. SetCompleted records completion and runs the next stage's start stat
 * actions.
 */
using System;
using System.Collections.Generic;
using QuestMaker;
using GridEditor;
using Newtonsoft.Json;
using QuestMaker.Attributes;
using StatsAchievements;
using UnityEngine;

public class GameStage
{
	[Label("Stage Id", "This is a new field, previously the gameobject.name was being used. Requires a random key or user definded value. ")]
	public string m_ThisStageID;     // to replace name

	
	/// <summary>
	/// Run in list order by ExecuteStartStatActions, which SetCompleted calls on the following
	/// stage; a null list runs nothing.
	/// </summary>
	[Label("Start Stage Stat Actions", "Alerations to player statistics at the start of this Game Stage")] public List<StatAction> m_StartStageStatActions;

	/// <summary>
	/// Selects which column of the progression tier entry a reward getter reads. None and COUNT
	/// give 0 in every getter, and only GetXpReward reads the Group values, so gold and health give
	/// 0 for them.
	/// </summary>
	public enum GenericRewardTier: int
	{
		None = 0,
		VeryLow,
		Low,
		Mid,
		High,
		Huge,
		GroupLow,
		GroupMid,
		GroupHigh,
		
		COUNT
	}

	public enum LoreTier: int
	{
		None = 0,
		Low,
		Mid,
		High
	}

	/// <summary>
	/// Chooses how GetStagePassedPercent measures progress and how GetCurrentProgressionTier turns
	/// the blended value into a tier.
	/// </summary>
	public enum ProgressionType: int
	{
		Time = 0, // limit round count 
		PlayerLevel, // limit player level 
		DungeonLevel, // limit dungeon level

	}
	
	public string m_StageDisplayName;
	
	public string m_ProgressID;
	/// <summary>
	/// Start and end of this stage's tier range; GetCurrentProgressionTier blends their enum values
	/// as floats.
	/// </summary>
	public FTK_progressionTier.ID m_ProgressionStart;
	public FTK_progressionTier.ID m_ProgressionEnd;

	public ProgressionType m_ProgressionType;

	/// <summary>
	/// Denominator of the passed fraction in Time mode, e.g. 5 rounds passed of 20 allocated gives
	/// 0.25.
	/// </summary>
	[Label("Allocated Rounds", "Used for ProgressionTime only")]
	public int m_AllocatedRounds;

	/// <summary>
	/// Average level that maps to 0 in PlayerLevel mode, while m_AvgPlayerLvlMax maps to 1.
	/// </summary>
	[Label("Average Player Level Minimum", "Used for ProgressionPlayer only")]
	public float m_AvgPlayerLvlMin;

	[Label("Average Player Level Maximum", "Used for ProgressionPlayer only")]
	public float m_AvgPlayerLvlMax;

	[Label("Regional Message Talker", "The person you want to talk when finding POI's, reducing/increasing chaos etc..")]
	public FTK_talkingHead.ID m_RegionalMessageTalker = FTK_talkingHead.ID.None;

	[Label("Regional Message UserNPC", "Must be defined as User NPC")]
	public string m_RegionalMessageUserNPC = String.Empty;

	public bool m_AllowScourgeAwake = true;
	public bool m_AllowLoreStoreStore = true;
	public bool m_AllowPriceScale = true;
	
	
	/// <summary>
	/// Only keys that also appear in this stage's hex info end up in m_ActualRealms.
	/// </summary>
	[Label("New Realm Stages", "The Realms you want included. Be sure there at least as many realms as there are Realm Casters in the map layout")]
	public Dictionary<FTK_realm.ID, RealmProperties> m_RealmStages = new Dictionary<FTK_realm.ID, RealmProperties>();

	public int m_PortBoatLvlFrom;
	public int m_PortBoatLvlTo = 2;

	[Label("", "Will start players from only one of these realms capital.Set to None for random")]
	public List<FTK_realm.ID> m_RealmStartFilter;

	[Label("Stage Quests", "The master list of Quests for this Stage. (New Quest Def objects)")]
	public List<QuestDefBase> m_Quests = new List<QuestDefBase>();

	[Label("Stage Start Events", "Dialogue at the start of this game stage")] public List<StoryEvent.Event> m_StageStartEvents = new List<StoryEvent.Event>();
	
	[Label("Stage Complete Events", "Dialogue at the end of this game stage")] public List<StoryEvent.Event> m_StageCompleteEvents = new List<StoryEvent.Event>();

	[Label("Stage Game States", "The states in this list will become active when the stage starts. They will also be deactivated when the stage is complete")]
	public List<GameStateBase> m_StageGameStates = new List<GameStateBase>();


	// not serialized at all
	[JsonIgnore, SerializeRules(false)]
	public List<FTK_realm.ID> m_ActualRealms { get; set; }
	
	
	/// <summary>
	/// Set only by Initialize; every method that reaches the game definition dereferences it, so
	/// Initialize must run first.
	/// </summary>
	[JsonIgnore, SerializeRules(false)]
	public GameDefinition m_MyGameDef { get; private set; }

	/// <summary>
	/// Null or empty marks the last stage, and SetCompleted then runs no further start actions.
	/// </summary>
	[JsonIgnore, SerializeRules(false)]
	public string m_NextStageID; // internal info

	/// <summary>
	/// The index is asked from the game definition on each call rather than stored on the stage.
	/// </summary>
	public int GetMyStageIndex()
	{
		return m_MyGameDef.GetStageIndex(this);
	}

	public void Initialize(GameDefinition _gameDef)
	{
		m_MyGameDef = _gameDef;
	}


	/// <summary>
	/// m_ActualRealms stays null until ComputeMapInfo has run, so calling this earlier throws.
	/// </summary>
	public bool ContainsRealm(FTK_realm.ID _realmID)
	{
		return m_ActualRealms.Contains(_realmID);
	}


	// called after all realm, maplist have been loaded
	public void ComputeMapInfo()
	{
		// compute if this stage is deploying any of the active realms.
		m_ActualRealms = new List<FTK_realm.ID>();
		// The stage index picks this stage's realm table from FTKHex. The nested loops keep realms
		// found both there and in m_RealmStages, once each, in hex-table order: hex realms A, B, C
		// with stage keys B, C, D give B, C.
		int stageIndex = m_MyGameDef.GetStageIndex(this);
		foreach (FTK_realm.ID realm_id in FTKHex.Instance.m_HexInfoInRealmStage[stageIndex].Keys)
		{
			foreach (FTK_realm.ID check_id in m_RealmStages.Keys)
			{
				if (realm_id == check_id && !m_ActualRealms.Contains(realm_id))
				{
					m_ActualRealms.Add(realm_id);
				}
			}
		}


		// Quests compute their own map info only after the realm list exists.
		foreach (QuestDefBase questDef in m_Quests)
		{
			questDef.ComputeMapInfo();
		}
	}



	[JsonIgnore]
	public bool IsCompleted
	{
		// Completion lives in the game definition's data array at this stage's index, not on the
		// stage object.
		get { return m_MyGameDef.m_GameDefData.m_StageCompleted[GetMyStageIndex()]; }
	}

	public void SetCompleted()
	{
		Debug.LogFormat("Stage {0} completed", m_StageDisplayName);

		m_MyGameDef.m_GameDefData.m_StageCompleted[GetMyStageIndex()] = true;
		GameEventManager.Instance.SetLastStageCompletedOnRoundMC(GameFlow.Instance.m_RoundCount);

		// is there a next stage.
		if (!string.IsNullOrEmpty(m_NextStageID))
		{
			// The dictionary indexer throws KeyNotFoundException if m_NextStageID has no entry in
			// m_StageLookup.
			GameStage nextStage = m_MyGameDef.m_StageLookup[m_NextStageID];

			// now that stage is complete execute the actions of the new stage
			nextStage.ExecuteStartStatActions();

		}
	}

	public int GetAllocDestRealmCount()
	{
		return m_MyGameDef.m_GameDefData.m_AllocDestRealm[GetMyStageIndex()].m_AllocDestRealm.Count;
	}

	public string PopDestRealmStage()
	{
		// Takes a realm from this stage's allocation through PopDestRealm and joins it with the
		// stage index into a realm-stage key.
		GameDefinition.AllocDestRealmData allocDestRealm = m_MyGameDef.m_GameDefData.m_AllocDestRealm[GetMyStageIndex()];
		FTK_realm.ID realm_id = allocDestRealm.PopDestRealm();
		return PreGenHexInfo.BuildRealmStageKey(realm_id, GetMyStageIndex());
	}


	public int GetItemLevel()
	{
		return FTK_progressionTierDB.Get(GetCurrentProgressionTier()).m_ItemLevel;
	}

	/// <summary>
	/// Returns how far the stage has progressed as a fraction. PlayerLevel with min 2, max 6 and
	/// average 3 gives 0.25. Time counts rounds since m_LastActCompletedOnRound. DungeonLevel
	/// leaves 0, because that mode's tier ignores the fraction.
	/// </summary>
	public float GetStagePassedPercent()
	{
		float passedPercent = 0;
		if (m_ProgressionType == ProgressionType.PlayerLevel)
		{
			passedPercent = (GameFlow.Instance.AveragePlayerLevel - m_AvgPlayerLvlMin) / (m_AvgPlayerLvlMax - m_AvgPlayerLvlMin);
		}
		else if( m_ProgressionType == ProgressionType.Time)
		{
			int passedRoundCount = GameFlow.Instance.m_RoundCount - GameEventManager.Instance.m_LastActCompletedOnRound;
			passedPercent = (float)passedRoundCount / (float)m_AllocatedRounds;
		}
		else if( m_ProgressionType == ProgressionType.DungeonLevel)
		{
		}
		// Clamping holds overshoot at the ends: 30 rounds of 20 gives 1.5, which becomes 1, and a
		// level below the minimum becomes 0.
		return Mathf.Clamp(passedPercent, 0,1);
	}

	public FTK_progressionTier GetCurrentProgressionTierDB()
	{
		return FTK_progressionTierDB.Get(GetCurrentProgressionTier());
	}

	/// <summary>
	/// Returns the first tier in table order whose m_GeneralDifficulty is at least _difficulty, and
	/// Tier6 when none is. That is the lowest such tier only if the table is ordered by difficulty.
	/// Uses no stage state.
	/// </summary>
	public FTK_progressionTier.ID GetProgressionFromGeneralDifficulty(int _difficulty)
	{
		FTK_progressionTierDB progressionDB = FTK_progressionTierDB.GetDB();
		foreach (FTK_progressionTier progressionTier in progressionDB.m_Array)
		{
			if (_difficulty <= progressionTier.m_GeneralDifficulty)
			{
				return FTK_progressionTier.GetEnum(progressionTier.m_ID);
			}
		}
		return FTK_progressionTier.ID.Tier6;
	}

	public FTK_progressionTier.ID GetCurrentProgressionTier()
	{
		float percent = GetStagePassedPercent();
		// Start and end values of 1 and 3 with a fraction of 0.7 give 2.4. PlayerLevel casts this
		// down to 2, while Time rounds it through FTKUtil.RoundToInt.
		float lerped = Mathf.Lerp((float)m_ProgressionStart, (float)m_ProgressionEnd, percent);
		if (m_ProgressionType == ProgressionType.PlayerLevel)
		{
			return (FTK_progressionTier.ID) lerped;
		}
		else if( m_ProgressionType == ProgressionType.Time)
		{
			return (FTK_progressionTier.ID) FTKUtil.RoundToInt(lerped);
		}
		else if( m_ProgressionType == ProgressionType.DungeonLevel)
		{
			// DungeonLevel ignores the blended value and takes the natural tier of the dungeon the
			// current character is in; the POI is cast to MiniHexDungeon.
			CharacterOverworld currentCow = GameLogic.Instance.GetCurrentCOW();
			if (currentCow.IsInDungeon())
			{
				MiniHexDungeon currentDungeon = (MiniHexDungeon) currentCow.GetPOI();

				return FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfDungeon(currentDungeon.m_ID, currentDungeon.GetDungeonType(), currentDungeon.m_HexLand.m_HexInfo.m_Realm, currentDungeon.m_HexLand.m_HexInfo.m_StageIndex, currentDungeon.m_Level, currentDungeon.m_InstanceID);
			}
			else
			{
				Debug.LogError("Progression is set to Dungeon Level yet no one is in a dungeon.");
			}
		}
		// Reached when a DungeonLevel stage has nobody in a dungeon.
		return FTK_progressionTier.ID.Tier1;
	}

	

	// These gold amounts refer to standard gold amounts from events etc. They DO NOT relate to combat drops.
	public int GetGoldReward(GenericRewardTier _tier, FTK_progressionTier.ID _override = FTK_progressionTier.ID.None)
	{
		int gold = 0;
		// An _override other than None replaces the stage's current tier, pricing the reward at a
		// fixed tier instead.
		FTK_progressionTier.ID tier = _override != FTK_progressionTier.ID.None ? _override : GetCurrentProgressionTier();
		switch (_tier)
		{
			case GenericRewardTier.VeryLow:
				gold = FTK_progressionTierDB.Get(tier).m_VeryLowGoldReward;
				break;
			case GenericRewardTier.Low:
				gold = FTK_progressionTierDB.Get(tier).m_LowGoldReward;
				break;
			case GenericRewardTier.Mid:
				gold = FTK_progressionTierDB.Get(tier).m_MidGoldReward;
				break;
			case GenericRewardTier.High:
				gold = FTK_progressionTierDB.Get(tier).m_HighGoldReward;
				break;
			case GenericRewardTier.Huge:
				gold = FTK_progressionTierDB.Get(tier).m_HugeGoldReward;
				break;
		}

		// The table value is scaled by the game definition's gold multiplier, e.g. 40 gold at 1.5
		// becomes 60 after rounding.
		float mult = m_MyGameDef.m_GoldMultiplier;

		return FTKUtil.RoundToInt(gold * mult);
	}

	public int GetXpReward(GenericRewardTier _tier, FTK_progressionTier.ID _override = FTK_progressionTier.ID.None)
	{
		int xp = 0;
		FTK_progressionTier.ID tier = _override != FTK_progressionTier.ID.None ? _override : GetCurrentProgressionTier();
		switch (_tier)
		{
			case GenericRewardTier.VeryLow:
				xp = FTK_progressionTierDB.Get(tier).m_VeryLowXpReward;
				break;
			case GenericRewardTier.Low:
				xp = FTK_progressionTierDB.Get(tier).m_LowXpReward;
				break;
			case GenericRewardTier.Mid:
				xp = FTK_progressionTierDB.Get(tier).m_MidXpReward;
				break;
			case GenericRewardTier.High:
				xp = FTK_progressionTierDB.Get(tier).m_HighXpReward;
				break;
			case GenericRewardTier.Huge:
				xp = FTK_progressionTierDB.Get(tier).m_HugeXpReward;
				break;
			case GenericRewardTier.GroupLow:
				xp = FTK_progressionTierDB.Get(tier).m_GroupLowXpReward;
				break;
			case GenericRewardTier.GroupMid:
				xp = FTK_progressionTierDB.Get(tier).m_GroupMidXpReward;
				break;
			case GenericRewardTier.GroupHigh:
				xp = FTK_progressionTierDB.Get(tier).m_GroupHighXpReward;
				break;
		}

		// XP uses its own multiplier, separate from gold.
		float mult = m_MyGameDef.m_XpMultiplier;

		return FTKUtil.RoundToInt(xp * mult);
	}

	public int GetLoreAmount(LoreTier _tier, FTK_progressionTier.ID _override = FTK_progressionTier.ID.None)
	{
		int amount = 0;
		FTK_progressionTier.ID tier = _override != FTK_progressionTier.ID.None ? _override : GetCurrentProgressionTier();
		switch (_tier)
		{
			case LoreTier.Low:
				amount = FTK_progressionTierDB.Get(tier).m_LowLore;
				break;
			case LoreTier.Mid:
				amount = FTK_progressionTierDB.Get(tier).m_MidLore;
				break;
			case LoreTier.High:
				amount = FTK_progressionTierDB.Get(tier).m_HighLore;
				break;
			default:
				return 0;
		}
		// Lore is scaled twice, by GameFlow's run-wide multiplier and by the game definition's: 10
		// × 2 × 0.5 gives 10. None returns 0 before either is read.
		float mult = GameFlow.Instance.GetLoreMultipiler();
		return FTKUtil.RoundToInt(amount * mult * m_MyGameDef.m_LoreMultiplier);
	}

	public int GetHealthAmount(GenericRewardTier _tier, FTK_progressionTier.ID _override = FTK_progressionTier.ID.None)
	{
		// Health comes straight from the table with no multiplier.
		FTK_progressionTier.ID tier = _override != FTK_progressionTier.ID.None ? _override : GetCurrentProgressionTier();
		switch (_tier)
		{
			case GenericRewardTier.VeryLow:
				return FTK_progressionTierDB.Get(tier).m_VeryLowHealth;
			case GenericRewardTier.Low:
				return FTK_progressionTierDB.Get(tier).m_LowHealth;
			case GenericRewardTier.Mid:
				return FTK_progressionTierDB.Get(tier).m_MidHealth;
			case GenericRewardTier.High:
				return FTK_progressionTierDB.Get(tier).m_HighHealth;
			case GenericRewardTier.Huge:
				return FTK_progressionTierDB.Get(tier).m_HugeHealth;
			default:
				return 0;
		}
	}

	public bool IsLastStage()
	{
		return string.IsNullOrEmpty(m_NextStageID);
	}
	
	public void ExecuteStartStatActions()
	{
		if(m_StartStageStatActions!=null)
		{
			foreach(StatAction action in m_StartStageStatActions)
			{
				action.Execute();
			}
		}
	}
	
	public void UnlockProgress()
	{
		// The flag is read from GameLogic's current game definition, not from m_MyGameDef.
		if (GameLogic.Instance.GetGameDef().m_UnlockProgress)
		{
			LorePersistence.Instance.UnlockProgress(m_ProgressID);
		}
	}

	public bool IsUnlockProgress()
	{
		return LorePersistence.Instance.IsUnlockProgress(m_ProgressID);
	}
}
