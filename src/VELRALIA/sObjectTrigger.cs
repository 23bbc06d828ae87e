using System.Collections.Generic;

namespace VELRALIA
{
	/// <summary>
	/// Base of the table triggers: DML builds one before and one after it writes an update. NewData
	/// holds the rows being written, OldData the stored rows in the same order, OldMap those by Id.
	/// </summary>
	public abstract class sObjectTrigger
	{
		public enum Context
		{
			BEFORE_UPDATE,
			AFTER_UPDATE
		}

		protected List<sObject> NewData;
		protected List<sObject> OldData;
		protected Dictionary<int, sObject> OldMap = new Dictionary<int, sObject>();

		public sObjectTrigger(Context pContext, List<sObject> pNewData = null, List<sObject> pOldData = null)
		{
			NewData = pNewData ?? new List<sObject>();
			OldData = pOldData ?? new List<sObject>();
			foreach(sObject old in OldData)
			{
				OldMap[old.Id.Value] = old;
			}
		}
	}
}
