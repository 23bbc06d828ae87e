/*
 * Holds a stone hero's art asset and ignore flag, and parses stone hero ids from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_stoneHero : GEDataBase
	{
		public enum ID
		{
			None = -1,
			StoneHero01,
			StoneHero02,
			StoneHero03,
			StoneHero04
		}

		public GameObject m_ArtAsset;

		public bool m_Ignore;

		public static ID GetEnum(string _id)
		{
			try
			{
				// The match ignores case, so "stonehero01" gives StoneHero01. An unknown name logs
				// a warning and returns None.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_stoneHero");
				return ID.None;
			}
		}
	}
}
