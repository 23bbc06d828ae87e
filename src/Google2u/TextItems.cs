using System;
using System.Collections.Generic;

namespace Google2u
{
	public sealed class TextItems : IGoogle2uDB
	{
		public enum rowIds
		{
			STR_boatGeneric,
		}

		public List<TextItemsRow> Rows = new List<TextItemsRow>();

		private TextItems()
		{
			// One row per rowIds member, in enum order, so a member's value is its index in Rows.
			// The English words repeat the key; the other columns are empty and fall back to English.
			foreach (string key in Enum.GetNames(typeof(rowIds)))
			{
				Rows.Add(new TextItemsRow(key, key, "", "", "", "", "", "", "", "", "", "", ""));
			}
		}

		private class NestedTextItems
		{
			static NestedTextItems() { }
			internal static readonly TextItems instance = new TextItems();
		}

		public static TextItems Instance { get { return NestedTextItems.instance; } }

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
