/// <summary>
/// StatMod is the first member, so it is the value of any field of this type left unset.
/// </summary>
public enum ModType
{
	StatMod,
	SkillOrImmunity,
	DefendAttackOther,
	Proficiency,
}
