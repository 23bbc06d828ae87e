/*
 * Looks up fallback hit effects in dictionaries filled in the inspector: by weapon sub type, then
 * by weapon type, and by proficiency category. It also holds a fizzle effect and a boat-damage
 * effect. The instance is looked up in the scene on first use and kept.
 */
using System.Collections.Generic;
using FullInspector;

// The hit effects used when a weapon or proficiency has none of its own.
public class HitEffectManager : BaseBehavior
{
	private static HitEffectManager gInstance;
	public static HitEffectManager Instance
	{
		get
		{
			// FindObjectOfType gives null when no HitEffectManager is in the scene, so the search
			// runs again on the next call.
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<HitEffectManager>();
			}
			return gInstance;
		}
	}

	public Dictionary<Weapon.WeaponType, HitEffect> m_DefaultHitEffects = new Dictionary<Weapon.WeaponType, HitEffect>();
	public Dictionary<Weapon.WeaponSubType, HitEffect> m_SubTypeHitEffects = new Dictionary<Weapon.WeaponSubType, HitEffect>();
	public Dictionary<ProficiencyBase.Category, HitEffect> m_ProfEventHitEffects = new Dictionary<ProficiencyBase.Category, HitEffect>();
	public HitEffect m_FizzleEffect;
	public HitEffect m_BoatDamageEffect;

	// A sub type's own effect wins over the weapon type's.
	public HitEffect GetDefaultHitEffect(Weapon.WeaponType _type, Weapon.WeaponSubType _subType)
	{
		HitEffect he;
		if (m_SubTypeHitEffects.TryGetValue(_subType, out he))
		{
			return he;
		}
		// A weapon type with no entry here makes the indexer throw KeyNotFoundException, unlike
		// the sub type lookup above.
		return m_DefaultHitEffects[_type];
	}

	/// <summary>
	/// A category with no entry gives null, not an exception.
	/// </summary>
	public HitEffect GetProfEventHitEffect(ProficiencyBase.Category _category)
	{
		HitEffect he;
		m_ProfEventHitEffects.TryGetValue(_category, out he);
		return he;
	}

	public HitEffect GetFizzleEffect()
	{
		return m_FizzleEffect;
	}

	public HitEffect GetBoatDamageEffect()
	{
		return m_BoatDamageEffect;
	}
}
