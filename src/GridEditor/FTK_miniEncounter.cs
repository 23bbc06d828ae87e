/*
 * Holds one serializable mini-encounter record: plain flags and tunables, then fields tagged with
 * PropertyPage groups such as Visuals, Conditions, Combat, Audio and Spawning, and finally the
 * nested enums those fields and the ID lookup use. GetEnum turns a text ID into the nested ID enum
 * and falls back to ID.None. Each of the three display getters picks a localization key, either
 * the stored override string or one built from m_ID, and resolves it through the
 * TextMiniEncounters table. The getters only read the record's fields and share no other state, so
 * they can be called in any order.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_miniEncounter : GEDataBase
	{
		public FTK_miniEncounter()
		{
		}

		/// <summary>
		/// Parses case-insensitively, so "healer" and "HEALER" both give ID.Healer. A null, empty
		/// or unknown name raises an ArgumentException (null through its ArgumentNullException
		/// subclass), which is logged as a warning and mapped to ID.None, value -1. A numeric
		/// string such as "3" parses to that integer even when no member has it.
		/// </summary>
		public static FTK_miniEncounter.ID GetEnum(string _id)
		{
			FTK_miniEncounter.ID result;
			try
			{
				result = (FTK_miniEncounter.ID)Enum.Parse(typeof(FTK_miniEncounter.ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_miniEncounter");
				result = FTK_miniEncounter.ID.None;
			}
			return result;
		}

		/// <summary>
		/// With m_DisplayName null or empty, the key is built from m_ID, so an ID of "Cave" looks
		/// up "STR_CaveDisplay". Otherwise the stored string is itself used as the key, not as
		/// display text. Both paths read the TextMiniEncounters table.
		/// </summary>
		public string GetDisplayName()
		{
			string result;
			if (string.IsNullOrEmpty(this.m_DisplayName))
			{
				result = FTKHub.Localized<Google2u.TextMiniEncounters>("STR_" + this.m_ID + "Display");
			}
			else
			{
				result = FTKHub.Localized<Google2u.TextMiniEncounters>(this.m_DisplayName);
			}
			return result;
		}

		/// <summary>
		/// Uses the same fallback as GetDisplayName but with the suffix "Popup", so m_ID "Cave"
		/// gives "STR_CavePopup" when m_DisplayTop is empty.
		/// </summary>
		public string GetDisplayTop()
		{
			string result;
			if (string.IsNullOrEmpty(this.m_DisplayTop))
			{
				result = FTKHub.Localized<Google2u.TextMiniEncounters>("STR_" + this.m_ID + "Popup");
			}
			else
			{
				result = FTKHub.Localized<Google2u.TextMiniEncounters>(this.m_DisplayTop);
			}
			return result;
		}

		/// <summary>
		/// Uses the same fallback with the suffix "Lore", giving "STR_CaveLore" for m_ID "Cave"
		/// when m_DisplayBottom is null or empty.
		/// </summary>
		public string GetDisplayBottom()
		{
			string result;
			if (string.IsNullOrEmpty(this.m_DisplayBottom))
			{
				result = FTKHub.Localized<Google2u.TextMiniEncounters>("STR_" + this.m_ID + "Lore");
			}
			else
			{
				result = FTKHub.Localized<Google2u.TextMiniEncounters>(this.m_DisplayBottom);
			}
			return result;
		}

		public bool m_Collect;

		public bool m_TestSkill;

		/// <summary>
		/// Starts at 0.5 for a new record, and nothing in this class reads or clamps it.
		/// </summary>
		public float m_KnownChance = 0.5f;

		public bool m_Service;

		public bool m_Enter;

		public FTK_slotOutput.ID m_SlotRoll = FTK_slotOutput.ID.None;

		public bool m_FightOnly;

		public bool m_CantLeave;

		public bool m_DestroyOnUse;

		public bool m_DestroyOnSuccess;

		public bool m_DestroyOnLeave;

		public bool m_NeverDestroy;

		public bool m_NeverConsume;

		public bool m_OneAttemptPerTurn;

		public bool m_UseLocationMenu;

		public bool m_Special;

		public bool m_WaypointOnly;

		public bool m_RevealClouds;

		[PropertyPage("Visuals")]
		public FTK_hexDecayTime.ID m_DecayTime = FTK_hexDecayTime.ID.Average;

		public bool m_UseActiveFx;

		/// <summary>
		/// These three fields are optional override keys for the display getters. Leaving one empty
		/// selects the key built from m_ID instead.
		/// </summary>
		[PropertyPage("Visuals")]
		public string m_DisplayName;

		[PropertyPage("Visuals")]
		public string m_DisplayTop;

		[PropertyPage("Visuals")]
		public string m_DisplayBottom;

		[PropertyPage("Visuals")]
		public GameObject m_ArtAsset;

		/// <summary>
		/// Holds an m_ID from FTK_encounterDrawChanceDB as text, per its LookupString attribute.
		/// Unlike the Achievement lookups, it passes false as the attribute's last argument.
		/// </summary>
		[PropertyPage("Conditions")]
		[LookupString(typeof(FTK_encounterDrawChanceDB), "m_ID", false)]
		public string m_Rarity;

		[PropertyPage("Conditions")]
		public FTK_miniEncounter.GameMode m_RequiresMode;

		[PropertyPage("Conditions")]
		public FTK_miniEncounter.SpawnOption m_Spawn;

		[PropertyPage("Conditions")]
		public FTK_progressionTier.ID m_MinTier = FTK_progressionTier.ID.None;

		[PropertyPage("Conditions")]
		public FTK_progressionTier.ID m_MaxTier = FTK_progressionTier.ID.None;

		[PropertyPage("Conditions")]
		public HexLand.Type m_AppearAs;

		/// <summary>
		/// The six requirement slots default to the enum's first member, None, except m_Requires3,
		/// which starts as Land.
		/// </summary>
		[PropertyPage("Conditions")]
		[EnumFilter]
		public FTK_miniEncounter.MiniEncounterRequirements m_Requires1;

		[PropertyPage("Conditions")]
		[EnumFilter]
		public FTK_miniEncounter.MiniEncounterRequirements m_Requires2;

		[PropertyPage("Conditions")]
		[EnumFilter]
		public FTK_miniEncounter.MiniEncounterRequirements m_Requires3 = FTK_miniEncounter.MiniEncounterRequirements.Land;

		[PropertyPage("Conditions")]
		[EnumFilter]
		public FTK_miniEncounter.MiniEncounterRequirements m_OrRequires1;

		[PropertyPage("Conditions")]
		[EnumFilter]
		public FTK_miniEncounter.MiniEncounterRequirements m_OrRequires2;

		[EnumFilter]
		[PropertyPage("Conditions")]
		public FTK_miniEncounter.MiniEncounterRequirements m_OrRequires3;

		/// <summary>
		/// m_DestroyIf1 and m_DestroyIf2 take DestroyHex's zero value by default, while
		/// m_DestroyIf3 starts as FullChaos.
		/// </summary>
		[PropertyPage("Conditions")]
		[EnumFilter]
		public FTK_enemyCombat.DestroyHex m_DestroyIf1;

		[EnumFilter]
		[PropertyPage("Conditions")]
		public FTK_enemyCombat.DestroyHex m_DestroyIf2;

		[PropertyPage("Conditions")]
		[EnumFilter]
		public FTK_enemyCombat.DestroyHex m_DestroyIf3 = FTK_enemyCombat.DestroyHex.FullChaos;

		[PropertyPage("Items")]
		public TownManager.ShopType m_Sell = TownManager.ShopType.None;

		[PropertyPage("Items")]
		public FTK_enemyCombat.ItemDrops m_ItemDrops;

		[PropertyPage("Combat")]
		public FTK_enemyCrew.ID m_DrawFromEnemies = FTK_enemyCrew.ID.None;

		[PropertyPage("Combat")]
		public FTK_enemySet.ID m_EnemySet = FTK_enemySet.ID.None;

		[PropertyPage("Combat")]
		public string m_DioramaOverride;

		[PropertyPage("Combat")]
		public GameFlow.CombatType m_CombatType;

		[PropertyPage("Combat")]
		public int m_EnemyLevelMod;

		[PropertyPage("Combat")]
		public int m_EnemyCount;

		/// <summary>
		/// Each audio slot is created with a new AkEventID, so a fresh record holds no null here.
		/// The enter, appear and complete events point their AudioEventCategory at GUI.wwu, and the
		/// ambience pair points at Exploration.wwu.
		/// </summary>
		[PropertyPage("Audio")]
		[AudioEventCategory("GUI.wwu", "Play_gui_ex", "", "")]
		public AkEventID m_EnterPoiEvent = new AkEventID();

		[AudioEventCategory("Exploration.wwu", null, "_plc_exp_", "")]
		[PropertyPage("Audio")]
		public AkEventID m_StartAmbience = new AkEventID();

		[AudioEventCategory("Exploration.wwu", null, "_plc_exp_", "")]
		[PropertyPage("Audio")]
		public AkEventID m_StopAmbience = new AkEventID();

		[PropertyPage("Audio")]
		[AudioEventCategory("GUI.wwu", "Play_gui_ex", "", "")]
		public AkEventID m_AppearEvent = new AkEventID();

		[AudioEventCategory("GUI.wwu", "Play_gui_ex", "", "")]
		[PropertyPage("Audio")]
		public AkEventID m_CompleteEvent = new AkEventID();

		[PropertyPage("Spawning")]
		public bool m_OncePerSession;

		[PropertyPage("Spawning")]
		public bool m_DontSpawnIfLoreReveal;

		/// <summary>
		/// Both realm arrays have no initializer, so a record built with new leaves them null until
		/// they are assigned.
		/// </summary>
		[PropertyPage("Spawning")]
		public FTK_realm.ID[] m_RealmInclude;

		[PropertyPage("Spawning")]
		public FTK_realm.ID[] m_RealmExclude;

		/// <summary>
		/// Defaults to the key "STR_GenericEffect", which the LocalizationTable attribute ties to
		/// the TextInfo table rather than TextMiniEncounters.
		/// </summary>
		[LocalizationTable(typeof(Google2u.TextInfo))]
		[PropertyPage("MouseOver")]
		public string m_MouseOver = "STR_GenericEffect";

		[PropertyPage("Achievement")]
		[LookupString(typeof(FTK_loreItemDB), "m_ID", true)]
		public string m_LoreItemUnlock;

		[PropertyPage("Achievement")]
		[LookupString(typeof(FTK_achievementDB), "m_ID", true)]
		public string m_AchievementID;

		/// <summary>
		/// Unlike the two single-string lookups above, this field holds several statistic IDs and
		/// has no initializer.
		/// </summary>
		[PropertyPage("Achievement")]
		[LookupString(typeof(FTK_statisticDB), "m_ID", true)]
		public string[] m_ConsumeStatIDs;

		[PropertyPage("DLC")]
		public FTK_dlc.ID m_DLC = FTK_dlc.ID.None;

		/// <summary>
		/// Any is 0, the default for m_RequiresMode.
		/// </summary>
		public enum GameMode
		{
			Any,
			LocalOnly,
			OnlineOnly
		}

		/// <summary>
		/// None is -1, so Cave is 0 and each later member counts up by one. Unity stores enum
		/// fields by their integer value, so inserting or reordering members would shift what saved
		/// records resolve to, and new members belong at the end. Because GetEnum ignores case, the
		/// lowercase names match too.
		/// </summary>
		public enum ID
		{
			None = -1,
			Cave,
			Ruins,
			Healer,
			Enchanter,
			FortuneTeller,
			Trainer,
			WishingWell,
			MerchantArmor,
			MerchantWeapons,
			MerchantGeneral,
			MerchantMagic,
			TreasureChest,
			CultDeviceA,
			CultDeviceB,
			PipeSmith,
			Cliff,
			Stones,
			Cards,
			BuriedArtifact,
			DeepPool,
			Quicksand,
			MudPit,
			Cyclone,
			DarkCarnival,
			HerbField,
			PickPocket,
			DrinkingGame,
			RoyalChest,
			FallingTree,
			WhirlPool,
			FishingSpot,
			PrimordialOak,
			VexorStatue,
			EnchanterGold,
			EnchanterFocus,
			EnchanterItem,
			Cellar,
			GamblingDen,
			EerieMist,
			FriendlyCamper,
			AbandonedVillage,
			EmbedBlade1,
			EmbedBlade2,
			EmbedBlade3,
			RocNest,
			BloodRitual,
			TargetPractice,
			Outrun,
			GuardedTreasure,
			HiddenItem,
			OldRunestone,
			ChaosRift,
			HelpingHand,
			HoboUnlock,
			Cave02,
			FortuneTeller02,
			Cliff02,
			DeepPool02,
			HerbField02,
			Stones02,
			Cards02,
			quietGlade,
			trickyTerrain,
			arenaRuins,
			tallGrass,
			mushrooms,
			boggedDown,
			hexedLand,
			lostKnowledge,
			buriedTreasure,
			rogueWave,
			strongWind,
			hotSpring,
			poisonIvy,
			sandstorm,
			leeches,
			roadItem,
			roadsideGrave,
			cloverPatch,
			spoiledFood,
			rainbow,
			hollowLog,
			frostAdvTavern,
			frostAdvCrashedCarriage,
			frostAdvDrinkingContest,
			iceberg,
			chasm,
			thinIce,
			coldWeather,
			deepSnow,
			shelter,
			winterBerries,
			southernWind,
			avalanche,
			iceIdol,
			wreckedShip,
			questArmoury,
			fairyFountain,
			kvHildebrantsShovel,
			kvHome,
			kvMead,
			roughSea,
			ghostShip,
			heavyFog,
			wreckage,
			reef,
			bottle,
			dolphins,
			floatingChest,
			fisher,
			overboard,
			shark,
			pearlDiving,
			strongCurrent,
			merchantSeaGen,
			distressShip,
			merchantSeaArmor,
			merchantSeaMagic,
			merchantSeaWeapons,
			seaLantern,
			buoy,
			mermaids,
			fishfolkEncounter,
			TreasureChestWater,
			TreasureChestClam,
			LuckysVaultQuest,
			MidnightTreasure,
			MidnightCards,
			MidnightCards02,
			MidnightMist,
			MidnightHex,
			MidnightMerchant,
			MidnightGrave,
			MidnightItem,
			MidnightGuardedTreasure,
			LoreStoreStore,
			TutorialDeath,
			TutorialCultDevice,
			TutorialTrainer,
			Oasis,
			DesiccatedCaravan,
			Sandstorm02,
			ScarabSwarm,
			WreckedBalloon,
			LostKitten,
			ButterflySanctuary,
			MedicinalPlant,
			PiranhaPool,
			GoldenIdol,
			VirulentVines,
			GnomeShaman,
			OvergrownStatue,
			WarriorChallenge,
			HotdogVendor,
			Library,
			CountyFair,
			DiseaseHealer,
			CaveVolcanic,
			PlanetaryDeviceA,
			CaveThieves
		}

		/// <summary>
		/// None is 0, the default for every requirement slot without an initializer.
		/// </summary>
		public enum MiniEncounterRequirements
		{
			None,
			DayTime,
			NightTime,
			Raining,
			NotRaining,
			SpecialWeather,
			Land,
			Sea,
			FullChaos,
			Island,
			NotFullChaos,
			SomeChaos,
			LifePoolEmpty
		}

		/// <summary>
		/// Any is 0, the default for m_Spawn.
		/// </summary>
		public enum SpawnOption
		{
			Any,
			Natural,
			Surprise
		}

		/// <summary>
		/// Numbered from -1 like ID; nothing else in this class refers to it.
		/// </summary>
		public enum TrainerType
		{
			None = -1,
			MaxFocus,
			MaxHP,
			PhysDef,
			MagDef,
			Evade,
			PhysDmg,
			MagDmg
		}
	}
}
