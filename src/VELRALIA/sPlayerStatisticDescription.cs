/*
 * Runs statistic triggers by building an sPlayerStatistic_trigger from the context and the new and
 * old records.
 */
using System.Collections.Generic;

namespace VELRALIA
{
	public class sPlayerStatisticDescription : sObjectDescription
	{
		public override void RunTrigger(sObjectTrigger.Context pContext, List<sObject> pNewData, List<sObject> pOldData)
		{
			new sPlayerStatistic_trigger(pContext, pNewData, pOldData);
		}
	}
}
