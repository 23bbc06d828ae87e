/*
 * Builds the wishing well panel with two buttons. Drink rolls the prepared slots and is locked
 * once consumed. Throw Coins charges the well cost, uses the encounter's secondary and refreshes
 * the menu.
 */
using UnityEngine;
using GridEditor;

public class uiWishingWellMenu : MiniEncounterMenuBase
{
    public override void GenerateMenu(uiEncounterMenu _owner)
    {
        base.GenerateMenu(_owner);
        m_Buttons[SubPanelBaseBase.ButtonID.Drink].gameObject.SetActive(true);
        m_Buttons[SubPanelBaseBase.ButtonID.ThrowCoins].gameObject.SetActive(true);

        m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, true);
        SetGoldCostDisplay(ThisHex().GetWellCost(), true);

        // Throw Coins is locked while gold is below the well cost.
        m_Buttons[SubPanelBaseBase.ButtonID.ThrowCoins].SetButtonLock(CurrentCow.m_CharacterStats.m_Gold < ThisHex().GetWellCost());
        m_Buttons[SubPanelBaseBase.ButtonID.Drink].SetButtonLock(ThisHex().m_HasBeenConsumed);
    }

    public void UseDrinkWellButton()
    {
        m_Owner.m_SlotPanel.RollSlots(ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, CurrentCow);
    }

    public void UseThrowCoinsButton()
    {
        this.CurrentCow.m_CharacterStats.ChangeGold(-ThisHex().GetWellCost());
        ThisHex().UseMiniEncounterSecondary();

        m_Owner.MenuRefresh();
        // Only the owning client moves input focus back to this panel.
        if (CurrentCow.IsOwner)
        {
            FTKInput.Instance.SetFocus(m_InputFocus);
        }
    }
}
