/*
 * Drives the dead-adventurer encounter panel. GenerateMenu shows Loot only while the corpse is
 * unlooted, and Journal only when a journal entry exists. Looting hands the corpse's loot to the
 * current character and then decays the hex, and leaving also decays it.
 */
using GridEditor;
using UnityEngine;
using FTK;

public class uiDeadAdventurerPoiMenu : SubPanelBase<MiniHexDeadAdventurer>
{
    public override void GenerateMenu(uiEncounterMenu _owner)
    {
        base.GenerateMenu(_owner);
        m_Buttons[SubPanelBaseBase.ButtonID.Loot].gameObject.SetActive(!ThisHex().m_Looted);
        m_Buttons[SubPanelBaseBase.ButtonID.Journal].gameObject.SetActive(!string.IsNullOrEmpty(ThisHex().GetDBEntry().m_JournalEntry));
    }

    public void UseLootButton()
    {
        ThisHex().RPCAllSelf("LootCorpse", null);
        MiniHexInfo.DeliverLootToPlayer(this.CurrentCow, MiniHexDungeon.EncounterType.DeadAdventurer
            , ThisHex().m_CorpseID.ToString()
            , new OnlineText(TextMisc.STR_DeadAdventurer)
            , new OnlineText(TextMisc.STR_DeadAdventurerLoot)
            , new ContinueFSM(FTKUI.Instance.m_EncounterMenu.m_ContinueFSM, "continueMove", ContinueFSM.WaitClients.Self)
            );

        // Decay runs here directly and on every other client by RPC, so each client decays the hex
        // once.
        ThisHex().DecayHexRPC(GridEditor.FTK_hexDecayTime.ID.Slow);
        ThisHex().RPCAllButSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.Slow);

        // Signalled last, after the loot hand-off and the decay have been issued.
        SendSubPanelFinishedEvent();
    }

    public void UseJournalButton()
    {
        string name = FTKHub.Localized<Google2u.TextLore>(ThisHex().GetDBEntry().m_Name);
        string entry = FTKHub.Localized<Google2u.TextLore>(ThisHex().GetDBEntry().m_JournalEntry);
        m_Owner.ShowMoreInfo(name, entry);
    }

    public override void UseLeaveOrEndTurnButton()
    {
        base.UseLeaveOrEndTurnButton();
        ThisHex().DecayHexRPC(GridEditor.FTK_hexDecayTime.ID.Slow);
        ThisHex().RPCAllButSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.Slow);
    }
}
