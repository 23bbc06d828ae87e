/*
 * One treasure chest skin: the encounter chest asset it uses and two display names, each a key
 * into the TextMisc localization table.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_treasureChestSkins : GEDataBase
	{
		public enum ID
		{
			None = -1,
			Common,
			Royal
		}

		public EncounterChest m_Asset;

		[LocalizationTable(typeof(Google2u.TextMisc))]
		public string m_DisplayName;

		[LocalizationTable(typeof(Google2u.TextMisc))]
		public string m_DisplayNameLocked;

		/// <summary>
		/// Case-insensitive name-to-ID lookup; an unknown name logs a warning and returns None.
		/// </summary>
		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_treasureChestSkins");
				return ID.None;
			}
		}
	}
}
