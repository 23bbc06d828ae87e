/*
 * Describes one adjustable game parameter: localized title and info keys, a value range, and
 * slider and display scales. It also parses parameter ids from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_gameParams : GEDataBase
	{
		public enum ID
		{
			None = -1,
			/// <summary>
			/// These ids are what FTK_gameDifficulty.m_GameParams pairs with values.
			/// </summary>
			chaos,
			lifepool,
			inflation,
			deliver_gold
		}

		[LocalizationTable(typeof(Google2u.TextMenu))]
		public string m_Title;

		[LocalizationTable(typeof(Google2u.TextMenu))]
		public string m_Info;

		/// <summary>
		/// m_Min and m_Max bound the parameter's value.
		/// </summary>
		public float m_Min;

		public float m_Max;

		// Slider units per rule unit.
		public float m_SliderScale = 1f;

		// Shown value per rule unit.
		public float m_DisplayScale = 1f;

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_gameParams");
				return ID.None;
			}
		}
	}
}
