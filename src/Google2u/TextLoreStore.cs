using System;
using System.Collections.Generic;

namespace Google2u
{
	public sealed class TextLoreStore : IGoogle2uDB
	{
		public enum rowIds
		{
		}

		public List<TextLoreStoreRow> Rows = new List<TextLoreStoreRow>();

		private TextLoreStore()
		{
			// One row per rowIds member, in enum order, so a member's value is its index in Rows.
			// The English words repeat the key; the other columns are empty and fall back to English.
			foreach (string key in Enum.GetNames(typeof(rowIds)))
			{
				Rows.Add(new TextLoreStoreRow(key, key, "", "", "", "", "", "", "", "", "", "", ""));
			}
		}

		private class NestedTextLoreStore
		{
			static NestedTextLoreStore() { }
			internal static readonly TextLoreStore instance = new TextLoreStore();
		}

		public static TextLoreStore Instance { get { return NestedTextLoreStore.instance; } }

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
