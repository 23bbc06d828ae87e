/*
 * Holds a boat's health, armor and slot roll numbers, and parses boat ids from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_boat : GEDataBase
	{
		public enum ID
		{
			None = -1,
			/// <summary>
			/// These names match FTK_itembase.ID members, and FTK_itembase.IsBoatItem looks them up
			/// by name.
			/// </summary>
			boatA,
			boatB
		}

		public int m_BoatHealth;

		public int m_BoatArmor;

		public int m_BaseSlotRoll;

		public int m_TerrainSlotRoll;

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_boat");
				return ID.None;
			}
		}
	}
}
