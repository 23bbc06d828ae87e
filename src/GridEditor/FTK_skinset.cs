/*
 * Declares skin set ids, which hold only None, and parses them from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_skinset : GEDataBase
	{
		public enum ID
		{
			None = -1
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				// Only "None", in any case, parses without a warning. Every other name logs one
				// and also returns None.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_skinset");
				return ID.None;
			}
		}
	}
}
