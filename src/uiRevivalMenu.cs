/*
 * An encounter sub panel that lets the current character revive another fallen character on the
 * same hex. GenerateMenu hides the revive, leave and end-turn buttons. With permadeath it shows
 * only Leave; otherwise it enables Revive0 for the first other character waiting to respawn and
 * stores that character. OnRevive broadcasts the respawn request, and once all clients answer,
 * ReviveComplete resumes the owner's state machine and resends the encounter event.
 */
using Google2u;
using UnityEngine;

public class uiRevivalMenu : SubPanelBase<MiniHexInfo>
{
    /// <summary>
    /// Set by GenerateMenu; OnRevive reads it, so a revive target must have been found first.
    /// </summary>
    CharacterOverworld m_ReviveCOW;
    public float m_RevivalTimeout = 3.0f;

    public override void GenerateMenu(uiEncounterMenu _owner)
    {
        base.GenerateMenu(_owner);
        
        m_Buttons[ButtonID.Revive0].gameObject.SetActive(false);
        m_Buttons[ButtonID.Leave].gameObject.SetActive(false);
        m_Buttons[ButtonID.EndTurn].gameObject.SetActive(false);

        if (GameFlow.Instance.IsPermaDeath)
        {
            // if no one is reviving/respawnable
            // this is because it's the last cow to die and there is a confirmation pipe
            // there is no point of showing revival menu
            m_Buttons[ButtonID.Leave].gameObject.SetActive(true);
        }
        else
        {
            // Only the first other character waiting for respawn is offered; the loop breaks after
            // it.
            foreach (var item in CurrentCow.m_HexLand.m_PlayersInHex)
            {
                if (item != CurrentCow && item.m_WaitForRespawn)
                {
                    if (!GameFlow.Instance.IsPermaDeath ||
                        item.m_CharacterStats.m_MySanctumID != GridEditor.FTK_sanctumStats.ID.None)
                    {
                        m_Buttons[ButtonID.Revive0].gameObject.SetActive(true);
                        m_Owner.m_PoiName.text = item.m_CharacterStats.m_CharacterName;
                        m_ReviveCOW = item;
                        break;
                    }
                }
            }
        }
    }

    public void OnRevive()
    {
        var rtype = CharacterOverworld.ResurrectionType.Normal;
        // A character with a sanctum is resurrected with the Sanctum type, all others with Normal.
        if (m_ReviveCOW.m_CharacterStats.m_MySanctumID != GridEditor.FTK_sanctumStats.ID.None)
            rtype = CharacterOverworld.ResurrectionType.Sanctum;

        // ReviveComplete runs only after all clients have continued.
        m_ReviveCOW.RPCAllSelf("RespawnRPC",
            m_ReviveCOW.m_HexLand.GetHexLandID(),
            rtype,
            new ContinueFSM(ReviveComplete, ContinueFSM.WaitClients.All));
    }

    void ReviveComplete()
    {
        // Advances the owner's state machine with "reviveFinished" before the encounter event is
        // resent.
        m_Owner.m_ContinueFSM.Continue("reviveFinished");
        SendSubPanelFinishedEvent();
    }
}
