/*
 * Holds a reward row's array of choices, hands the choices out as a list, and parses reward ids
 * from strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_chooseReward : GEDataBase
	{
		public enum ID
		{
			None = -1,
			Trainer
		}

		public MultiChoose[] m_Choices;

		public List<MultiChoose> GetChoices()
		{
			// Converts the stored array through FTKUtil.ArrayToList, so callers get a list instead
			// of the array.
			return FTKUtil.ArrayToList(m_Choices);
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_chooseReward");
				return ID.None;
			}
		}
	}
}
