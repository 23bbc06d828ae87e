using System;
using System.Collections.Generic;

namespace Google2u
{
	public sealed class TextLore : IGoogle2uDB
	{
		public enum rowIds
		{
			STR_couldBeAnything,
			STR_DungeonLore,
			STR_FORMAT_NAMES_2,
			STR_FORMAT_NAMES_3,
			STR_HauntLore,
			STR_MiniDungeonLore,
			STR_siegeLore,
			STR_siegeTownPopup,
			STR_somethingUnknown,
			STR_StoneHeroLore,
			STR_TownLore,
		}

		public List<TextLoreRow> Rows = new List<TextLoreRow>();

		private TextLore()
		{
			// One row per rowIds member, in enum order, so a member's value is its index in Rows.
			// The English words repeat the key; the other columns are empty and fall back to English.
			foreach (string key in Enum.GetNames(typeof(rowIds)))
			{
				Rows.Add(new TextLoreRow(key, key, "", "", "", "", "", "", "", "", "", "", ""));
			}
		}

		private class NestedTextLore
		{
			static NestedTextLore() { }
			internal static readonly TextLore instance = new TextLore();
		}

		public static TextLore Instance { get { return NestedTextLore.instance; } }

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
