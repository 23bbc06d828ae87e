/*
 * Declares quest delivery ids and parses them from strings, with unknown names logged and mapped
 * to None.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_questDelivery : GEDataBase
	{
		public enum ID
		{
			None = -1,
			candyHoney
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				// The match ignores case, so "CandyHoney" gives candyHoney.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_questDelivery");
				return ID.None;
			}
		}
	}
}
