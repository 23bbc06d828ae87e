/*
 * Base behaviour for a status effect on combat dummies, driven by a table row. Init must run
 * first, because the other methods read m_ProficiencyData. AddToDummy logs the effect and stores a
 * timed record in the dummy's suffering map under its category, ApplyDamage deals the row's
 * per-attack secondary damage, and End removes the follow effect. IsIgnore decides whether an
 * application takes hold, using immunity and then a chance roll. Subclasses can override the
 * virtual methods.
 */
using UnityEngine;
using GridEditor;

public class ProficiencyBase : FullInspector.BaseBehavior
{
	/// <summary>
	/// None is -1, so Bleed is 0 and COUNT equals the number of real categories. The category is
	/// the key in a dummy's suffering map, so a dummy holds one record per category.
	/// </summary>
	public enum Category
	{
		None = -1,
		
		Bleed,
		Curse,
		Death,
		Focus,
		Fire,
		Ice,
		Lightning,
		Poison,
		StealGold,
		Stunned,
		Time,
		Debuff,
		Chaos,
		Taunt,
		Attack,
		Armor,
		Confuse,
		Scare,
		Reflect,
		Interrupt,
		Rush,
		Cure,
		Resist,
		Evade,
		StealItem,
		DestroySanctum,
		Entangle,
		LifeDrain,
		Protect,
		Illuminate,
		Acid,
		Darkness,
		Dazed,
		ResistDeath,
		Water,
		Disease,
		Petrify,
		Shield,
		
		COUNT,
		
	}
	
	public enum SubCategory
	{
		None = -1,
		
		EntangleWeb,
		EntangleRoots,
		EntangleIce,
		EntangleTentacle,
		EntangleSnake
	}
	
	[System.NonSerialized] public FTK_proficiencyTable.ID m_ProficiencyID;
	[System.NonSerialized] public FTK_proficiencyTable m_ProficiencyData = null;

	public Category m_Category;
	public SubCategory m_SubCategory = SubCategory.None;
	public bool m_IsEndOnTurn = false;
	public float m_CustomValue;

	/// <summary>
	/// If the table has no entry, an error is logged, m_ProficiencyData stays null and
	/// m_CustomValue keeps its old value.
	/// </summary>
	public virtual void Init(FTK_proficiencyTable.ID _id)
	{
		m_ProficiencyID = _id;
		
		m_ProficiencyData = TableManager.Instance.Get<FTK_proficiencyTableDB>().GetEntry( _id );
		if( m_ProficiencyData == null )
		{
			Debug.LogError("Error Proficiency "+_id);
		}else
		{
			m_CustomValue = m_ProficiencyData.m_CustomValue;
		}
	}
	
	/// <summary>
	/// The base version always lets a new record replace the current one.
	/// </summary>
	public virtual bool ShouldOverwrite( CharacterDummy.ProficiencyRecord _currentRecord )
	{
		return true;
	}
	
	public virtual void AddToDummy(CharacterDummy _dummy)
	{
		string wEvent = _dummy.GameLogID+" is now "+m_ProficiencyData.GetCategory().ToString();
		EncounterSession.Instance.AddCombatEventToActiveLogEntry(wEvent, false);
		
		if( _dummy.m_CharacterOverworld )
		{
			_dummy.m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
		}
		
		// A record is created only when the repeat count is positive; otherwise the effect is just
		// logged and shown.
		if( m_ProficiencyData.m_RepeatCount > 0 )
		{
			CharacterDummy.ProficiencyRecord wNewRecord = new CharacterDummy.ProficiencyRecord();
			wNewRecord.m_Count = m_ProficiencyData.m_RepeatCount;
			
			// Effects that end on turn get a time of 0. Otherwise the time is the inverse of
			// quickness, so a quickness of 0.5 gives 2.0.
			if( m_ProficiencyData.m_ProficiencyPrefab && m_ProficiencyData.m_ProficiencyPrefab.m_IsEndOnTurn )
			{
				wNewRecord.m_Time = 0.0f;
			}else
			{
				// convert number of turns into time
				wNewRecord.m_Time = 1.0f / m_ProficiencyData.m_Quickness;
			}
			wNewRecord.m_FullTime = wNewRecord.m_Time;
			wNewRecord.m_Proficiency = this;
			
			// Any existing record of the same category is replaced.
			_dummy.m_SufferingProficiencies[m_Category] = wNewRecord;
			_dummy.m_DummyFX.SetFollowFx( this, true );
		}
		
		_dummy.UpdateDummyStatusIcons();
		this.CheckShowTutorial(_dummy);
	}

	public void CheckShowTutorial(CharacterDummy _dummy)
	{ 
		if(_dummy.m_CharacterOverworld)
		{
			FTKHelp.FTKTutorial.gCurrentFlasherDummy = _dummy;
			
			// The Ailment tutorial is checked first; Water is only considered when the category is
			// not one of the ailment categories.
			if(this.IsFlasherAilment())
			{ 
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Ailment, false, true);
			}
			else if(this.IsWaterAilment())
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Water, false, true);
			}
		}
	}
		
	public bool IsFlasherAilment()
	{
		switch ( this.m_Category )
		{ 
			case ProficiencyBase.Category.Bleed:
			case ProficiencyBase.Category.Curse:
			case ProficiencyBase.Category.Death:
			case ProficiencyBase.Category.Fire:
			case ProficiencyBase.Category.Ice:
			case ProficiencyBase.Category.Lightning:
			case ProficiencyBase.Category.Poison:
			case ProficiencyBase.Category.Stunned:
			case ProficiencyBase.Category.Attack:
			case ProficiencyBase.Category.Armor:
			case ProficiencyBase.Category.Confuse:
			case ProficiencyBase.Category.Scare:
			case ProficiencyBase.Category.Resist:
			case ProficiencyBase.Category.Evade:
			case ProficiencyBase.Category.Dazed:
				return true;
			default:
				return false;
		}
	}
	
	public bool IsWaterAilment()
	{
		return this.m_Category == ProficiencyBase.Category.Water;
	}
	
	/// <summary>
	/// Nothing happens to a dead dummy or when damage is 0 or less. An enemy takes the damage and
	/// false is always returned, while a player's result comes from TakeSecondaryDamageCombat.
	/// </summary>
	public virtual bool ApplyDamage( CharacterDummy _dummy )
	{
		if( _dummy.m_IsAlive && m_ProficiencyData.m_DamagePerAttack > 0 )
		{
			string wEvent = _dummy.GameLogID+" takes secondary damage "+m_ProficiencyData.m_DamagePerAttack.ToString()+" "+m_ProficiencyData.GetCategory().ToString();
			
			EncounterSession.Instance.AddCombatEventToActiveLogEntry(wEvent, false);
			
			HitEffect wHitEffect = HitEffectManager.Instance.GetProfEventHitEffect( this.m_Category );
			if (wHitEffect != null)
			{
				wHitEffect.Play(_dummy.m_EventListener, null, HitEffect.Flag.ParticleOnly, true);
			}
			
			if( _dummy is EnemyDummy )
			{
				(_dummy as EnemyDummy).TakeSecondaryDamage( string.Empty, m_ProficiencyData.m_DamagePerAttack, this.m_ProficiencyID, true, FTKPlayerID.Null );
				return false;
			}else
			{
				return _dummy.m_CharacterOverworld.m_CharacterStats.TakeSecondaryDamageCombat( m_ProficiencyData.m_DamagePerAttack, m_ProficiencyID );
			}
		}
		return false;
	}

	public virtual void ProficiencyEvent( CharacterDummy _dummy )
	{
		HitEffect wHitEffect = HitEffectManager.Instance.GetProfEventHitEffect( this.m_Category );
		if (wHitEffect != null)
		{
			wHitEffect.Play(_dummy.m_EventListener, null, HitEffect.Flag.ParticleOnly, true);
		}
	}
	
	public CharacterDummy GetAttacker( CharacterDummy _dummy )
	{
		return EncounterSession.Instance.GetDummyByFID( _dummy.m_DamageInfo.m_AttackerID );
	}
	
	public virtual void End(CharacterDummy _dummy)
	{
		_dummy.m_DummyFX.SetFollowFx( this, false );
		
		if( _dummy.m_CharacterOverworld )
		{
			_dummy.m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
		}
		_dummy.UpdateDummyStatusIcons();
	}
	
	/// <summary>
	/// A wet dummy is never immune. Otherwise immunity applies only to dummies with an overworld
	/// character whose stats hold immunity to this category.
	/// </summary>
	public virtual bool IsImmune( CharacterDummy _dummy )
	{
		if(_dummy.Wet == true)
		{  //never immune if your wet
			return false;
		}
		
		if( _dummy.m_CharacterOverworld && _dummy.m_CharacterOverworld.m_CharacterStats.HasImmunity( m_Category ) )
			return true;
		return false;
	}
	
	public virtual bool IsIgnore( CharacterDummy _dummy )
	{
		if( this.IsImmune(_dummy) == true )
		{
			return true;
		}
		
		// The effect applies when Random.value falls below the chance, so a chance of 0.3 lands
		// about 30% of the time. The cheat forces the effect, but immunity has already been
		// checked.
		if (Random.value < m_ProficiencyData.m_ChanceToAffect || GameCheat.Instance.m_AlwaysEffect == true)
		{
			return false;
		}
		return true;
	}
}
