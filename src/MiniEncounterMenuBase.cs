using GridEditor;

// Encounter panel of a mini-encounter; the cost row is off unless the encounter shows one.
public class MiniEncounterMenuBase : SubPanelBase<MiniEncounter>
{
	public override void GenerateMenu(uiEncounterMenu _owner)
	{
		base.GenerateMenu(_owner);
		SetGoldCostDisplay(0, false);
	}

	// The roll's outcome befalls the hero (a Death did as the slots stopped), the encounter is used
	// up, and only the way out is left under the outcome's text.
	public void GeneralSkillTestCallBack(uiSlotLegend.SlotOutput _output)
	{
		CharacterStats stats = CurrentCow.m_CharacterStats;
		switch (_output.m_Meaning)
		{
			case FTK_slotOutputMeaning.ID.Damage:
				stats.TakeSecondaryDamageNonCombat(_output.m_Value, CharacterStats.SecondayDamageType.Default);
				break;
			case FTK_slotOutputMeaning.ID.Heal:
				stats.GainSpecificHealth(_output.m_Value);
				break;
			case FTK_slotOutputMeaning.ID.Gold:
				stats.ChangeGold(_output.m_Value);
				break;
			case FTK_slotOutputMeaning.ID.Focus:
				stats.UpdateFocusPoints(_output.m_Value);
				break;
		}
		ThisHex().UseMiniEncounter(CurrentCow.m_FTKPlayerID, true, true, _output.m_Passed);
		m_Owner.DisplayLeaveOrEndTurnMessage(FTKHub.Localized<Google2u.TextMisc>("STR_" + _output.m_Meaning));
	}

	// A right click on the roll's button spends one focus point on its next slot.
	public override void FocusSlot()
	{
		FTK_slotOutput entry = FTK_slotOutputDB.Get(ThisHex().GetDBEntry().m_SlotRoll);
		if (!m_Focusing && entry.m_CanFocus && CurrentCow.m_CharacterStats.m_FocusPoints > 0 && CurrentCow.m_CharacterStats.SpentFocus < entry.m_SlotAmount)
		{
			m_Focusing = true;
			CurrentCow.m_UIPlayMainHud.AnimateUseFocus(m_Owner.m_SlotPanel, this);
		}
	}

	public override void FocusSlotAnimateInterrupt()
	{
		m_FocusInterrupt = m_Focusing;
	}

	public override void FocusSlotAnimateFinish(SlotSystemBase _slots)
	{
		m_Focusing = false;
		if (m_FocusInterrupt)
		{
			m_FocusInterrupt = false;
			return;
		}
		CurrentCow.m_CharacterStats.SpentFocus++;
		CurrentCow.m_CharacterStats.UpdateFocusPoints(-1);
		m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, true);
	}
}
