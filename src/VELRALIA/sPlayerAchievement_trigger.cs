/*
 * All the work happens in the constructor and depends on the context. Before an update it may undo
 * IsAchieved changes; after an update it collects the rows whose IsAchieved differs from the
 * stored value. Both steps read the MAIN sAchievement table through DML.Select.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VELRALIA
{
	/// <summary>
	/// Keeps achievements from changing on easier difficulty unless the master row allows it, and
	/// after an update counts the newly achieved ones on their statistic and submits the changes to
	/// the platform.
	/// </summary>
	public class sPlayerAchievement_trigger : sObjectTrigger
	{
		/// <summary>
		/// When true, the easier-difficulty check is skipped and every IsAchieved change is
		/// written.
		/// </summary>
		public static bool OverrideIsEasierRestriction = false;

		public sPlayerAchievement_trigger(sObjectTrigger.Context pContext, List<sObject> pNewData = null, List<sObject> pOldData = null) : base(pContext, pNewData, pOldData)
		{
			if(pContext == sObjectTrigger.Context.BEFORE_UPDATE)
			{
				CheckHouseRules();
			}

			if(pContext == sObjectTrigger.Context.AFTER_UPDATE)
			{
				List<sPlayerAchievement> changed = new List<sPlayerAchievement>();
				foreach(sObject ach in NewData)
				{
					// Compares each row with its stored row by Id, so a row rewritten with the
					// same value is not counted, but a row going from achieved to not achieved is.
					if(Converters.ConvertToBool(ach.Get("IsAchieved")) != Converters.ConvertToBool(OldMap[ach.Id.Value].Get("IsAchieved")))
					{
						// The copy is a typed sPlayerAchievement, so Name and IsAchieved can be
						// read directly below.
						changed.Add(new sPlayerAchievement(ach.ToDictionary()));
					}
				}
				IncrementOnAchievementStatistics(changed);
				StatsAchievements.StatsAchievements.StorePlatform(changed);
			}
		}

		void CheckHouseRules()
		{
			if(!OverrideIsEasierRestriction && Application.isPlaying && GameFlow.Instance.IsDifficultyEasier())
			{
				List<sAchievement> restricted = DML.Select<sAchievement>(DML.DBID.MAIN, new List<string> { "Name" }, "WHERE HouseRulesEasyEnabled = 0");
				List<string> restrictedNames = new List<string>();
				if(restricted != null)
				{
					foreach(sAchievement ach in restricted)
					{
						restrictedNames.Add(ach.Name);
					}
				}
				foreach(sObject ach in NewData)
				{
					if(restrictedNames.Contains(Convert.ToString(ach.Get("Name"))))
					{
						// Puts back the stored value before DML writes, so these names keep their
						// old IsAchieved.
						ach.Set("IsAchieved", OldMap[ach.Id.Value].Get("IsAchieved"));
					}
				}
			}
		}

		void IncrementOnAchievementStatistics(List<sPlayerAchievement> pChanged)
		{
			List<sAchievement> masters = DML.Select<sAchievement>(DML.DBID.MAIN, new List<string> { "Name", "OnAchievementStatistic" }, "WHERE OnAchievementStatistic NOT NULL");
			if(masters != null)
			{
				foreach(sAchievement master in masters)
				{
					foreach(sPlayerAchievement ach in pChanged)
					{
						// Only changes to achieved are counted; each one adds 1 to its master's
						// statistic.
						if(ach.IsAchieved && ach.Name == master.Name)
						{
							StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(master.OnAchievementStatistic, 1);
						}
					}
				}
			}
		}
	}
}
