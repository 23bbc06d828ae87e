/*
 * Presents quest and engage dialogue as a series of portrait-message pages, and drives three
 * PlayMaker FSMs that call back into its public Deliver methods. Each PresentMessage overload
 * first waits for any open portrait panel to close. It then saves and forces the UI modal flag,
 * stores the callbacks, picks the dialogue events, flattens them into m_Messages through
 * LinearizeMessages and enables the loop FSM for that message type. When a page's panel closes, a
 * Closed method calls the optional part callback before an _B or Next method advances
 * m_CurrentPageIndex and either asks the FSM for more pages or finishes. Finishing ends in
 * MessagePresentComplete, which runs the closing callback and restores the saved modal flag. All
 * of this state lives in instance fields, so starting a second presentation before the first ends
 * overwrites it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;

/// <summary>
/// Found through Instance and also published to the PlayMaker global compMessagePresenter in Awake,
/// so FSM actions can reach it.
/// </summary>
public class MessagePresenter : MonoBehaviour
{
	/// <summary>
	/// Cached instance, filled lazily by the Instance getter.
	/// </summary>
	private static MessagePresenter gMessagePresenter;

	/// <summary>
	/// Seconds that both destination-cycling coroutines wait before moving the camera.
	/// </summary>
	public float m_InitialDelay = 1f;
	/// <summary>
	/// Seconds the camera lingers on each destination in CycleDestinationStartQuestMsg_CR, cut
	/// short once the portrait panel is closed.
	/// </summary>
	public float m_DelayBetweenLocation = 3f;
	/// <summary>
	/// Loop FSM for Complete, Pre, Post, Engage, PreEncounter, PostReward, PostStart and all
	/// engage-overload messages; DeliverQuestMessageClosedPart_B sends it More Message while pages
	/// remain.
	/// </summary>
	public PlayMakerFSM m_MessageLoopFSM;
	/// <summary>
	/// Loop FSM for Start messages of quests that are not multi-many; it gets Last Message on the
	/// final page and More Message between pages.
	/// </summary>
	public PlayMakerFSM m_StartQuestMsgLoopFSM;
	/// <summary>
	/// Loop FSM for Start messages of multi-many quests; it gets More Message between master pages
	/// and Sub Quests once they run out.
	/// </summary>
	public PlayMakerFSM m_StartMultiQuestMsgLoopFSM;
	/// <summary>
	/// Flattened pages with one entry per dialogue line, indexed by m_CurrentPageIndex; rebuilt by
	/// LinearizeMessages and again by DeliverMultiQuestMsgClosed_B.
	/// </summary>
	[System.NonSerialized] public List<PresentEntry> m_Messages;
	/// <summary>
	/// Source events, each with a talker and a list of dialogues that become consecutive pages.
	/// </summary>
	[System.NonSerialized] public List<StoryEvent.Event> m_DialogueMessages;
	/// <summary>
	/// Set to true only by the engage overload of PresentMessage; the quest overload sets it to
	/// false even for its Engage type, so CheckEngage continues at once there.
	/// </summary>
	[System.NonSerialized] public bool m_IsEngageMessage = false;
	/// <summary>
	/// Page being shown; the Deliver methods read it and the _B or Next methods advance it.
	/// </summary>
	[System.NonSerialized] public int m_CurrentPageIndex = 0;

	/// <summary>
	/// Caller's id for the presentation, written last during setup; -1 until the first setup
	/// finishes.
	/// </summary>
	[System.NonSerialized] public int m_MessageInstanceID = -1;

	/// <summary>
	/// Run by MessagePresentComplete, which then clears it.
	/// </summary>
	System.Action m_MessageClosedCallback;
	/// <summary>
	/// Optional hook called after each page closes, with a ContinueFSM that resumes the sequence
	/// and the page index; when null the sequence advances at once.
	/// </summary>
	System.Action<ContinueFSM, int> m_MessagePartClosedCallback;
	/// <summary>
	/// Quest supplying messages and format params; the engage overload sets it to null, which is
	/// why DeliverQuestMessagePart checks it.
	/// </summary>
	QuestLogicBase m_Quest;
	bool m_EnableOkButton;
	[System.NonSerialized] public GameEventManager.QuestMessageType m_QuestMsgType;
	bool m_ShutDownAfterLastMsg;
	/// <summary>
	/// Modal state saved during setup and restored by MessagePresentComplete.
	/// </summary>
	bool m_OldModal;
	/// <summary>
	/// Engage kind that CheckEngage uses to decide whether to wait for the camera cut.
	/// </summary>
	MessageCoordinator.EngageMessageType m_EngageMessageType;

	/// <summary>
	/// Set by DeliverSubQuestMsgNext; CycleDestinationSubQuestMsg_CR polls it to learn that the
	/// current sub-quest panel was closed.
	/// </summary>
	bool m_IsCycleSubQuestCloseCBCalled=false;

	public static MessagePresenter Instance
	{
		get
		{
			// Searches the scene whenever the cache is null, which by Unity's null check includes
			// a destroyed presenter.
			if (gMessagePresenter == null)
				gMessagePresenter = UnityEngine.Object.FindObjectOfType<MessagePresenter>();
			return gMessagePresenter;
		}
	}

	void Awake()
	{
		// The main loop FSM starts disabled, so it does nothing until a presentation enables it.
		HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmObject("compMessagePresenter").Value = this;
		m_MessageLoopFSM.enabled = false;
	}

	/// <summary>
	/// Builds one PresentEntry per dialogue line and copies the event's talker and user NPC onto
	/// each. For example, two events with 2 and 3 dialogues give 5 pages in that order.
	/// </summary>
	void LinearizeMessages(bool _isStoryQuest)
	{
		m_Messages = new List<MessagePresenter.PresentEntry>();

		foreach (StoryEvent.Event ev in m_DialogueMessages)
		{
			foreach (StoryEvent.Dialogue dialog in ev.m_Dialogues)
			{
				MessagePresenter.PresentEntry newEntry = new MessagePresenter.PresentEntry();
				newEntry.m_Talker = ev.m_Talker;
				newEntry.m_UserNPC = ev.m_UserNPC;

				// An event with neither a talker ID nor a user NPC is logged and falls back to a
				// fixed default talker, so the page can still be shown.
				if (newEntry.m_Talker == FTK_talkingHead.ID.None && string.IsNullOrEmpty(newEntry.m_UserNPC))
				{
					Debug.LogError("Talker not set");
					newEntry.m_Talker = FTK_talkingHead.ID.hildebrant;
				}

				// GameCode pages keep their raw text, because DeliverQuestMessagePart splits it
				// into a command and arguments instead of showing it.
				if (newEntry.m_Talker != FTK_talkingHead.ID.GameCode)
				{
					// Story quests look the key up in the story table and let the game definition
					// swap in user-mod text; other quests use the quest table directly.
					if (_isStoryQuest == true)
					{
						string lText = FTKHub.Localized<Google2u.TextStory>(dialog.m_Text);
						newEntry.m_Message = GameLogic.Instance.GetGameDef().GetUserModText(dialog.m_Text, lText);
					}
					else
					{
						newEntry.m_Message = FTKHub.Localized<Google2u.TextQuest>(dialog.m_Text);
					}
				}
				else
					newEntry.m_Message = dialog.m_Text;

				m_Messages.Add(newEntry);
			}
		}
	}

	public void PresentMessage(int _msgInstanceID, System.Action _messageCloseCallback, System.Action<ContinueFSM, int> _msgPartCloseCB, QuestLogicBase _quest, GameEventManager.QuestMessageType _questMsgType, bool _enableButton)
	{
		// Setup runs in a coroutine so that a portrait panel that is still open can finish first.
		StartCoroutine(WaitPortraitToClose(_msgInstanceID, _messageCloseCallback, _msgPartCloseCB, _quest, _questMsgType, _enableButton));
	}

	IEnumerator WaitPortraitToClose(int _msgInstanceID, System.Action _messageCloseCallback, System.Action<ContinueFSM, int> _msgPartCloseCB, QuestLogicBase _quest, GameEventManager.QuestMessageType _questMsgType, bool _enableButton)
	{
		// The do-while always yields at least one frame, even when no panel is open, and then
		// waits for as long as the portrait panel stays open.
		do
			yield return null;
		while (FTKUI.Instance.m_PortraitMessage.IsMessagePanelOpen());

		// The current modal state is saved before it is forced on, and MessagePresentComplete puts
		// it back.
		m_OldModal = FTKUI.Instance.IsModal;
		FTKUI.Instance.IsModal = true;

		m_EnableOkButton = _enableButton;
		// _quest must be non-null; its dynamic params are set before any message is fetched or
		// formatted.
		_quest.SetMessageDynamicParams();
		m_Quest = _quest;
		m_MessageClosedCallback = _messageCloseCallback;
		m_MessagePartClosedCallback = _msgPartCloseCB;
		// All three loop FSMs are turned off before one is picked, so an FSM left enabled from an
		// earlier presentation stops.
		m_MessageLoopFSM.enabled = false;
		m_StartQuestMsgLoopFSM.enabled = false;
		m_StartMultiQuestMsgLoopFSM.enabled = false;
		m_CurrentPageIndex = 0;
		m_QuestMsgType = _questMsgType;
		m_IsEngageMessage = false;

		// HasQuestDefID decides whether story localisation is used; multi-many quests get the
		// multi FSM, which later swaps in sub-quest pages.
		if (_questMsgType == GameEventManager.QuestMessageType.Start)
		{
			m_DialogueMessages = m_Quest.GetStartQuestMessage();
			LinearizeMessages(m_Quest.HasQuestDefID());
			if (m_Quest.IsMultiMany() == true)
				m_StartMultiQuestMsgLoopFSM.enabled = true;
			else
				m_StartQuestMsgLoopFSM.enabled = true;
		}
		else if (_questMsgType == GameEventManager.QuestMessageType.Complete)
		{
			m_DialogueMessages = m_Quest.GetCompleteQuestMessage();
			LinearizeMessages(m_Quest.HasQuestDefID());
			m_MessageLoopFSM.enabled = true;
		}
		else if (_questMsgType == GameEventManager.QuestMessageType.Pre ||
			_questMsgType == GameEventManager.QuestMessageType.Post ||
			_questMsgType == GameEventManager.QuestMessageType.Engage ||
			_questMsgType == GameEventManager.QuestMessageType.PreEncounter ||
			_questMsgType == GameEventManager.QuestMessageType.PostReward ||
			_questMsgType == GameEventManager.QuestMessageType.PostStart)
		{
			// Each of these types takes its own event list from the quest and always uses story
			// localisation.
			if (_questMsgType == GameEventManager.QuestMessageType.Pre)
				m_DialogueMessages = m_Quest.GetPreQuestEvents();
			else if (_questMsgType == GameEventManager.QuestMessageType.Post)
				m_DialogueMessages = m_Quest.GetPostQuestEvents();
			else if (_questMsgType == GameEventManager.QuestMessageType.Engage)
			{
				m_DialogueMessages = m_Quest.GetEngageQuestEvents();
				// Hides and disables the main game canvas and starts the Engage camera cut;
				// DeliverQuestMessageClosedPart_B restores the canvas after the last page.
				m_EngageMessageType = MessageCoordinator.EngageMessageType.EnemySet;

				uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 0;
				uiCanvasGroupGameMain.Instance.m_CanvasGroup.interactable = false;

				CameraCutManager.Instance.PlayCameraCutSequence("Engage", null, false);
			}
			else if (_questMsgType == GameEventManager.QuestMessageType.PreEncounter)
				m_DialogueMessages = m_Quest.GetPreEncounterQuestMessage();
			else if (_questMsgType == GameEventManager.QuestMessageType.PostReward)
				m_DialogueMessages = m_Quest.GetPostRewardtEvents();
			else if (_questMsgType == GameEventManager.QuestMessageType.PostStart)
				m_DialogueMessages = m_Quest.GetPostStartMessage();

			LinearizeMessages(true);
			m_MessageLoopFSM.enabled = true;
		}
		m_MessageInstanceID = _msgInstanceID;
	}

	/// <summary>
	/// An index outside m_Messages is caught, logged with the page count and answered with false.
	/// </summary>
	public bool IsMessageTalkerGameCode(int _pageIndex)
	{
		try
		{
			return m_Messages[_pageIndex].m_Talker == FTK_talkingHead.ID.GameCode;
		}
		catch
		{
			Debug.LogError(_pageIndex + " out of range, MessageCount:" + m_Messages.Count);
		}

		return false;
	}

	public bool IsEndOfGameCode()
	{
		// Reads the page before m_CurrentPageIndex, which is the page just closed once a _B method
		// has advanced the index, so at least one advance must come first.
		return m_Messages[m_CurrentPageIndex - 1].m_Talker == FTK_talkingHead.ID.GameCode;
	}

	public void CheckEngage(ContinueFSM _cfsm)
	{
		// Engage kinds other than EnemySet (mini-encounter start or end and MessageID, which
		// session dialogue is also stored as) continue at once; EnemySet waits for the camera cut.
		if (m_IsEngageMessage == false)
			_cfsm.Continue();
		else
		{
			if (m_EngageMessageType == MessageCoordinator.EngageMessageType.DungeonMiniEncounterStart ||
				m_EngageMessageType == MessageCoordinator.EngageMessageType.DungeonMiniEncounterEnd ||
				m_EngageMessageType == MessageCoordinator.EngageMessageType.MessageID)
				_cfsm.Continue();
			else
				StartCoroutine(WaitForEngageCamera(_cfsm));
		}
	}

	IEnumerator WaitForEngageCamera(ContinueFSM _cfsm)
	{
		// Polls every frame until no camera cut is running, then shows the boss label before
		// resuming the FSM.
		while (CameraCutManager.IsCameraCutRunning)
		{
			yield return null;
		}

		GridEditor.FTK_enemyCombat enemyCombat = EncounterSession.Instance.GetCurrentEnemy().m_EnemyCombat;
		// The label key is STR_ plus the current enemy's ID, so an enemy with ID goblin uses
		// STR_goblin.
		FTKUI.Instance.m_BossEnemyName.text = FTKHub.Localized<Google2u.TextEnemy>("STR_" + enemyCombat.m_ID);
		FTKUI.Instance.m_BossEnemyNameGO.gameObject.SetActive(true);
		_cfsm.Continue();
	}

	// story messages
	public void DeliverQuestMessagePart()
	{
		// GameCode pages are not shown. The first token is the message name sent through
		// GameEventManager, and the rest become string arguments after a ContinueFSM that resumes
		// at DeliverQuestMessageClosedPart. For example, "Foo a b" sends Foo with (ContinueFSM,
		// "a", "b"), and a single token sends only the ContinueFSM.
		if (m_Messages[m_CurrentPageIndex].m_Talker == FTK_talkingHead.ID.GameCode)
		{
			string[] tokens = m_Messages[m_CurrentPageIndex].m_Message.Split(' ');
			if (tokens.Length == 1)
				GameEventManager.Instance.SendMessage(tokens[0], new ContinueFSM(DeliverQuestMessageClosedPart, ContinueFSM.WaitClients.Self));
			else
			{
				object[] ps = new object[tokens.Length];
				ps[0] = new ContinueFSM(DeliverQuestMessageClosedPart, ContinueFSM.WaitClients.Self);
				for (int i = 1; i < ps.Length; ++i)
					ps[i] = tokens[i];
				GameEventManager.Instance.SendMessage(tokens[0], ps);
			}
		}
		else
		{
			string submitText = m_Messages[m_CurrentPageIndex].m_Message;
			// With a quest, the talker param is set before formatting so that placeholders can
			// refer to it; without one, as in engage presentations, the text is shown unformatted.
			if (m_Quest != null)
			{
				if (string.IsNullOrEmpty(m_Messages[m_CurrentPageIndex].m_UserNPC) == false)
					m_Quest.SetMessageTalkerParam(m_Messages[m_CurrentPageIndex].m_UserNPC);
				else
					m_Quest.SetMessageTalkerParam(m_Messages[m_CurrentPageIndex].m_Talker);

				if (submitText == null)
					submitText = string.Empty;

				// string.Format throws if the text names a placeholder index past the end of the
				// params array.
				submitText = string.Format(submitText, m_Quest.GetMessageParams(false));

				string questObjectiveString = "";

				// Goes through the same objective formatter as start messages, here with an empty
				// objective title and description.
				string questObjectiveString2 = FTKUI.GetPortraitMessageObjectiveString(submitText, questObjectiveString, string.Empty);
				FTKUI.Instance.EnablePortraitMessage(m_Messages[m_CurrentPageIndex].m_Talker,
					m_Messages[m_CurrentPageIndex].m_UserNPC,
					questObjectiveString2, DeliverQuestMessageClosedPart, 0.5f, null,
					"Play_gui_ex_text_dsplay",
					true,
					m_EnableOkButton);
			}
			else
			{
				FTKUI.Instance.EnablePortraitMessage(m_Messages[m_CurrentPageIndex].m_Talker, 
					m_Messages[m_CurrentPageIndex].m_UserNPC, submitText, DeliverQuestMessageClosedPart, 0.5f, null,
					"Play_gui_ex_text_dsplay",
					true,
					m_EnableOkButton);
			}
		}
	}

	public void DeliverQuestMessageClosedPart()
	{
		// The ContinueFSM waits for all clients before DeliverQuestMessageClosedPart_B advances
		// the loop.
		if (m_MessagePartClosedCallback != null)
			m_MessagePartClosedCallback(new ContinueFSM(DeliverQuestMessageClosedPart_B, ContinueFSM.WaitClients.All), m_CurrentPageIndex);
		else
			DeliverQuestMessageClosedPart_B();
	}

	void DeliverQuestMessageClosedPart_B()
	{
		// For example, with 3 pages, closing the page at index 2 makes the index 3, equal to the
		// count, so the sequence ends.
		m_CurrentPageIndex += 1;
		if (m_CurrentPageIndex < m_Messages.Count)
			m_MessageLoopFSM.SendEvent("More Message");
		else
		{
			// The end resets the camera shift, stops the FSM, hides the boss label and restores
			// the canvas hidden for engage messages before completing.
			OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
			m_MessageLoopFSM.enabled = false;
			FTKUI.Instance.m_BossEnemyNameGO.gameObject.SetActive(false);
			uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 1f;
			uiCanvasGroupGameMain.Instance.m_CanvasGroup.interactable = true;
			MessagePresentComplete();
		}
	}

	// start quest messages
	public void DeliverStartQuestMsgPart()
	{
		bool lEnableButton = m_EnableOkButton;
		// On the final page the panel's button stays off; CycleDestinationStartQuestMsg_CR enables
		// it later when m_EnableOkButton is set.
		if ((m_CurrentPageIndex == m_Messages.Count - 1))
		{
			m_StartQuestMsgLoopFSM.SendEvent("Last Message");
			lEnableButton = false;
		}

		// There is no null check on m_Quest here, because start messages are only set up through
		// the quest overload, which requires a quest.
		string submitText = m_Messages[m_CurrentPageIndex].m_Message;

		if (string.IsNullOrEmpty(m_Messages[m_CurrentPageIndex].m_UserNPC) == false)
			m_Quest.SetMessageTalkerParam(m_Messages[m_CurrentPageIndex].m_UserNPC);
		else
			m_Quest.SetMessageTalkerParam(m_Messages[m_CurrentPageIndex].m_Talker);

		submitText = string.Format(submitText, m_Quest.GetMessageParams(false));

		// Only the final page gets the localised objectives title and the quest's one-line
		// description added by the portrait formatter.
		if (m_CurrentPageIndex == m_Messages.Count - 1)
		{
			string questObjectiveString = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_QuestObjectives);

			// format the portrait ext to accommodate the quest objective text
			submitText = FTKUI.GetPortraitMessageObjectiveString(submitText, questObjectiveString, m_Quest.GetLocalizedOneLineDesc());
		}

		FTKUI.Instance.EnablePortraitMessage(m_Messages[m_CurrentPageIndex].m_Talker, m_Messages[m_CurrentPageIndex].m_UserNPC ,submitText, DeliverStartQuestMsgPartClosed, 0.5f, null, "Play_gui_ex_text_dsplay", true, lEnableButton);
	}
	
	public void DeliverStartQuestMsgPartClosed()
	{
		// Same pattern as DeliverQuestMessageClosedPart, resuming at DeliverStartQuestMsgClosed_B.
		if (m_MessagePartClosedCallback != null)
			m_MessagePartClosedCallback(new ContinueFSM(DeliverStartQuestMsgClosed_B, ContinueFSM.WaitClients.All), m_CurrentPageIndex);
		else
			DeliverStartQuestMsgClosed_B();
	}

	void DeliverStartQuestMsgClosed_B()
	{
		m_CurrentPageIndex += 1;
		if (m_CurrentPageIndex < m_Messages.Count)
			m_StartQuestMsgLoopFSM.SendEvent("More Message");
		else
		{
			// After the last start page the FSM stops, and MessageClosedCoroutine handles the
			// camera return and the confirmation.
			m_StartQuestMsgLoopFSM.enabled = false;
			StartCoroutine(MessageClosedCoroutine());
		}
	}

	public void CycleDestinationStartQuestMsg()
	{
		StartCoroutine(CycleDestinationStartQuestMsg_CR());
	}
	
	IEnumerator CycleDestinationStartQuestMsg_CR()
	{
		// After the delay, pick-one quests skip the camera tour and only enable the button; other
		// quests visit each destination in order.
		yield return new WaitForSeconds(m_InitialDelay);

		if (m_Quest.IsMultiPickOne())
		{
			// enable the accept button, since we skipped the camera pan
			if (m_EnableOkButton)
				FTKUI.Instance.m_PortraitMessage.EnableButton();
		}
		else
		{
			List<QuestDestInfo> destInfos = m_Quest.GetDestinationInfos();
			for (int i = 0; i < destInfos.Count; ++i)
			{
				Vector3 pos = destInfos[i].m_CameraPanPos;
				HexLand hl = destInfos[i].m_HexLand;
				bool reveal = !destInfos[i].m_Hidden;

				// Each pan waits, polling every frame, until the camera is within 0.01 of its
				// target.
				if (destInfos[i].m_CameraPan)
				{
					OverworldCamera.Instance.m_RtsCamera.FollowPosition(pos, false, false);
					CheckCameraToTargetDist checkDist = new CheckCameraToTargetDist(0.01f);
					while (checkDist.CloseEnough() == false)
						yield return null;
				}

				// Hidden destinations are panned to but not revealed.
				if (reveal)
					hl.RevealNeighbor();
			
				// At the last destination the quest commences unless m_CommenceAtRound is
				// something other than -1, and then the button and HUD goals update.
				if (i == destInfos.Count - 1)
				{
					if (m_Quest.m_CommenceAtRound == -1)
						m_Quest.Commence();

					if (m_EnableOkButton)
						FTKUI.Instance.m_PortraitMessage.EnableButton();

					uiGameTrackerHUD.Instance.SetStoryQuestGoals(GameLogic.Instance.GetGameDef().GetGameStage(), -1);
				}

				// stay for a while at each destination
				float stayTime = Time.time + m_DelayBetweenLocation;

				// Once the player closes the panel, the loop breaks at once, so later destinations
				// are still panned to but not lingered on.
				while (Time.time < stayTime)
				{
					if (FTKUI.Instance.m_PortraitMessage.IsMessagePanelOpen() == false)
						break;

					yield return null;
				}
			}
		}
	}

	// multi start quest messages
	public void DeliverMultiQuestMsgPart()
	{
		// Formatted like a start page with the master quest's params, but with no objective text
		// added.
		string submitText = m_Messages[m_CurrentPageIndex].m_Message;

		if (string.IsNullOrEmpty(m_Messages[m_CurrentPageIndex].m_UserNPC) == false)
			m_Quest.SetMessageTalkerParam(m_Messages[m_CurrentPageIndex].m_UserNPC);
		else
			m_Quest.SetMessageTalkerParam(m_Messages[m_CurrentPageIndex].m_Talker);

		submitText = string.Format(submitText, m_Quest.GetMessageParams(false));

		FTKUI.Instance.EnablePortraitMessage(m_Messages[m_CurrentPageIndex].m_Talker, m_Messages[m_CurrentPageIndex].m_UserNPC ,submitText, DeliverMultiQuestMsgClosed, 0.5f, null, "Play_gui_ex_text_dsplay", true, m_EnableOkButton);
	}

	public void DeliverMultiQuestMsgClosed()
	{
		// Same pattern again, resuming at DeliverMultiQuestMsgClosed_B.
		if (m_MessagePartClosedCallback != null)
			m_MessagePartClosedCallback(new ContinueFSM(DeliverMultiQuestMsgClosed_B, ContinueFSM.WaitClients.All), m_CurrentPageIndex);
		else
			DeliverMultiQuestMsgClosed_B();
	}

	void DeliverMultiQuestMsgClosed_B()
	{
		m_CurrentPageIndex += 1;
		// When the master pages run out, the pages are rebuilt from the sub-quests and the FSM is
		// sent Sub Quests; otherwise it is sent More Message.
		if (m_CurrentPageIndex == m_Messages.Count)
		{
			// store to use by the super quest
			FTK_talkingHead.ID masterQuestTalker = m_Messages[0].m_Talker;

			// reset
			m_CurrentPageIndex = 0;

			m_DialogueMessages.Clear();
			// Sub-quests are visited in m_SubQuestIDs order; invisible ones and those without a
			// start message add no page, and CycleDestinationSubQuestMsg_CR likewise shows them no
			// panel and does not advance the index.
			foreach (int questID in m_Quest.m_SubQuestIDs)
			{
				QuestLogicBase subQ = GameLogic.Instance.GetQuestByID(questID);
				StoryEvent.Event ev = new StoryEvent.Event();

				// multiple sub-quests
				if (subQ.m_QuestDef.m_IsInvisibleQuest == false && subQ.HasStartQuestMessage() == true)
				{
					List<StoryEvent.Event> ls = subQ.GetStartQuestMessage();
					ev.m_Talker = ls[0].m_Talker;
					ev.m_UserNPC = ls[0].m_UserNPC;

					if (ev.m_Talker == FTK_talkingHead.ID.None && (string.IsNullOrEmpty(ev.m_UserNPC) == true))
					{
						Debug.LogError("DeliverMultiQuestMsgClosed_B: Talker not set");
						ev.m_Talker = FTK_talkingHead.ID.hildebrant;
					}

					// Only the first dialogue of the first start event is used, and it is
					// localised, formatted and given objective text here, so the page is stored
					// ready to show.
					string key = ls[0].m_Dialogues[0].m_Text;
					string submitText = FTKHub.Localized<Google2u.TextStory>(key);							
					submitText = GameLogic.Instance.GetGameDef().GetUserModText(key, submitText);

					if (string.IsNullOrEmpty(ev.m_UserNPC) == false)
						subQ.SetMessageTalkerParam(ev.m_UserNPC);
					else
						subQ.SetMessageTalkerParam(ev.m_Talker);

					submitText = string.Format(submitText, subQ.GetMessageParams());

					string questObjectiveString = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_QuestObjectives);

					// format the portrait ext to accommodate the quest objective text
					submitText = FTKUI.GetPortraitMessageObjectiveString(submitText, questObjectiveString, subQ.GetLocalizedOneLineDesc());

					ev.m_Dialogues.Add(new StoryEvent.Dialogue(submitText));
					m_DialogueMessages.Add(ev);
				}
			}

			// A nonzero additional commence quest always adds one page: its start message if it
			// has one, or else its one-line description spoken by the master quest's first talker.
			if (m_Quest.m_AdditionalCommenceQuest != 0)
			{
				// additional commence quest
				StoryEvent.Event ev = new StoryEvent.Event();
				QuestLogicBase subQ = GameLogic.Instance.GetQuestByID(m_Quest.m_AdditionalCommenceQuest);
				string submitText;
				if (subQ.HasStartQuestMessage())
				{
					List<StoryEvent.Event> ls = subQ.GetStartQuestMessage();
					ev.m_Talker = ls[0].m_Talker;
					ev.m_UserNPC = ls[0].m_UserNPC;

					string key = ls[0].m_Dialogues[0].m_Text;
					submitText = FTKHub.Localized<Google2u.TextStory>(key);
					submitText = GameLogic.Instance.GetGameDef().GetUserModText(key, submitText);

					if (string.IsNullOrEmpty(ev.m_UserNPC) == false)
						subQ.SetMessageTalkerParam(ev.m_UserNPC);
					else
						subQ.SetMessageTalkerParam(ev.m_Talker);

					submitText = string.Format(submitText, subQ.GetMessageParams());

					string questObjectiveString = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_QuestObjectives);

					// format the portrait ext to accommodate the quest objective text
					submitText = FTKUI.GetPortraitMessageObjectiveString(submitText, questObjectiveString, subQ.GetLocalizedOneLineDesc());
				}
				else
				{
					ev.m_Talker = masterQuestTalker;
					submitText = subQ.GetLocalizedOneLineDesc();
				}

				ev.m_Dialogues.Add(new StoryEvent.Dialogue(submitText));
				m_DialogueMessages.Add(ev);
			}

			// Built directly instead of through LinearizeMessages because the texts are already
			// localised; only the talker and the text are copied, so m_UserNPC is left unset.
			m_Messages = new List<MessagePresenter.PresentEntry>();
			foreach (StoryEvent.Event ev in m_DialogueMessages)
			{
				foreach (StoryEvent.Dialogue dialog in ev.m_Dialogues)
				{
					MessagePresenter.PresentEntry newEntry = new MessagePresenter.PresentEntry();
					newEntry.m_Talker = ev.m_Talker;
					newEntry.m_Message = dialog.m_Text;
					m_Messages.Add(newEntry);
				}
			}
			
			// show only Sub-quests message
			m_StartMultiQuestMsgLoopFSM.SendEvent("Sub Quests");
		}
		else if (m_CurrentPageIndex < m_Messages.Count)
			m_StartMultiQuestMsgLoopFSM.SendEvent("More Message");
	}

	// cycle multiple sub-quests
	public void CycleDestinationSubQuestMsg()
	{
		StartCoroutine(CycleDestinationSubQuestMsg_CR());
	}

	IEnumerator CycleDestinationSubQuestMsg_CR()
	{
		// Destination i is paired with sub-quest id i, and when the additional commence quest is
		// set, its id and its destinations are both appended at the end.
		yield return new WaitForSeconds(m_InitialDelay);

		List<QuestDestInfo> destInfos = m_Quest.GetDestinationInfos();
		List<int> subQuests = new List<int>(m_Quest.m_SubQuestIDs);
		Debug.Log("DestInfos count: " + destInfos.Count + ", QuestID " + m_Quest.m_QuestID);
		if (m_Quest.m_AdditionalCommenceQuest != 0)
		{
			QuestLogicBase ql = GameLogic.Instance.GetQuestByID(m_Quest.m_AdditionalCommenceQuest);
			subQuests.Add(m_Quest.m_AdditionalCommenceQuest);
			destInfos.AddRange(ql.GetDestinationInfos());
		}

		m_CurrentPageIndex = 0;
        for (int i = 0; i < destInfos.Count; ++i)
        {
            QuestLogicBase subQ = GameLogic.Instance.GetQuestByID(subQuests[i]);

            // Such sub-quests are commenced silently, with no pan, no panel and no page advance.
            if (subQ.m_QuestDef.m_IsInvisibleQuest || !subQ.HasStartQuestMessage())
            {
                subQ.Commence();
            }
            else
            {
                Vector3 pos = destInfos[i].m_CameraPanPos;
                HexLand hl = destInfos[i].m_HexLand;
                bool reveal = !destInfos[i].m_Hidden;

                if (destInfos[i].m_CameraPan)
                {
                    OverworldCamera.Instance.m_RtsCamera.FollowPosition(pos, false, false);
                    CheckCameraToTargetDist checkDist = new CheckCameraToTargetDist(0.01f);
                    while (checkDist.CloseEnough() == false)
                        yield return null;
                }

                if (reveal)
                {
                    // With m_RevealPOI, the hex's POI is found before the neighbours are revealed.
                    if (destInfos[i].m_RevealPOI)
                        hl.GetPOI().FindPoi(true, false);
                    hl.RevealNeighbor();
                }

                // The sub-quest commences before its panel opens.
                subQ.Commence();

				// test self paced message panel
				m_IsCycleSubQuestCloseCBCalled = false;
				// Shows the page at m_CurrentPageIndex and waits until DeliverSubQuestMsgNext
				// raises the flag; that call also advances the index for the next shown sub-quest.
				FTKUI.Instance.EnablePortraitMessage(m_Messages[m_CurrentPageIndex].m_Talker, m_Messages[m_CurrentPageIndex].m_UserNPC, m_Messages[m_CurrentPageIndex].m_Message, DeliverSubQuestMsgClosed, 0.5f, null, "Play_gui_ex_text_dsplay", true, m_EnableOkButton);
				while (m_IsCycleSubQuestCloseCBCalled == false)
					yield return null;
            }
        }
		// active the super NPC last
		m_Quest.Commence();

		// The side-quest display is refreshed only when an additional commence quest was included.
		if (m_Quest.m_AdditionalCommenceQuest != 0)
			uiGameTrackerHUD.Instance.RefreshSideQuestDisplay();

		m_StartMultiQuestMsgLoopFSM.enabled = false;

		uiGameTrackerHUD.Instance.SetStoryQuestGoals(GameLogic.Instance.GetGameDef().GetGameStage(), -1);

		StartCoroutine(MessageClosedCoroutine());
	}

	public void DeliverSubQuestMsgClosed()
	{
		// Same pattern, resuming at DeliverSubQuestMsgNext.
		if (m_MessagePartClosedCallback != null)
			m_MessagePartClosedCallback(new ContinueFSM(DeliverSubQuestMsgNext, ContinueFSM.WaitClients.All), m_CurrentPageIndex);
		else
			DeliverSubQuestMsgNext();
	}

	public void DeliverSubQuestMsgNext()
	{
		// Raises the flag for the waiting coroutine and updates the HUD goals with the index of
		// the page just closed before advancing it.
		m_IsCycleSubQuestCloseCBCalled = true;

		uiGameTrackerHUD.Instance.SetStoryQuestGoals(GameLogic.Instance.GetGameDef().GetGameStage(), m_CurrentPageIndex);

		// just advance to the next sub-q panel
		m_CurrentPageIndex += 1;
	}

	IEnumerator MessageClosedCoroutine()
	{
		// determine whether we want to pan back to the start location
		bool panCameraBackToStart = true;
		// With a master quest id of 0 the lookup is skipped and the camera pans back; it stays put
		// only when the master is MultiSequential.
		if (m_Quest.m_MasterQuestID != 0)
		{
			QuestLogicBase super = GameLogic.Instance.GetQuestByID(m_Quest.m_MasterQuestID);
			if (super.IsQuestType(QuestLogicBase.Type.MultiSequential))
			{
				panCameraBackToStart = false;
			}
		}

		if (panCameraBackToStart)
		{
			OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
			OverworldCamera.Instance.m_RtsCamera.Follow(GameLogic.Instance.GetCurrentCOW().m_HexLand.transform, false, true);
			CheckCameraToTargetDist checkDist = new CheckCameraToTargetDist(0.01f);
			while (checkDist.CloseEnough() == false)
				yield return null;
		}

		string title = FTKHub.Localized<Google2u.TextMisc>("STR_partyquest");

		// Quests flagged with no confirm message complete at once; the others open the quest
		// confirmation, whose ContinueFSM calls MessagePresentComplete.
		if (m_Quest.m_QuestDef.m_NoQuestConfirmMsg)
		{
			OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
			OverworldCamera.Instance.m_RtsCamera.m_TargetShiftAlpha = 1f;
			MessagePresentComplete();
		}
		else
			FTKUI.Instance.m_QuestConfirm.InitializeMessage(FTKInput.InputMode.SystemUI,
				m_Quest, title, m_EnableOkButton, 
				new ContinueFSM(MessagePresentComplete, ContinueFSM.WaitClients.Self), 0.5f);
	}

	public void MessagePresentComplete()
	{
		// The quest and callback are cleared only after the callback runs; when no callback is set
		// both are left as they were, and the modal flag is restored in either case.
		if (m_MessageClosedCallback != null)
		{
			m_MessageClosedCallback();
			m_Quest = null;
			m_MessageClosedCallback = null;
		}

		FTKUI.Instance.IsModal = m_OldModal;
	}

	#region Engage Messages
	public void PresentMessage(int _msgInstanceID, System.Action _messageCloseCallback, System.Action<ContinueFSM, int> _msgPartCloseCB, MessageCoordinator.EngageMessageType _engageType, int _engageMsgID, bool _enableButton)
	{
		// Engage entry point; like the quest overload, it waits for any open portrait panel before
		// setup.
		StartCoroutine(WaitPortraitToClose(_msgInstanceID, _messageCloseCallback, _msgPartCloseCB, _engageType, _engageMsgID, _enableButton));
	}

	IEnumerator WaitPortraitToClose(int _msgInstanceID, System.Action _messageCloseCallback, System.Action<ContinueFSM, int> _msgPartCloseCB, MessageCoordinator.EngageMessageType _engageType, int _engageMsgID, bool _enableButton)
	{
		do
			yield return null;
		while (FTKUI.Instance.m_PortraitMessage.IsMessagePanelOpen());

		m_OldModal = FTKUI.Instance.IsModal;
		FTKUI.Instance.IsModal = true;

		m_EnableOkButton = _enableButton;
		m_Quest = null;
		m_MessageClosedCallback = _messageCloseCallback;
		m_MessagePartClosedCallback = _msgPartCloseCB;

		m_MessageLoopFSM.enabled = false;
		m_StartQuestMsgLoopFSM.enabled = false;
		m_StartMultiQuestMsgLoopFSM.enabled = false;
		m_CurrentPageIndex = 0;
		m_QuestMsgType = GameEventManager.QuestMessageType.Engage;
		bool doCameraCut = true;

		// _engageMsgID is cast to the enum of the chosen kind and looked up in that kind's DB;
		// only EnemySet keeps the camera cut.
		if (_engageType == MessageCoordinator.EngageMessageType.EnemySet)
		{
			FTK_enemySet.ID enemySetEnum = (FTK_enemySet.ID)_engageMsgID;
			GridEditor.FTK_enemySet enemySet = GridEditor.FTK_enemySetDB.Get(enemySetEnum);

			m_DialogueMessages = enemySet.GenerateEngageEvents();
			m_EngageMessageType = MessageCoordinator.EngageMessageType.EnemySet;
		}
		else if (_engageType == MessageCoordinator.EngageMessageType.DungeonMiniEncounterStart)
		{
			GridEditor.FTK_dungeonMiniEncounter.ID mensEnum = (GridEditor.FTK_dungeonMiniEncounter.ID)_engageMsgID;
			GridEditor.FTK_dungeonMiniEncounter mens = GridEditor.FTK_dungeonMiniEncounterDB.Get(mensEnum);

			m_DialogueMessages = mens.GenerateStartEngageEvents();
			m_EngageMessageType = MessageCoordinator.EngageMessageType.DungeonMiniEncounterStart;
			doCameraCut = false;
		}
		else if (_engageType == MessageCoordinator.EngageMessageType.DungeonMiniEncounterEnd)
		{
			GridEditor.FTK_dungeonMiniEncounter.ID mensEnum = (GridEditor.FTK_dungeonMiniEncounter.ID)_engageMsgID;
			GridEditor.FTK_dungeonMiniEncounter mens = GridEditor.FTK_dungeonMiniEncounterDB.Get(mensEnum);

			m_DialogueMessages = mens.GenerateEndEngageEvents();
			m_EngageMessageType = MessageCoordinator.EngageMessageType.DungeonMiniEncounterEnd;
			doCameraCut = false;
		}
		else if (_engageType == MessageCoordinator.EngageMessageType.MessageID)
		{
			GridEditor.FTK_Message.ID mensEnum = (GridEditor.FTK_Message.ID)_engageMsgID;
			GridEditor.FTK_Message mens = GridEditor.FTK_MessageDB.Get(mensEnum);

			m_DialogueMessages = mens.GenerateEngageEvents();
			m_EngageMessageType = MessageCoordinator.EngageMessageType.MessageID;
			doCameraCut = false;
		}
		else if (_engageType == MessageCoordinator.EngageMessageType.SessionDialogue)
		{
			m_DialogueMessages = FTKUtil.ArrayToList(EncounterSession.Instance.m_EngageEvents);
			// Session dialogue is stored as MessageID, so CheckEngage treats it like a plain
			// message and skips the camera wait.
			m_EngageMessageType = MessageCoordinator.EngageMessageType.MessageID;
			doCameraCut = false;
		}

		// The main canvas is hidden for every engage kind and restored by
		// DeliverQuestMessageClosedPart_B after the last page.
		m_IsEngageMessage = true;
		uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 0;
		uiCanvasGroupGameMain.Instance.m_CanvasGroup.interactable = false;

		if (doCameraCut)
		{
			CameraCutManager.Instance.PlayCameraCutSequence("Engage", null, false);
		}

		// Engage text always uses story localisation.
		LinearizeMessages(true);
		m_MessageLoopFSM.enabled = true;
		m_MessageInstanceID = _msgInstanceID;
	}

	/// <summary>
	/// One page: talker ID, an optional user-NPC name that the Deliver methods prefer over the
	/// talker when setting the quest talker param, and the message text.
	/// </summary>
	public class PresentEntry
	{
		public FTK_talkingHead.ID m_Talker;
		public string m_UserNPC;
		public string m_Message;
	} 
	#endregion //Engage
}
