/*
 * Holds five fields of a statistic record and exposes each one both as a typed property and by
 * string field name. Every setter also adds the field's name to _InitializedFields. Set converts
 * the raw value and then assigns through the property, so fields filled by name are marked too.
 * Get, Set and ToDictionary each handle these five names and pass any other name, and the
 * remaining fields, to the base sObject.
 */
using System;
using System.Collections.Generic;

namespace VELRALIA
{
	/// <summary>
	/// Master statistic record of the MAIN database. RevealStat names the statistic whose value
	/// reveals this one once it reaches StatValue.
	/// </summary>
	public class sStatistic : sObject
	{
		private string _Name;
		private bool _IsIncrementOnly;
		private bool _HouseRulesEasyEnabled;
		private string _RevealStat;
		/// <summary>
		/// May be null, and ToDictionary stores it as it is, so the dictionary can hold null under
		/// StatValue.
		/// </summary>
		private Nullable<int> _StatValue;

		/// <summary>
		/// Both constructors set the same object name, whether or not initial values are given.
		/// </summary>
		public sStatistic() : base(null)
		{
			SetsObjectName("sStatistic");
		}

		public sStatistic(Dictionary<string, object> pValues) : base(pValues)
		{
			SetsObjectName("sStatistic");
		}

		public string Name
		{
			get { return _Name; }
			// The name is added on every assignment, even when the value does not change.
			set { _InitializedFields.Add("Name"); _Name = value; }
		}

		public bool IsIncrementOnly
		{
			get { return _IsIncrementOnly; }
			set { _InitializedFields.Add("IsIncrementOnly"); _IsIncrementOnly = value; }
		}

		public bool HouseRulesEasyEnabled
		{
			get { return _HouseRulesEasyEnabled; }
			set { _InitializedFields.Add("HouseRulesEasyEnabled"); _HouseRulesEasyEnabled = value; }
		}

		public string RevealStat
		{
			get { return _RevealStat; }
			set { _InitializedFields.Add("RevealStat"); _RevealStat = value; }
		}

		public Nullable<int> StatValue
		{
			get { return _StatValue; }
			set { _InitializedFields.Add("StatValue"); _StatValue = value; }
		}

		public override object Get(string pFieldName)
		{
			switch (pFieldName)
			{
				case "Name":
					return Name;
				case "IsIncrementOnly":
					return IsIncrementOnly;
				case "HouseRulesEasyEnabled":
					return HouseRulesEasyEnabled;
				case "RevealStat":
					return RevealStat;
				case "StatValue":
					return StatValue;
			}
			// Names not listed here fall through to the base record's own fields.
			return base.Get(pFieldName);
		}

		public override void Set(string pFieldName, object pValue)
		{
			switch (pFieldName)
			{
				case "Name":
					Name = Converters.ConvertToString(pValue);
					break;
				case "IsIncrementOnly":
					IsIncrementOnly = Converters.ConvertToBool(pValue);
					break;
				case "HouseRulesEasyEnabled":
					HouseRulesEasyEnabled = Converters.ConvertToBool(pValue);
					break;
				case "RevealStat":
					RevealStat = Converters.ConvertToString(pValue);
					break;
				case "StatValue":
					StatValue = Converters.ConvertToInt(pValue);
					break;
				default:
					base.Set(pFieldName, pValue);
					break;
			}
		}

		public override Dictionary<string, object> ToDictionary()
		{
			// Starts from the base entries; Dictionary.Add throws ArgumentException if the base
			// already used one of these five keys.
			Dictionary<string, object> dictionary = base.ToDictionary();
			dictionary.Add("Name", Name);
			dictionary.Add("IsIncrementOnly", IsIncrementOnly);
			dictionary.Add("HouseRulesEasyEnabled", HouseRulesEasyEnabled);
			dictionary.Add("RevealStat", RevealStat);
			dictionary.Add("StatValue", StatValue);
			return dictionary;
		}

		public override sObjectDescription GetsObjectDescription()
		{
			// A new plain sObjectDescription is returned on each call; unlike
			// sPlayerStatisticDescription, it has no RunTrigger override of its own.
			return new sObjectDescription();
		}
	}
}
