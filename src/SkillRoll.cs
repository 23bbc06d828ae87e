using GridEditor;

public class SkillRoll
{
	CharacterOverworld m_CharacterOverworld;
	FTK_weaponStats2.SkillType m_Skill;

	public SkillRoll(CharacterOverworld _cow, FTK_weaponStats2.SkillType _skill)
	{
		m_CharacterOverworld = _cow;
		m_Skill = _skill;
	}

	// One slot succeeds when a draw falls below the skill value plus _modified; focus is not added,
	// since focused slots never roll.
	public bool Roll(float _modified = 0f)
	{
		return UnityEngine.Random.value < m_CharacterOverworld.m_CharacterStats.GetSkillValue(m_Skill, false, _modified);
	}
}
