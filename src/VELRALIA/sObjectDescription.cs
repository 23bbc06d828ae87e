using System.Collections.Generic;

namespace VELRALIA
{
	/// <summary>
	/// What DML needs to know about a table beyond its rows: the trigger run around its updates.
	/// A table without one runs nothing.
	/// </summary>
	public class sObjectDescription
	{
		public virtual void RunTrigger(sObjectTrigger.Context pContext, List<sObject> pNewData, List<sObject> pOldData)
		{
		}
	}
}
