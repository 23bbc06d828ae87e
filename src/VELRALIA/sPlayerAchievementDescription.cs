/*
 * Runs sPlayerAchievement_trigger for the given context; the trigger's constructor does all the
 * work.
 */
using System.Collections.Generic;

namespace VELRALIA
{
	public class sPlayerAchievementDescription : sObjectDescription
	{
		public override void RunTrigger(sObjectTrigger.Context pContext, List<sObject> pNewData, List<sObject> pOldData)
		{
			new sPlayerAchievement_trigger(pContext, pNewData, pOldData);
		}
	}
}
