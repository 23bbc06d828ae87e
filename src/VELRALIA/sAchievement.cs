/*
 * A typed row of the sAchievement table. Each property stores its value and marks its field
 * initialized. Get, Set and ToDictionary map the column names to those properties and hand Id and
 * the timestamps to sObject. Set converts raw database values through Converters.
 */
using System;
using System.Collections.Generic;

namespace VELRALIA
{
	/// <summary>
	/// Master achievement record of the MAIN database. It is achieved once TriggerStatistic reaches
	/// TriggerStatisticValue; achieving it adds 1 to OnAchievementStatistic.
	/// </summary>
	public class sAchievement : sObject
	{
		private string _Name;
		private string _TriggerStatistic;
		private Nullable<int> _TriggerStatisticValue;
		private string _OnAchievementStatistic;
		private bool _HouseRulesEasyEnabled;

		public sAchievement() : base(null)
		{
			SetsObjectName("sAchievement");
		}

		/// <summary>
		/// Runs Set for each column of the row, so after a Select with a column list only those
		/// columns are initialized and the rest keep their defaults.
		/// </summary>
		public sAchievement(Dictionary<string, object> pValues) : base(pValues)
		{
			SetsObjectName("sAchievement");
		}

		public string Name
		{
			get { return _Name; }
			set { _InitializedFields.Add("Name"); _Name = value; }
		}

		public string TriggerStatistic
		{
			get { return _TriggerStatistic; }
			set { _InitializedFields.Add("TriggerStatistic"); _TriggerStatistic = value; }
		}

		public Nullable<int> TriggerStatisticValue
		{
			get { return _TriggerStatisticValue; }
			set { _InitializedFields.Add("TriggerStatisticValue"); _TriggerStatisticValue = value; }
		}

		public string OnAchievementStatistic
		{
			get { return _OnAchievementStatistic; }
			set { _InitializedFields.Add("OnAchievementStatistic"); _OnAchievementStatistic = value; }
		}

		public bool HouseRulesEasyEnabled
		{
			get { return _HouseRulesEasyEnabled; }
			set { _InitializedFields.Add("HouseRulesEasyEnabled"); _HouseRulesEasyEnabled = value; }
		}

		public override object Get(string pFieldName)
		{
			switch (pFieldName)
			{
				case "Name":
					return Name;
				case "TriggerStatistic":
					return TriggerStatistic;
				case "TriggerStatisticValue":
					return TriggerStatisticValue;
				case "OnAchievementStatistic":
					return OnAchievementStatistic;
				case "HouseRulesEasyEnabled":
					return HouseRulesEasyEnabled;
			}
			// Any other name goes to sObject, which gives null for names it does not know either.
			return base.Get(pFieldName);
		}

		public override void Set(string pFieldName, object pValue)
		{
			switch (pFieldName)
			{
				case "Name":
					Name = Converters.ConvertToString(pValue);
					break;
				case "TriggerStatistic":
					TriggerStatistic = Converters.ConvertToString(pValue);
					break;
				case "TriggerStatisticValue":
					TriggerStatisticValue = Converters.ConvertToInt(pValue);
					break;
				case "OnAchievementStatistic":
					OnAchievementStatistic = Converters.ConvertToString(pValue);
					break;
				case "HouseRulesEasyEnabled":
					// A null or DBNull column gives false, so a missing flag counts as not enabled
					// for easier difficulty.
					HouseRulesEasyEnabled = Converters.ConvertToBool(pValue);
					break;
				default:
					base.Set(pFieldName, pValue);
					break;
			}
		}

		/// <summary>
		/// Lists all five fields after the base ones, initialized or not; DML keeps only the
		/// initialized ones when it writes.
		/// </summary>
		public override Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> dictionary = base.ToDictionary();
			dictionary.Add("Name", Name);
			dictionary.Add("TriggerStatistic", TriggerStatistic);
			dictionary.Add("TriggerStatisticValue", TriggerStatisticValue);
			dictionary.Add("OnAchievementStatistic", OnAchievementStatistic);
			dictionary.Add("HouseRulesEasyEnabled", HouseRulesEasyEnabled);
			return dictionary;
		}

		public override sObjectDescription GetsObjectDescription()
		{
			// A plain description, whose RunTrigger does nothing, so updates to this table run no
			// trigger.
			return new sObjectDescription();
		}
	}
}
