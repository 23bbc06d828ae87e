using System;
using System.Collections.Generic;

namespace VELRALIA
{
	/// <summary>
	/// A row of a table named by its sObject name. Each setter adds its field to _InitializedFields,
	/// so DML writes only the fields that were assigned or read.
	/// </summary>
	public abstract class sObject
	{
		protected HashSet<string> _InitializedFields = new HashSet<string>();
		private string _sObjectName;
		private Nullable<int> _Id;
		private Nullable<DateTime> _CreatedDateTime;
		private Nullable<DateTime> _LastModifiedDateTime;

		public sObject(Dictionary<string, object> pValues)
		{
			if(pValues != null)
			{
				foreach(KeyValuePair<string, object> pair in pValues)
				{
					Set(pair.Key, pair.Value);
				}
			}
		}

		public Nullable<int> Id
		{
			get { return _Id; }
			set { _InitializedFields.Add("Id"); _Id = value; }
		}

		public Nullable<DateTime> CreatedDateTime
		{
			get { return _CreatedDateTime; }
			set { _InitializedFields.Add("CreatedDateTime"); _CreatedDateTime = value; }
		}

		public Nullable<DateTime> LastModifiedDateTime
		{
			get { return _LastModifiedDateTime; }
			set { _InitializedFields.Add("LastModifiedDateTime"); _LastModifiedDateTime = value; }
		}

		protected void SetsObjectName(string pName)
		{
			_sObjectName = pName;
		}

		public string GetsObjectName()
		{
			return _sObjectName;
		}

		public bool IsInitialized(string pFieldName)
		{
			return _InitializedFields.Contains(pFieldName);
		}

		/// <summary>
		/// The fields every row has; subclasses add their own and hand the rest to these.
		/// </summary>
		public virtual object Get(string pFieldName)
		{
			switch (pFieldName)
			{
				case "Id":
					return Id;
				case "CreatedDateTime":
					return CreatedDateTime;
				case "LastModifiedDateTime":
					return LastModifiedDateTime;
			}
			return null;
		}

		public virtual void Set(string pFieldName, object pValue)
		{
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
			}
		}

		public virtual Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Id", Id);
			dictionary.Add("CreatedDateTime", CreatedDateTime);
			dictionary.Add("LastModifiedDateTime", LastModifiedDateTime);
			return dictionary;
		}

		public abstract sObjectDescription GetsObjectDescription();
	}
}
