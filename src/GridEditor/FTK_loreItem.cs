using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_loreItem : GEDataBase
	{
		public enum ID
		{
			None = -1,
			AlluringPools,
			DarkCarnival,
			GamblingDen,
			KrakenWards,
			Lighthouse,
			LocalArena,
			NightMarket,
			StoneHeroBronze,
			StoneHeroGold,
			StoneHeroSilver,
			StoneTable
		}

		public FTK_loreCategory.ID m_Category;

		// The enum value of the item, profile or other entry this unlocks, by category.
		public int m_UnlockID;

		public int m_LoreCost;

		[LookupString(typeof(FTK_statisticDB), "m_ID", true)]
		public string m_Statistic;

		public bool m_IsCheckCloud;

		public FTK_dlc.ID m_DLC = FTK_dlc.ID.None;

		public Sprite m_Render;

		public FTK_statistic.ID GetStatisticID()
		{
			return string.IsNullOrEmpty(m_Statistic) ? FTK_statistic.ID.None : FTK_statistic.GetEnum(m_Statistic);
		}

		public FTK_statistic GetStatistic()
		{
			return FTK_statisticDB.Get(GetStatisticID());
		}

		public bool IsPurchased()
		{
			return LorePersistence.Instance.IsPurchased(this);
		}

		// Revealed once the purchase statistic's reveal statistic reaches its value.
		public bool IsRevealed()
		{
			FTK_statistic stat = GetStatistic();
			if (stat == null || string.IsNullOrEmpty(stat.m_RevealStat))
			{
				return IsPurchased();
			}
			VELRALIA.sPlayerStatistic reveal = StatsAchievements.StatsAchievements.GetPlayerStatistic(FTK_statistic.GetEnum(stat.m_RevealStat));
			return reveal != null && reveal.Value != null && reveal.Value >= stat.m_StatValue;
		}

		public bool IsPurchasedShared()
		{
			return _isShared(GameLogic.SharedUnlocks.Purchased, IsPurchased());
		}

		public bool IsRevealShared()
		{
			return _isShared(GameLogic.SharedUnlocks.Revealed, IsRevealed());
		}

		// The party's unlocks, shared at game start, hold one entry per table row; before that
		// the local player's own state counts.
		private bool _isShared(GameLogic.SharedUnlocks _flag, bool _local)
		{
			GameLogic.SharedUnlocks[] shared = GameLogic.Instance.m_SharedPurchases;
			int index = Array.IndexOf(FTK_loreItemDB.GetDB().m_Array, this);
			if (shared == null || index < 0 || index >= shared.Length)
			{
				return _local;
			}
			return (shared[index] & _flag) != 0;
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_loreItem");
				return ID.None;
			}
		}
	}
}
