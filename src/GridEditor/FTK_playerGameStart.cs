/*
 * Holds a starting class's attribute values, focus, gold, primary weapon stat, starting weapon,
 * items and skills, and parses class ids from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_playerGameStart : GEDataBase
	{
		public enum ID
		{
			None = -1,
			warrior,
			hunter,
			scholar
		}

		/// <summary>
		/// This enum declares only None (-1).
		/// </summary>
		public enum SkinType
		{
			None = -1
		}

		public float _toughness;

		public float _fortitude;

		public float _awareness;

		public float _talent;

		public float _quickness;

		public float _vitality;

		public int _basefocus;

		public int _startinggold;

		public FTK_weaponStats2.SkillType m_PrimaryWeaponStat;

		public FTK_itembase.ID m_StartWeapon;

		/// <summary>
		/// The starting items are listed separately from m_StartWeapon.
		/// </summary>
		public FTK_itembase.ID[] m_StartItems;

		public CharacterSkills m_CharacterSkills;

		public static ID GetEnum(string _id)
		{
			try
			{
				// The match ignores case, so "Hunter" gives hunter. An unknown name logs a warning
				// and returns None.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_playerGameStart");
				return ID.None;
			}
		}
	}
}
