using System;
using System.Collections.Generic;

namespace Google2u
{
	public sealed class TextMiniEncounters : IGoogle2uDB
	{
		public enum rowIds
		{
		}

		public List<TextMiniEncountersRow> Rows = new List<TextMiniEncountersRow>();

		private TextMiniEncounters()
		{
			// One row per rowIds member, in enum order, so a member's value is its index in Rows.
			// The English words repeat the key; the other columns are empty and fall back to English.
			foreach (string key in Enum.GetNames(typeof(rowIds)))
			{
				Rows.Add(new TextMiniEncountersRow(key, key, "", "", "", "", "", "", "", "", "", "", ""));
			}
		}

		private class NestedTextMiniEncounters
		{
			static NestedTextMiniEncounters() { }
			internal static readonly TextMiniEncounters instance = new TextMiniEncounters();
		}

		public static TextMiniEncounters Instance { get { return NestedTextMiniEncounters.instance; } }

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
