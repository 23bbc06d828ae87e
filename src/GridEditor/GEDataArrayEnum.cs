using System;
using UnityEngine;

namespace GridEditor
{
	// A table whose rows are named by the members of the ID enum E: the lookups every such *DB
	// offers, written once.
	public class GEDataArrayEnum<TDB, T, E> : GEDataArray<T> where TDB : GEDataArrayEnum<TDB, T, E> where T : GEDataBase, new() where E : struct, Enum
	{
		// Case-insensitive; -1 for a name that is not in E.
		public override int GetIntFromID(string _id)
		{
			E id;
			return Enum.TryParse(_id, true, out id) ? Convert.ToInt32(id) : -1;
		}

		public bool IsContain(E _enumID)
		{
			return IsContainInt(Convert.ToInt32(_enumID));
		}

		// A missing row logs a warning and gives null.
		public T GetEntry(E _enumID)
		{
			try
			{
				return GetEntryByInt(Convert.ToInt32(_enumID));
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in " + typeof(TDB).Name);
				return null;
			}
		}

		public static T Get(E _id)
		{
			return GetDB().GetEntry(_id);
		}

		public static T Get(string _s)
		{
			return GetDB().GetEntry((E)Enum.ToObject(typeof(E), GetDB().GetIntFromID(_s)));
		}

		public static TDB GetDB()
		{
			return TableManager.Instance.Get<TDB>();
		}
	}
}
