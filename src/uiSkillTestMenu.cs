/*
 * Sets up a skill-test encounter. It shows an Attempt button, locked once the hex is consumed,
 * with an optional title taken from the slot output entry. The slots are prepared when the menu is
 * built and rolled on Attempt.
 */
using UnityEngine;
using GridEditor;

public class uiSkillTestMenu : MiniEncounterMenuBase
{
    public override void GenerateMenu(uiEncounterMenu _owner)
    {
        base.GenerateMenu(_owner);
        m_Buttons[SubPanelBaseBase.ButtonID.Attempt].gameObject.SetActive(true);
        m_Buttons[SubPanelBaseBase.ButtonID.Attempt].SetButtonLock(ThisHex().m_HasBeenConsumed);

        FTK_slotOutput slotOutput = FTK_slotOutputDB.Get(ThisHex().GetDBEntry().m_SlotRoll);
        // An empty override keeps the button's existing text.
        if (!string.IsNullOrEmpty(slotOutput.m_AttemptTitleOverride))
        {
            m_Buttons[SubPanelBaseBase.ButtonID.Attempt].m_ButtonText.text = FTKHub.Localized<Google2u.TextMenu>(slotOutput.m_AttemptTitleOverride);
        }

        m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, true);
    }

    public void UseAttemptButton()
    {
        m_Owner.m_SlotPanel.RollSlots(ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, CurrentCow);
    }
}
