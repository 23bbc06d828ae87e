/*
 * Runs the gamble den panel. The player first pays a buy-in, which swaps the buy-in button for
 * Attempt and prepares the slot roll. Attempt then rolls those slots.
 */
using UnityEngine;
using UnityEngine.UI;
using GridEditor;

public class uiGambleDenMenu : MiniEncounterMenuBase
{
    public override void GenerateMenu(uiEncounterMenu _owner)
    {
        base.GenerateMenu(_owner);
        SetGoldCostDisplay(ThisHex().GetBuyIn(), true);

        m_Buttons[SubPanelBaseBase.ButtonID.Attempt].gameObject.SetActive(false);
        m_Buttons[SubPanelBaseBase.ButtonID.BuyIn].gameObject.SetActive(true);
        // Buy-in is locked while the character's gold is below the buy-in.
        m_Buttons[SubPanelBaseBase.ButtonID.BuyIn].SetButtonLock((CurrentCow.m_CharacterStats.m_Gold < ThisHex().GetBuyIn()));
    }

    public void UseAttemptButton()
    {
        m_Owner.m_SlotPanel.RollSlots(ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, CurrentCow);
    }

    public void UseBuyInButton()
    {
        m_Buttons[SubPanelBaseBase.ButtonID.Attempt].gameObject.SetActive(true);
        m_Buttons[SubPanelBaseBase.ButtonID.BuyIn].gameObject.SetActive(false);
        m_Buttons[SubPanelBaseBase.ButtonID.Leave].gameObject.SetActive(false);

        CurrentCow.m_CharacterStats.ChangeGold(-ThisHex().GetBuyIn());

        int newRoll = ThisHex().m_Secondary + 1;
        // Counts this buy-in: with m_Secondary at 2 and a max of 3, newRoll is 3 and the maximum
        // is reached.
        bool hasReachedMax = newRoll >= GameLogic.Instance.m_MiniEncounterManager.m_MaxGambleChances;
        ThisHex().UseMiniEncounterSecondary(ThisHex().GetBuyIn(), hasReachedMax);
        _setAsSlotRoll();
    }

    protected void _setAsSlotRoll()
    {
        m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, true);
        SetGoldCostDisplay(ThisHex().GetBuyIn(), false);
        // Rebuilds the layout in this frame so the slot panel's new size applies at once.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_Owner.m_SlotAndPanelRoot);
    }
}
