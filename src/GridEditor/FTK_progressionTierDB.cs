/*
 * Looks up progression tier rows by enum ID or by string, and maps a measured value to a tier. The
 * static Get helpers fetch the shared table from TableManager. For a dungeon difficulty, the
 * party's average level or an item level, the three Natural methods pick the row with the largest
 * threshold that does not exceed the value.
 */
namespace GridEditor
{
	public class FTK_progressionTierDB : GEDataArray<FTK_progressionTier>
	{
		public override int GetIntFromID(string _id)
		{
			try
			{
				// The name parse ignores case. An unknown, empty or null name ends in -1, because
				// ArgumentNullException derives from ArgumentException.
				return (int) System.Enum.Parse(typeof(FTK_progressionTier.ID), _id, true);
			}
			catch (System.ArgumentException)
			{
				return -1;
			}
		}

		public bool IsContain(FTK_progressionTier.ID _enumID)
		{
			return IsContainInt((int) _enumID);
		}

		public FTK_progressionTier GetEntry(FTK_progressionTier.ID _enumID)
		{
			try
			{
				// If the lookup throws ArgumentException, this logs a warning and returns null, so
				// callers that read fields straight off the result need an ID that exists.
				return GetEntryByInt((int) _enumID);
			}
			catch (System.ArgumentException)
			{
				UnityEngine.Debug.LogWarning(_enumID+" - not found in FTK_progressionTierDB");
				return null;
			}
		}

		public static FTK_progressionTier Get(FTK_progressionTier.ID _id)
		{
			return TableManager.Instance.Get<FTK_progressionTierDB>().GetEntry(_id);
		}

		public static FTK_progressionTier Get(string _s)
		{
			return TableManager.Instance.Get<FTK_progressionTierDB>().GetEntry(FTK_progressionTier.GetEnum(_s));
		}

		public static FTK_progressionTierDB GetDB()
		{
			return TableManager.Instance.Get<FTK_progressionTierDB>();
		}

		public FTK_progressionTier.ID GetNaturalProgressionTierOfDungeon(FTK_dungeonEncounter.ID _id, MiniHexDungeon.DungeonType _type, FTK_realm.ID _realm, int _stageIndex, int _lvl, int _instanceID)
		{
			int ditficultyLvl = GameLogic.Instance.GetGameDef().GetDungeonDifficultyLevel(_id, _type, _realm, _stageIndex, _lvl, _instanceID);

			FTK_progressionTier.ID progressionTier = FTK_progressionTier.ID.Tier1;
			// best starts at -1, so the first row at or below the value wins, and a later row
			// replaces it only when its threshold is strictly higher; ties keep the earlier row.
			// Rows 0, 5 and 10 against difficulty 7 give the 5 row. If no row qualifies, the
			// result stays Tier1.
			int best = -1;
			foreach (FTK_progressionTier dbEntry in m_Array)
			{
				if (dbEntry.m_GeneralDifficulty <= ditficultyLvl)
				{
					if (dbEntry.m_GeneralDifficulty > best)
					{
						progressionTier = FTK_progressionTier.GetEnum(dbEntry.m_ID);
						best = dbEntry.m_GeneralDifficulty;
					}
				}
			}
			return progressionTier;
		}

		public FTK_progressionTier.ID GetNaturalProgressionTierOfParty()
		{
			float aplvl = GameFlow.Instance.AveragePlayerLevel;

			FTK_progressionTier.ID progressionTier = FTK_progressionTier.ID.Tier1;
			// A float average is compared with integer thresholds: 3.5 against rows 1, 3 and 5
			// picks the 3 row.
			int best = -1;
			foreach (FTK_progressionTier dbEntry in m_Array)
			{
				if (dbEntry.m_ExpectedPartyLevel <= aplvl)
				{
					if (dbEntry.m_ExpectedPartyLevel > best)
					{
						progressionTier = FTK_progressionTier.GetEnum(dbEntry.m_ID);
						best = dbEntry.m_ExpectedPartyLevel;
					}
				}
			}
			return progressionTier;
		}

		public FTK_progressionTier.ID GetNaturalProgressionOfLootLevel(int _level)
		{
			FTK_progressionTier.ID progressionTier = FTK_progressionTier.ID.Tier1;
			// Same selection by item level: level 12 against rows 5, 10 and 15 picks the 10 row.
			int best = -1;
			foreach (FTK_progressionTier dbEntry in m_Array)
			{
				if (dbEntry.m_ItemLevel <= _level)
				{
					if (dbEntry.m_ItemLevel > best)
					{
						progressionTier = FTK_progressionTier.GetEnum(dbEntry.m_ID);
						best = dbEntry.m_ItemLevel;
					}
				}
			}
			return progressionTier;
		}
	}
}
