using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// A message to every player: closed by a click anywhere, or answered with yes or no. The HUD is
// active only while a message shows.
public class uiGlobalMessageHUD : FTKClickAnywhereFocus
{
	public Text m_Message;
	public GameObject m_ChoiceButtons;

	[NonSerialized]
	public bool m_IsFullyOpened;

	private ContinueFSM m_ContinueFSM;
	private ContinueFSM m_NoFSM;
	private bool m_ClickEnable;

	// Without the button, the message waits for UseOkayButton (another player closed it).
	public void InitializeMessage(string _message, ContinueFSM _receiver, float _delay, FTKInput.InputMode _inputMode, bool _enableButton, bool _isOnlyLocal)
	{
		m_InputMode = _inputMode;
		m_Cancel = null;
		Open(_message, _receiver, null, _delay, _enableButton);
	}

	public void InitializeChoiceMessage(string _message, ContinueFSM _yes, ContinueFSM _no, float _delay = 0f, bool _cancelAnswersNo = false)
	{
		m_InputMode = FTKInput.InputMode.InGameUI;
		m_Cancel = _cancelAnswersNo ? new OnCancel(UseNoButton) : null;
		Open(_message, _yes, _no, _delay, true);
	}

	private void Open(string _message, ContinueFSM _yes, ContinueFSM _no, float _delay, bool _enableButton)
	{
		m_Message.text = _message;
		m_ContinueFSM = _yes;
		m_NoFSM = _no;
		m_ClickEnable = _enableButton;
		m_IsFullyOpened = false;
		m_ChoiceButtons.SetActive(_no != null);
		UpdateButtonPrompt();
		gameObject.SetActive(true);
		StartCoroutine(OpenAfterDelay(_delay));
	}

	private IEnumerator OpenAfterDelay(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		m_IsFullyOpened = true;
		if (m_NoFSM != null)
		{
			FTKInput.Instance.SetFocus(this, null, true);
		}
		else if (m_ClickEnable)
		{
			Activate(new ContinueFSM(UseOkayButton));
		}
	}

	public void UseOkayButton()
	{
		Finish(m_ContinueFSM);
	}

	public void UseYesButton()
	{
		Finish(m_ContinueFSM);
	}

	public void UseNoButton()
	{
		Finish(m_NoFSM);
	}

	// The answer is cleared first, so a second click cannot continue the flow twice.
	private void Finish(ContinueFSM _cfsm)
	{
		m_ContinueFSM = null;
		m_NoFSM = null;
		m_IsFullyOpened = false;
		Close();
		gameObject.SetActive(false);
		if (_cfsm != null)
		{
			_cfsm.Continue();
		}
	}
}
