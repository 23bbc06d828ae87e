using System;
using System.Collections.Generic;

namespace Google2u
{
	public sealed class TextEnemyDescription : IGoogle2uDB
	{
		public enum rowIds
		{
			STR_UnknownEnemyDescription,
		}

		public List<TextEnemyDescriptionRow> Rows = new List<TextEnemyDescriptionRow>();

		private TextEnemyDescription()
		{
			// One row per rowIds member, in enum order, so a member's value is its index in Rows.
			// The English words repeat the key; the other columns are empty and fall back to English.
			foreach (string key in Enum.GetNames(typeof(rowIds)))
			{
				Rows.Add(new TextEnemyDescriptionRow(key, key, "", "", "", "", "", "", "", "", "", "", ""));
			}
		}

		private class NestedTextEnemyDescription
		{
			static NestedTextEnemyDescription() { }
			internal static readonly TextEnemyDescription instance = new TextEnemyDescription();
		}

		public static TextEnemyDescription Instance { get { return NestedTextEnemyDescription.instance; } }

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
