/*
 * Names the utility sites as table rows. GetEnum turns a name into one of them with case ignored,
 * and gives None with a warning for an unknown name.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_utility : GEDataBase
	{
		public enum ID
		{
			None = -1,
			Port,
			NightMarket,
			NightBoat,
			StoneTable,
			LocalArena,
			AztecArena,
			TempleTop,
			KrakenWard,
			Lighthouse
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_utility");
				return ID.None;
			}
		}
	}
}
