/*
 * Singleton controller that shows the action panel for the current character on every client. On
 * close it hides the panel, unless it is fading, and optionally resumes the waiting ContinueFSM.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using GridEditor;

public class SkipTurnUI : MonoBehaviour
{
    private static SkipTurnUI gSkipTurnUI;

    [NonSerialized]
    private ContinueFSM m_ContinueFSM;

    /// <summary>
    /// Found in the scene on first access and then cached. It stays null if no instance exists.
    /// </summary>
    public static SkipTurnUI Instance
    {
        get
        {
            if (gSkipTurnUI == null)
            {
                gSkipTurnUI = FindObjectOfType<SkipTurnUI>();
            }
            return gSkipTurnUI;
        }
    }

    public void Show(ContinueFSM _cfsm)
    {
        this.m_ContinueFSM = _cfsm;
        // The panel is shown locally first, then by RPC on all other clients.
        FTKUI.Instance.m_MovementSlots.ShowActionPanelRPC(GameLogic.Instance.GetCurrentCOW().m_FTKPlayerID);
        FTKUI.Instance.m_MovementSlots.RPCAllButSelf("ShowActionPanelRPC", GameLogic.Instance.GetCurrentCOW().m_FTKPlayerID);
    }

    public void Close(bool _continue)
    {
        if (!FTKUI.Instance.m_MovementSlots.m_IsFading)
        {
            FTKUI.Instance.m_MovementSlots.Disengage();
        }
        // Continuing requires a ContinueFSM stored by an earlier Show.
        if (_continue && m_ContinueFSM != null)
        {
            this.m_ContinueFSM.Continue(null);
        }
    }
}
