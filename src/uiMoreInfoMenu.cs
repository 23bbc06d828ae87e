/*
 * Shows a header-and-message popup after a delay and, once dismissed, resumes the flow held in the
 * stored ContinueFSM. InitializeMessage stores the continuation and starts ActivateMessagePanel,
 * which opens the panel and registers UseOkayButton as the click-anywhere action. OK or cancel
 * hide the panel after m_DeactivateDelay and then continue. ForceClose hides the panel without
 * running the continuation.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiMoreInfoMenu : FTKClickAnywhereFocus
{
    public Text m_MessageHeader;
    public Text m_Message;
    public RectTransform m_MessagePanel;
    public float m_DeactivateDelay = 0.1f;

    private ContinueFSM m_ContinueFSM;
    private static uiMoreInfoMenu guiMoreInfoMenu;
    private delegate void DeactivateFinished();

    public static uiMoreInfoMenu Instance
    {
        get
        {
            // Searched for in the scene while unset, then cached.
            if (guiMoreInfoMenu == null)
            {
                guiMoreInfoMenu = FindObjectOfType<uiMoreInfoMenu>();
            }
            return guiMoreInfoMenu;
        }
    }

    public void InitializeMessage(string _messageHeader, bool _enableOkButton, string _message, ContinueFSM _cfsm, float _delay)
    {
        m_ContinueFSM = _cfsm;
        m_MessageHeader.text = _messageHeader;
        m_Message.text = _message;

        StartCoroutine(ActivateMessagePanel(_delay));

        AudioManager.Instance.AudioEvent("Play_gui_ex_text_dsplay", null);
        // An open popup stops camera tracking and moves the movement FSM out of Tracking through
        // its MoreInfo event.
        if(Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
        {
            Movement.Instance.StopTracking();
            Movement.Instance.m_MovementFSM.SendEvent("MoreInfo");
        }
    }

    public bool IsMessagePanelOpen()
    {
        return m_MessagePanel.gameObject.activeSelf;
    }

    System.Collections.IEnumerator ActivateMessagePanel(float _delay)
    {
        float time = 0f;
        // The do-while waits at least one frame, even with a zero delay.
        do
        {
            time += Time.deltaTime;
            yield return null;
        }
        while (time < _delay);

        m_MessagePanel.gameObject.SetActive(true);
        UpdateButtonPrompt();
        Activate(new ContinueFSM(new System.Action(UseOkayButton), ContinueFSM.WaitClients.Self), true, true);
    }

    public void ForceClose()
    {
        // Does nothing when the panel is already hidden; the stored continuation is not run here.
        if (IsMessagePanelOpen())
        {
            m_MessagePanel.gameObject.SetActive(false);
            FTKClickAnywhere.Instance.Close();
        }
    }

    System.Collections.IEnumerator DeactivateMessagePanel(float _delay, DeactivateFinished _deactiveFinished)
    {
        float time = 0f;
        do
        {
            time += Time.deltaTime;
            yield return null;
        }
        while (time < _delay);

        // The callback runs before the panel is hidden.
        _deactiveFinished();
        m_MessagePanel.gameObject.SetActive(false);
    }

    public void UseOkayButton()
    {
        StartCoroutine(DeactivateMessagePanel(m_DeactivateDelay, OkayButton));
    }

    private void OkayButton()
    {
        // Cleared before use so a second dismissal can't continue the flow twice.
        ContinueFSM cfsm = m_ContinueFSM;
        m_ContinueFSM = null;
        if (cfsm != null)
        {
            cfsm.Continue();
        }
    }

    private void OnCancelFunc()
    {
        // Cancel takes the same path as the OK button.
        UseOkayButton();
    }
}
