/*
 * Reads and writes achievement and statistic rows through DML, with master definitions in the MAIN
 * database and player progress in USER_PLAYER under the same Name values. Text lookups parse into
 * the enum overloads, which query by the enum member name and return the first row or null;
 * setters fetch a row, change it and write it back with DML.Update. Initialize hands
 * AfterPlatformInit to SteamStatsAndAchievements; when no migration is pending it aligns player
 * tables with master tables, backfills story statistics and refreshes DLC statistics.
 * StorePlatform pushes player rows out to Steam.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using VELRALIA;

namespace StatsAchievements
{
    public class StatsAchievements
    {
        #region Getters
        /// <summary>
        /// Returns every player statistic row from USER_PLAYER unfiltered; the other GetAll methods
        /// do the same for their own table and database.
        /// </summary>
        public static List<sPlayerStatistic> GetAllPlayerStatistics()
		{
			List<sPlayerStatistic> lRetVal = DML.Select<sPlayerStatistic>(DML.DBID.USER_PLAYER);
			return lRetVal;
		}

		public static List<sStatistic> GetAllStatistics()
		{
			List<sStatistic> lRetVal = DML.Select<sStatistic>(DML.DBID.MAIN);
			return lRetVal;
		}

		public static List<sPlayerAchievement> GetAllPlayerAchievements()
		{
			List<sPlayerAchievement> lRetVal = DML.Select<sPlayerAchievement>(DML.DBID.USER_PLAYER);
			return lRetVal;
		}

		public static List<sAchievement> GetAllAchievements()
		{
			List<sAchievement> lRetVal = DML.Select<sAchievement>(DML.DBID.MAIN);
			return lRetVal;
		}

		public static List<sPlayerStatistic> GetAllPlayerPerRunStatistics()
		{
			// Only the Name column is requested, so these objects carry names alone. With per-run
			// names A and B the second query's filter becomes WHERE Name IN ('A','B'), selecting
			// just those player rows with all columns.
			List<VELRALIA.sStatistic> lStatistics = DML.Select<VELRALIA.sStatistic>(DML.DBID.MAIN, new List<string> { "Name" }, " WHERE IsPerRun = 1");
			List<string> lStatisticNames = new List<string>();
			foreach(VELRALIA.sStatistic lStatistic in lStatistics)
			{
				lStatisticNames.Add(lStatistic.Name);
			}

			var lRetVal2 = DML.Select<sPlayerStatistic>(DML.DBID.USER_PLAYER, null, " WHERE Name IN ('" + string.Join("','", lStatisticNames.ToArray()) + "')");
			return lRetVal2;
		}

		public static sPlayerAchievement GetPlayerAchievement(GridEditor.FTK_achievement.ID pIdName)
		{
			sPlayerAchievement lRetVal = null;
			// None short-circuits to null without a query. Otherwise rows are matched on the enum
			// member's text, so the enum name must equal the stored Name exactly; the first
			// matching row is returned, and a null result from DML is logged.
			if (pIdName != GridEditor.FTK_achievement.ID.None)
			{
				List<sPlayerAchievement> lSqlRetrieved = DML.Select<sPlayerAchievement>(DML.DBID.USER_PLAYER, null, "WHERE Name = '" + pIdName.ToString() + "'");
				if (lSqlRetrieved != null)
				{
					lRetVal = lSqlRetrieved[0];
				}
				else
				{
					Debug.LogWarning("[StatsAchievements.GetPlayerAchievement] '" + pIdName + "' not found");
				}
			}
			return lRetVal;
		}

		public static sPlayerAchievement GetPlayerAchievement(string pIdName)
		{
			GridEditor.FTK_achievement.ID lId = GridEditor.FTK_achievement.ID.None;
			try
			{
                // The text is upper-cased and then parsed case-sensitively, so "ach_revive"
                // resolves to ACH_REVIVE. On any failure, including a null argument whose ToUpper
                // throws, lId stays None and the enum overload returns null without querying.
                lId = (GridEditor.FTK_achievement.ID)Enum.Parse(typeof(GridEditor.FTK_achievement.ID), pIdName.ToUpper());
			}
			catch(Exception e)
			{
				Debug.LogWarning("[StatsAchievements.GetAchievement] Could not convert '" + pIdName + "' to Achievement Id: " + e.Message);
			}
            return GetPlayerAchievement(lId);
        }

		public static sPlayerStatistic GetPlayerStatistic(GridEditor.FTK_statistic.ID pIdName)
		{
			sPlayerStatistic lRetVal = null;
			if (pIdName != GridEditor.FTK_statistic.ID.None)
			{
				List<sPlayerStatistic> lSqlRetrieved = DML.Select<sPlayerStatistic>(DML.DBID.USER_PLAYER, null, "WHERE Name = '" + pIdName.ToString() + "'");
				if (lSqlRetrieved != null)
				{
					lRetVal = lSqlRetrieved[0];
				}
				else
				{
					Debug.LogWarning("[StatsAchievements.GetPlayerStatistic] '" + pIdName + "' not found");
				}
			}
			return lRetVal;
		}

		public static sPlayerStatistic GetPlayerStatistic(string pIdName)
		{
			GridEditor.FTK_statistic.ID lId = GridEditor.FTK_statistic.ID.None;
			try
			{
				// Same conversion as the achievement overload; a failed parse leaves None, so the
				// lookup yields null.
				lId = (GridEditor.FTK_statistic.ID)Enum.Parse(typeof(GridEditor.FTK_statistic.ID), pIdName.ToUpper());
			}
			catch(Exception e)
			{
				Debug.LogWarning("[StatsAchievements.GetPlayerStatistic] Could not convert '" + pIdName + "' to Statistic Id: " + e.Message);
			}
            return GetPlayerStatistic(lId);
        }

		public static sStatistic GetStatistic(GridEditor.FTK_statistic.ID pIdName)
		{
			sStatistic lRetVal = null;
			// Same shape as the player lookups, but reads the statistic definition from MAIN.
			if (pIdName != GridEditor.FTK_statistic.ID.None)
			{
				List<sStatistic> lSqlRetrieved = DML.Select<sStatistic>(DML.DBID.MAIN, null, "WHERE Name = '" + pIdName.ToString() + "'");
				if (lSqlRetrieved != null)
				{
					lRetVal = lSqlRetrieved[0];
				}
				else
				{
					Debug.LogWarning("[StatsAchievements.GetStatistic] '" + pIdName + "' not found");
				}
			}
			return lRetVal;
		}

		public static sAchievement GetAchievement(GridEditor.FTK_achievement.ID pIdName)
		{
			sAchievement lRetVal = null;
			if (pIdName != GridEditor.FTK_achievement.ID.None)
			{
				List<sAchievement> lSqlRetrieved = DML.Select<sAchievement>(DML.DBID.MAIN, null, "WHERE Name = '" + pIdName.ToString() + "'");
				if (lSqlRetrieved != null)
				{
					lRetVal = lSqlRetrieved[0];
				}
				else
				{
					Debug.LogWarning("[StatsAchievements.GetAchievement] '" + pIdName + "' not found");
				}
			}
			return lRetVal;
		}

		public static sAchievement GetAchievement(string pIdName)
		{
			GridEditor.FTK_achievement.ID lId = GridEditor.FTK_achievement.ID.None;
            try
            {
                // Same upper-case parse as above; failure leaves None and the lookup returns null.
                lId = (GridEditor.FTK_achievement.ID)Enum.Parse(typeof(GridEditor.FTK_achievement.ID), pIdName.ToUpper());
            }
            catch (Exception e)
            {
                Debug.LogWarning("[StatsAchievements.GetAchievement] Could not convert '" + pIdName + "' to Achievement Id: " + e.Message);
            }
            return GetAchievement(lId);
        }
		#endregion

		#region Setters
		public static void TryPlayerAchievementSetAchieved(GridEditor.FTK_achievement.ID pIdName, bool pAchieved = true)
		{
            // Read-modify-write: the row is fetched, its flag set and the whole row written back;
            // when the ID is None or no row comes back, nothing is written.
            sPlayerAchievement lSqlAchievement = GetPlayerAchievement(pIdName);
			if (lSqlAchievement != null)
			{
				lSqlAchievement.IsAchieved = pAchieved;
				DML.Update(DML.DBID.USER_PLAYER, new List<sObject> { lSqlAchievement });
			}
		}

		public static void TryPlayerAchievementSetAchieved(string pIdName, bool pAchieved)
		{
            // Unlike the enum overload, pAchieved has no default here; after the same upper-case
            // parse the call forwards to the enum overload.
            GridEditor.FTK_achievement.ID lId = GridEditor.FTK_achievement.ID.None;
            try
            {
                lId = (GridEditor.FTK_achievement.ID)Enum.Parse(typeof(GridEditor.FTK_achievement.ID), pIdName.ToUpper());
            }
            catch (Exception e)
            {
                Debug.LogWarning("[StatsAchievements.TryAchievementSetAchieved] Could not convert '" + pIdName + "' to Achievement Id: " + e.Message);
            }
            TryPlayerAchievementSetAchieved(lId, pAchieved);
        }

		public static void TryPlayerStatisticSetValue(GridEditor.FTK_statistic.ID pId, int pValue)
		{
			sPlayerStatistic lSqlStatistic = GetPlayerStatistic(pId);
			if (lSqlStatistic != null)
			{
				lSqlStatistic.Value = pValue;
				DML.Update(DML.DBID.USER_PLAYER, new List<sObject> { lSqlStatistic });
			}
		}

		public static void TryPlayerStatisticSetValue(string pIdName, int pValue)
		{
			// Resolves the name through GetPlayerStatistic(string), so an unknown name only logs a
			// warning and leaves the database untouched.
			sPlayerStatistic lSqlStatistic = GetPlayerStatistic(pIdName);
			if (lSqlStatistic != null)
			{
				lSqlStatistic.Value = pValue;
				DML.Update(DML.DBID.USER_PLAYER, new List<sObject> { lSqlStatistic });
			}
		}

		public static void TryPlayerStatisticAddValue(GridEditor.FTK_statistic.ID pId, int pValue = 1)
		{
			sPlayerStatistic lSqlStatistic = GetPlayerStatistic(pId);
			if (lSqlStatistic != null)
			{
				// Adds to the stored value: with Value 4 and the default pValue of 1 the row is
				// written back as 5; a negative pValue lowers it.
				lSqlStatistic.Value = lSqlStatistic.Value + pValue;
				DML.Update(DML.DBID.USER_PLAYER, new List<sObject> { lSqlStatistic });
			}
		}

		public static void TryPlayerStatisticAddValue(string pIdName, int pValue)
		{
			sPlayerStatistic lSqlStatistic = GetPlayerStatistic(pIdName);
			if (lSqlStatistic != null)
			{
				lSqlStatistic.Value = lSqlStatistic.Value + pValue;
				DML.Update(DML.DBID.USER_PLAYER, new List<sObject> { lSqlStatistic });
			}
		}

		public static void ExecuteStatAction(StatAction pAction)
		{
			if (pAction != null)
			{
				// Only SET and ADD are handled; any other Type, and a null action, do nothing.
				switch(pAction.Type)
				{
					case StatAction.eType.SET:
						TryPlayerStatisticSetValue(pAction.Statistic, pAction.Value);
						break;
					case StatAction.eType.ADD:
						TryPlayerStatisticAddValue(pAction.Statistic, pAction.Value);
						break;
				}
			}
		}
		#endregion

		public static void ResetPerRunStatistics()
		{
			// Collects names of statistics flagged IsPerRun = 1 in MAIN, then zeroes every
			// matching player statistic and writes them in one Update call; per-run stats A and B
			// holding 7 and 3 both become 0.
			List<VELRALIA.sStatistic> lStatistics = DML.Select<VELRALIA.sStatistic>(DML.DBID.MAIN, new List<string> { "Name" }, " WHERE IsPerRun = 1");
			if (lStatistics != null)
			{
				List<string> lStatisticNames = new List<string>();
				foreach(VELRALIA.sStatistic lStatistic in lStatistics)
				{
					lStatisticNames.Add(lStatistic.Name);
				}
				List<sPlayerStatistic> lSqlStats = DML.Select<sPlayerStatistic>(DML.DBID.USER_PLAYER, new List<string> { "Id" }, " WHERE Name IN ('" + string.Join("','", lStatisticNames.ToArray()) + "')");
				if (lSqlStats != null)
				{
					List<sObject> lToUpdate = new List<sObject>();
					foreach(sPlayerStatistic lStat in lSqlStats)
					{
						lStat.Value = 0;
						lToUpdate.Add(lStat);
					}
					DML.Update(DML.DBID.USER_PLAYER, lToUpdate);
				}
			}
		}

		#region Platforms
		public static void Initialize()
		{
			// The delegate is created once and reused on later calls, and it is assigned to
			// SteamStatsAndAchievements before its Initialize runs, so the callback is in place
			// whenever that layer invokes it.
			if (m_AfterInit == null)
			{
				m_AfterInit = new Action(AfterPlatformInit);
			}
			SteamStatsAndAchievements.m_AfterInit = m_AfterInit;
			SteamStatsAndAchievements.Initialize();
		}

		private static void AfterPlatformInit()
		{
			// Sync, backfill and DLC refresh run only when no migration is pending;
			// MigrationAssistant.Initialize at the end runs in either case.
			if (!MigrationAssistant.NeedsMigration())
			{
				Debug.Log("[StatsAchievements.AfterPlatformInit] Post migration tasks started");
				StatsAchievements.SyncMasterToPlayer();

				// Special case to update Achievements awarded before the introduction of Statistics
				// Assume we are using the Player Statistic because updates will have triggered first
				// Get a Dict of all Achievements with a statistic (achievement name as key)
				List<sAchievement> lSqlMasterAchievements = DML.Select<sAchievement>(DML.DBID.MAIN, new List<string> { "Name", "OnAchievementStatistic" }, "WHERE OnAchievementStatistic NOT NULL");
				// Dictionary.Add throws on a repeated key, so master achievement names with a
				// linked statistic must be unique here.
				Dictionary<string, sAchievement> lAchievementDict = new Dictionary<string, sAchievement>();
				foreach (sAchievement lAchievement in lSqlMasterAchievements)
				{
					lAchievementDict.Add(lAchievement.Name, lAchievement);
				}
				string[] lKeyStrings = new string[lAchievementDict.Keys.Count];
				lAchievementDict.Keys.CopyTo(lKeyStrings, 0);
				List<sPlayerAchievement> lSqlUserAchievements = DML.Select<sPlayerAchievement>(DML.DBID.USER_PLAYER, new List<string> { "IsAchieved", "Name" }, "WHERE Name IN ('" + string.Join("','", lKeyStrings) + "')");

				foreach (sPlayerAchievement lAchievement in lSqlUserAchievements)
				{
					sAchievement lAchievementInfo = (!lAchievementDict.ContainsKey(lAchievement.Name) ? null : lAchievementDict[lAchievement.Name]);
					if (lAchievementInfo != null && lAchievement.IsAchieved)
					{
						// For each achieved achievement whose linked statistic is null or 0, an
						// add of 1 is applied by name, turning 0 into 1; a statistic already above
						// 0 is left alone, so repeating this step changes nothing further.
						sPlayerStatistic lAchievementStoryStat = GetPlayerStatistic(lAchievementInfo.OnAchievementStatistic);
						if  (lAchievementStoryStat != null && (lAchievementStoryStat.Value == null || lAchievementStoryStat.Value == 0))
						{
							TryPlayerStatisticAddValue(lAchievementStoryStat.Name, 1);
						}
					}
				}

				UpdateDLCStats();
			}
			MigrationAssistant.Initialize();
		}

		public static void UpdateDLCStats()
		{
			GridEditor.FTK_dlcDB lDLCDB = GridEditor.FTK_dlcDB.GetDB();
			foreach (GridEditor.FTK_dlc lDLC in lDLCDB.m_Array)
			{
				// For a DLC whose m_ID is "backers" the name becomes STAT_LU_BACKERSDLC; a
				// purchase sets it to 1, otherwise 0, and a name with no player row only logs a
				// warning.
				string lDLCStatName = "STAT_LU_" + lDLC.m_ID.ToUpper() + "DLC";
				int lStatValue = lDLC.IsPurchased() ? 1 : 0;
				TryPlayerStatisticSetValue(lDLCStatName, lStatValue);
				// Owning the backers DLC also sets the undead skin reveal statistic to 1; nothing
				// here sets it back to 0 when the DLC is not owned.
				if (lDLCStatName == "STAT_LU_BACKERSDLC" && lStatValue > 0)
				{
					TryPlayerStatisticSetValue(GridEditor.FTK_statistic.ID.STAT_LU_SKINUNDEAD_REVEAL, 1);
				}
			}
		}

		public static void SyncMasterToPlayer()
		{
			// Makes the player tables mirror the master ones by Name: with master {A,B} and player
			// {B,C}, A is inserted with defaults, C is deleted and B keeps its progress.
			// lCheckedDeletion starts every player name at false and flips it when a master entry
			// shares that name, so the names still false are the ones removed.
			List<sAchievement> lSqlMasterAchievements = DML.Select<sAchievement>(DML.DBID.MAIN);
			List<sPlayerAchievement> lSqlPlayerAchievements = DML.Select<sPlayerAchievement>(DML.DBID.USER_PLAYER);

			Dictionary<string, sPlayerAchievement> lDict = new Dictionary<string, sPlayerAchievement>();
			Dictionary<string, bool> lCheckedDeletion = new Dictionary<string, bool>();
			foreach (sPlayerAchievement lPlayerEntry in lSqlPlayerAchievements)
			{
				lDict.Add(lPlayerEntry.Name, lPlayerEntry);
				lCheckedDeletion.Add(lPlayerEntry.Name, false);
			}

			List<sObject> lToInsert = new List<sObject>();
			foreach (sAchievement lMasterEntry in lSqlMasterAchievements)
			{
				// Check if there isn't a Player Achievement entry by this name
				if (!lDict.ContainsKey(lMasterEntry.Name))
				{
					sPlayerAchievement lNewEntry = new sPlayerAchievement();
					lNewEntry.Name = lMasterEntry.Name;
					lNewEntry.IsAchieved = false;
					lToInsert.Add(lNewEntry);
					Debug.Log("[StatsAchievements.SyncMasterToPlayer] INSERTING new achievement: " + lNewEntry.Name);
				}
				if (lCheckedDeletion.ContainsKey(lMasterEntry.Name))
				{
					lCheckedDeletion[lMasterEntry.Name] = true;
				}
			}
			if (lToInsert.Count > 0)
			{
				// Deletion candidates come only from rows loaded before this insert, so freshly
				// inserted rows are never removed in the same pass.
				DML.Insert(DML.DBID.USER_PLAYER, lToInsert);
			}
			{
				List<sObject> lToDelete = new List<sObject>();
				foreach (string lVarName in lCheckedDeletion.Keys)
				{
					if (!lCheckedDeletion[lVarName])
					{
						Debug.Log("[StatsAchievements.SyncMasterToPlayer] DELETING achievement: " + lVarName);
						lToDelete.Add(lDict[lVarName]);
					}
				}
				if (lToDelete.Count > 0)
				{
					DML.Delete(DML.DBID.USER_PLAYER, lToDelete);
				}
			}

			// Statistics get the same treatment as achievements, with new player rows starting at
			// Value 0.
			List<sStatistic> lSqlMasterStatistics = DML.Select<sStatistic>(DML.DBID.MAIN);
			List<sPlayerStatistic> lSqlPlayerStatistics = DML.Select<sPlayerStatistic>(DML.DBID.USER_PLAYER);

			Dictionary<string, sPlayerStatistic> lStatisticDict = new Dictionary<string, sPlayerStatistic>();
			Dictionary<string, bool> lStatisticCheckedDeletion = new Dictionary<string, bool>();
			foreach (sPlayerStatistic lPlayerEntry in lSqlPlayerStatistics)
			{
				lStatisticDict.Add(lPlayerEntry.Name, lPlayerEntry);
				lStatisticCheckedDeletion.Add(lPlayerEntry.Name, false);
			}

			List<sObject> lStatisticToInsert = new List<sObject>();
			foreach (sStatistic lMasterEntry in lSqlMasterStatistics)
			{
				// Check if there isn't a Player Statistic entry by this name
				if (!lStatisticDict.ContainsKey(lMasterEntry.Name))
				{
					sPlayerStatistic lNewEntry = new sPlayerStatistic();
					lNewEntry.Name = lMasterEntry.Name;
					lNewEntry.Value = 0;
					lStatisticToInsert.Add(lNewEntry);
					Debug.Log("[StatsAchievements.SyncMasterToPlayer] INSERTING statistic: " + lNewEntry.Name);
				}
				if (lStatisticCheckedDeletion.ContainsKey(lMasterEntry.Name))
				{
					lStatisticCheckedDeletion[lMasterEntry.Name] = true;
				}
			}
			if (lStatisticToInsert.Count > 0)
			{
				DML.Insert(DML.DBID.USER_PLAYER, lStatisticToInsert);
			}
			{
				List<sObject> lStatisticToDelete = new List<sObject>();
				foreach (string lVarName in lStatisticCheckedDeletion.Keys)
				{
					if (!lStatisticCheckedDeletion[lVarName])
					{
						lStatisticToDelete.Add(lStatisticDict[lVarName]);
						Debug.Log("[StatsAchievements.SyncMasterToPlayer] DELETING statistic: " + lVarName);
					}
				}
				if (lStatisticToDelete.Count > 0)
				{
					DML.Delete(DML.DBID.USER_PLAYER, lStatisticToDelete);
				}
			}
		}

		/// <summary>
		/// Each achievement is either set or cleared on Steam according to IsAchieved, so the
		/// platform state follows the list; a null or empty list does nothing.
		/// </summary>
		public static void StorePlatform(List<sPlayerAchievement> pAchievements)
		{
			if (pAchievements != null && pAchievements.Count > 0)
			{
				foreach(sPlayerAchievement lAchievement in pAchievements)
				{
					if (lAchievement.IsAchieved)
					{
						SteamStatsAndAchievements.SetAchievement(lAchievement.Name, true);
					}
					else
					{
						SteamStatsAndAchievements.ClearAchievement(lAchievement.Name, true);
					}
				}
			}
		}

		public static void StorePlatform(List<sPlayerStatistic> pStatistics)
		{
			if (pStatistics != null && pStatistics.Count > 0)
			{
				foreach(sPlayerStatistic lStatistic in pStatistics)
				{
					// Every value is set first with false as the last argument, and a single
					// StoreStats call follows after the loop rather than one per statistic.
					SteamStatsAndAchievements.SetStat(lStatistic.Name, (int)lStatistic.Value, false);
				}
                SteamStatsAndAchievements.StoreStats();
            }
		}

		/// <summary>
		/// Callback built once by Initialize and handed to SteamStatsAndAchievements on every
		/// Initialize call.
		/// </summary>
		static Action m_AfterInit;
		#endregion
	}
}
