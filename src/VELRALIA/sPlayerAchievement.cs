/*
 * A typed row of the sPlayerAchievement table that adds Name and IsAchieved to sObject's Id and
 * timestamps. Like the other rows, it marks each assigned field initialized and converts raw
 * values in Set.
 */
using System.Collections.Generic;

namespace VELRALIA
{
	/// <summary>
	/// Player achievement record of the USER_PLAYER database, kept in line with sAchievement by name.
	/// </summary>
	public class sPlayerAchievement : sObject
	{
		private string _Name;
		private bool _IsAchieved;

		public sPlayerAchievement() : base(null)
		{
			SetsObjectName("sPlayerAchievement");
		}

		public sPlayerAchievement(Dictionary<string, object> pValues) : base(pValues)
		{
			SetsObjectName("sPlayerAchievement");
		}

		public string Name
		{
			get { return _Name; }
			set { _InitializedFields.Add("Name"); _Name = value; }
		}

		public bool IsAchieved
		{
			get { return _IsAchieved; }
			set { _InitializedFields.Add("IsAchieved"); _IsAchieved = value; }
		}

		public override object Get(string pFieldName)
		{
			switch (pFieldName)
			{
				case "Name":
					return Name;
				case "IsAchieved":
					return IsAchieved;
			}
			return base.Get(pFieldName);
		}

		public override void Set(string pFieldName, object pValue)
		{
			switch (pFieldName)
			{
				case "Name":
					Name = Converters.ConvertToString(pValue);
					break;
				case "IsAchieved":
					// Null converts to false, so a stored NULL reads as not achieved.
					IsAchieved = Converters.ConvertToBool(pValue);
					break;
				default:
					base.Set(pFieldName, pValue);
					break;
			}
		}

		public override Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> dictionary = base.ToDictionary();
			dictionary.Add("Name", Name);
			dictionary.Add("IsAchieved", IsAchieved);
			return dictionary;
		}

		public override sObjectDescription GetsObjectDescription()
		{
			// Returns the description whose RunTrigger builds sPlayerAchievement_trigger, so
			// DML.Update on this table runs the house rule check and the statistic counting.
			return new sPlayerAchievementDescription();
		}
	}
}
