/*
 * Describes a dungeon trap: its display text, the slot outputs for proceeding and disarming with
 * and without skill, a trigger flag and two sounds. It also parses trap ids from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_dungeonTrap : GEDataBase
	{
		public enum ID
		{
			None = -1
		}

		/// <summary>
		/// This is a key into the TextMisc localization table, not the shown text itself.
		/// </summary>
		[LocalizationTable(typeof(Google2u.TextMisc))]
		public string m_Display;

		/// <summary>
		/// All four outputs start as None until a row sets them.
		/// </summary>
		public FTK_slotOutput.ID m_Proceed = FTK_slotOutput.ID.None;

		public FTK_slotOutput.ID m_SkilledProceed = FTK_slotOutput.ID.None;

		public FTK_slotOutput.ID m_Disarm = FTK_slotOutput.ID.None;

		public FTK_slotOutput.ID m_SkilledDisarm = FTK_slotOutput.ID.None;

		public bool m_ActivateTrapOnSuccessfulRun;

		/// <summary>
		/// Both sounds are created with each row, so they are never null on a fresh row.
		/// </summary>
		public AkEventID m_TrapSound = new AkEventID();

		public AkEventID m_ImpactSound = new AkEventID();

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_dungeonTrap");
				return ID.None;
			}
		}
	}
}
