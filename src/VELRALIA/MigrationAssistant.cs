/*
 * Brings a user's player save database up to the current layout and keeps it in step with the main
 * definitions database. CheckAndMoveDatabase sets the platform user folder and moves a legacy save
 * into it, so it must run before Initialize, because every later path comes from DML.DBPathUser.
 * Initialize checks whether the two player tables exist and rebuilds them from the template
 * database if not. It then adds rows for any missing statistic or achievement, copies values from
 * Steam when migrating, and runs one-off post-init tasks tracked in a sys_PostInitTask table. The
 * trigger override flags stay on for this whole sequence so that copied values are not clamped.
 */
using VELRALIA;
using Mono.Data.Sqlite;
using StatsAchievements;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using UnityEngine;

namespace VELRALIA
{
	public class MigrationAssistant
	{
		/// <summary>
		/// Backs CheckComplete and is set only as the last step of Initialize, so it stays false if
		/// any earlier step throws.
		/// </summary>
		private static bool _CheckComplete;
        public static bool CheckComplete
        {
            get { return MigrationAssistant._CheckComplete; }
            private set { MigrationAssistant._CheckComplete = value; }
        }

		/// <summary>
		/// Returns true when player.db is absent from the user folder, or when it lacks either
		/// sPlayerAchievement or sPlayerStatistic; both tables must be present for false. It only
		/// reads, so repeated calls give the same answer until the tables change.
		/// </summary>
		public static bool NeedsMigration()
		{
			bool fileMigrationNeeded = false;
			
			#region Checking player save file
			if(!FileSystemHelper.FileOrDirectoryExists(DML.DBPathUser + "player.db"))
			{
				fileMigrationNeeded = true;
			}
			else
			{
				List<string> checkTables = SQLiteDescribe.GetTables(DML.DBID.USER_PLAYER);
				if(!checkTables.Contains("sPlayerAchievement") || !checkTables.Contains("sPlayerStatistic"))
				{
					fileMigrationNeeded = true;
				}
			}
			#endregion

			return fileMigrationNeeded;
		}
		/// <summary>
		/// Stores the folder name in DML.PlatformUserId, from which DML.DBPathUser is built, and
		/// creates that folder if it is absent. It then moves save/player.db under
		/// persistentDataPath into the folder. The move happens only when the old file exists and
		/// the user folder has no player.db yet, so an existing per-user save is never overwritten
		/// and repeated calls are harmless.
		/// </summary>
		public static void CheckAndMoveDatabase(string pPlatformUserIdFolderName)
		{
            DML.PlatformUserId = pPlatformUserIdFolderName;

			#region First time
            if(!FileSystemHelper.FileOrDirectoryExists(DML.DBPathUser))
			{
                Debug.Log("[MigrationAssistant.CheckAndMoveDatabase] User folder: " + DML.DBPathUser + " CREATED");
                FileSystemHelper.CreateFolder(DML.DBPathUser);
			}
			#endregion

			#region move database
            string savePath = Application.persistentDataPath + FileSystemHelper.DS + "save" + FileSystemHelper.DS + "player.db";
            bool saveExists = FileSystemHelper.FileOrDirectoryExists(savePath);
            bool userSaveExists = FileSystemHelper.FileOrDirectoryExists(DML.DBPathUser + "player.db");

            if(saveExists) Debug.Log("[MigrationAssistant.CheckAndMoveDatabase] Old file exists");
            if(userSaveExists) Debug.Log("[MigrationAssistant.CheckAndMoveDatabase] new file exists");

            if(saveExists && !userSaveExists)
			{
                Debug.Log("[MigrationAssistant.CheckAndMoveDatabase] moving database");
                File.Move(savePath, DML.DBPathUser + "player.db");
			}
			#endregion
		}

		/// <summary>
		/// Order matters here. The tables must exist before SyncDataTables inserts rows, and rows
		/// must exist before the migrate methods, which only update rows whose name is already
		/// present. The migration flag is computed once up front because BuildDatabaseTables makes
		/// NeedsMigration return false afterwards.
		/// </summary>
		public static void Initialize()
		{
			bool migrationNeeded = NeedsMigration();

			// Turned on so that writes made during migration and post-init tasks bypass the
			// increment-only and house-rules checks in the triggers. Without it, a Steam value
			// lower than the local one would be clamped back to the local one.
			sPlayerStatistic_trigger.OverrideIncrementOnly = true;
			sPlayerStatistic_trigger.OverrideIsEasierRestriction = true;
			sPlayerAchievement_trigger.OverrideIsEasierRestriction = true;

            if(migrationNeeded)
            {
                Debug.Log("[MigrationAssistant.Initialize] Migrating");
                BuildDatabaseTables();
            }

            SyncDataTables();

            if(migrationNeeded)
            {
                MigrateAchievements();
                MigrateStatistics();
            }

            PostInit();

            // These resets are reached only when every earlier step returns normally.
            sPlayerStatistic_trigger.OverrideIncrementOnly = false;
            sPlayerStatistic_trigger.OverrideIsEasierRestriction = false;
            sPlayerAchievement_trigger.OverrideIsEasierRestriction = false;

            _CheckComplete = true;
		}

        #region Initialize
		#region Building DataBase
        /// <summary>
        /// Reads the CREATE statements for both player tables from the template database's
        /// sqlite_master and replays them in the user's player.db after dropping any existing copy.
        /// The tables therefore end up with the template's exact schema and no rows. Any data
        /// already in those two tables is discarded; SyncDataTables and the migrate methods refill
        /// them.
        /// </summary>
        static void BuildDatabaseTables()
        {
            #region get template SQL
            List<Dictionary<string, object>> achSql = DML.RawSelect(DML.DBID.USER_TEMPLATE, "SELECT `sql` from sqlite_master WHERE tbl_name = 'sPlayerAchievement';");
            string playerAchSql = Convert.ToString(achSql[0]["sql"]);

            List<Dictionary<string, object>> statSql = DML.RawSelect(DML.DBID.USER_TEMPLATE, "SELECT `sql` from sqlite_master WHERE tbl_name = 'sPlayerStatistic';");
            string playerStatSql = Convert.ToString(statSql[0]["sql"]);
            #endregion

            // player.db
            #region sPlayerAchievement table
            SqliteConnection connection = new SqliteConnection("URI=file:" + DML.DBPathUser + "player.db;UTF8Encoding=True;");
            connection.Open();
            using(SqliteCommand command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // Dropping first means the replayed CREATE statement never meets an existing table
                // of the same name.
                command.CommandText = "DROP TABLE IF EXISTS 'sPlayerAchievement';";
                command.ExecuteNonQuery();

                command.CommandType = CommandType.Text;
                command.CommandText = playerAchSql;
                command.ExecuteNonQuery();
            }
            #endregion

            #region sPlayerStatistic
            using(SqliteCommand command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "DROP TABLE IF EXISTS 'sPlayerStatistic';";
                command.ExecuteNonQuery();

                command.CommandType = CommandType.Text;
                command.CommandText = playerStatSql;
                command.ExecuteNonQuery();
            }
            #endregion

            connection.Close();
            connection.Dispose();
        }
		#endregion

        /// <summary>
        /// Adds one player row for every name in the main database's statistic and achievement
        /// tables that has no player row yet, with Value 0 or IsAchieved false. Existing player
        /// rows are left untouched, and rows whose name has left the main database are not removed,
        /// so running this on every start only fills gaps. Example: main has A, B and C while
        /// player has A, so rows for B and C are inserted.
        /// </summary>
        static void SyncDataTables()
        {
            #region Statistic / PlayerStatistic
            List<sStatistic> stats =  DML.Select<sStatistic>(DML.DBID.MAIN, new List<string> {"Name"});
            List<string> statNames = new List<string>();
            foreach(sStatistic stat in stats)
            {
                statNames.Add(stat.Name);
            }

            List<sPlayerStatistic> playerStats = DML.Select<sPlayerStatistic>(DML.DBID.USER_PLAYER, new List<string>{"Name"});
            List<string> playerStatNames = new List<string>();
            // A null result is treated as an empty table, so every statistic gets a new row.
            if(playerStats != null)
            {
                foreach(sPlayerStatistic stat in playerStats)
                {
                    playerStatNames.Add(stat.Name);
                }
            }

            List<sObject> statsToAdd = new List<sObject>();
            foreach(string name in statNames)
            {
                if(!playerStatNames.Contains(name))
                {
                    sPlayerStatistic newStat = new sPlayerStatistic();
                    newStat.Name = name;
                    newStat.Value = 0;
                    statsToAdd.Add(newStat);
                }
            }
            if(statsToAdd.Count > 0)
            {
                DML.Insert(DML.DBID.USER_PLAYER, statsToAdd);
            }
            #endregion

            #region Achievement / PlayerAchievement
            List<sAchievement> achievements = DML.Select<sAchievement>(DML.DBID.MAIN, new List<string> { "Name" });
            List<string> achNames = new List<string>();
            foreach(sAchievement ach in achievements)
            {
                achNames.Add(ach.Name);
            }

            List<sPlayerAchievement> playerAchievements = DML.Select<sPlayerAchievement>(DML.DBID.USER_PLAYER, new List<string>{ "Name" });
            List<string> playerAchNames = new List<string>();
            if(playerAchievements != null)
            {
                foreach(sPlayerAchievement ach in playerAchievements)
                {
                    playerAchNames.Add(ach.Name);
                }
            }

            List<sObject> achsToAdd = new List<sObject>();
            foreach(string name in achNames)
            {
                if(!playerAchNames.Contains(name))
                {
                    sPlayerAchievement newAch = new sPlayerAchievement();
                    newAch.Name = name;
                    newAch.IsAchieved = false;
                    achsToAdd.Add(newAch);
                }
            }
            if(achsToAdd.Count > 0)
            {
                DML.Insert(DML.DBID.USER_PLAYER, achsToAdd);
            }
            #endregion
        }

        #region Migration
        /// <summary>
        /// Builds update rows for every achievement ID in the enum that already has a player row,
        /// copying the row's Id so DML.Update targets it and filling IsAchieved from Steam. Enum
        /// entries with no player row are skipped. When Steam is not initialized the row is still
        /// queued with IsAchieved false; when a Steam read fails, whatever the out value holds is
        /// stored.
        /// </summary>
        static void MigrateAchievements()
        {
            List<sObject> achievementsToSet = new List<sObject>();
            List<sPlayerAchievement> currentPlayerAchievements = DML.Select<sPlayerAchievement>(DML.DBID.USER_PLAYER);
            Dictionary<string, sPlayerAchievement> playerAchievementMap = new Dictionary<string, sPlayerAchievement>();
            foreach(sPlayerAchievement playerAchievement in currentPlayerAchievements)
            {
                // Indexer assignment keeps the last row when names repeat, where Add would throw.
                playerAchievementMap[playerAchievement.Name] = playerAchievement;
            }
            // Enum.GetValues yields boxed enum values, and the int loop variable unboxes each one.
            // The cast back to the enum lets ToString produce the member name, which is compared
            // with the Name column.
            foreach(int achIdInt in Enum.GetValues(typeof(GridEditor.FTK_achievement.ID)))
            {
                GridEditor.FTK_achievement.ID achID = (GridEditor.FTK_achievement.ID)achIdInt;
                sPlayerAchievement achievement = new sPlayerAchievement();
                if(playerAchievementMap.ContainsKey(achID.ToString()))
                {
                    achievement.Id = playerAchievementMap[achID.ToString()].Id;
                    achievement.Name = achID.ToString();

                    if(SteamManager.Initialized)
                    {
                        bool knownAch = false;
                        bool success = SteamStatsAndAchievements.GetAchievementValue(achievement.Name, out knownAch);
                        achievement.IsAchieved = knownAch;
                        if(!success)
                        {
                            Debug.LogError("[MigrationAssistant.MigrateAchievements] Could not get achievement value: " + achievement.Name);
                        }
                    }
                    else
                    {
                        Debug.LogError("[MigrationAssistant.MigrateAchievements] Steam Manager is not initialized for some reason - cannot migrate achievements");
                    }
                    achievementsToSet.Add(achievement);
                }
            }
            if(achievementsToSet.Count > 0)
            {
                DML.Update(DML.DBID.USER_PLAYER, achievementsToSet);
            }
        }
        /// <summary>
        /// Follows the same steps as MigrateAchievements but for statistics: matching enum names
        /// get their player row's Id and the Steam stat value, or 0 when Steam is not initialized.
        /// A failed Steam read is logged with Debug.Log, and the value the call left in stat is
        /// still written.
        /// </summary>
        static void MigrateStatistics()
        {
            List<sObject> speedRunStatisticToSet = new List<sObject>();
            List<sPlayerStatistic> currentPlayerStats = DML.Select<sPlayerStatistic>(DML.DBID.USER_PLAYER);
            Dictionary<string, sPlayerStatistic> playerStatMap = new Dictionary<string, sPlayerStatistic>();
            foreach(sPlayerStatistic playerStat in currentPlayerStats)
            {
                playerStatMap[playerStat.Name] = playerStat;
            }
            foreach(int statIdInt in Enum.GetValues(typeof(GridEditor.FTK_statistic.ID)))
            {
                GridEditor.FTK_statistic.ID statID = (GridEditor.FTK_statistic.ID)statIdInt;
                sPlayerStatistic statistic = new sPlayerStatistic();
                if(playerStatMap.ContainsKey(statID.ToString()))
                {
                    statistic.Id = playerStatMap[statID.ToString()].Id;
                    statistic.Name = statID.ToString();

                    if(SteamManager.Initialized)
                    {
                        int stat = 0;
                        bool success = SteamStatsAndAchievements.GetStatValue(statistic.Name, out stat);
                        statistic.Value = stat;
                        if(!success)
                        {
                            Debug.Log("[MigrationAssistant.MigrateStatistics] Could not get stat value: " + statistic.Name);
                        }
                    }
                    else
                    {
                        Debug.LogError("[MigrationAssistant.MigrateStatistics] Steam Manager is not initialized for some reason - cannot migrate statistics");
                    }
                    speedRunStatisticToSet.Add(statistic);
                }
            }
            if(speedRunStatisticToSet.Count > 0)
            {
                DML.Update(DML.DBID.USER_PLAYER, speedRunStatisticToSet);
            }
        }
        #endregion
        #region PostInit
        /// <summary>
        /// Runs one-off tasks, each with a row in sys_PostInitTask keyed by Task name and a Status
        /// of INCOMPLETE or COMPLETE. A task's row is created the first time it is seen, its work
        /// runs only while Status is not COMPLETE, and Status is saved as COMPLETE right after.
        /// Each task therefore runs once per save file, unless it throws before the status write,
        /// in which case it runs again on the next start.
        /// </summary>
        static void PostInit()
        {
            string connectionString = "URI=file:" + DML.DBPathUser + "player.db;UTF8Encoding=True;";

            #region sys_PostInitTask
            List<string> currentTables = SQLiteDescribe.GetTables(DML.DBID.USER_PLAYER, true);

            #region Create Tables if not
            // The task table is created here rather than from the template, so any player.db that
            // lacks it gains it on the next start.
            if(!currentTables.Contains("sys_PostInitTask"))
            {
                SqliteConnection connection = new SqliteConnection(connectionString);
                connection.Open();
                using(SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "CREATE TABLE IF NOT EXISTS 'sys_PostInitTask' ( 'Id' INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, 'CreatedDateTime' DATETIME NOT NULL, 'LastModifiedDateTime' DATETIME NOT NULL, 'Task' TEXT, 'Status' TEXT );";
                    command.ExecuteNonQuery();
                }
                connection.Close();
                connection.Dispose();
            }
            #endregion

            // Both new task rows use this one formatted timestamp for their created and modified
            // times.
            string now = string.Format(DML.DateTimeFormat, DateTime.Now);

            #region FIX_PROBLEM_WITH_HOUSE_RULES_CHECK
            #region Check existance
            Dictionary<string, object> housePS_PostInitTask = null;
            List<Dictionary<string, object>> housePS_PostInitTaskResult = DML.RawQuery(connectionString, "SELECT * FROM sys_PostInitTask WHERE Task = 'FIX_PROBLEM_WITH_HOUSE_RULES_CHECK'");
            // A null query result means this task has no row yet; otherwise the first matching row
            // is used.
            housePS_PostInitTask = housePS_PostInitTaskResult == null ? null : housePS_PostInitTaskResult[0];

            if(housePS_PostInitTask == null)
            {
                housePS_PostInitTask = new Dictionary<string, object> { 
                    {"Task","FIX_PROBLEM_WITH_HOUSE_RULES_CHECK"},
                    {"Status", "INCOMPLETE"},
                    {"LastModifiedDateTime", now},
                    {"CreatedDateTime", now}
                };
                // The first element RawInsert returns is stored as Id so the later RawUpdate can
                // address the same row.
                housePS_PostInitTask["Id"] = DML.RawInsert(connectionString, "sys_PostInitTask", new List<Dictionary<string, object>> { housePS_PostInitTask })[0];
            }
            #endregion

            // Any status text other than COMPLETE counts as pending.
            bool housePS_PostInitTask_complete = Converters.ConvertToString(housePS_PostInitTask["Status"]) == "COMPLETE" ? true : false;

            if(!housePS_PostInitTask_complete)
            {
                #region sPlayerStatistic
                #region Update values
                // Only statistics whose HouseRulesEasyEnabled is 0 are refreshed, and their player
                // values are overwritten with Steam's. These are the statistics that
                // CheckHouseRules freezes on easier difficulty.
                List<sStatistic> houseStatistic = DML.Select<sStatistic>(DML.DBID.MAIN, null, "WHERE HouseRulesEasyEnabled = 0");
                if(houseStatistic != null)
                {
                    Dictionary<string, Dictionary<string, object>> housePSMigrationData = new Dictionary<string, Dictionary<string, object>>();
                    foreach(sStatistic stat in houseStatistic)
                    {
                        int val = 0;
                        // Statistics whose Steam read fails are left out, so their local value is
                        // kept.
                        if(SteamStatsAndAchievements.GetStatValue(stat.Name, out val))
                        {
                            housePSMigrationData.Add(stat.Name, new Dictionary<string, object> { {"Value", val} });
                        }
                    }

                    if(housePSMigrationData.Count > 0)
                    {
                        List<Dictionary<string, object>> housePSMigrationDataList = new List<Dictionary<string, object>>();
                        string[] statNames = new string[housePSMigrationData.Keys.Count];
                        housePSMigrationData.Keys.CopyTo(statNames, 0);
                        // Example: names A and O'B give WHERE Name IN('A','O''B'). The matching
                        // player rows supply the Id that each update dictionary needs.
                        List<sPlayerStatistic> housePSMigrationPlayerData = DML.Select<sPlayerStatistic>(DML.DBID.USER_PLAYER, null, "WHERE Name IN('" + JoinSqlNames(statNames) + "')");
                        if(housePSMigrationPlayerData != null)
                        {
                            foreach(sPlayerStatistic stat in housePSMigrationPlayerData)
                            {
                                if(housePSMigrationData.ContainsKey(stat.Name))
                                {
                                    housePSMigrationData[stat.Name]["Id"] = stat.Id;
                                    housePSMigrationDataList.Add(housePSMigrationData[stat.Name]);
                                }
                            }
                            if(housePSMigrationDataList.Count > 0)
                            {
                                // Each dictionary carries the row's Id plus the single column
                                // Value.
                                DML.RawUpdate(connectionString, "sPlayerStatistic", housePSMigrationDataList);
                            }
                        }

                    }
                }
                #endregion
                #endregion

                #region sPlayerAchievement
                #region Update values
                // Applies the same refresh to achievements with HouseRulesEasyEnabled 0, copying
                // Steam's IsAchieved for each achievement Steam reports.
                List<sAchievement> houseAchievement = DML.Select<sAchievement>(DML.DBID.MAIN, null, "WHERE HouseRulesEasyEnabled = 0");
                if(houseAchievement != null)
                {
                    Dictionary<string, Dictionary<string, object>> housePAMigrationData = new Dictionary<string, Dictionary<string, object>>();
                    foreach(sAchievement ach in houseAchievement)
                    {
                        bool val = false;
                        if(SteamStatsAndAchievements.GetAchievementValue(ach.Name, out val))
                        {
                            housePAMigrationData.Add(ach.Name, new Dictionary<string, object> { { "IsAchieved", val } });
                        }
                    }

                    if(housePAMigrationData.Count > 0)
                    {
                        List<Dictionary<string, object>> housePAMigrationDataList = new List<Dictionary<string, object>>();
                        string[] achNames = new string[housePAMigrationData.Keys.Count];
                        housePAMigrationData.Keys.CopyTo(achNames, 0);
                        List<sPlayerAchievement> housePAMigrationPlayerData = DML.Select<sPlayerAchievement>(DML.DBID.USER_PLAYER, null, "WHERE Name IN('" + JoinSqlNames(achNames) + "')");
                        if(housePAMigrationPlayerData != null)
                        {
                            foreach(sPlayerAchievement ach in housePAMigrationPlayerData)
                            {
                                if(housePAMigrationData.ContainsKey(ach.Name))
                                {
                                    housePAMigrationData[ach.Name]["Id"] = ach.Id;
                                    housePAMigrationDataList.Add(housePAMigrationData[ach.Name]);
                                }
                            }
                            if(housePAMigrationDataList.Count > 0)
                            {
                                DML.RawUpdate(connectionString, "sPlayerAchievement", housePAMigrationDataList);
                            }
                        }
                    }
                }
                #endregion        
                #endregion

                #region Mark Complete
                // Marked complete even when nothing was updated, for example when Steam returned
                // no values, so this refresh is not retried.
                housePS_PostInitTask["Status"] = "COMPLETE";
                DML.RawUpdate(connectionString, "sys_PostInitTask", new List<Dictionary<string, object>> { housePS_PostInitTask });
                #endregion
            }
            #endregion

            #region SUBMIT_ALL_STATS
            // Second task: on its first pending run, StatsCollector.SubmitAllStats is called once
            // and the task is then marked COMPLETE.
            Dictionary<string, object> submitAll_PostInitTask = null;
            List<Dictionary<string, object>> submitAll_PostInitTaskResult = DML.RawQuery(connectionString, "SELECT * FROM sys_PostInitTask WHERE Task = 'SUBMIT_ALL_STATS'");
            submitAll_PostInitTask = submitAll_PostInitTaskResult == null ? null : submitAll_PostInitTaskResult[0];

            if(submitAll_PostInitTask == null)
            {
                submitAll_PostInitTask = new Dictionary<string, object> { 
                    {"Task","SUBMIT_ALL_STATS"},
                    {"Status", "INCOMPLETE"},
                    {"LastModifiedDateTime", now},
                    {"CreatedDateTime", now}
                };
                submitAll_PostInitTask["Id"] = DML.RawInsert(connectionString, "sys_PostInitTask", new List<Dictionary<string, object>> { submitAll_PostInitTask })[0];
            }


            bool submitAll_PostInitTask_complete = Converters.ConvertToString(submitAll_PostInitTask["Status"]) == "COMPLETE" ? true : false;

            if(!submitAll_PostInitTask_complete)
            {
                StatsCollector.SubmitAllStats();

                submitAll_PostInitTask["Status"] = "COMPLETE";
                DML.RawUpdate(connectionString, "sys_PostInitTask", new List<Dictionary<string, object>> { submitAll_PostInitTask });
            }
            #endregion

            _postInit_MigrateKillVexorProgressIds();
            #endregion
        }
        /// <summary>
        /// Looks up the MIGRATE_KILLVEXOR_PROGRESSIDS task row and inserts it with Status
        /// INCOMPLETE when it is missing, using the same lookup-or-insert steps as the tasks in
        /// PostInit.
        /// </summary>
        static void _postInit_MigrateKillVexorProgressIds()
        {
            string connectionString = "URI=file:" + DML.DBPathUser + "player.db;UTF8Encoding=True;";

            string now = string.Format(DML.DateTimeFormat, DateTime.Now);
            string taskName = "MIGRATE_KILLVEXOR_PROGRESSIDS";

            #region Check existance
            Dictionary<string, object> killVexorPS_PostInitTask = null;
            List<Dictionary<string, object>> killVexorPS_PostInitTaskResult = DML.RawQuery(connectionString, "SELECT * FROM sys_PostInitTask WHERE Task = '" + taskName + "'");
            killVexorPS_PostInitTask = killVexorPS_PostInitTaskResult == null ? null : killVexorPS_PostInitTaskResult[0];

            if(killVexorPS_PostInitTask == null)
            {
                killVexorPS_PostInitTask = new Dictionary<string, object> { 
                    {"Task", taskName},
                    {"Status", "INCOMPLETE"},
                    {"LastModifiedDateTime", now},
                    {"CreatedDateTime", now}
                };
                killVexorPS_PostInitTask["Id"] = DML.RawInsert(connectionString, "sys_PostInitTask", new List<Dictionary<string, object>> { killVexorPS_PostInitTask })[0];
            }
            #endregion
        }
        #endregion
        #endregion

        /// <summary>
        /// Doubles each single quote and joins the names with ',' so that the caller's surrounding
        /// quotes form a SQL IN list. Example: {A, O'B} becomes A','O''B. An empty array yields an
        /// empty string, which gives IN('').
        /// </summary>
        static string JoinSqlNames(string[] names)
        {
            List<string> escaped = new List<string>();
            foreach(string name in names)
            {
                escaped.Add(name == null ? null : name.Replace("'", "''"));
            }
            return String.Join("','", escaped.ToArray());
        }
	}
}
