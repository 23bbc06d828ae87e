/*
 * Describes one serializable talking-head record: a portrait, name and title keys, and dialogue
 * string keys with defaults, plus the ID enum that GetEnum parses into. GetDisplayName chooses its
 * localization table by asking FTK_enemyCombatDB whether the name, minus "STR_", is a known enemy
 * ID.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_talkingHead : GEDataBase
	{
		public FTK_talkingHead()
		{
		}

		/// <summary>
		/// Works like FTK_miniEncounter.GetEnum: the parse ignores case, and a null, empty or
		/// unknown name logs a warning and returns ID.None, value -1.
		/// </summary>
		public static FTK_talkingHead.ID GetEnum(string _id)
		{
			FTK_talkingHead.ID result;
			try
			{
				result = (FTK_talkingHead.ID)Enum.Parse(typeof(FTK_talkingHead.ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_talkingHead");
				result = FTK_talkingHead.ID.None;
			}
			return result;
		}

		/// <summary>
		/// Every "STR_" is stripped before the check, so "STR_Yeti" is tested as "Yeti". A match
		/// localizes the full m_Name, prefix included, from TextEnemy, and anything else goes to
		/// TextLore. m_Name must be non-null, since Replace is called on it.
		/// </summary>
		public string GetDisplayName()
		{
			string result;
			if (FTK_enemyCombatDB.GetDB().IsContainID(this.m_Name.Replace("STR_", string.Empty)))
			{
				result = FTKHub.Localized<Google2u.TextEnemy>(this.m_Name);
			}
			else
			{
				result = FTKHub.Localized<Google2u.TextLore>(this.m_Name);
			}
			return result;
		}

		/// <summary>
		/// Always reads TextLore, with no enemy-table check.
		/// </summary>
		public string GetDisplayTitle()
		{
			return FTKHub.Localized<Google2u.TextLore>(this.m_Title);
		}

		public Sprite m_Portrait;

		public string m_Name;

		public string m_Title;

		[PropertyPage("Dialogue")]
		public string m_FoundQuestObjective;

		[PropertyPage("Dialogue")]
		public string m_FoundRandomPoi;

		/// <summary>
		/// The dialogue fields hold localization keys. The first two have no initializer and start
		/// null.
		/// </summary>
		[PropertyPage("Dialogue")]
		public string m_RevealCultDevice = "STR_showCultDevice";

		[PropertyPage("Dialogue")]
		public string m_QuestHasFailed = "STR_PartyDeathMessage";

		[PropertyPage("Dialogue")]
		public string m_ShipWrecked = "STR_ShipWreckDialogue";

		[PropertyPage("Dialogue")]
		public string m_LoreStoreStoreAppears = "STR_LoreStoreStoreAppears";

		/// <summary>
		/// None is -1, so queen is 0. New members should be appended, since Unity stores enum
		/// fields by integer.
		/// </summary>
		public enum ID
		{
			None = -1,
			queen,
			marven,
			marso,
			dragonfly,
			yonek,
			maryharsh,
			grompot,
			dreea,
			hildebrant,
			Sanctum01,
			Sanctum02,
			Sanctum03,
			Sanctum04,
			Sanctum05,
			Sanctum06,
			Sanctum07,
			Sanctum08,
			Sanctum09,
			Sanctum10,
			Haunt01,
			Haunt02,
			Haunt03,
			Haunt04,
			Haunt05,
			Haunt06,
			Haunt07,
			Haunt08,
			Haunt09,
			Haunt10,
			StoneHero01,
			StoneHero02,
			StoneHero03,
			StoneHero04,
			StoneHero05,
			StoneHero06,
			StoneHero07,
			StoneHero08,
			StoneHero09,
			StoneHero10,
			vexor,
			unknownvexor,
			GameCode,
			BarMaid,
			Pirate,
			CultistLeader,
			ChaosPriestess,
			Lich1,
			AcidJelly,
			MindLord,
			FireIceCultists,
			Demon,
			Mummy,
			HarazuelBoss1,
			HarazuelBoss2,
			HarazuelBoss3,
			HarazuelBoss4,
			TundraTownsfolk,
			ArcticTownsfolk,
			MummyB,
			MummyC,
			FrostDragon,
			Yeti,
			CatRescue,
			MonkRescue,
			PiratePete,
			Fishfolk,
			SeaKing,
			FishBoss1,
			FishBoss2,
			FishBoss3,
			FishBoss4,
			TreasureHunterRescue,
			Haunt11,
			LoreStoreMerchant,
			TutorialTrainer,
			Beastman,
			ArenaMaster,
			TownGuard,
			Farmer,
			Cockatrice,
			Professor,
			GladiatorChampion,
			banditDesert,
			mayorJungleA,
			mayorJungleB,
			mayorJungleC,
			mayorJungleD,
			warriorJungleA,
			warriorJungleB,
			warriorJungleC,
			warriorJungleD,
			HighShamanJungle,
			mayorParchedA,
			mayorParchedB,
			mayorVolcanicA,
			mayorVolcanicB,
			ArenaMasterB,
			cockatriceBaby,
			DeathKnightC,
			warriorJungleRitualLeader,
			warriorJungleE,
			warriorJungleF,
			warriorJungleRitualLeaderB
		}
	}
}
