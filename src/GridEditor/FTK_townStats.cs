/*
 * One row of the towns table: whether the town is a realm capital, its shops, how many items each
 * of those shops stocks, and its workshop.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_townStats : GEDataBase
	{
		public enum ID
		{
			None = -1,
			town1,
			town2,
			town3,
			town4
		}

		public bool m_RealmCapital;

		public TownManager.ShopType[] m_Shops;

		// Items stocked in each shop of m_Shops, pair by pair.
		public int[] m_ItemsPerShop;

		public string m_Workshop;

		public string GetWorkshopType()
		{
			return m_Workshop;
		}

		/// <summary>
		/// Turns a row name into its ID with case ignored; a name that is not in ID logs a warning
		/// and gives None.
		/// </summary>
		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_townStats");
				return ID.None;
			}
		}
	}
}
