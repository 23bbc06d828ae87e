/*
 * Holds a named statistic with an optional integer value on top of sObject and exposes its fields
 * by string name. The property setters record each assigned field name in _InitializedFields. Get
 * and Set map field names onto the properties, and ToDictionary flattens them into a name-to-value
 * map.
 */
using System;
using System.Collections.Generic;

namespace VELRALIA
{
	public class sPlayerStatistic : sObject
	{
		private string _Name;
		private Nullable<int> _Value;
		
		public sPlayerStatistic() : base(null)
		{
			SetsObjectName("sPlayerStatistic");
		}
		
		public sPlayerStatistic(Dictionary<string, object> pValues) : base(pValues)
		{
			SetsObjectName("sPlayerStatistic");
		}
		
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				// The field name is recorded on every assignment, including assigning null.
				_InitializedFields.Add("Name");
				_Name = value;
			}
		}
		
		public Nullable<int> Value
		{
			get
			{
				return _Value;
			}
			set
			{
				_InitializedFields.Add("Value");
				_Value = value;
			}
		}
        
		public override object Get(string pFieldName)
		{
			object value = null;
			// Unknown field names fall through the switch and return null.
			switch (pFieldName)
			{
				case "Id":
					value = Id;
					break;
				case "CreatedDateTime":
					value = CreatedDateTime;
					break;
				case "LastModifiedDateTime":
					value = LastModifiedDateTime;
					break;
				case "Name":
					value = Name;
					break;
				case "Value":
					value = Value;
					break;
			}
			return value;
		}
		
		public override void Set(string pFieldName, object pValue)
		{
			// Unknown names are ignored. Values are converted before they are stored; for example,
			// Set("Name", 5) stores "5" through Convert.ToString.
			switch (pFieldName)
			{
				case "Id":
					Id = Converters.ConvertToInt(pValue);
					break;
				case "CreatedDateTime":
					CreatedDateTime = Converters.ConvertToDateTime(pValue);
					break;
				case "LastModifiedDateTime":
					LastModifiedDateTime = Converters.ConvertToDateTime(pValue);
					break;
				case "Name":
					Name = Convert.ToString(pValue);
					break;
				case "Value":
					Value = Converters.ConvertToInt(pValue);
					break;
			}
		}
		
		public override Dictionary<string, object> ToDictionary()
		{
			// The keys match the names Get and Set accept; Value may be null.
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Id", Id);
			dictionary.Add("CreatedDateTime", CreatedDateTime);
			dictionary.Add("LastModifiedDateTime", LastModifiedDateTime);
			dictionary.Add("Name", Name);
			dictionary.Add("Value", Value);
			return dictionary;
		}

		public override sObjectDescription GetsObjectDescription ()
		{
			return new sPlayerStatisticDescription();
		}
	} 
}
