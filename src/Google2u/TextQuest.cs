using System;
using System.Collections.Generic;

namespace Google2u
{
	public sealed class TextQuest : IGoogle2uDB
	{
		public enum rowIds
		{
			STR_Arena_OneLine,
			STR_Bounty_OneLine,
			STR_Delivery_OneLine,
			STR_Dungeon_OneLine,
			STR_Fetch2_OneLine,
			STR_Fetch_OneLine,
			STR_MiniEncounter_OneLine,
			STR_Multi_MainDungeonsOneLine,
			STR_Multi_OneLine,
			STR_Multi_PlayerPickOneLine,
			STR_Visit_OneLine,
		}

		public List<TextQuestRow> Rows = new List<TextQuestRow>();

		private TextQuest()
		{
			// One row per rowIds member, in enum order, so a member's value is its index in Rows.
			// The English words repeat the key; the other columns are empty and fall back to English.
			foreach (string key in Enum.GetNames(typeof(rowIds)))
			{
				Rows.Add(new TextQuestRow(key, key, "", "", "", "", "", "", "", "", "", "", ""));
			}
		}

		private class NestedTextQuest
		{
			static NestedTextQuest() { }
			internal static readonly TextQuest instance = new TextQuest();
		}

		public static TextQuest Instance { get { return NestedTextQuest.instance; } }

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
