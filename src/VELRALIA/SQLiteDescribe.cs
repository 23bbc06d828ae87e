using System;
using System.Collections.Generic;

namespace VELRALIA
{
	/// <summary>
	/// Looks at a database's schema.
	/// </summary>
	public static class SQLiteDescribe
	{
		/// <summary>
		/// The names of the database's tables; the system ones (sys_..., sqlite_...) only when
		/// pIncludeSystem is set.
		/// </summary>
		public static List<string> GetTables(DML.DBID pDB, bool pIncludeSystem = false)
		{
			List<string> tables = new List<string>();
			List<Dictionary<string, object>> rows = DML.RawSelect(pDB, "SELECT name FROM sqlite_master WHERE type = 'table'");
			if(rows != null)
			{
				foreach(Dictionary<string, object> row in rows)
				{
					string name = Convert.ToString(row["name"]);
					if(pIncludeSystem || !(name.StartsWith("sys_") || name.StartsWith("sqlite_")))
					{
						tables.Add(name);
					}
				}
			}
			return tables;
		}
	}
}
