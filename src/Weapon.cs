/*
 * Holds a weapon's combat settings along with a little runtime state. Update measures the velocity
 * of m_HitTarget from how far it moves between frames. GetProficiencyIDs converts the proficiency
 * keys into table IDs by parsing their string IDs. Break spawns a physics piece from
 * m_BrokenPrefab and records it, and CleanUp destroys every recorded piece and empties the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FullInspector;
using GridEditor;

public class Weapon : BaseBehavior
{
	public enum WeaponType
	{
		unarmed,
		bladed,
		dagger,
		axe,
		blunt,
		spear,
		melee,
		ranged,
		firearm,
		magic,
		book,
		music,
		monster,
	}

	public enum WeaponSubType
	{
		none,
	}

	public WeaponType m_WeaponType;
	public WeaponSubType m_WeaponSubType;
	public FTK_ragdollDeath.ID m_WeaponSize;
	public int m_AmmoCapacity;

	// The weapon's proficiencies, each with the hit effect it plays.
	public Dictionary<ProficiencyID, HitEffect> m_ProficiencyEffects = new Dictionary<ProficiencyID, HitEffect>();

	public AkEventID m_ImpactSound;
	public AkEventID m_ImpactSoundOverride;

	public Transform m_HitTarget;
	[NonSerialized] public Vector3 m_HitTargetVel;
	public Renderer m_BowStringRenderer;

	public AttackParticle m_AttackParticle;
	public bool m_IsPlayAttackParticleWhenDrop;
	public bool m_IsDetachAttackParticle;
	public bool m_IsHideWeaponWhenDrop;

	// Pieces spawned when the weapon breaks; they are destroyed by CleanUp.
	public Rigidbody m_BrokenPrefab;
	List<Rigidbody> m_BrokenPieces = new List<Rigidbody>();
	Vector3 m_LastHitTargetPos;

	void Update()
	{
		// Frames with zero deltaTime, such as while paused, are skipped so the division never uses
		// zero.
		if (m_HitTarget && Time.deltaTime > 0f)
		{
			// On the first measured frame m_LastHitTargetPos is still the zero vector, so that
			// velocity covers the distance from the world origin.
			m_HitTargetVel = (m_HitTarget.position - m_LastHitTargetPos) / Time.deltaTime;
			m_LastHitTargetPos = m_HitTarget.position;
		}
	}

	public List<FTK_proficiencyTable.ID> GetProficiencyIDs()
	{
		List<FTK_proficiencyTable.ID> ids = new List<FTK_proficiencyTable.ID>();
		foreach (ProficiencyID prof in m_ProficiencyEffects.Keys)
		{
			// Enum.Parse throws if a key's m_ID does not name an FTK_proficiencyTable.ID member;
			// the result follows the dictionary's enumeration order.
			ids.Add((FTK_proficiencyTable.ID)Enum.Parse(typeof(FTK_proficiencyTable.ID), prof.m_ID));
		}
		return ids;
	}

	public void Break(Vector3 _vel)
	{
		if (m_BrokenPrefab)
		{
			Rigidbody piece = Instantiate(m_BrokenPrefab, transform.position, transform.rotation);
			// Made non-kinematic so that physics moves the piece, starting from the given
			// velocity.
			piece.isKinematic = false;
			piece.velocity = _vel;
			m_BrokenPieces.Add(piece);
		}
	}

	public void CleanUp()
	{
		foreach (Rigidbody piece in m_BrokenPieces)
		{
			// Unity's check skips pieces that have already been destroyed elsewhere.
			if (piece)
			{
				Destroy(piece.gameObject);
			}
		}
		m_BrokenPieces.Clear();
	}
}
