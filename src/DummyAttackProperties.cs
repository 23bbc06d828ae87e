// The defender's health, armour, resist and evade and the attacker's maximum weapon damage, read
// when an attack is calculated.
public class DummyAttackProperties
{
	public int m_HealthStart;
	public int m_MaxWeaponDamage;
	public int m_Armor;
	public int m_Resist;
	public float m_EvadeRating;

	public DummyAttackProperties(AttackAttempt _atk)
	{
		CharacterDummy defender = _atk.m_DamagedDummy;
		m_HealthStart = defender.GetCurrentHealth();
		if (defender is EnemyDummy)
		{
			EnemyDummy enemy = (EnemyDummy)defender;
			m_Armor = enemy.GetArmor();
			m_Resist = enemy.GetResist();
			m_EvadeRating = enemy.GetEVDRating();
		}
		else
		{
			CharacterStats stats = defender.m_CharacterOverworld.m_CharacterStats;
			m_Armor = stats.TotalArmor;
			m_Resist = stats.TotalResist;
			m_EvadeRating = stats.EvadeRating;
		}

		CharacterDummy attacker = _atk.m_AttackingDummy;
		if (attacker is EnemyDummy)
		{
			EnemyDummy enemy = (EnemyDummy)attacker;
			m_MaxWeaponDamage = FTKUtil.RoundToInt(enemy.m_EnemyCombat.MaxDamage * (1f + enemy.AttackDmgMod));
		}
		else if (defender is EnemyDummy)
		{
			// Race bonuses apply against the enemy being hit.
			m_MaxWeaponDamage = attacker.m_CharacterOverworld.m_CharacterStats.GetWeaponMaxDamage(((EnemyDummy)defender).m_EnemyCombat.m_RaceTypes);
		}
		else
		{
			m_MaxWeaponDamage = attacker.m_CharacterOverworld.m_CharacterStats.GetWeaponMaxDamage();
		}
	}
}
