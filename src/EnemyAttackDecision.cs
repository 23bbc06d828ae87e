using GridEditor;

// The action an enemy takes on its turn: a plain attack (m_Prof None) or a proficiency, carried out
// against the player in _cow.
public class EnemyAttackDecision
{
	public FTK_proficiencyTable.ID m_Prof = FTK_proficiencyTable.ID.None;

	public EnemyAttackDecision()
	{
	}

	public EnemyAttackDecision(FTK_proficiencyTable.ID _prof)
	{
		m_Prof = _prof;
	}

	public void DoAttack(CharacterOverworld _cow, EnemyDummy _enemy)
	{
		FTKUI.Instance.m_EnemySlots.ComputeAttackSlotResults(_cow, false, m_Prof);
	}

	public void DoFlee(CharacterOverworld _cow, EnemyDummy _enemy)
	{
		FTKUI.Instance.m_EnemySlots.ComputeFleeSlotResults(_cow, false);
	}

	public void DoReload(CharacterOverworld _cow, EnemyDummy _enemy)
	{
		FTKUI.Instance.m_EnemySlots.BypassCombatSlots(_enemy, true, false, true);
		_enemy.m_SpecialAttack = CharacterDummy.SpecialAttack.WeaponReload;
		DamageCalculator.StartEngageAttack(_enemy, _cow.m_CurrentDummy, 1f, 0, FTK_proficiencyTable.ID.None, false, SlotControl.AttackCheatType.None);
	}
}
