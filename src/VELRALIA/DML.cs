/*
 * Each public operation turns sObjects into column dictionaries and back. Select builds a SELECT
 * from the type's table name and wraps each row through the type's dictionary constructor. Insert
 * and Update stamp the times and write only the fields marked initialized. Update first loads the
 * stored rows to fill in unassigned fields and runs the table's trigger around the write. All
 * statements go through CreateCommand, which reuses one open connection per connection string, and
 * each use of those connections or of the build bookkeeping holds gLock.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace VELRALIA
{
	/// <summary>
	/// Reads and writes sObject rows in the game's SQLite databases: MAIN (the master statistics and
	/// achievements) and USER_TEMPLATE (the player tables' schema), both built from the SQL shipped
	/// in StreamingAssets/db, and USER_PLAYER, the player's own database in the user folder.
	/// Connections stay open until CloseAllConnections. A select that finds no row gives null.
	/// </summary>
	public static class DML
	{
		public enum DBID
		{
			MAIN,
			USER_TEMPLATE,
			USER_PLAYER
		}

		/// <summary>
		/// Used when a DateTime parameter is bound, so dates are stored as text, year first, with a
		/// 24-hour time to the second.
		/// </summary>
		public static string DateTimeFormat = "{0:yyyy-MM-dd HH\\:mm\\:ss}";
		/// <summary>
		/// Names the user's folder under save; DBPathUser and the USER_PLAYER connection string
		/// read it on each call.
		/// </summary>
		public static string PlatformUserId;

		private static readonly object gLock = new object();
		/// <summary>
		/// Keyed by the full connection string, so each database file keeps one open connection for
		/// the run.
		/// </summary>
		private static Dictionary<string, SqliteConnection> gConnections = new Dictionary<string, SqliteConnection>();
		/// <summary>
		/// The DBIDs already checked this run; the file times are compared only the first time a
		/// DBID is asked for.
		/// </summary>
		private static HashSet<DBID> gBuilt = new HashSet<DBID>();

		private static string DS
		{
			get { return Path.DirectorySeparatorChar.ToString(); }
		}

		private static string DBPath
		{
			get { return Application.persistentDataPath + DS + "db" + DS; }
		}

		public static string DBPathUser
		{
			get { return Application.persistentDataPath + DS + "save" + DS + PlatformUserId + DS; }
		}

		/// <summary>
		/// MAIN and USER_TEMPLATE are built once per run from their SQL file, and only when the file
		/// is newer than the database already built.
		/// </summary>
		public static string GetConnectionString(DBID pDB)
		{
			if(pDB == DBID.USER_PLAYER)
			{
				return "URI=file:" + DBPathUser + "player.db;UTF8Encoding=True;";
			}
			string name = pDB == DBID.MAIN ? "main" : "player_template";
			string path = DBPath + name + ".db";
			lock(gLock)
			{
				if(!gBuilt.Contains(pDB))
				{
					string sqlPath = Path.Combine(Application.streamingAssetsPath, "db", name + ".sql");
					if(!File.Exists(path) || File.GetLastWriteTimeUtc(sqlPath) > File.GetLastWriteTimeUtc(path))
					{
						Directory.CreateDirectory(DBPath);
						// The SQL runs into a temporary file that then replaces the database, so
						// an exception during the build leaves any earlier database in place; a
						// temporary file left from an earlier try is removed first.
						File.Delete(path + ".tmp");
						using(SqliteConnection connection = new SqliteConnection("URI=file:" + path + ".tmp"))
						{
							connection.Open();
							using(SqliteCommand command = new SqliteCommand(File.ReadAllText(sqlPath), connection))
							{
								command.ExecuteNonQuery();
							}
						}
						File.Move(path + ".tmp", path, true);
					}
					// Reached only after a check or build that did not throw, so a failed build is
					// tried again on the next call.
					gBuilt.Add(pDB);
				}
			}
			return "URI=file:" + path + ";UTF8Encoding=True;";
		}

		public static List<T> Select<T>(DBID pDB, List<string> pColumns = null, string pWhere = null) where T : sObject, new()
		{
			// pWhere is appended as raw SQL after the table name, e.g. "WHERE
			// HouseRulesEasyEnabled = 0".
			string columns = pColumns == null ? "*" : "`" + String.Join("`, `", pColumns.ToArray()) + "`";
			List<Dictionary<string, object>> rows = RawSelect(pDB, "SELECT " + columns + " FROM `" + new T().GetsObjectName() + "` " + pWhere);
			if(rows == null)
			{
				return null;
			}
			List<T> result = new List<T>();
			foreach(Dictionary<string, object> row in rows)
			{
				// Each T needs a constructor that takes the row dictionary; it sets every returned
				// column, so only the selected columns become initialized.
				result.Add((T)Activator.CreateInstance(typeof(T), row));
			}
			return result;
		}

		public static void Insert(DBID pDB, List<sObject> pObjects)
		{
			DateTime now = DateTime.Now;
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			foreach(sObject obj in pObjects)
			{
				// A creation time already assigned is kept; both stamps use one now, so the whole
				// batch gets identical times.
				if(!obj.IsInitialized("CreatedDateTime"))
				{
					obj.CreatedDateTime = now;
				}
				obj.LastModifiedDateTime = now;
				rows.Add(GetInitializedFields(obj));
			}
			// All objects are written to the first object's table; the ids come back in the order
			// of pObjects, so index i matches.
			List<int> ids = RawInsert(GetConnectionString(pDB), pObjects[0].GetsObjectName(), rows);
			for(int i = 0; i < ids.Count; i++)
			{
				pObjects[i].Id = ids[i];
			}
		}

		/// <summary>
		/// Rows are matched by Id. Fields not assigned on an object are taken from its stored row,
		/// so the table's trigger sees whole rows; it runs before the write (and may change the new
		/// rows) and after it.
		/// </summary>
		public static void Update(DBID pDB, List<sObject> pObjects)
		{
			string connectionString = GetConnectionString(pDB);
			string table = pObjects[0].GetsObjectName();
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			foreach(sObject obj in pObjects)
			{
				parameters["@p" + parameters.Count] = obj.Id;
			}
			Dictionary<int, sObject> stored = new Dictionary<int, sObject>();
			List<Dictionary<string, object>> storedRows = RawQuery(connectionString, "SELECT * FROM `" + table + "` WHERE Id IN (" + String.Join(", ", new List<string>(parameters.Keys).ToArray()) + ")", parameters);
			foreach(Dictionary<string, object> row in storedRows ?? new List<Dictionary<string, object>>())
			{
				sObject old = (sObject)Activator.CreateInstance(pObjects[0].GetType(), row);
				stored[old.Id.Value] = old;
			}

			List<sObject> oldData = new List<sObject>();
			foreach(sObject obj in pObjects)
			{
				sObject old = stored[obj.Id.Value];
				oldData.Add(old);
				// Only fields the caller never assigned are copied, so assigned values win; e.g.
				// an object with only Id and IsAchieved set takes Name and CreatedDateTime from
				// its stored row.
				foreach(KeyValuePair<string, object> field in old.ToDictionary())
				{
					if(!obj.IsInitialized(field.Key))
					{
						obj.Set(field.Key, field.Value);
					}
				}
			}

			sObjectDescription description = pObjects[0].GetsObjectDescription();
			// The trigger receives pObjects itself, so any change it makes to them is what
			// GetInitializedFields writes next.
			description.RunTrigger(sObjectTrigger.Context.BEFORE_UPDATE, pObjects, oldData);
			DateTime now = DateTime.Now;
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			foreach(sObject obj in pObjects)
			{
				obj.LastModifiedDateTime = now;
				rows.Add(GetInitializedFields(obj));
			}
			RawUpdate(connectionString, table, rows);
			// AFTER_UPDATE sees the rows as written, next to the stored rows loaded before the
			// write.
			description.RunTrigger(sObjectTrigger.Context.AFTER_UPDATE, pObjects, oldData);
		}

		public static void Delete(DBID pDB, List<sObject> pObjects)
		{
			string connectionString = GetConnectionString(pDB);
			foreach(sObject obj in pObjects)
			{
				Execute(connectionString, "DELETE FROM `" + obj.GetsObjectName() + "` WHERE Id = @p0", new Dictionary<string, object> { { "@p0", obj.Id } });
			}
		}

		public static List<Dictionary<string, object>> RawSelect(DBID pDB, string pSql)
		{
			return RawQuery(GetConnectionString(pDB), pSql);
		}

		public static List<Dictionary<string, object>> RawQuery(string pConnectionString, string pSql, Dictionary<string, object> pParameters = null)
		{
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			lock(gLock)
			{
				using(SqliteCommand command = CreateCommand(pConnectionString, pSql, pParameters))
				using(SqliteDataReader reader = command.ExecuteReader())
				{
					while(reader.Read())
					{
						Dictionary<string, object> row = new Dictionary<string, object>();
						for(int i = 0; i < reader.FieldCount; i++)
						{
							// Column names become the keys, and SQL NULL becomes null, which the
							// Converters also turn into null or false.
							row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
						}
						rows.Add(row);
					}
				}
			}
			return rows.Count == 0 ? null : rows;
		}

		/// <summary>
		/// Inserts each row's keys as columns; gives the new rows' Ids in order.
		/// </summary>
		public static List<int> RawInsert(string pConnectionString, string pTable, List<Dictionary<string, object>> pRows)
		{
			List<int> ids = new List<int>();
			foreach(Dictionary<string, object> row in pRows)
			{
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				List<string> columns = new List<string>();
				foreach(KeyValuePair<string, object> field in row)
				{
					columns.Add("`" + field.Key + "`");
					parameters["@p" + parameters.Count] = field.Value;
				}
				string sql = "INSERT INTO `" + pTable + "` (" + String.Join(", ", columns.ToArray()) + ") VALUES (" + String.Join(", ", new List<string>(parameters.Keys).ToArray()) + "); SELECT last_insert_rowid();";
				// The trailing SELECT makes ExecuteScalar return the new row's id from the same
				// cached connection.
				ids.Add(Convert.ToInt32(Execute(pConnectionString, sql, parameters)));
			}
			return ids;
		}

		/// <summary>
		/// Writes each row's keys other than Id to the row with that Id.
		/// </summary>
		public static void RawUpdate(string pConnectionString, string pTable, List<Dictionary<string, object>> pRows)
		{
			foreach(Dictionary<string, object> row in pRows)
			{
				// Each row must carry Id, which is only matched and is left out of SET; with Id,
				// Name and IsAchieved the SQL sets Name = @p1, IsAchieved = @p2, because @id
				// already makes the count 1.
				Dictionary<string, object> parameters = new Dictionary<string, object> { { "@id", row["Id"] } };
				List<string> sets = new List<string>();
				foreach(KeyValuePair<string, object> field in row)
				{
					if(field.Key != "Id")
					{
						sets.Add("`" + field.Key + "` = @p" + parameters.Count);
						parameters["@p" + parameters.Count] = field.Value;
					}
				}
				Execute(pConnectionString, "UPDATE `" + pTable + "` SET " + String.Join(", ", sets.ToArray()) + " WHERE Id = @id", parameters);
			}
		}

		public static void CloseAllConnections()
		{
			lock(gLock)
			{
				foreach(SqliteConnection connection in gConnections.Values)
				{
					// Once the cache is emptied, later commands open fresh connections.
					connection.Close();
					connection.Dispose();
				}
				gConnections.Clear();
			}
		}

		static object Execute(string pConnectionString, string pSql, Dictionary<string, object> pParameters)
		{
			lock(gLock)
			{
				using(SqliteCommand command = CreateCommand(pConnectionString, pSql, pParameters))
				{
					return command.ExecuteScalar();
				}
			}
		}

		static SqliteCommand CreateCommand(string pConnectionString, string pSql, Dictionary<string, object> pParameters)
		{
			SqliteConnection connection;
			// The callers hold gLock, which also guards this cache.
			if(!gConnections.TryGetValue(pConnectionString, out connection))
			{
				connection = new SqliteConnection(pConnectionString);
				connection.Open();
				gConnections[pConnectionString] = connection;
			}
			SqliteCommand command = new SqliteCommand(pSql, connection);
			if(pParameters != null)
			{
				foreach(KeyValuePair<string, object> parameter in pParameters)
				{
					// DateTimes are bound as text in DateTimeFormat, and nulls as DBNull.
					object value = parameter.Value is DateTime ? String.Format(DateTimeFormat, parameter.Value) : parameter.Value;
					command.Parameters.Add(new SqliteParameter(parameter.Key, value ?? DBNull.Value));
				}
			}
			return command;
		}

		static Dictionary<string, object> GetInitializedFields(sObject pObject)
		{
			Dictionary<string, object> fields = new Dictionary<string, object>();
			foreach(KeyValuePair<string, object> field in pObject.ToDictionary())
			{
				// Fields never assigned are dropped, so an insert does not name those columns and
				// an update does not set them.
				if(pObject.IsInitialized(field.Key))
				{
					fields[field.Key] = field.Value;
				}
			}
			return fields;
		}
	}
}
