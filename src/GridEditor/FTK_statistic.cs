/*
 * Declares the player statistics and, for each row, the reveal statistic and threshold that
 * FTK_loreItem.IsRevealed compares against. It also bumps the reveal statistic and parses
 * statistic ids from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_statistic : GEDataBase
	{
		public enum ID
		{
			None = -1,
			/// <summary>
			/// The names keep their upper-case form, and GetEnum matches them case-insensitively.
			/// </summary>
			STAT_AMBUSHSUCCESSES,
			STAT_ATTR_FOCUS,
			STAT_CELLAR_ROOM_COUNT,
			STAT_CHARACTER_LEVEL,
			STAT_DEAD_ADVENTURER,
			STAT_FIREARM_KILLS,
			STAT_GOLD_WALLET,
			STAT_HERO_STATUES_TRIBUTED,
			STAT_KILLED_TOTAL_COUNT,
			STAT_LORE_ENTRIES_UNLOCKED,
			STAT_LU_BACKPACKMERCHANT,
			STAT_LU_HOBO_CHARITY,
			STAT_LU_SKINUNDEAD_REVEAL,
			STAT_LU_STONE_HERO_TRIBUTES,
			STAT_LU_TOTAL_LORE,
			STAT_NIGHT_MARKET_PURCHASES,
			STAT_NUM_TIMES_DISEASED,
			STAT_SHIPWRECKS,
			STAT_SIDE_QUESTS_COMPLETED,
			STAT_TRAPS_DISARMED,
			STAT_TREASURE_CHESTS_OPENED,
			STAT_LU_ALLURING_POOLS,
			STAT_LU_DARK_CARNIVAL,
			STAT_LU_GAMBLING_DEN,
			STAT_LU_KRAKEN_WARDS,
			STAT_LU_LIGHTHOUSE,
			STAT_LU_LOCAL_ARENA,
			STAT_LU_NIGHT_MARKET,
			STAT_LU_STONE_HERO_BRONZE,
			STAT_LU_STONE_HERO_GOLD,
			STAT_LU_STONE_HERO_SILVER,
			STAT_LU_STONE_TABLE,
			STAT_LU_BACKERSDLC,
			STAT_LU_JUNGLEDLC
		}

		// The statistic whose value reveals this entry, and the value that does it.
		[LookupString(typeof(FTK_statisticDB), "m_ID", true)]
		public string m_RevealStat;

		/// <summary>
		/// FTK_loreItem.IsRevealed treats the entry as revealed once the reveal statistic's value
		/// is at least this number.
		/// </summary>
		public int m_StatValue;

		// Shared across the party only when every player has it.
		public bool m_ShareStatsRequireAll;

		public void DoLoreReveal()
		{
			// Rows without a reveal statistic do nothing.
			if (!string.IsNullOrEmpty(m_RevealStat))
			{
				// Each call adds exactly 1. With m_StatValue 3, the entry counts as revealed once
				// the statistic reaches 3.
				StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(GetEnum(m_RevealStat), 1);
			}
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				// The match ignores case, so "stat_shipwrecks" gives STAT_SHIPWRECKS. An unknown
				// name logs a warning and returns None.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_statistic");
				return ID.None;
			}
		}
	}
}
