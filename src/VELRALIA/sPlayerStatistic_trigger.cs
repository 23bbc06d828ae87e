/*
 * Runs checks and side effects around updates to player statistic rows, chosen by the context the
 * base trigger is built with. Before an update it may rewrite the new Value in place: kept
 * unchanged when house rules forbid gains on an easier difficulty, and never lowered for
 * increment-only statistics. After an update it marks achievements whose trigger statistic reached
 * its threshold, requests new lore when a reveal threshold is first crossed, and sends changed
 * values to the platform. The static override flags, which MigrationAssistant sets during startup,
 * switch off the two before-update checks.
 */
using System;
using System.Collections.Generic;
using VELRALIA;
using StatsAchievements;
using UnityEngine;

namespace VELRALIA
{
	public class sPlayerStatistic_trigger : sObjectTrigger
	{
		public static bool OverrideIncrementOnly = false;
		public static bool OverrideIsEasierRestriction = false;

		/// <summary>
		/// Both caches are filled on first use and then reused for the rest of this trigger's
		/// lifetime.
		/// </summary>
		List<sObject> _ChangedStatValues;
		Dictionary<string, sStatistic> _ParentStatistics;

        public sPlayerStatistic_trigger(sObjectTrigger.Context pContext, List<sObject> pNewData = null, List<sObject> pOldData = null) : base(pContext, pNewData, pOldData)
        {
			if(pContext == sObjectTrigger.Context.BEFORE_UPDATE)
			{
				// House rules run before the increment-only check, so a value reset to its old
				// amount is never below the old one.
				CheckHouseRules();
				CheckIncrementOnly();
			}

			if(pContext == sObjectTrigger.Context.AFTER_UPDATE)
			{
				IncrementAchievementStats();
				CheckReveal();
				SubmitChangedStats();
			}
        }

		#region Consolidate Changed values
		/// <summary>
		/// Pairs new and old rows by Id and keeps the new rows whose Value differs. Example: old 3
		/// and new 5 is kept, while old 5 and new 5 is not. Every new Id must also appear in
		/// OldData, or the lookup throws.
		/// </summary>
		List<sObject> GetChangedStatValues()
		{
			if(_ChangedStatValues == null)
			{
				_ChangedStatValues = new List<sObject>();
				Dictionary<int, sObject> newMap = new Dictionary<int, sObject>();
				Dictionary<int, sObject> oldMap = new Dictionary<int, sObject>();
				
				foreach(sObject pair in NewData)
				{
					newMap.Add(pair.Id.Value, pair);
				}
				foreach(sObject pair in OldData)
				{
					oldMap.Add(pair.Id.Value, pair);
				}
				
				foreach(int id in newMap.Keys)
				{
					int newStat = Convert.ToInt32(newMap[id].Get("Value"));
					int oldStat = Convert.ToInt32(oldMap[id].Get("Value"));
					
					if(newStat != oldStat)
					{
						_ChangedStatValues.Add(newMap[id]);
					}
				}
			}
			return _ChangedStatValues;
		}

		Dictionary<string, sStatistic> GetParentStatistics()
		{
			if(_ParentStatistics == null)
			{
				_ParentStatistics = new Dictionary<string, sStatistic>();

				List<string> names = new List<string>();
				foreach(sObject pair in NewData)
				{
					names.Add(Convert.ToString(pair.Get("Name")));
				}

				// Loads only Name, HouseRulesEasyEnabled and IsIncrementOnly for the statistics in
				// NewData; names absent from the main database simply get no entry.
				List<sStatistic> parentStatistics = DML.Select<sStatistic>(DML.DBID.MAIN, new List<string>{"Name", "HouseRulesEasyEnabled", "IsIncrementOnly"}, "WHERE Name IN ('" + JoinSqlNames(names.ToArray()) + "')");
				if(parentStatistics != null)
				{
					foreach(sStatistic stat in parentStatistics)
					{
						_ParentStatistics.Add(stat.Name, stat);
					}
				}
			}
			return _ParentStatistics;
		}
		#endregion

		/// <summary>
		/// For increment-only statistics, a drop in Value is undone by writing the old value back
		/// into the new row. Example: old 10 and new 7 becomes 10, while new 12 stays. Null values
		/// on either side are left alone, and the override flag lets drops through.
		/// </summary>
		public void CheckIncrementOnly()
		{
			GetParentStatistics();

			foreach(sObject newStat in NewData)
			{
				string name = Convert.ToString(newStat.Get("Name"));
				if(GetParentStatistics().ContainsKey(name))
				{
					sStatistic parentStat = GetParentStatistics()[name];
					if(parentStat.IsIncrementOnly)
					{
						int? newValue = Converters.ConvertToInt(newStat.Get("Value"));
						int? oldValue = Converters.ConvertToInt(OldMap[newStat.Id.Value].Get("Value"));
						if(newValue != null && oldValue != null && newValue < oldValue)
						{
							if(!OverrideIncrementOnly)
							{
								newStat.Set("Value", oldValue);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// While the game is playing on an easier difficulty, any change to a statistic whose
		/// HouseRulesEasyEnabled is false is reverted to the old value, with null values counted as
		/// 0. Rows are paired by index, so NewData and OldData must be in the same order.
		/// </summary>
		public void CheckHouseRules()
		{
			GetParentStatistics();

            if(!OverrideIsEasierRestriction)
            {
                for(int i = 0; i < NewData.Count; i++)
                {
                    sObject newStat = NewData[i];
                    sObject oldStat = OldData[i];
                    sStatistic parentStatistic = !_ParentStatistics.ContainsKey(Convert.ToString(newStat.Get("Name"))) ? null : _ParentStatistics[Convert.ToString(newStat.Get("Name"))];
                    if(parentStatistic != null)
                    {
                        if(!parentStatistic.HouseRulesEasyEnabled)
                        {
                            bool isEasier = Application.isPlaying && GameFlow.Instance.IsDifficultyEasier();
                            int newStatValue = newStat.Get("Value") == null ? 0 : (int)newStat.Get("Value");
                            int oldStatValue = oldStat.Get("Value") == null ? 0 : (int)oldStat.Get("Value");
                            if(isEasier && newStatValue != oldStatValue)
                            {
                                NewData[i].Set("Value", oldStatValue);
                            }
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Loads every achievement that has a trigger statistic and groups them by that statistic's
		/// name. For each updated statistic, it sets IsAchieved on the player achievement whenever
		/// the new value is at least a non-null, non-zero TriggerStatisticValue. Example: a
		/// threshold of 100 and a value of 120 marks the achievement.
		/// </summary>
		void IncrementAchievementStats()
		{
			List<sAchievement> readyAchievements = DML.Select<sAchievement>(DML.DBID.MAIN, null, " WHERE TriggerStatistic NOT NULL");
			if(readyAchievements != null)
			{
				List<string> readyAchievementNames = new List<string>();
				Dictionary<string, List<sAchievement>> achievementMap = new Dictionary<string, List<sAchievement>>();
				foreach(sAchievement ach in readyAchievements)
				{
					if(!achievementMap.ContainsKey(ach.TriggerStatistic))
					{
						achievementMap[ach.TriggerStatistic] = new List<sAchievement>();
					}

					readyAchievementNames.Add(ach.Name);
					achievementMap[ach.TriggerStatistic].Add(ach);
				}

				List<sPlayerAchievement> readyPlayerAchievements = DML.Select<sPlayerAchievement>(DML.DBID.USER_PLAYER, null, " WHERE Name IN ('" + JoinSqlNames(readyAchievementNames.ToArray()) + "')");
				if(readyPlayerAchievements != null)
				{
					Dictionary<string, sPlayerAchievement> playerAchievementMap = new Dictionary<string, sPlayerAchievement>();
					foreach(sPlayerAchievement playerAch in readyPlayerAchievements)
					{
						playerAchievementMap.Add(playerAch.Name, playerAch);
					}
					
					List<sObject> achToAchieve = new List<sObject>();
					foreach(sObject stat in NewData)
					{
                        string statName = Convert.ToString(stat.Get("Name"));
                        int val = Convert.ToInt32(stat.Get("Value"));
                        if(achievementMap.ContainsKey(statName))
                        {
                            List<sAchievement> triggeredAchievements = achievementMap[statName];
                            foreach(sAchievement ach in triggeredAchievements)
                            {
                                if(ach.TriggerStatisticValue != null && (ach.TriggerStatisticValue != 0 || ach.TriggerStatisticValue == null))
                                {
                                    if((ach.TriggerStatisticValue != null && val >= ach.TriggerStatisticValue))
                                    {
                                        playerAchievementMap[ach.Name].IsAchieved = true;
                                        achToAchieve.Add(playerAchievementMap[ach.Name]);
                                    }
                                }
                            }

                            if(achToAchieve.Count > 0)
                            {
                                DML.Update(DML.DBID.USER_PLAYER, achToAchieve);
                            }
                        }
					}
				}
			}
		}

		/// <summary>
		/// Requests new lore only when a changed statistic crosses a reveal threshold upward: the
		/// old value is below StatValue and the new value is at or above it. Example: with
		/// StatValue 5, old 4 and new 6 reveals, while old 5 and new 6 does not. Exceptions from
		/// SetNewLore are swallowed so the update still finishes.
		/// </summary>
		void CheckReveal()
		{
			Dictionary<string, sObject> newMap = new Dictionary<string, sObject>();
			foreach(sObject stat in GetChangedStatValues())
			{
				newMap.Add(Convert.ToString(stat.Get("Name")), stat);
			}

			if(newMap.Keys.Count > 0)
			{
				string[] statNames = new string[newMap.Keys.Count];
				newMap.Keys.CopyTo(statNames, 0);

				List<sStatistic> checkStatistics = DML.Select<sStatistic>(DML.DBID.MAIN, null, "WHERE RevealStat IN ('" + JoinSqlNames(statNames) + "')");
				if(checkStatistics != null)
				{
					bool revealNewLore = false;
					foreach(sStatistic stat in checkStatistics)
					{
						if(newMap.ContainsKey(stat.RevealStat))
						{
							int sId = (int)newMap[stat.RevealStat].Id;
							int newStatVal = (int)Converters.ConvertToInt(newMap[stat.RevealStat].Get("Value"));
							int oldStatVal = Converters.ConvertToInt(OldMap[sId].Get("Value")) ?? 0;
							if(stat.StatValue != null && newStatVal >= stat.StatValue)
							{
								if(stat.StatValue != null && oldStatVal < stat.StatValue)
								{
									revealNewLore = true;
								}
							}
						}
					}

					if(revealNewLore)
					{
						try
						{
							GameLogic.Instance.SetNewLore();
						}
						catch(Exception) {}
					}
				}
			}
		}

		/// <summary>
		/// Only rows whose Value actually changed are converted and passed to the platform store.
		/// </summary>
		void SubmitChangedStats()
		{
			List<sPlayerStatistic> playerStats = new List<sPlayerStatistic>();
			foreach(sObject stat in GetChangedStatValues())
			{
				sPlayerStatistic playerStat = new sPlayerStatistic(stat.ToDictionary());
				playerStats.Add(playerStat);
			}

			StatsAchievements.StatsAchievements.StorePlatform(playerStats);
		}

		/// <summary>
		/// Uses the same escaping as MigrationAssistant.JoinSqlNames: quotes are doubled and names
		/// are joined with ',' for a quoted IN list.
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
