/*
 * Records one attack against one target. It holds who attacks, which animation, proficiency and
 * damage type apply, and the damage totals split into physical, magical and critical amounts
 * dealt, received and defended, plus the victim's health before and after.
 */
using System.Collections.Generic;
using UnityEngine;
using GridEditor;

// A struct, so each target of an attack gets its own copy of the record to edit.
public struct AttackAttempt
{
	public CharacterDummy m_AttackingDummy;
	public CharacterDummy m_DamagedDummy;
	/// <summary>
	/// A List is a reference type, so every copy of the struct shares this one list of area
	/// targets.
	/// </summary>
	public List<CharacterDummy> m_AoeTargets;

	public CharacterDummy.AttackAnim m_AttackAnim;
	public CharacterEventListener.CombatAnimTrigger m_AttackAnimOverride;
	public CharacterDummy.SpecialAttack m_SpecialAttack;
	public CharacterDummy.AttackResponse m_AttackResponse;
	public SlotControl.AttackCheatType m_CheatType;

	public Weapon.WeaponType m_WeaponType;
	public Weapon.WeaponSubType m_WeaponSubType;
	public FTK_weaponStats2.DamageType m_DamageType;
	public FTK_proficiencyTable.ID m_AttackProficiency;
	public bool m_ProfSuccess;
	public bool m_Harmless;
	public bool m_IgnoresArmor;

	public float m_SlotSuccessPercent;
	public int m_AttackFocused;
	public Vector3 m_HudPos;

	public int m_TotalDMG;
	public int m_TotalDMGPhys;
	public int m_TotalDMGMag;
	public int m_TotalDMGCrit;
	public int m_ReceivedDMGPhys;
	public int m_ReceivedDMGMag;
	public int m_DefendedPhys;
	public int m_DefendedMag;
	public int m_TotalReceivedDMG;
	public int m_TotalDefendedDMG;
	public int m_VictimHealthStart;
	public int m_VictimHealthAfter;
}
