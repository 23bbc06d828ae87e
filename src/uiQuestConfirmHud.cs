/*
 * Shows a quest confirmation panel and holds the flow until the player dismisses it.
 * InitializeMessage fills the texts, stores the quest and continuation, and starts a delayed open,
 * after which the panel zooms in. When the zoom finishes, ZoomInFinished takes focus with
 * UseOkayButton as the action, but only if clicks are enabled. That action waits
 * m_DeactivateDelay, runs the stored continuation once and hides the panel.
 */
using System;
using System.Collections;
using UnityEngine;

public class uiQuestConfirmHud : FTKClickAnywhereFocus, uiWorldSpaceZoom.IWorldSpaceZoom
{
	private delegate void DeactivateFinished();

	public UnityEngine.UI.Text m_MessageHeader;

	public UnityEngine.UI.Text m_Message;

	public RectTransform m_MessagePanel;

	public uiWorldSpaceZoom m_WorldSpaceZoom;

	public float m_DeactivateDelay = 0.1f;

	private ContinueFSM m_ContinueFSM;

	private QuestLogicBase m_Quest;

	private bool m_ClickEnable;

	[NonSerialized]
	public bool m_IsFullyOpened;

	public void InitializeMessage(FTKInput.InputMode _inputMode, QuestLogicBase _quest, string _messageHeader, bool _enableOkButton, ContinueFSM _cfsm, float _delay)
	{
		m_InputMode = _inputMode;
		m_Quest = _quest;
		m_ContinueFSM = _cfsm;
		m_MessageHeader.text = _messageHeader;
		m_Message.text = _quest.GetLocalizedOneLineDesc();
		UpdateButtonPrompt();
		m_ClickEnable = _enableOkButton;
		bool flag = false;
		// The quest is started here only for a single quest that has a definition ID and no start
		// message of its own.
		if (!m_Quest.IsMultiPickOne() && m_Quest.HasQuestDefID() && !m_Quest.HasStartQuestMessage())
		{
			flag = true;
		}
		if (flag)
		{
			m_Quest.Commence();
		}
		m_IsFullyOpened = false;
		StartCoroutine(ActivateMessagePanel(_delay));
	}

	public bool IsMessagePanelOpen()
	{
		return m_MessagePanel.gameObject.activeSelf;
	}

	private IEnumerator ActivateMessagePanel(float _delay)
	{
		float time = 0f;
		// The do-while yields at least one frame even for a zero delay; with 0.1 s at 60 fps it
		// waits about six frames.
		do
		{
			time += Time.deltaTime;
			yield return null;
		}
		while (!(time >= _delay));
		m_MessagePanel.gameObject.SetActive(value: true);
		AudioManager.Instance.AudioEvent("Play_gui_ex_text_dsplay");
		m_WorldSpaceZoom.StartZoom(null, uiWorldSpaceZoom.VerticalPos.High, _realTime: false);
	}

	public void ZoomInFinished()
	{
		m_IsFullyOpened = true;
		if (m_ClickEnable)
		{
			Activate(new ContinueFSM(UseOkayButton));
		}
		AudioManager.Instance.AudioEvent("Play_gui_ex_quest_objective");
	}

	private IEnumerator DeactivateMessagePanel(float _delay, DeactivateFinished _deactiveFinished)
	{
		m_IsFullyOpened = false;
		float time = 0f;
		do
		{
			time += Time.deltaTime;
			yield return null;
		}
		while (!(time >= _delay));
		// The continuation runs before the panel hides, and OkayButton nulls it, so a second call
		// finds nothing to continue.
		_deactiveFinished();
		m_MessagePanel.gameObject.SetActive(value: false);
	}

	public void UseOkayButton()
	{
		StartCoroutine(DeactivateMessagePanel(m_DeactivateDelay, OkayButton));
	}

	private void OkayButton()
	{
		if (m_ContinueFSM != null)
		{
			m_ContinueFSM.Continue();
		}
		m_ContinueFSM = null;
	}
}
