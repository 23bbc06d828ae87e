using System;
using System.Collections.Generic;

namespace Google2u
{
	public sealed partial class TextStory
	{
		private TextStory()
		{
			// One row per rowIds member, in enum order, so a member's value is its index in Rows.
			// The English words repeat the key; the other columns are empty and fall back to English.
			Rows = new List<TextStoryRow>();
			foreach (string key in Enum.GetNames(typeof(rowIds)))
			{
				Rows.Add(new TextStoryRow(key, key, "", "", "", "", "", "", "", "", "", "", ""));
			}
		}
	}
}
