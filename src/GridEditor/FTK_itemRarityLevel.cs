/*
 * Holds a rarity's color, localized display key and draw weight, and parses rarity ids from
 * strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_itemRarityLevel : GEDataBase
	{
		public enum ID
		{
			None = -1,
			common,
			artifact,
			quest
		}

		public Color m_Color;

		/// <summary>
		/// This is a key into the TextMisc localization table, not the shown text itself.
		/// </summary>
		[LocalizationTable(typeof(Google2u.TextMisc))]
		public string m_Display;

		// Relative weight of this rarity when loot is drawn.
		public float m_DrawChance;

		public static ID GetEnum(string _id)
		{
			try
			{
				// The match ignores case, so "Artifact" gives artifact. An unknown name logs a
				// warning and returns None.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_itemRarityLevel");
				return ID.None;
			}
		}
	}
}
