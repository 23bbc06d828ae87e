/*
 * Defines an attack or effect row: its target, prefab, damage and slot overrides, chances, repeat
 * count, tendency, tint, icon and localized names. It also gives the prefab's category and parses
 * ids from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_proficiencyTable : GEDataBase
	{
		public enum ID
		{
			None = -1,
			taunt,
			orbFullCure,
			orbAttackUp,
			firestorm2,
			enChaos,
			enChaosGroup,
			enChaosGroupLite,
			enChaosHoundBite,
			enChaosHowl,
			enChaosKnight,
			enChaosSplash
		}

		public CharacterDummy.TargetType m_Target;

		/// <summary>
		/// Used together with m_Target to mark whether the targets are friendly.
		/// </summary>
		public bool m_TargetFriendly;

		public ProficiencyBase m_ProficiencyPrefab;

		public HitEffect m_HitEffectOverride;

		/// <summary>
		/// A fresh row holds neutral values: none for the damage type, 1 for the multiplier and
		/// quickness, and None for the size and tendency overrides.
		/// </summary>
		public FTK_weaponStats2.DamageType m_DmgTypeOverride = FTK_weaponStats2.DamageType.none;

		public float m_DmgMultiplier = 1f;

		public bool m_FullSlots;

		public bool m_Harmless;

		public bool m_IgnoresArmor;

		public bool m_AlwaysHitFx;

		public bool m_Suicide;

		public bool m_GunShot;

		// Rolled in place of the chaos attacks that are converted when read.
		public bool m_RandomChaosAttack;

		// Above 0 replaces the weapon's slot count.
		public int m_SlotOverride;

		/// <summary>
		/// m_PerSlotSkillRoll and m_ChanceToAffect are stored as floats; the row holds no range
		/// check on them.
		/// </summary>
		public float m_PerSlotSkillRoll;

		public float m_ChanceToAffect;

		// Turns the effect lasts; 0 gives it no lasting record.
		public int m_RepeatCount;

		public float m_Quickness = 1f;

		public float m_CustomValue;

		public int m_DamagePerAttack;

		public int m_BoatDamage;

		public FTK_ragdollDeath.ID m_WeaponSizeOverride = FTK_ragdollDeath.ID.None;

		public FTK_ragdollDeath.DirectionOverride m_DirectionOverride;

		public CharacterStats.EnemyTendency m_Tendency = CharacterStats.EnemyTendency.None;

		/// <summary>
		/// This weight is paired with m_Tendency, which defaults to None.
		/// </summary>
		public float m_TendencyWeight;

		public Color m_Tint;

		public Sprite m_SlotIcon;

		/// <summary>
		/// These are keys into the TextMisc table, which the two GetLocalized methods below
		/// resolve.
		/// </summary>
		[LocalizationTable(typeof(Google2u.TextMisc))]
		public string m_DisplayName;

		[LocalizationTable(typeof(Google2u.TextMisc))]
		public string m_DisplayTitle;

		public ProficiencyBase.Category GetCategory()
		{
			// A row without a proficiency prefab reports the category None instead of failing on
			// the null prefab.
			return m_ProficiencyPrefab != null ? m_ProficiencyPrefab.m_Category : ProficiencyBase.Category.None;
		}

		public string GetLocalizedDisplayName()
		{
			// The stored key is passed through as is, so an empty key gives whatever TextMisc
			// returns for it.
			return FTKHub.Localized<Google2u.TextMisc>(m_DisplayName);
		}

		public string GetLocalizedDisplayTitle()
		{
			return FTKHub.Localized<Google2u.TextMisc>(m_DisplayTitle);
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				// The match ignores case, so "Taunt" gives taunt. An unknown name logs a warning
				// and returns None.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_proficiencyTable");
				return ID.None;
			}
		}
	}
}
