using System;
using System.Collections.Generic;

namespace Google2u
{
	public sealed class TextCharacters : IGoogle2uDB
	{
		public enum rowIds
		{
			STR_LoreStoreStoreActivate,
		}

		public List<TextCharactersRow> Rows = new List<TextCharactersRow>();

		private TextCharacters()
		{
			// One row per rowIds member, in enum order, so a member's value is its index in Rows.
			// The English words repeat the key; the other columns are empty and fall back to English.
			foreach (string key in Enum.GetNames(typeof(rowIds)))
			{
				Rows.Add(new TextCharactersRow(key, key, "", "", "", "", "", "", "", "", "", "", ""));
			}
		}

		private class NestedTextCharacters
		{
			static NestedTextCharacters() { }
			internal static readonly TextCharacters instance = new TextCharacters();
		}

		public static TextCharacters Instance { get { return NestedTextCharacters.instance; } }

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
