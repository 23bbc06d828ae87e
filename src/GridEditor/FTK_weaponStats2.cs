/*
 * A weapon's row in the items table: the skill its attacks test, its slot count, maximum damage
 * and how that grows, damage type, prefab, hands and flags. Its attack label is stored as a
 * TextMisc key and read back localized.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_weaponStats2 : FTK_itembase
	{
		public enum SkillType
		{
			none = -1,
			toughness,
			fortitude,
			awareness,
			talent,
			quickness,
			vitality,
			luck
		}

		public enum DamageType
		{
			none = -1,
			physical,
			magic
		}

		public SkillType _skilltest;

		public int _slots;

		public float _maxdmg;

		// Extra maximum damage per player level.
		public float _dmggain;

		public DamageType _dmgtype;

		public GameObject _prefab;

		public int m_WeaponHands;

		public bool m_CanBreak;

		public bool m_NoFocus;

		public bool m_NoRegularAttack;

		[LocalizationTable(typeof(Google2u.TextMisc))]
		public string m_AttackDisplay;

		/// <summary>
		/// Looks up m_AttackDisplay as a key in the TextMisc table, so the field holds a key, not
		/// shown text.
		/// </summary>
		public string GetAttackDisplay()
		{
			return FTKHub.Localized<Google2u.TextMisc>(m_AttackDisplay);
		}
	}
}
