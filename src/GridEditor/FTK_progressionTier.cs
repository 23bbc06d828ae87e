/*
 * Holds the tuning numbers for one progression tier, grouped as difficulties, caps and buy-in, and
 * graded gold, XP, health and lore amounts. It also parses tier ids from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_progressionTier : GEDataBase
	{
		public enum ID
		{
			None = -1,
			/// <summary>
			/// Tier1 through Tier6 take the values 0 through 5.
			/// </summary>
			Tier1,
			Tier2,
			Tier3,
			Tier4,
			Tier5,
			Tier6
		}

		/// <summary>
		/// These are general figures for the tier: difficulty, quest difficulty, expected party
		/// level and item level.
		/// </summary>
		public int m_GeneralDifficulty;
		public int m_QuestDifficulty;
		public int m_ExpectedPartyLevel;
		public int m_ItemLevel;

		/// <summary>
		/// These are the enemy scale level and the difficulty figures for each place kind, with the
		/// overworld given as a minimum and maximum.
		/// </summary>
		public int m_EnemyScaleLevel;
		public int m_OverworldMinDifficulty;
		public int m_OverworldMaxDifficulty;
		public int m_MainDungeonDifficulty;
		public int m_MiniDungeonDifficulty;
		public int m_SeaCaveDifficulty;
		public int m_ArenaDifficulty;

		/// <summary>
		/// These are the level caps for poison and disease, and the gold buy-in for gambling.
		/// </summary>
		public int m_PoisonLevelCap;
		public int m_DiseaseLevelCap;
		public int m_GamblingGoldBuyIn;

		/// <summary>
		/// Gold rewards run in five grades from very low to huge, and the XP and health blocks
		/// below follow the same grading.
		/// </summary>
		public int m_VeryLowGoldReward;
		public int m_LowGoldReward;
		public int m_MidGoldReward;
		public int m_HighGoldReward;
		public int m_HugeGoldReward;

		public int m_VeryLowXpReward;
		public int m_LowXpReward;
		public int m_MidXpReward;
		public int m_HighXpReward;
		public int m_HugeXpReward;
		/// <summary>
		/// The group XP rewards have only low, mid and high grades.
		/// </summary>
		public int m_GroupLowXpReward;
		public int m_GroupMidXpReward;
		public int m_GroupHighXpReward;

		public int m_VeryLowHealth;
		public int m_LowHealth;
		public int m_MidHealth;
		public int m_HighHealth;
		public int m_HugeHealth;

		/// <summary>
		/// Lore amounts come in three grades.
		/// </summary>
		public int m_LowLore;
		public int m_MidLore;
		public int m_HighLore;

		public static ID GetEnum(string _id)
		{
			try
			{
				// The match ignores case, so "tier3" gives Tier3. An unknown name logs a warning
				// and returns None.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_progressionTier");
				return ID.None;
			}
		}
	}
}
