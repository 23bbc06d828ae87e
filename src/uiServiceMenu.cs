/*
 * Builds the service encounter panel from the hex's database entry. Collectable encounters get a
 * Collect button, locked once consumed, and the HoboUnlock encounter gets a Give button priced per
 * character. Give pays and consumes the encounter, and Collect hands off to the owner's treasure
 * chest flow.
 */
using UnityEngine;
using GridEditor;

public class uiServiceMenu : MiniEncounterMenuBase
{
    public override void GenerateMenu(uiEncounterMenu _owner)
    {
        base.GenerateMenu(_owner);
        // Both optional buttons start hidden and are shown only by the checks below.
        m_Buttons[SubPanelBaseBase.ButtonID.Collect].gameObject.SetActive(false);
        m_Buttons[SubPanelBaseBase.ButtonID.Give].gameObject.SetActive(false);

        if (ThisHex().GetDBEntry().m_Collect)
        {
            bool m_Has_Mimic_Whisper = false;
            m_Buttons[SubPanelBaseBase.ButtonID.Collect].gameObject.SetActive(true);
            m_Buttons[SubPanelBaseBase.ButtonID.Collect].SetButtonLock(ThisHex().m_HasBeenConsumed);

            // Only treasure chests, on land or water, mark Collect as a character ability, and
            // only when the character has Mimic Whisper.
            if (ThisHex().m_Type == FTK_miniEncounter.ID.TreasureChest || ThisHex().m_Type == FTK_miniEncounter.ID.TreasureChestWater)
            {
                if (this.CurrentCow.m_CharacterStats.m_CharacterSkills.m_MimicWhisper)
                {
                    m_Has_Mimic_Whisper = true;
                }
            }
            m_Buttons[SubPanelBaseBase.ButtonID.Collect].SetAsCharacterAbility(m_Has_Mimic_Whisper);
        }

        if (ThisHex().m_Type == FTK_miniEncounter.ID.HoboUnlock)
        {
            int cost = ThisHex().GetCost(this.CurrentCow);
            SetGoldCostDisplay(cost, true);
            m_Buttons[SubPanelBaseBase.ButtonID.Give].gameObject.SetActive(true);
            // Give is locked when the character cannot afford that per-character cost.
            m_Buttons[SubPanelBaseBase.ButtonID.Give].SetButtonLock(!this.CurrentCow.m_CharacterStats.CanAfford(cost));
        }
    }

    public void UseGiveButton()
    {
        FTK_miniEncounter.ID encounterType = ThisHex().m_Type;

        // Only HoboUnlock is handled; other encounter types do nothing here.
        switch (encounterType)
        {
            case FTK_miniEncounter.ID.HoboUnlock:
                this.CurrentCow.m_CharacterStats.ChangeGold(-ThisHex().GetCost(this.CurrentCow));
                ThisHex().UseMiniEncounter(this.CurrentCow.m_FTKPlayerID, true, true, true);
                m_Owner.DisplayLeaveOrEndTurnMessage(FTKHub.Localized<Google2u.TextMisc>("STR_HoboThanks"));
                break;
        }
    }

    public void UseCollectButton()
    {
        if (!ThisHex().GetDBEntry().m_Collect)
        {
            Debug.LogError("MiniEncounter not collcet type");
            return;
        }
        m_Owner.OpenOverworldTreasureChest(ThisHex(), this.CurrentCow.m_FTKPlayerID, this);
    }
}
