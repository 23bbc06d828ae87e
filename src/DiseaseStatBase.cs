/// <summary>
/// Base for per-level stat modifiers: every hook leaves values unchanged and end-of-turn health is
/// 0 unless a subclass overrides it.
/// </summary>
public abstract class DiseaseStatBase
{
	public virtual void OnInflict(CharacterOverworld _cow, int _level, bool _hud)
	{
	}

	public virtual void ModMaxHealth(int _level, ref int _health)
	{
	}

	public virtual void ModOther(int _level, ref float _total, CharacterStats.StatType _type)
	{
	}

	public virtual int EndOfTurnHealth(int _level)
	{
		return 0;
	}
}
