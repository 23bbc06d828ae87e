/*
 * Holds an enemy's combat row, type and running health, and derives armor, resist and evasion from
 * the row's base values plus modifiers. SetEnemyStats must run before StartCombat or the stat
 * getters, since these read m_EnemyCombat.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class EnemyInfo : CharacterDummy
{
	public override string GameLogID
	{
		get
		{
			return base.name + "(" + this.m_EnemyCombat.m_ID + ")";
		}
	}

	public void StartCombat()
	{
		CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
		// Health resets to the row's full total each time combat starts.
		this.m_CurrentHealth = this.m_EnemyCombat.GetHealthTotal();
	}

	public override int GetCurrentHealth()
	{
		return this.m_CurrentHealth;
	}

	public int GetArmor()
	{
		// Example: base 5 plus ArmorMod 1.6 gives 6.6, then FTKUtil.RoundToInt makes it an int.
		return FTKUtil.RoundToInt((float)this.m_EnemyCombat.BaseDefPhys + this.ArmorMod);
	}

	public int GetResist()
	{
		return FTKUtil.RoundToInt((float)this.m_EnemyCombat.BaseDefMag + this.ResistMod);
	}

	public float GetEVDRating()
	{
		// The evasive case returns 1 before the dodge cooldown check is reached.
		if (this.IsEvasive())
		{
			return 1f;
		}
		if (this.m_DodgeCoolDown)
		{
			return 0f;
		}
		return this.m_EnemyCombat.m_EvadeRating + this.EvadeMod;
	}

	public bool IsEvasive()
	{
		// A negative EvadeMod or being Wet turns off full evasion, so GetEVDRating falls back to
		// the rating path.
		return this.m_EnemyCombat.m_Evasive && this.CanDodge() && this.EvadeMod >= 0f && !this.Wet;
	}

	public void SetEnemyStats(string _enemyType, FTK_enemyCombat _enemyCombatRow)
	{
		this.m_EnemyCombat = _enemyCombatRow;
		this.m_Type = _enemyType;
	}

	public FTK_enemyCombat m_EnemyCombat;

	[NonSerialized]
	public string m_Type;

	public int m_CurrentHealth;

	public int m_StolenGold;

	[ExplicitSync]
	public bool m_AttemptToFlee;

	[ExplicitSync]
	public bool m_ProfCoolDown;

	[ExplicitSync]
	public bool m_DodgeCoolDown;

	public List<FTK_itembase.ID> m_StolenItems = new List<FTK_itembase.ID>();
}
