/*
 * Holds a difficulty's chaos frequency, starting life pool, inflation, lore multiplier and
 * house-rule values, and looks up a value by parameter.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_gameDifficulty : GEDataBase
	{
		public enum ID
		{
			None = -1,
			Easy,
			Medium,
			Hard,
			InfiniteDungeon
		}

		public int m_ChaosFrequency;

		public int m_StartLifePool;

		public float m_Inflation;

		/// <summary>
		/// The default of 1 leaves lore amounts unscaled unless a row sets another value.
		/// </summary>
		public float m_LoreMultiplier = 1f;

		// The house-rule parameters and their values, pair by pair.
		public FTK_gameParams.ID[] m_GameParams;

		public float[] m_GameParamValues;

		public float GetParamValues(FTK_gameParams.ID _p)
		{
			// _p must appear in m_GameParams, and m_GameParamValues needs at least as many
			// entries. For example, with params {chaos, lifepool} and values {3, 10}, lifepool
			// gives index 1 and the value 10.
			return m_GameParamValues[Array.IndexOf(m_GameParams, _p)];
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_gameDifficulty");
				return ID.None;
			}
		}
	}
}
