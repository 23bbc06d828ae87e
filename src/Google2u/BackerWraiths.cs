using System;
using System.Collections.Generic;

namespace Google2u
{
	public sealed class BackerWraiths : IGoogle2uDB
	{
		public enum rowIds
		{
		}

		public List<BackerWraithsRow> Rows = new List<BackerWraithsRow>();

		private BackerWraiths()
		{
			// One row per rowIds member, in enum order, so a member's value is its index in Rows.
			// The English words repeat the key; the other columns are empty and fall back to English.
			foreach (string key in Enum.GetNames(typeof(rowIds)))
			{
				Rows.Add(new BackerWraithsRow(key, key, "", "", "", "", "", "", "", "", "", "", ""));
			}
		}

		private class NestedBackerWraiths
		{
			static NestedBackerWraiths() { }
			internal static readonly BackerWraiths instance = new BackerWraiths();
		}

		public static BackerWraiths Instance { get { return NestedBackerWraiths.instance; } }

		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow rowOut = null;
			try
			{
				rowOut = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
			}
			return rowOut;
		}
	}
}
