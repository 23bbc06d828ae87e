/*
 * Both InitializeMessage overloads feed Open. Open fills the panel, records whether the okay can
 * be used and starts a coroutine; after _delay seconds, that coroutine shows the panel, plays the
 * optional audio and starts the zoom. The okay is armed only once the zoom has finished and the
 * button is enabled; whichever of ZoomInFinished and EnableButton comes second arms it.
 * UseOkayButton hides the panel and runs the close callback once.
 */
using System;
using System.Collections;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// A message spoken by a portrait (a talking head or a mod's NPC): opens after a delay with a
// zoom, and closes on its okay.
public class uiPortraitMessageHud : FTKClickAnywhereFocus, uiWorldSpaceZoom.IWorldSpaceZoom
{
	public Image m_Portrait;
	public Text m_Name;
	public Text m_Message;
	public RectTransform m_MessagePanel;
	public GameObject m_OkayButton;
	public uiWorldSpaceZoom m_WorldSpaceZoom;

	[NonSerialized]
	public bool m_IsFullyOpened;

	private Action m_OnMessageClosed;
	private bool m_ButtonEnabled;

	public void InitializeMessage(FTK_talkingHead _talkingHead, string _message, Action _onMessageClosed, float _delay, bool _showButton, bool _interactableButton, GameObject _zoomFrom, string _audioEvent)
	{
		Open(_talkingHead.m_Portrait, _talkingHead.GetDisplayName(), _message, _onMessageClosed, _delay, _showButton, _interactableButton, _zoomFrom, _audioEvent);
	}

	public void InitializeMessage(UserNPC _npc, string _message, Action _onMessageClosed, float _delay, bool _showButton, bool _interactableButton, GameObject _zoomFrom, string _audioEvent)
	{
		Open(_npc.Portrait, _npc.Name, _message, _onMessageClosed, _delay, _showButton, _interactableButton, _zoomFrom, _audioEvent);
	}

	private void Open(Sprite _portrait, string _name, string _message, Action _onMessageClosed, float _delay, bool _showButton, bool _interactableButton, GameObject _zoomFrom, string _audioEvent)
	{
		m_Portrait.sprite = _portrait;
		m_Name.text = _name;
		m_Message.text = _message;
		m_OnMessageClosed = _onMessageClosed;
		m_OkayButton.SetActive(_showButton);
		// An okay that is shown but not interactable stays unarmed until EnableButton is called.
		m_ButtonEnabled = _showButton && _interactableButton;
		// Reset here so a reopened message doesn't count as open before its new zoom ends.
		m_IsFullyOpened = false;
		UpdateButtonPrompt();
		StartCoroutine(ActivateMessagePanel(_delay, _zoomFrom, _audioEvent));
	}

	private IEnumerator ActivateMessagePanel(float _delay, GameObject _zoomFrom, string _audioEvent)
	{
		yield return new WaitForSeconds(_delay);
		m_MessagePanel.gameObject.SetActive(true);
		// A null or empty event plays no sound.
		if (!string.IsNullOrEmpty(_audioEvent))
		{
			AudioManager.Instance.AudioEvent(_audioEvent);
		}
		m_WorldSpaceZoom.StartZoom(_zoomFrom);
	}

	public void ZoomInFinished()
	{
		m_IsFullyOpened = true;
		if (m_ButtonEnabled)
		{
			// Arms the click-anywhere focus to call UseOkayButton.
			Activate(new ContinueFSM(UseOkayButton));
		}
	}

	// The okay of a message opened without it, once the caller allows closing.
	public void EnableButton()
	{
		m_OkayButton.SetActive(true);
		m_ButtonEnabled = true;
		if (m_IsFullyOpened)
		{
			Activate(new ContinueFSM(UseOkayButton));
		}
	}

	public bool IsMessagePanelOpen()
	{
		return m_MessagePanel.gameObject.activeSelf;
	}

	public void UseOkayButton()
	{
		m_IsFullyOpened = false;
		m_ButtonEnabled = false;
		m_MessagePanel.gameObject.SetActive(false);
		// The callback is cleared before it runs. A second okay then finds nothing to call, and a
		// new message opened inside the callback keeps its own callback.
		Action closed = m_OnMessageClosed;
		m_OnMessageClosed = null;
		if (closed != null)
		{
			closed();
		}
	}
}
