using System.Collections.Generic;
using UnityEngine;
using GridEditor;

// Shared base of the slot rolls: the slot icons, the preview before a roll, and the rules that can
// take a slot away (Royal Droll, distract) or give one (encourage).
public class SlotSystemBase : FTKNetworkNonMC
{
	public enum SlotType
	{
		None,
		attack,
		flee,
		shieldtaunt,
		action,
		doorbash,
		trapproceed,
		trapdisarm,
		dungeonminiencounter,
	}

	public const string RoyalDrollSlotValue = "RoyalDroll";

	public GameObject m_SlotParent;
	public SlotProperty[] m_Slots;
	public string m_SlotSuccessSoundID;
	public string m_SlotFailSoundID;
	public float m_DistractChance = 0.25f;
	public float m_EncourageChance = 0.25f;

	[System.NonSerialized] public bool m_Skip;

	public virtual void ResetSlots()
	{
		_disableSlotObjects();
	}

	public virtual void OnEachSlotRolledEvent(int _currentSuccess, int _spentFocus)
	{
	}

	protected void _disableSlotObjects()
	{
		foreach (SlotProperty slot in m_Slots)
		{
			slot.gameObject.SetActive(false);
		}
		m_SlotParent.SetActive(false);
	}

	// Shows the empty slots of a coming roll, the first _spentFocus of them as focused successes.
	// With preSlotValues the unfocused slots show as dead; isDisplaying also brings up the panel.
	public void SetPreSlotRoll(int _slotCount, int _spentFocus, string _goodSlot, bool preSlotValues, bool isDisplaying = false)
	{
		if (isDisplaying)
		{
			m_SlotParent.SetActive(true);
		}
		for (int i = 0; i < m_Slots.Length; i++)
		{
			if (i < _slotCount)
			{
				bool focused = i < _spentFocus;
				m_Slots[i].Show(this, _goodSlot, i == _slotCount - 1, true, preSlotValues && !focused, focused, true, false);
			}
			else
			{
				m_Slots[i].gameObject.SetActive(false);
			}
		}
	}

	// A failed dungeon event (door, trap, mini encounter) hurts the hero by the output's value; Death
	// takes all of the hero's health.
	public void ApplyDungeonEventSlotOutputMeaning(CharacterOverworld _cow, uiSlotLegend.SlotOutput _output)
	{
		int damage = (_output.m_Meaning == FTK_slotOutputMeaning.ID.Death) ? _cow.m_CharacterStats.m_HealthCurrent : _output.m_Value;
		_cow.m_CharacterStats.TakeSecondaryDamageNonCombatRPC(damage, CharacterStats.SecondayDamageType.Trap, false);
	}

	public void FinishedDungeonEncounter(uiSlotLegend.SlotOutput _output, CharacterOverworld _cow)
	{
		if (!_output.m_Passed)
		{
			ApplyDungeonEventSlotOutputMeaning(_cow, _output);
		}
	}

	// Only a Death outcome acts at once; the location's own menu gives the other outcomes.
	public void ApplyQuickSlotOutputMeaning(CharacterOverworld _cow, uiSlotLegend.SlotOutput _output)
	{
		if (_output.m_Meaning == FTK_slotOutputMeaning.ID.Death)
		{
			_cow.m_CharacterStats.TakeSecondaryDamageNonCombatRPC(_cow.m_CharacterStats.m_HealthCurrent, CharacterStats.SecondayDamageType.Default, true);
		}
	}

	public bool DidRoyalDrollTakeSlot()
	{
		return HauntManager.TestScourge(HauntManager.Scourge.RoyalDroll);
	}

	// The chance is spread over the slots, so a roll is distracted about m_DistractChance of the
	// time whatever its length.
	public bool DidAttackerGetDistractedSlot(CharacterDummy _attacker, CharacterDummy _opponent, int _slotCount)
	{
		if (!_opponent.m_IsAlive || !_opponent.CanDistract())
		{
			return false;
		}
		if (_attacker is EnemyDummy && ((EnemyDummy)_attacker).m_EnemyCombat.m_ImmuneDistract)
		{
			return false;
		}
		if (Random.value < m_DistractChance / _slotCount)
		{
			_opponent.PlayCharacterAbilityEvent(FTK_characterSkill.ID.Distract);
			return true;
		}
		return false;
	}

	public bool DidAttackerGetEncouragedSlot(CharacterDummy _attacker)
	{
		List<CharacterDummy> allies = (_attacker is EnemyDummy) ? EncounterSession.Instance.GetAliveCombatEnemies() : EncounterSession.Instance.GetOtherCombatPlayerMembers(_attacker);
		foreach (CharacterDummy ally in allies)
		{
			if (ally != _attacker && ally.CanEncourage())
			{
				if (Random.value < m_EncourageChance)
				{
					ally.PlayCharacterAbilityEvent(FTK_characterSkill.ID.Encourage);
					return true;
				}
				return false;
			}
		}
		return false;
	}
}
