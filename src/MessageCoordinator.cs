/*
 * Keeps modal messages in step across networked clients, and resumes game flow only after each
 * message is closed. CoordinateMsg assigns the next local ID, stores the caller's ContinueFSM and
 * broadcasts CoordinateMsgRPC. On each client that RPC builds a MessageInstance keyed by initiator
 * and ID, uses the type's MessageDefinition to decide whether this client may close it, and runs
 * the type's show function. A close goes out to all clients through CoordinateMsgCloseRPC, which
 * waits for the instance (and, on remote clients, for the UI) before running the close function
 * and continuing the instance's ContinueFSM. The initiator's completion callback then drains
 * requests queued by AppendCoordinateMsg before resuming the caller; paged messages use a parallel
 * close-part path, and encounter-menu and slot-legend state are relayed by separate RPCs.
 */
using GridEditor;
using Google2u;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageCoordinator : FTKNetworkMC
{
	/// <summary>
	/// Cached scene instance, filled lazily by the Instance getter on first access.
	/// </summary>
	private static MessageCoordinator gMessageCoordinator;

	/// <summary>
	/// The instance most recently created by CoordinateMsgRPC, cleared again when a message closes;
	/// the CurrentMsg* queries read it, and AppendCoordinateMsg takes its initiator as the RPC
	/// target.
	/// </summary>
	private MessageInstance m_CurrentMessageInstances;

	/// <summary>
	/// Continuation of the caller that started the current chain on this client; it is held until
	/// CoordinateMessageCompleted finds the request queue empty, and only then continued.
	/// </summary>
	private ContinueFSM m_CurrentCFSM;

	/// <summary>
	/// Behaviour table per message type, filled in Awake; CoordinateMsgRPC indexes it directly, so
	/// coordinating a type with no entry (None or StoryQuestWarning) throws KeyNotFoundException.
	/// </summary>
	private Dictionary<MessageType, MessageDefinition> m_MessageDefs = new Dictionary<MessageType, MessageDefinition>();

	/// <summary>
	/// Instances on this client, keyed first by the initiating player's ID and then by that
	/// player's local message ID; both keys are needed because each client numbers its own messages
	/// from its own counter.
	/// </summary>
	private Dictionary<int, Dictionary<int, MessageInstance>> m_MessageInstances = new Dictionary<int, Dictionary<int, MessageInstance>>();

	/// <summary>
	/// Local counter for message IDs; it is read and incremented in CoordinateMsg_CR, so messages
	/// started by this client get 0, 1, 2 and so on.
	/// </summary>
	public int m_NextID;

	/// <summary>
	/// Chaos delta saved by ShowChaosIncr so that CloseChaosIncr applies the same delta when the
	/// message closes.
	/// </summary>
	private int m_ChaosChange;

	/// <summary>
	/// Follow-up messages sent to this client by AppendCoordinateMsgRPC; CoordinateMessageCompleted
	/// takes one per completion before it resumes the stored caller.
	/// </summary>
	private Queue<Request> m_RequestQueue = new Queue<Request>();

	/// <summary>
	/// Set to true by SideQuestCentreCameraCoroutine just before the side quest commences at its
	/// first destination.
	/// </summary>
	public static bool gWaitForMarker;

	/// <summary>
	/// Ready-barrier key for the first side-quest stage, when all clients have shown the side-quest
	/// message.
	/// </summary>
	private static string MsgCoShowSideQuest = "MsgCoShowSideQuest";

	/// <summary>
	/// Ready-barrier key for the second side-quest stage, reached when a client's camera tour of
	/// the destinations has finished.
	/// </summary>
	private static string MsgCoShowSideQuest2 = "MsgCoShowSideQuest2";

	/// <summary>
	/// Quest resolved by ShowSideQuestMsg and walked by SideQuestCentreCameraCoroutine; both must
	/// refer to the same message, so the camera tour reads whatever the latest side-quest message
	/// set.
	/// </summary>
	private QuestLogicBase m_SideQuest;

	/// <summary>
	/// Guard so that only the first ShutEncounterMenuCR after an opening does the shutdown work;
	/// ShowEncounterMenu resets it on each open.
	/// </summary>
	private bool m_ShutdownCR_Running;

	/// <summary>
	/// True when the given Photon player ID is this client's; close handlers use it to tell the
	/// client that pressed the button from remote clients, which must mimic the press on their own
	/// UI.
	/// </summary>
	private static bool IsSenderLocal(int _senderID)
	{
		return _senderID == PhotonNetwork.player.ID;
	}

	/// <summary>
	/// Lazily finds the MessageCoordinator in the scene and caches it; it stays null if the scene
	/// has none.
	/// </summary>
	public static MessageCoordinator Instance
	{
		get
		{
			if (gMessageCoordinator == null)
			{
				gMessageCoordinator = UnityEngine.Object.FindObjectOfType<MessageCoordinator>();
			}
			return gMessageCoordinator;
		}
	}

	/// <summary>
	/// Reports who may close the current message, and falls back to CurrentCOW when no message or
	/// definition is active.
	/// </summary>
	public MessageCoordinator.CanCloseBy CurrentMsgCloseBy()
	{
		MessageCoordinator.MessageInstance currentMessageInstances = this.m_CurrentMessageInstances;
		if (currentMessageInstances != null && currentMessageInstances.m_CurrentMD != null)
		{
			return currentMessageInstances.m_CurrentMD.m_CanCloseBy;
		}
		return MessageCoordinator.CanCloseBy.CurrentCOW;
	}

	/// <summary>
	/// Player ID that started the current message, or this client's own ID when no message is
	/// active.
	/// </summary>
	public int CurrentMsgSender()
	{
		if (this.m_CurrentMessageInstances != null)
		{
			return this.m_CurrentMessageInstances.m_Initator;
		}
		return PhotonNetwork.player.ID;
	}

	/// <summary>
	/// Type of the current message; it returns None when nothing is active, and also once a close
	/// has reset the instance's type.
	/// </summary>
	public MessageCoordinator.MessageType CurrentMessageType()
	{
		if (this.m_CurrentMessageInstances != null)
		{
			return this.m_CurrentMessageInstances.m_MessageType;
		}
		return MessageType.None;
	}

	/// <summary>
	/// Registers one definition per supported type, then wires up its callbacks; every message
	/// needs an entry here before it can be coordinated.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Constructor arguments are who may close, the continue-by setting, and whether spectator
		// mode is paused while the message shows; GlobalMessageCOW is the only type registered
		// with false.
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.ChaosChange, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.ChaosStatue, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.POIDiscover, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.CurrentCOW, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.StoryQuestMessage, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.IntroStory, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.Initator, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.SideQuestMessage, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.MasterClient, MessageCoordinator.ContinueBy.CurrentCOW, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.SideQuestConfirm, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.CurrentCOW, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.StoryQuestConfirm, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.GlobalMessage, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.Anyone, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.Haunt, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.GlobalMessageCOW, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.CurrentCOW, false));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.GeneralPortraitMsg, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.EndGameMessage, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.ChooseReward, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.PlayerChooseQuest, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.MasterClient, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.CultDeviceReveal, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.EngageMessage, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.SummaryScreen, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.MasterClient, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.LoreStoreStore, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		this.m_MessageDefs.Add(MessageCoordinator.MessageType.PreEncounterMessage, new MessageCoordinator.MessageDefinition(MessageCoordinator.CanCloseBy.CurrentCOW, MessageCoordinator.ContinueBy.MasterClient, true));
		// SetFunc takes the show, close, close-part, open-check and part-open-check callbacks in
		// that order; a null open check lets remote clients run the close function at once,
		// without waiting for the UI.
		this.m_MessageDefs[MessageCoordinator.MessageType.ChaosChange].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowChaosIncr), new Action<MessageCoordinator.MessageInstance, int>(this.CloseChaosIncr), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckPortraitMessageOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.ChaosStatue].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowChaosStatueMsg), new Action<MessageCoordinator.MessageInstance, int>(this.CloseChaosStatueMsg), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckPortraitMessageOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.POIDiscover].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowFindPoi), new Action<MessageCoordinator.MessageInstance, int>(this.CloseFindPoi), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckPortraitMessageOpen), null);
		// StoryQuestMessage, EngageMessage and PreEncounterMessage share one close path, page
		// handling and open checks, which all read the [QuestMessageType, bool] pair stored in
		// m_UserData by their show functions.
		this.m_MessageDefs[MessageCoordinator.MessageType.StoryQuestMessage].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowQuestMessage), new Action<MessageCoordinator.MessageInstance, int>(this.CloseQuestMessage), new Action<MessageCoordinator.MessageInstance, int, ContinueFSM, int>(this.CloseQuestMessagePart), new MessageCoordinator.CheckIsOpenFunc(this.CheckStoryQuestOpen), new MessageCoordinator.CheckIsOpenPartFunc(this.CheckStoryQuestOpenPart));
		// IntroStory has no whole-message close function and no open checks; its pages advance
		// through CloseStoryIntroCyclePart.
		this.m_MessageDefs[MessageCoordinator.MessageType.IntroStory].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowStoryIntroCycle), null, new Action<MessageCoordinator.MessageInstance, int, ContinueFSM, int>(this.CloseStoryIntroCyclePart), null, null);
		// SideQuestMessage has no open check, so its close runs on remote clients as soon as the
		// instance exists.
		this.m_MessageDefs[MessageCoordinator.MessageType.SideQuestMessage].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowSideQuestMsg), new Action<MessageCoordinator.MessageInstance, int>(this.CloseSideQuestMsg), null, null, null);
		this.m_MessageDefs[MessageCoordinator.MessageType.SideQuestConfirm].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowQuestConfirm), new Action<MessageCoordinator.MessageInstance, int>(this.CloseQuestConfirm), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckQuestConfirmOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.StoryQuestConfirm].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowQuestConfirm), new Action<MessageCoordinator.MessageInstance, int>(this.CloseQuestConfirm), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckQuestConfirmOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.GlobalMessage].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowGlobalMessage), new Action<MessageCoordinator.MessageInstance, int>(this.CloseGlobalMessage), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckGlobalMessageOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.Haunt].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowHauntMessage), new Action<MessageCoordinator.MessageInstance, int>(this.CloseHauntMessage), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckPortraitMessageOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.GlobalMessageCOW].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowGlobalMessageCOW), new Action<MessageCoordinator.MessageInstance, int>(this.CloseGlobalMessageCOW), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckGlobalMessageOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.GeneralPortraitMsg].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowPortraitMessage), new Action<MessageCoordinator.MessageInstance, int>(this.ClosePortraitMessage), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckPortraitMessageOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.EndGameMessage].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowEndGameMessage), new Action<MessageCoordinator.MessageInstance, int>(this.CloseEndGameMessage), null, null, null);
		// ChooseReward and PlayerChooseQuest both close through CloseChooseRewardMenu.
		this.m_MessageDefs[MessageCoordinator.MessageType.ChooseReward].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowChooseReward), new Action<MessageCoordinator.MessageInstance, int>(this.CloseChooseRewardMenu), null, null, null);
		this.m_MessageDefs[MessageCoordinator.MessageType.PlayerChooseQuest].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowPlayerChooseQuest), new Action<MessageCoordinator.MessageInstance, int>(this.CloseChooseRewardMenu), null, null, null);
		// CultDeviceReveal reuses the POI discovery show and close callbacks.
		this.m_MessageDefs[MessageCoordinator.MessageType.CultDeviceReveal].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowFindPoi), new Action<MessageCoordinator.MessageInstance, int>(this.CloseFindPoi), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckPortraitMessageOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.EngageMessage].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowEngageMessage), new Action<MessageCoordinator.MessageInstance, int>(this.CloseQuestMessage), new Action<MessageCoordinator.MessageInstance, int, ContinueFSM, int>(this.CloseQuestMessagePart), new MessageCoordinator.CheckIsOpenFunc(this.CheckStoryQuestOpen), new MessageCoordinator.CheckIsOpenPartFunc(this.CheckStoryQuestOpenPart));
		this.m_MessageDefs[MessageCoordinator.MessageType.SummaryScreen].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowSummaryScreen), new Action<MessageCoordinator.MessageInstance, int>(this.CloseSummaryScreen), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckSummarScreenOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.LoreStoreStore].SetFunc(new MessageCoordinator.InitiateFunc(this.SpawnLoreStoreStore), new Action<MessageCoordinator.MessageInstance, int>(this.CloseLoreStoreStore), null, new MessageCoordinator.CheckIsOpenFunc(this.CheckPortraitMessageOpen), null);
		this.m_MessageDefs[MessageCoordinator.MessageType.PreEncounterMessage].SetFunc(new MessageCoordinator.InitiateFunc(this.ShowPreEncounterMessage), new Action<MessageCoordinator.MessageInstance, int>(this.CloseQuestMessage), new Action<MessageCoordinator.MessageInstance, int, ContinueFSM, int>(this.CloseQuestMessagePart), new MessageCoordinator.CheckIsOpenFunc(this.CheckStoryQuestOpen), new MessageCoordinator.CheckIsOpenPartFunc(this.CheckStoryQuestOpenPart));
	}

	/// <summary>
	/// Only drops the current-message reference; the instance stays in m_MessageInstances.
	/// </summary>
	public void ClearMessageInstance()
	{
		this.m_CurrentMessageInstances = null;
	}

	/// <summary>
	/// Entry point for starting a coordinated message: _cfsm is continued once this message, and
	/// any appended ones, have closed; arguments go to the type's show function on every client.
	/// </summary>
	public void CoordinateMsg(ContinueFSM _cfsm, MessageCoordinator.MessageType _msgType, params object[] arguments)
	{
		UnityEngine.Debug.Log(_msgType);
		base.StartCoroutine(this.CoordinateMsg_CR(_cfsm, _msgType, arguments));
	}

	private IEnumerator CoordinateMsg_CR(ContinueFSM _cfsm, MessageCoordinator.MessageType _msgType, params object[] arguments)
	{
		// Waits one frame, so ID assignment and the broadcast happen outside the caller's current
		// call stack.
		yield return null;
		int id = this.m_NextID;
		this.m_NextID++;
		// Only the first caller of a chain is stored; when CoordinateMessageCompleted passes the
		// stored continuation back in, the field is already set, so the else branch logs and the
		// stored value is left as it is.
		if (this.m_CurrentCFSM == null)
		{
			this.m_CurrentCFSM = _cfsm;
		}
		else
		{
			UnityEngine.Debug.Log("CoordinateMsg Error");
		}
		// Per-message continuation, created with WaitClients.All and sent in the RPC; its
		// callback, CoordinateMessageCompleted, is registered on this (initiating) client.
		ContinueFSM cfsm = new ContinueFSM(new Action<object>(this.CoordinateMessageCompleted), ContinueFSM.WaitClients.All);
		// RPCAllSelf runs CoordinateMsgRPC on every client including this one; the sender ID and
		// local ID together form the instance key everywhere.
		this.RPCAllSelf("CoordinateMsgRPC", new object[]
			{
				cfsm,
				PhotonNetwork.player.ID,
				id,
				_msgType,
				arguments
			});
		yield break;
	}

	/// <summary>
	/// Callback of the per-message continuation. If requests were appended while the message was
	/// up, it starts the next one with the same stored caller; otherwise it resumes the caller with
	/// _v, the close payload.
	/// </summary>
	private void CoordinateMessageCompleted(object _v)
	{
		if (this.m_RequestQueue.Count > 0)
		{
			Request request = this.m_RequestQueue.Dequeue();
			this.CoordinateMsg(this.m_CurrentCFSM, request.m_MessageType, request.m_Params);
			return;
		}
		// The field is cleared before Continue, so a new CoordinateMsg started from inside the
		// continuation stores its own caller.
		ContinueFSM currentCFSM = this.m_CurrentCFSM;
		this.m_CurrentCFSM = null;
		currentCFSM.Continue(_v);
	}

	/// <summary>
	/// Queues a follow-up message on the client that started the current message, so it runs in
	/// that client's chain before its caller resumes; this needs a current message instance.
	/// </summary>
	public void AppendCoordinateMsg(MessageCoordinator.MessageType _msgType, params object[] arguments)
	{
		if (this.m_CurrentMessageInstances == null)
		{
			UnityEngine.Debug.LogError("AppendCoordinateMsg");
		}
		// Sent only to the initiator, because that client owns m_CurrentCFSM and runs
		// CoordinateMessageCompleted for the chain.
		base.RPC_Client("AppendCoordinateMsgRPC", new FTKPlayerID(0, this.m_CurrentMessageInstances.m_Initator), new object[]
			{
				_msgType,
				arguments
			});
	}

	[PunRPC]
	public void AppendCoordinateMsgRPC(MessageCoordinator.MessageType _msgType, object[] arguments)
	{
		// Stores only type and parameters; the ID and continuation are made when
		// CoordinateMessageCompleted starts it through CoordinateMsg.
		Request item = new Request
		{
			m_MessageType = _msgType,
			m_Params = arguments
		};
		this.m_RequestQueue.Enqueue(item);
	}

	/// <summary>
	/// Runs on every client, creating this client's view of one coordinated message and showing its
	/// UI.
	/// </summary>
	[PunRPC]
	public void CoordinateMsgRPC(ContinueFSM _cfsm, int _sender, int _id, MessageCoordinator.MessageType _msgType, params object[] arguments)
	{
		MessageCoordinator.MessageInstance messageInstance = new MessageCoordinator.MessageInstance();
		// Creates the inner dictionary on first use by each initiator; a repeated initiator/ID
		// pair overwrites the older instance.
		if (!this.m_MessageInstances.ContainsKey(_sender))
		{
			this.m_MessageInstances[_sender] = new Dictionary<int, MessageCoordinator.MessageInstance>();
		}
		this.m_MessageInstances[_sender][_id] = messageInstance;
		messageInstance.m_ID = _id;
		messageInstance.m_ContiueFSM = _cfsm;
		messageInstance.m_Initator = _sender;
		messageInstance.m_MessageType = _msgType;
		// Each instance refers to the shared definition of its type rather than holding a copy.
		messageInstance.m_CurrentMD = this.m_MessageDefs[_msgType];
		messageInstance.m_Closed = false;
		messageInstance.m_GlobalCloseFunc = null;
		messageInstance.m_GlobalClosePartFunc = null;
		messageInstance.m_GlobalCloseFunc_1 = null;
		// Pauses spectator mode while the message is up; CoordinateMsgCloseRPC_CR restarts it
		// under the same condition.
		if (GameFlow.Instance.m_SpectatorMode && messageInstance.m_CurrentMD.m_StopSpectator)
		{
			Movement.Instance.StopSpectator(true);
		}
		// Chooses whether this client gets the close delegates. Without them GetCloseFunc returns
		// null and HasCloseFunc is false, and the show functions pass both to the UI. Example:
		// with CurrentCOW in a three-client game, only the client whose player owns the current
		// character can close.
		switch (messageInstance.m_CurrentMD.m_CanCloseBy)
		{
		// Anyone: every client may close, so two clients can send a close for the same message;
		// the m_Closed check in the close coroutine absorbs the second one.
		case MessageCoordinator.CanCloseBy.Anyone:
			messageInstance.m_GlobalCloseFunc = new Action<MessageCoordinator.MessageInstance>(this.CoordinateMsgClose);
			messageInstance.m_GlobalCloseFunc_1 = new Action<MessageCoordinator.MessageInstance, object>(this.CoordinateMsgClose_1);
			messageInstance.m_GlobalClosePartFunc = new Action<MessageCoordinator.MessageInstance, ContinueFSM, int>(this.CoordinateMsgClosePart);
			break;
		// MasterClient: only the master client gets the close delegates.
		case MessageCoordinator.CanCloseBy.MasterClient:
			if (base.IsMasterClient)
			{
				messageInstance.m_GlobalCloseFunc = new Action<MessageCoordinator.MessageInstance>(this.CoordinateMsgClose);
				messageInstance.m_GlobalCloseFunc_1 = new Action<MessageCoordinator.MessageInstance, object>(this.CoordinateMsgClose_1);
				messageInstance.m_GlobalClosePartFunc = new Action<MessageCoordinator.MessageInstance, ContinueFSM, int>(this.CoordinateMsgClosePart);
			}
			break;
		// CurrentCOW: only the client on which the current character's player ID is local gets
		// them.
		case MessageCoordinator.CanCloseBy.CurrentCOW:
			if (GameLogic.Instance.GetCurrentCOW().m_FTKPlayerID.IsLocal())
			{
				messageInstance.m_GlobalCloseFunc = new Action<MessageCoordinator.MessageInstance>(this.CoordinateMsgClose);
				messageInstance.m_GlobalCloseFunc_1 = new Action<MessageCoordinator.MessageInstance, object>(this.CoordinateMsgClose_1);
				messageInstance.m_GlobalClosePartFunc = new Action<MessageCoordinator.MessageInstance, ContinueFSM, int>(this.CoordinateMsgClosePart);
			}
			break;
		case MessageCoordinator.CanCloseBy.Initator:
			if (messageInstance.m_Initator == _sender)
			{
				messageInstance.m_GlobalCloseFunc = new Action<MessageCoordinator.MessageInstance>(this.CoordinateMsgClose);
				messageInstance.m_GlobalCloseFunc_1 = new Action<MessageCoordinator.MessageInstance, object>(this.CoordinateMsgClose_1);
				messageInstance.m_GlobalClosePartFunc = new Action<MessageCoordinator.MessageInstance, ContinueFSM, int>(this.CoordinateMsgClosePart);
			}
			break;
		}
		// Made current before the show function runs, so the CurrentMsg* queries already describe
		// this message while its UI is being built.
		this.m_CurrentMessageInstances = messageInstance;
		if (messageInstance.m_CurrentMD.m_InitFunc != null)
		{
			messageInstance.m_CurrentMD.m_InitFunc.Invoke(messageInstance, arguments);
		}
	}

	/// <summary>
	/// Close with no payload. It is skipped if this client has already processed the close, and
	/// otherwise broadcast with this client's ID as the sender, so every client can tell whether it
	/// pressed the button itself.
	/// </summary>
	private void CoordinateMsgClose(MessageCoordinator.MessageInstance _mi)
	{
		if (!_mi.m_Closed)
		{
			this.RPCAllSelf("CoordinateMsgCloseRPC", new object[]
				{
					PhotonNetwork.player.ID,
					_mi.m_Initator,
					_mi.m_ID,
					null
				});
		}
	}

	/// <summary>
	/// Close that carries a result object; it ends as the argument of the instance's continuation
	/// and then of the caller's. ChooseReward and PlayerChooseQuest reach it through
	/// GetCloseFunc_1.
	/// </summary>
	private void CoordinateMsgClose_1(MessageCoordinator.MessageInstance _mi, object _o)
	{
		if (!_mi.m_Closed)
		{
			this.RPCAllSelf("CoordinateMsgCloseRPC", new object[]
				{
					PhotonNetwork.player.ID,
					_mi.m_Initator,
					_mi.m_ID,
					_o
				});
		}
	}

	/// <summary>
	/// The RPC only starts a coroutine, because the close may have to wait for the instance and its
	/// UI.
	/// </summary>
	[PunRPC]
	public void CoordinateMsgCloseRPC(int _sender, int _initiator, int _id, object _o)
	{
		base.StartCoroutine(this.CoordinateMsgCloseRPC_CR(_sender, _initiator, _id, _o));
	}

	private IEnumerator CoordinateMsgCloseRPC_CR(int _sender, int _initiator, int _id, object _o)
	{
		// Polls each frame until this client has built the instance, so a close handled before the
		// matching CoordinateMsgRPC is held until that RPC has been processed.
		while (!this.m_MessageInstances.ContainsKey(_initiator))
		{
			yield return null;
		}
		while (!this.m_MessageInstances[_initiator].ContainsKey(_id))
		{
			yield return null;
		}
		MessageCoordinator.MessageInstance mi = this.m_MessageInstances[_initiator][_id];
		// The type is reset to None on every close request that reaches this point, duplicates
		// included, before the closed check.
		mi.m_MessageType = MessageType.None;
		// A duplicate close, for example from two clients under CanCloseBy.Anyone, ends here
		// without running the close function or continuing again.
		if (mi.m_Closed)
		{
			yield break;
		}
		// Remote clients wait until the dialog is fully open, so the close function's mimicked
		// okay press reaches an open UI; the client that pressed needs no wait, since its own UI
		// already closed.
		if (!MessageCoordinator.IsSenderLocal(_sender) && mi.m_CurrentMD.m_CheckIsOpenFunc != null)
		{
			while (!mi.m_CurrentMD.m_CheckIsOpenFunc.Invoke(mi))
			{
				yield return null;
			}
		}
		// Order: the type-specific close first, then mark closed and drop the current reference,
		// then continue the per-message continuation (which can start the next message), and last
		// restore spectator mode.
		if (mi.m_CurrentMD.m_CloseFunc != null)
		{
			mi.m_CurrentMD.m_CloseFunc.Invoke(mi, _sender);
		}
		mi.m_Closed = true;
		this.ClearMessageInstance();
		mi.m_ContiueFSM.Continue(_o);
		if (GameFlow.Instance.m_SpectatorMode && mi.m_CurrentMD.m_StopSpectator)
		{
			Movement.Instance.StartSpectator();
		}
		yield break;
	}

	/// <summary>
	/// Sends a page-level close with the page's continuation and index; unlike the whole-message
	/// close, there is no closed check here.
	/// </summary>
	private void CoordinateMsgClosePart(MessageCoordinator.MessageInstance _mi, ContinueFSM _cfsm, int _pageIndex)
	{
		this.RPCAllSelf("CoordinateMsgClosePartRPC", new object[]
			{
				PhotonNetwork.player.ID,
				_mi.m_Initator,
				_mi.m_ID,
				_cfsm,
				_pageIndex
			});
	}

	[PunRPC]
	public void CoordinateMsgClosePartRPC(int _sender, int _initiator, int _id, ContinueFSM _cfsm, int _pageIndex)
	{
		base.StartCoroutine(this.CoordinateMsgClosePartRPC_CR(_sender, _initiator, _id, _cfsm, _pageIndex));
	}

	/// <summary>
	/// Same waiting as the whole-message close, using the page-open check with the page index; it
	/// then runs the type's close-part function with the sender, so that function can tell the
	/// local page press from a remote one.
	/// </summary>
	private IEnumerator CoordinateMsgClosePartRPC_CR(int _sender, int _initiator, int _id, ContinueFSM _cfsm, int _pageIndex)
	{
		while (!this.m_MessageInstances.ContainsKey(_initiator))
		{
			yield return null;
		}
		while (!this.m_MessageInstances[_initiator].ContainsKey(_id))
		{
			yield return null;
		}
		MessageCoordinator.MessageInstance mi = this.m_MessageInstances[_initiator][_id];
		if (!MessageCoordinator.IsSenderLocal(_sender) && mi.m_CurrentMD.m_CheckIsPartOpenFunc != null)
		{
			while (!mi.m_CurrentMD.m_CheckIsPartOpenFunc.Invoke(mi, _pageIndex))
			{
				yield return null;
			}
		}
		mi.m_CurrentMD.m_ClosePartFunc.Invoke(mi, _sender, _cfsm, _pageIndex);
		yield break;
	}

	/// <summary>
	/// arguments[0] is the current chaos and arguments[1] the change, converted with
	/// Convert.ToInt32. Example: current 2 and change +1 give newChaos 3, the increase messages, a
	/// summary for 3 and a flashing meter; current 0 and change -1 give newChaos -1, the decrease
	/// messages, no summary and the first-chaos flash.
	/// </summary>
	public void ShowChaosIncr(MessageCoordinator.MessageInstance _mi, params object[] arguments)
	{
		int currentChaos = Convert.ToInt32(arguments[0]);
		int chaosChange = Convert.ToInt32(arguments[1]);
		int newChaos = currentChaos + chaosChange;
		this.m_ChaosChange = chaosChange;
		uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Overworld);
		string messageObjective = string.Empty;
		string text = string.Empty;
		string messageDetails = string.Empty;
		string sound = string.Empty;
		GameDefinition gameDef = GameLogic.Instance.GetGameDef();
		if (chaosChange > 0)
		{
			if (gameDef.m_ChaosIncreaseMessage != null && gameDef.m_ChaosIncreaseMessage.Count > 0)
			{
				// The message index follows the new chaos and is clamped to the last entry. With 3
				// messages: newChaos 1 gives index 0, and newChaos 5 gives index 2.
				int messageIndex = Mathf.Min(gameDef.m_ChaosIncreaseMessage.Count - 1, newChaos - 1);
				string messageKey = gameDef.m_ChaosIncreaseMessage[messageIndex];
				messageObjective = FTKHub.Localized<TextMisc>(messageKey);
			}
			if (!string.IsNullOrEmpty(gameDef.m_ChaosIncreaseSecondaryMessage))
			{
				text = FTKHub.Localized<TextMisc>(gameDef.m_ChaosIncreaseSecondaryMessage);
			}
			sound = "Play_sfx_gui_chaos_increase";
		}
		else
		{
			if (!string.IsNullOrEmpty(gameDef.m_ChaosDecreaseMessage))
			{
				messageObjective = FTKHub.Localized<TextMisc>(gameDef.m_ChaosDecreaseMessage);
			}
			if (!string.IsNullOrEmpty(gameDef.m_ChaosDecreaseMessageSecondary))
			{
				// m_ChaosChange is negative here, so the formatted number carries its sign, for
				// example -2.
				text = string.Format(FTKHub.Localized<TextMisc>(gameDef.m_ChaosDecreaseMessageSecondary), this.m_ChaosChange);
			}
			sound = "Play_sfx_gui_chaos_decrease";
		}
		if (newChaos > 0)
		{
			messageDetails = GameFlow.Instance.GetChaosSummaryString(newChaos);
		}
		// Both handles are reset first, so CloseChaosIncr only stops coroutines that this show
		// started.
		_mi.m_FlashChaosMeter = null;
		_mi.m_FlashChaosEvent = null;
		if (currentChaos > 0 || chaosChange > 0)
		{
			_mi.m_FlashChaosMeter = base.StartCoroutine(uiGameTrackerHUD.Instance.FlashChaosCoroutine(currentChaos, chaosChange));
		}
		if (newChaos < 0)
		{
			_mi.m_FlashChaosEvent = base.StartCoroutine(uiGameTrackerHUD.Instance.m_ConveyorBelt.FlashFirstChaosCR());
		}
		// The close delegate is null, and the close flag false, on clients that may not close, so
		// they only watch until a remote close arrives.
		FTKUI.Instance.EnablePortraitMessage(gameDef.m_GeneralMessageTalker, gameDef.m_GeneralMessageUserNPC, FTKUI.GetPortraitMessageObjectiveString(messageObjective, text, messageDetails), _mi.GetCloseFunc(), 0.5f, GameLogic.Instance.GetCurrentCOW().gameObject, sound, true, _mi.HasCloseFunc());
	}
	
	/// <summary>
	/// Applies the delta saved at show time to GameFlow's chaos value as it is now, not to the
	/// value passed to the show. Example: m_Chaos 2 and delta +1 call SetChaos(3); delta -2 calls
	/// ReduceChaos(2) instead.
	/// </summary>
	public void CloseChaosIncr(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (GameLogic.Instance.IsSinglePlayer() && GameFlow.Instance.GameDif.m_ChaosType == GameLogic.EventType.Chaos)
		{
			FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Chaos, false, true);
		}
		if (!MessageCoordinator.IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		if (_mi.m_FlashChaosMeter != null)
		{
			base.StopCoroutine(_mi.m_FlashChaosMeter);
		}
		if (_mi.m_FlashChaosEvent != null)
		{
			base.StopCoroutine(_mi.m_FlashChaosEvent);
		}
		// newChaos is only used on the non-negative path; reductions go through ReduceChaos with
		// the positive amount.
		int newChaos = GameFlow.Instance.m_Chaos + this.m_ChaosChange;
		if (this.m_ChaosChange >= 0)
		{
			GameFlow.Instance.SetChaos(newChaos);
		}
		else
		{
			GameFlow.Instance.ReduceChaos(-this.m_ChaosChange);
		}
	}

	/// <summary>
	/// The statue text key is built from the current quest talker's ID name, so each talker needs
	/// its own localized entry.
	/// </summary>
	public void ShowChaosStatueMsg(MessageCoordinator.MessageInstance _mi, params object[] arguments)
	{
		_mi.m_MessageType = MessageType.ChaosStatue;
		FTK_talkingHead.ID currentQuestTalker = GameEventManager.Instance.GetCurrentQuestTalker();
		string currentQuestUserNPC = GameEventManager.Instance.GetCurrentQuestUserNPC();
		string keyInfoRichText = FTKHub.Localized<TextStory>("STR_" + currentQuestTalker + "VexorStatue");
		string sound = "Play_gui_ex_text_dsplay";
		FTKUI.Instance.EnablePortraitMessage(currentQuestTalker, currentQuestUserNPC, FTKUI.GetPortraitMessageObjectiveString(keyInfoRichText, string.Empty, string.Empty), _mi.GetCloseFunc(), 0.5f, GameLogic.Instance.GetCurrentCOW().gameObject, sound, true, _mi.HasCloseFunc());
	}

	public void CloseChaosStatueMsg(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		if (!MessageCoordinator.IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// _arguments[1] is the HexLandID of the discovered POI and _arguments[2] an optional
	/// localization key; the casts need exactly these boxed types, or they throw
	/// InvalidCastException.
	/// </summary>
	public void ShowFindPoi(MessageCoordinator.MessageInstance _mi, params object[] _arguments)
	{
		AudioManager.Instance.StopBoatMoveSound();
		int poiIndex = (int)_arguments[0];
		HexLandID hexLandID = (HexLandID)_arguments[1];
		string keyID = (string)_arguments[2];
		// The current character's animation is frozen while the message shows; CloseFindPoi sets
		// the speed back to 1.
		GameLogic.Instance.GetCurrentCOW().m_Avatar.m_Animator.speed = 0f;
		HexLand hexLand = hexLandID.GetHexLand();
		MiniHexInfo mhi = hexLand.GetPOI();
		mhi.FindPoi(true, true);
		string text = string.Empty;
		QuestLogicBase currentQuest = GameEventManager.Instance.GetCurrentQuest();
		List<QuestDestInfo> list = new List<QuestDestInfo>();
		if (currentQuest != null)
		{
			list = currentQuest.GetDestinationInfos();
		}
		GameStage cappedStage = GameLogic.Instance.GetGameDef().GetCappedStage(mhi.m_HexLand.m_HexInfo.m_Realm, mhi.m_HexLand.m_HexInfo.m_StageIndex);
		int xpReward = cappedStage.GetXpReward(GameStage.GenericRewardTier.VeryLow, FTK_progressionTier.ID.None);
		// The XP reward, from the very-low tier of the hex's capped stage, is applied only on the
		// client that owns the current character.
		if (GameLogic.Instance.GetCurrentCOW().IsOwner)
		{
			GameLogic.Instance.GetCurrentCOW().m_CharacterStats.UpdateXP(xpReward, true, true);
		}
		FTK_talkingHead.ID id = GameLogic.Instance.GetGameDef().GetGameStage().m_RegionalMessageTalker;
		string userNPC = GameLogic.Instance.GetGameDef().GetGameStage().m_RegionalMessageUserNPC;
		bool isQuestDestination = false;
		// Destinations are compared by HexLand reference; a match switches the talker to the
		// current quest's talker and highlights the hex.
		foreach (QuestDestInfo destInfo in list)
		{
			if (destInfo.m_HexLand == hexLand)
			{
				isQuestDestination = true;
				break;
			}
		}
		// Text priority: a quest destination uses the talker's found-objective string; with no key
		// a haunt names its scourge and any other POI uses the random-POI string; otherwise the
		// given key is used. Each string is formatted with the coloured POI name.
		if (isQuestDestination)
		{
			id = GameEventManager.Instance.GetCurrentQuestTalker();
			mhi.HighlightHex(true, true);
			string keyInfoRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, mhi.GetPOIDisplayValue());
			text = FTKHub.Localized<TextMisc>(FTK_talkingHeadDB.Get(id).m_FoundQuestObjective);
			text = string.Format(text, keyInfoRichText);
		}
		else if (string.IsNullOrEmpty(keyID))
		{
			if (mhi is MiniHexHaunt)
			{
				MiniHexHaunt miniHexHaunt = (MiniHexHaunt)mhi;
				string keyInfoRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_ScourgeColor, true, miniHexHaunt.GetPOIDisplayValue());
				string scourgeRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_ScourgeColor, true, FTK_enemyCombatDB.GetDB().GetEntry(miniHexHaunt.GetHauntDBEntry().m_Scourge).GetEnemyDisplay());
				text = FTKHub.Localized<TextMisc>("STR_FindPoiHaunt");
				text = string.Format(text, keyInfoRichText, scourgeRichText);
			}
			else
			{
				string keyInfoRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, mhi.GetPOIDisplayValue());
				text = FTKHub.Localized<TextMisc>(FTK_talkingHeadDB.Get(id).m_FoundRandomPoi);
				text = string.Format(text, keyInfoRichText);
			}
		}
		else
		{
			string keyInfoRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, mhi.GetPOIDisplayValue());
			text = FTKHub.Localized<TextMisc>(keyID);
			text = string.Format(text, keyInfoRichText);
		}
		string foundInfoString = mhi.GetFoundInfoString();
		string messageDetails = string.Empty;
		FTKHub.Instance.m_CameraShakeManager.CameraShake(1, FTKHub.Instance.m_OverworldCamera);
		AudioManager.Instance.AudioEvent("Play_gui_ex_poi_location_reveal", null);
		// No focus object is passed here; the camera is moved onto the POI by its follow helper
		// just below.
		FTKUI.Instance.EnablePortraitMessage(id, userNPC, FTKUI.GetPortraitMessageObjectiveString(text, messageDetails, foundInfoString), _mi.GetCloseFunc(), 0.5f, null, "Play_gui_ex_text_dsplay", true, _mi.HasCloseFunc());
		mhi.m_FollowHelper.SetCameraTarget(true);
	}

	/// <summary>
	/// Undoes the discovery view on every client: the remote okay press, the camera shift, the
	/// camera back on the current character, and the animation speed back to 1.
	/// </summary>
	public void CloseFindPoi(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (!MessageCoordinator.IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		GameLogic.Instance.GetCurrentCOW().SetCameraTarget(true);
		GameLogic.Instance.GetCurrentCOW().m_Avatar.m_Animator.speed = 1f;
	}

	/// <summary>
	/// _arguments holds the quest ID and the QuestMessageType. A Complete message marks the quest
	/// completed and refreshes the story goals first; m_UserData then stores [type, showConfirm]
	/// for CloseQuestMessage and the open checks.
	/// </summary>
	public void ShowQuestMessage(MessageCoordinator.MessageInstance _mi, params object[] _arguments)
	{
		uiQuestMarkerManager.Instance.m_CanvasGroup.ignoreParentGroups = true;
		Action funcOnCompleted = _mi.GetCloseFunc();
		Action<ContinueFSM, int> funcOnPartCompleted = _mi.GetClosePartFunc();
		bool useCOWPortrait = false;
		useCOWPortrait = _mi.HasCloseFunc();
		int id = (int)_arguments[0];
		QuestLogicBase questByID = GameLogic.Instance.GetQuestByID(id);
		GameEventManager.QuestMessageType questMessageType = (GameEventManager.QuestMessageType)_arguments[1];
		if (questMessageType == GameEventManager.QuestMessageType.Complete)
		{
			questByID.m_IsCompleted = true;
			uiGameTrackerHUD.Instance.SetStoryQuestGoals(GameLogic.Instance.GetGameDef().GetGameStage(), -1);
		}
		bool showConfirm = true;
		// A Start message for a quest flagged with no confirm message shows no confirm dialog, so
		// later code must neither wait for it nor press it.
		if (questMessageType == GameEventManager.QuestMessageType.Start && questByID.m_QuestDef.m_NoQuestConfirmMsg)
		{
			showConfirm = false;
		}
		_mi.m_UserData = new object[]
		{
			questMessageType,
			showConfirm
		};
		// The instance ID is passed to the presenter; CheckStoryQuestOpenPart compares it with
		// MessagePresenter.m_MessageInstanceID to make sure the presenter is showing this message.
		MessagePresenter.Instance.PresentMessage(_mi.m_ID, funcOnCompleted, funcOnPartCompleted, questByID, questMessageType, useCOWPortrait);
	}

	public void ShowEngageMessage(MessageCoordinator.MessageInstance _mi, params object[] _arguments)
	{
		uiQuestMarkerManager.Instance.m_CanvasGroup.ignoreParentGroups = true;
		Action funcOnCompleted = _mi.GetCloseFunc();
		Action<ContinueFSM, int> funcOnPartCompleted = _mi.GetClosePartFunc();
		bool useCOWPortrait = false;
		useCOWPortrait = _mi.HasCloseFunc();
		// The Engage type with false means CloseQuestMessage presses nothing and
		// CheckStoryQuestOpen returns true at once, leaving page closes as the only synchronised
		// steps.
		_mi.m_UserData = new object[]
		{
			GameEventManager.QuestMessageType.Engage,
			false
		};
		// _arguments[0] picks the subtype, and _arguments[1] is an enum ID of that subtype, sent
		// to the presenter as int; SessionDialogue needs no ID and sends -1.
		MessageCoordinator.EngageMessageType engageMessageType = (MessageCoordinator.EngageMessageType)_arguments[0];
		if (engageMessageType == MessageCoordinator.EngageMessageType.EnemySet)
		{
			FTK_enemySet.ID enemySetID = (FTK_enemySet.ID)_arguments[1];
			MessagePresenter.Instance.PresentMessage(_mi.m_ID, funcOnCompleted, funcOnPartCompleted, MessageCoordinator.EngageMessageType.EnemySet, (int)enemySetID, useCOWPortrait);
		}
		else if (engageMessageType == MessageCoordinator.EngageMessageType.DungeonMiniEncounterStart || engageMessageType == MessageCoordinator.EngageMessageType.DungeonMiniEncounterEnd)
		{
			FTK_dungeonEncounter.ID encounterID = (FTK_dungeonEncounter.ID)_arguments[1];
			MessagePresenter.Instance.PresentMessage(_mi.m_ID, funcOnCompleted, funcOnPartCompleted, engageMessageType, (int)encounterID, useCOWPortrait);
		}
		else if (engageMessageType == MessageCoordinator.EngageMessageType.MessageID)
		{
			FTK_Message.ID messageID = (FTK_Message.ID)_arguments[1];
			MessagePresenter.Instance.PresentMessage(_mi.m_ID, funcOnCompleted, funcOnPartCompleted, engageMessageType, (int)messageID, useCOWPortrait);
		}
		else if (engageMessageType == MessageCoordinator.EngageMessageType.SessionDialogue)
		{
			MessagePresenter.Instance.PresentMessage(_mi.m_ID, funcOnCompleted, funcOnPartCompleted, engageMessageType, -1, useCOWPortrait);
		}
	}

	public void ShowPreEncounterMessage(MessageCoordinator.MessageInstance _mi, params object[] _arguments)
	{
		uiQuestMarkerManager.Instance.m_CanvasGroup.ignoreParentGroups = true;
		Action funcOnCompleted = _mi.GetCloseFunc();
		Action<ContinueFSM, int> funcOnPartCompleted = _mi.GetClosePartFunc();
		bool useCOWPortrait = false;
		useCOWPortrait = _mi.HasCloseFunc();
		int id = (int)_arguments[0];
		QuestLogicBase questByID = GameLogic.Instance.GetQuestByID(id);
		GameEventManager.QuestMessageType questMessageType = (GameEventManager.QuestMessageType)_arguments[1];
		// Always stores true for the confirm flag, so a Start pre-encounter message always waits
		// for the quest confirm dialog and presses it on remote clients.
		_mi.m_UserData = new object[]
		{
			questMessageType,
			true
		};
		MessagePresenter.Instance.PresentMessage(_mi.m_ID, funcOnCompleted, funcOnPartCompleted, questByID, questMessageType, useCOWPortrait);
	}

	/// <summary>
	/// Only remote clients act here, and only for Start messages with a confirm dialog, where they
	/// press the confirm dialog's okay button to follow the client that closed it.
	/// </summary>
	public void CloseQuestMessage(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (!MessageCoordinator.IsSenderLocal(_sender))
		{
			object[] array = (object[])_mi.m_UserData;
			GameEventManager.QuestMessageType questMessageType = (GameEventManager.QuestMessageType)array[0];
			if (questMessageType == GameEventManager.QuestMessageType.Start)
			{
				bool showConfirm = (bool)array[1];
				if (showConfirm)
				{
					FTKUI.Instance.m_QuestConfirm.UseOkayButton();
				}
			}
		}
	}

	/// <summary>
	/// Both branches continue the page continuation; remote clients first press the portrait okay
	/// button, except on pages whose talker is game code, which have no portrait dialog to press.
	/// </summary>
	public void CloseQuestMessagePart(MessageCoordinator.MessageInstance _mi, int _sender, ContinueFSM _cfsm, int _pageIndex)
	{
		if (!MessageCoordinator.IsSenderLocal(_sender))
		{
			if (!MessagePresenter.Instance.IsMessageTalkerGameCode(_pageIndex))
			{
				FTKUI.Instance.m_PortraitMessage.UseOkayButton();
			}
			_cfsm.Continue(null);
		}
		else
		{
			_cfsm.Continue(null);
		}
	}

	/// <summary>
	/// Open check for the whole quest message: only Start messages with a confirm dialog wait, for
	/// the confirm dialog to be fully open. Start without confirm, Complete and Engage return true
	/// at once.
	/// </summary>
	private bool CheckStoryQuestOpen(MessageCoordinator.MessageInstance _mi)
	{
		object[] array = (object[])_mi.m_UserData;
		GameEventManager.QuestMessageType questMessageType = (GameEventManager.QuestMessageType)array[0];
		if (questMessageType == GameEventManager.QuestMessageType.Start)
		{
			bool showConfirm = (bool)array[1];
			return !showConfirm || this.CheckQuestConfirmOpen(_mi);
		}
		return true;
	}

	/// <summary>
	/// A page counts as open only while the presenter shows this instance. For a game-code page it
	/// waits until the presenter has moved past it (page 2 is open once the current page is 3); for
	/// other pages it waits for the portrait dialog.
	/// </summary>
	private bool CheckStoryQuestOpenPart(MessageCoordinator.MessageInstance _mi, int _pageIndex)
	{
		object[] array = (object[])_mi.m_UserData;
		GameEventManager.QuestMessageType questMessageType = (GameEventManager.QuestMessageType)array[0];
		return MessagePresenter.Instance.m_MessageInstanceID == _mi.m_ID && ((!MessagePresenter.Instance.IsMessageTalkerGameCode(_pageIndex)) ? this.CheckPortraitMessageOpen(_mi) : (MessagePresenter.Instance.m_CurrentPageIndex > _pageIndex));
	}

	public void ShowStoryIntroCycle(MessageCoordinator.MessageInstance _mi, params object[] _arguments)
	{
		// The last argument tells the intro whether this client started it.
		uiStartGame.Instance.m_StoryIntroCycle.ShowStory(_mi.GetCloseFunc(), _mi.GetClosePartFunc(), MessageCoordinator.IsSenderLocal(_mi.m_Initator));
	}

	/// <summary>
	/// Every client advances the intro one page, whoever sent the close; the page continuation
	/// passed in is not continued here.
	/// </summary>
	public void CloseStoryIntroCyclePart(MessageCoordinator.MessageInstance _mi, int _sender, ContinueFSM _cfsm, int _pageIndex)
	{
		uiStartGame.Instance.m_StoryIntroCycle.FadeNextPage();
	}

	/// <summary>
	/// Side quests sync in two stages. Non-master clients report ready on the first key; the master
	/// registers a callback for the other clients' readiness and then runs ShowSideQuestMsgReady,
	/// which starts the second stage.
	/// </summary>
	public void ShowSideQuestMsg(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		int questID = (int)_args[0];
		_mi.m_MessageType = MessageType.SideQuestMessage;
		this.m_SideQuest = GameLogic.Instance.GetQuestByID(questID);
		if (IsMasterClient)
		{
			// Runs on the master once the other clients are ready, with the initiator and ID
			// captured from this instance.
			this.WaitForClientReadyNotSelf(MsgCoShowSideQuest, delegate
				{
					this.ShowSideQuestMsgReady(_mi.m_Initator, _mi.m_ID);
				});
		}
		else
		{
			ClientReady(MsgCoShowSideQuest);
		}
	}

	/// <summary>
	/// On the master it ties the second barrier to the instance's close function and relays this
	/// RPC to the other clients; every client then starts its own camera tour, which reports ready
	/// on the second key when it ends.
	/// </summary>
	[PunRPC]
	public void ShowSideQuestMsgReady(int _initiator, int _id)
	{
		// Looked up without waiting, unlike the close coroutines.
		MessageCoordinator.MessageInstance messageInstance = this.m_MessageInstances[_initiator][_id];
		if (IsMasterClient)
		{
			// The master's close delegate is non-null because SideQuestMessage may be closed by
			// the master client; the message closes through this barrier, not through a button.
			this.WaitForClientReady(MsgCoShowSideQuest2, messageInstance.GetCloseFunc());
			this.RPCAllButSelf("ShowSideQuestMsgReady", new object[]
				{
					_initiator,
					_id
				});
		}
		base.StartCoroutine(this.SideQuestCentreCameraCoroutine());
	}

	/// <summary>
	/// Returns true while the tour must keep waiting: the hex has no POI, it has only an airship
	/// air POI and no ground POI, the POI has no marker for the quest, or the marker has not landed
	/// yet.
	/// </summary>
	private bool WaitForMarkerAndPOI(HexLand _hl, int _questID)
	{
		if (_hl.GetPOI() == null)
		{
			return true;
		}
		if (_hl.m_AirPOI && _hl.m_AirPOI.m_MiniHexType == MiniHexInfo.MiniHexType.AirShip && _hl.m_POI == null)
		{
			return true;
		}
		MiniHexInfo poi = _hl.GetPOI();
		if (!poi.m_QuestMarkers.ContainsKey(_questID))
		{
			return true;
		}
		uiQuestMarker uiQuestMarker = poi.m_QuestMarkers[_questID];
		return !uiQuestMarker.m_MarkerLanded;
	}

	/// <summary>
	/// Tour of the side quest's destinations: after the presenter's initial delay it pans to each
	/// one in turn, waits for the camera to arrive, reveals it and waits a fixed gap, and it starts
	/// the quest at the first destination.
	/// </summary>
	private IEnumerator SideQuestCentreCameraCoroutine()
	{
		yield return new WaitForSeconds(MessagePresenter.Instance.m_InitialDelay);
		List<QuestDestInfo> destInfos = this.m_SideQuest.GetDestinationInfos();
		UnityEngine.Debug.Log("SideQuestCentreCameraCoroutine starting");
		for (int i = 0; i < destInfos.Count; i++)
		{
			QuestDestInfo destInfo = destInfos[i];
			OverworldCamera.Instance.m_RtsCamera.FollowPosition(destInfos[i].m_HexLand.transform.position, false, false);
			// The camera is treated as arrived once this check, built with 0.01, reports close
			// enough; it is polled each frame.
			CheckCameraToTargetDist checkDist = new CheckCameraToTargetDist(0.01f);
			UnityEngine.Debug.Log("SideQuestCentreCameraCoroutine 1");
			while (!checkDist.CloseEnough())
			{
				yield return null;
			}
			// Hidden destinations are panned to but not revealed.
			if (!destInfo.m_Hidden)
			{
				destInfo.m_HexLand.RevealNeighbor();
			}
			AudioManager.Instance.AudioEvent("Play_sfx_gui_reveal_sidequest", null);
			bool waitMarker = false;
			// The quest commences at the first destination only, which is also the only one that
			// waits for its marker to land.
			if (i == 0)
			{
				MessageCoordinator.gWaitForMarker = true;
				waitMarker = true;
				this.m_SideQuest.Commence();
			}
			if (waitMarker)
			{
				UnityEngine.Debug.Log("SideQuestCentreCameraCoroutine 2");
				while (this.WaitForMarkerAndPOI(destInfo.m_HexLand, this.m_SideQuest.m_QuestID))
				{
					yield return null;
				}
			}
			// Deadline on Time.time; with m_DelayBetweenLocation of 1, the loop yields frames for
			// about one scaled second.
			float delayForCameraToLocation = Time.time + MessagePresenter.Instance.m_DelayBetweenLocation;
			UnityEngine.Debug.Log("SideQuestCentreCameraCoroutine 3");
			while (Time.time < delayForCameraToLocation)
			{
				yield return null;
			}
			UnityEngine.Debug.Log("SideQuestCentreCameraCoroutine 4");
		}
		// Reports this client's tour as finished; once the master has seen all reports, its close
		// function ends the message.
		ClientReady(MsgCoShowSideQuest2);
		yield break;
	}

	/// <summary>
	/// Returns control after the tour: the back button and movement are enabled again, and the
	/// camera and location display go back to the current character.
	/// </summary>
	public void CloseSideQuestMsg(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		UnityEngine.Debug.Log("SideQuestCentreCameraCoroutine done");
		uiGetQuestMenu.Instance.m_BackButton.interactable = true;
		Movement.Instance.enabled = true;
		CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
		uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(currentCOW);
		currentCOW.SetCameraTarget(true);
	}

	/// <summary>
	/// Only clients that may close get a continuation and the cancel flag; the others show the same
	/// confirm dialog without one, and CloseQuestConfirm presses it for them.
	/// </summary>
	public void ShowQuestConfirm(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		int id = (int)_args[0];
		QuestLogicBase questByID = GameLogic.Instance.GetQuestByID(id);
		bool continueOnCancelCalled = false;
		ContinueFSM cfsm = null;
		if (_mi.HasCloseFunc())
		{
			continueOnCancelCalled = true;
			cfsm = new ContinueFSM(_mi.GetCloseFunc(), ContinueFSM.WaitClients.Self);
		}
		string title = FTKHub.Localized<TextMisc>("STR_quest");
		FTKUI.Instance.m_QuestConfirm.InitializeMessage(FTKInput.InputMode.InGameUI, questByID, title, continueOnCancelCalled, cfsm, 0.5f);
	}

	public void CloseQuestConfirm(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (!MessageCoordinator.IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_QuestConfirm.UseOkayButton();
		}
	}

	/// <summary>
	/// _args[0] is the text and _args[1] the time scale; the unboxing cast needs a boxed float, so
	/// an int or double argument throws InvalidCastException.
	/// </summary>
	public void ShowGlobalMessage(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		string message = (string)_args[0];
		float timeScale = (float)_args[1];
		// GlobalMessage may be closed by anyone, so every client has a close delegate to wrap
		// here.
		ContinueFSM continueFSM = new ContinueFSM(_mi.GetCloseFunc(), ContinueFSM.WaitClients.Self);
		FTKUI.Instance.EnableGlobalMessage(message, continueFSM, timeScale, FTKInput.InputMode.SystemUI, true, false);
	}

	public void CloseGlobalMessage(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (!MessageCoordinator.IsSenderLocal(_sender) && !_mi.m_Closed)
		{
			FTKUI.Instance.m_GlobalMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// Like ShowGlobalMessage, but the text is resolved from an OnlineText on each client, and only
	/// clients that may close get a continuation and a closable dialog.
	/// </summary>
	public void ShowGlobalMessageCOW(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		OnlineText onlineText = (OnlineText)_args[0];
		float timeScale = (float)_args[1];
		ContinueFSM continueFSM = null;
		if (_mi.HasCloseFunc())
		{
			continueFSM = new ContinueFSM(_mi.GetCloseFunc(), ContinueFSM.WaitClients.Self);
		}
		string message = onlineText.GetText();
		FTKUI.Instance.EnableGlobalMessage(message, continueFSM, timeScale, FTKInput.InputMode.InGameUI, _mi.HasCloseFunc(), false);
	}

	public void CloseGlobalMessageCOW(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (!MessageCoordinator.IsSenderLocal(_sender) && !_mi.m_Closed)
		{
			FTKUI.Instance.m_GlobalMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// The activate text, effect text and talker all come from the haunt's ID string, so each haunt
	/// needs matching localization entries and talker enum values.
	/// </summary>
	public void ShowHauntMessage(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		HexLandID hexLandID = (HexLandID)_args[0];
		MiniHexHaunt miniHexHaunt = (MiniHexHaunt)hexLandID.GetHexLand().GetPOI();
		string text = FTKHub.Localized<TextCharacters>("STR_" + miniHexHaunt.GetIDString() + "Activate");
		string messageDetails = FTKHub.Localized<TextMisc>("STR_GlobalEffect");
		string effectText = FTKHub.Localized<TextInfo>("STR_" + miniHexHaunt.GetIDString() + "Effect");
		effectText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_ScourgeColor, true, effectText);
		FTK_talkingHead.ID talker = FTK_talkingHead.GetEnum(miniHexHaunt.GetIDString());
		FTKUI.Instance.EnablePortraitMessage(talker, string.Empty, FTKUI.GetPortraitMessageObjectiveString(text, messageDetails, effectText), _mi.GetCloseFunc(), 1f, miniHexHaunt.gameObject, "Play_gui_ex_text_dsplay", _mi.HasCloseFunc(), true);
	}

	public void CloseHauntMessage(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (!MessageCoordinator.IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// Moves the camera to the store's hex and reveals it; only the client for which this component
	/// reports IsOwner asks GameFlowMC to spawn the mini-encounter hex there, so the spawn is
	/// requested once.
	/// </summary>
	public void SpawnLoreStoreStore(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		HexLandID hexLandID = (HexLandID)_args[0];
		HexLand hexLand = hexLandID.GetHexLand();
		if (hexLand)
		{
			OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0.15f;
			OverworldCamera.Instance.m_RtsCamera.JumpTo(hexLand.gameObject, false);
			hexLand.RevealNeighbor();
			if (IsOwner)
			{
				GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", new object[]
					{
						hexLand.m_ParentIndex,
						hexLand.m_Index,
						135,
						true,
						false
					});
			}
			string keyInfoRichText = FTKHub.Localized<TextCharacters>("STR_LoreStoreStoreActivate");
			string messageDetails = FTKHub.Localized<TextMisc>(string.Empty);
			string text = FTKHub.Localized<TextInfo>(string.Empty);
			FTKUI.Instance.EnablePortraitMessage(FTK_talkingHead.ID.LoreStoreMerchant, string.Empty, FTKUI.GetPortraitMessageObjectiveString(keyInfoRichText, messageDetails, text), _mi.GetCloseFunc(), 1f, hexLand.gameObject, "Play_gui_ex_text_dsplay", _mi.HasCloseFunc(), true);
		}
		else
		{
			UnityEngine.Debug.LogError("No HexLand received!");
			_mi.GetCloseFunc()();
		}
	}

	/// <summary>
	/// Resets the camera shift set at spawn time, and presses the portrait okay button on remote
	/// clients.
	/// </summary>
	public void CloseLoreStoreStore(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		if (!MessageCoordinator.IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// _args holds an OnlineText for the body, a talking-head ID and a string for the second
	/// portrait parameter; the text is resolved on each client.
	/// </summary>
	public void ShowPortraitMessage(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		OnlineText onlineText = (OnlineText)_args[0];
		FTK_talkingHead.ID talker = (FTK_talkingHead.ID)_args[1];
		string messageDetails = (string)_args[2];
		string text = onlineText.GetText();
		FTKUI.Instance.EnablePortraitMessage(talker, messageDetails, text, _mi.GetCloseFunc(), 1f, GameLogic.Instance.GetCurrentCOW().gameObject, "Play_gui_ex_text_dsplay", _mi.HasCloseFunc(), true);
	}

	public void ClosePortraitMessage(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (!MessageCoordinator.IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// Shows the end-game tutorial; only clients that may close wire a continuation to resume after
	/// the next flasher.
	/// </summary>
	public void ShowEndGameMessage(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EndGame, true, _mi.HasCloseFunc());
		if (_mi.HasCloseFunc())
		{
			FTKHelp.FTKTutorial.Instance.ResumeAfterNextFlasher(new ContinueFSM(_mi.GetCloseFunc(), ContinueFSM.WaitClients.Self));
		}
	}

	/// <summary>
	/// The client that closed drives the quest-status state machine on with "Continue"; remote
	/// clients only close their tutorial.
	/// </summary>
	public void CloseEndGameMessage(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (MessageCoordinator.IsSenderLocal(_sender))
		{
			GameEventManager.Instance.m_CheckQuestStatusFSM.SendEvent("Continue");
		}
		else
		{
			FTKHelp.FTKTutorial.Instance.CloseCurrentTutorial();
		}
	}

	/// <summary>
	/// Uses the payload-carrying close, so the result from the reward menu travels through
	/// CoordinateMsgClose_1 and ends as the caller's continuation argument.
	/// </summary>
	public void ShowChooseReward(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
		OnlineText onlineText = (OnlineText)_args[0];
		string message = onlineText.GetText();
		FTK_chooseReward.ID reward = (FTK_chooseReward.ID)_args[1];
		FTKUI.Instance.m_ChooseRewardMenu.InitializeFromDatabase(message, currentCOW, reward, new ContinueFSM(_mi.GetCloseFunc_1(), ContinueFSM.WaitClients.Self));
	}

	/// <summary>
	/// Remote clients finish and close their copy of the menu, following the client that made the
	/// choice.
	/// </summary>
	public void CloseChooseRewardMenu(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (!MessageCoordinator.IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_ChooseRewardMenu.ClickFinished();
			FTKUI.Instance.m_ChooseRewardMenu.Close();
		}
	}

	/// <summary>
	/// The quest for _args[0] must be a MultiQuestLogic with a MultiQuestDef; the as casts give
	/// null for other quest types, and the next line then fails.
	/// </summary>
	public void ShowPlayerChooseQuest(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		int id = (int)_args[0];
		MultiQuestLogic multiQuestLogic = GameLogic.Instance.GetQuestByID(id) as MultiQuestLogic;
		MultiQuestDef multiQuestDef = multiQuestLogic.m_QuestDef as MultiQuestDef;
		string title = FTKHub.Localized<TextQuest>(multiQuestDef.m_ChoiceMenuTitleString);
		FTKUI.Instance.m_ChooseRewardMenu.InitializeFromChooseQuest(title, GameLogic.Instance.GetCurrentCOW(), id, _mi.HasCloseFunc(), new ContinueFSM(_mi.GetCloseFunc_1(), ContinueFSM.WaitClients.Self));
	}

	/// <summary>
	/// RPC that opens or shuts the encounter menu on each client. Opening resets the shutdown guard
	/// and takes non-owning spectators out of spectator mode; ShutEncounterMenuCR puts them back.
	/// </summary>
	[PunRPC]
	public void ShowEncounterMenu(bool _isOpen, bool _isRevival, HexLandID _hexID, uiEnemyPoiMenu.Mode _enemyMode, ContinueFSM _cfsm)
	{
		CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
		if (_isOpen)
		{
			this.m_ShutdownCR_Running = false;
			if (!currentCOW.IsOwner && GameFlow.Instance.m_SpectatorMode)
			{
				Movement.Instance.StopSpectator(true);
			}
			base.StartCoroutine(this.ShowEncounterMenuCR(_isRevival, _hexID, _enemyMode, _cfsm));
		}
		else
		{
			base.StartCoroutine(this.ShutEncounterMenuCR(currentCOW));
		}
	}

	/// <summary>
	/// Waits until the current character is on the target hex on this client, so the menu opens for
	/// the right location even if the move has not finished here yet.
	/// </summary>
	private IEnumerator ShowEncounterMenuCR(bool _isRevival, HexLandID _hexID, uiEnemyPoiMenu.Mode _enemyMode, ContinueFSM _cfsm)
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		while (cow.m_HexLand.GetHexLandID() != _hexID)
		{
			yield return null;
		}
		if (cow.m_HexLand.GetPOI())
		{
			if (cow.m_HexLand.GetPOI().m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || cow.m_HexLand.GetPOI().m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
			{
				FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Mode = _enemyMode;
			}
		}
		cow.m_HadEncounterThisHex = true;
		// Only the owner gets the real continuation; other clients get a local WaitClients.Self
		// one, so their menus do not drive the shared flow.
		if (cow.IsOwner)
		{
			FTKUI.Instance.m_EncounterMenu.m_ContinueFSM = _cfsm;
		}
		else
		{
			FTKUI.Instance.m_EncounterMenu.m_ContinueFSM = new ContinueFSM(ContinueFSM.WaitClients.Self);
		}
		if (_isRevival)
		{
			FTKUI.Instance.m_EncounterMenu.m_MenuFSM.SendEvent("initializeRevival");
		}
		else
		{
			FTKUI.Instance.m_EncounterMenu.m_MenuFSM.SendEvent("initialize");
		}
		yield break;
	}

	/// <summary>
	/// The first call after an open waits for the menu state machine to reach EnableMenu or Revival
	/// Menu and for the sub-panel zoom to finish; for non-owners it restores the other panel's
	/// input and spectator mode, then sends menuFinished. Later calls only yield a frame.
	/// </summary>
	private IEnumerator ShutEncounterMenuCR(CharacterOverworld _cow)
	{
		if (!this.m_ShutdownCR_Running)
		{
			this.m_ShutdownCR_Running = true;
			while (FTKUI.Instance.m_EncounterMenu.m_MenuFSM.ActiveStateName != "EnableMenu" && FTKUI.Instance.m_EncounterMenu.m_MenuFSM.ActiveStateName != "Revival Menu")
			{
				yield return null;
			}
			while (!FTKUI.Instance.m_EncounterMenu.m_ActiveSubPanel.m_ZoomFinished)
			{
				yield return null;
			}
			if (!_cow.IsOwner)
			{
				CanvasGroup cg = uiCanvasGroupOtherPanel.Instance.GetComponent<CanvasGroup>();
				cg.interactable = true;
				cg.blocksRaycasts = true;
				if (GameFlow.Instance.m_SpectatorMode)
				{
					Movement.Instance.StartSpectator();
				}
			}
			FTKUI.Instance.m_EncounterMenu.m_MenuFSM.SendEvent("menuFinished");
		}
		else
		{
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Mirrors a button choice on this client's encounter sub-panel to every other client.
	/// </summary>
	public void SelectEncounterAction(SubPanelBaseBase.ButtonID _bid, object[] _params)
	{
		this.RPCAllButSelf("SelectEncounterActionRPC", new object[]
			{
				_bid,
				_params
			});
	}

	[PunRPC]
	public void SelectEncounterActionRPC(SubPanelBaseBase.ButtonID _bid, object[] _params)
	{
		// Ignored on clients with no active sub-panel.
		if (FTKUI.Instance.m_EncounterMenu.m_ActiveSubPanel)
		{
			FTKUI.Instance.m_EncounterMenu.m_ActiveSubPanel.RemoteButtonSelected(_bid, _params);
		}
	}

	/// <summary>
	/// Only clients that may close pass a continuation and the closable flag to the summary screen.
	/// </summary>
	public void ShowSummaryScreen(MessageCoordinator.MessageInstance _mi, params object[] _args)
	{
		ContinueFSM cfsm = null;
		HexLandID hexLand = (HexLandID)_args[0];
		if (_mi.HasCloseFunc())
		{
			cfsm = new ContinueFSM(_mi.GetCloseFunc(), ContinueFSM.WaitClients.Self);
		}
		uiSummaryScreen.Instance.Show(hexLand, cfsm, _mi.HasCloseFunc());
	}

	/// <summary>
	/// Remote clients close their summary screen to follow the client that closed it.
	/// </summary>
	public void CloseSummaryScreen(MessageCoordinator.MessageInstance _mi, int _sender)
	{
		if (!MessageCoordinator.IsSenderLocal(_sender) && !_mi.m_Closed)
		{
			uiSummaryScreen.Instance.CloseSummary();
		}
	}

	public bool CheckSummarScreenOpen(MessageCoordinator.MessageInstance _mi)
	{
		return uiSummaryScreen.Instance.IsOpen();
	}

	/// <summary>
	/// Broadcasts the dungeon-encounter legend state, including this client, with the character's
	/// player ID so each client can resolve it.
	/// </summary>
	public void ShowSlotLegendDungeonEncounterText(bool _open, CharacterOverworld _cow, FTK_dungeonMiniEncounter.ID _id, object[] _o)
	{
		this.RPCAllSelf("ShowSlotLegendDungeonEncounterTextRPC", new object[]
			{
				_open,
				_cow.m_FTKPlayerID,
				_id,
				_o
			});
	}

	[PunRPC]
	public void ShowSlotLegendDungeonEncounterTextRPC(bool _open, FTKPlayerID _cowID, FTK_dungeonMiniEncounter.ID _id, object[] _o)
	{
		CharacterOverworld characterOverworldByFID = FTKHub.Instance.GetCharacterOverworldByFID(_cowID);
		if (_open)
		{
			string messageTitle = FTKHub.Localized<TextMenu>(FTK_dungeonMiniEncounterDB.Get(_id).m_DisplayButton);
			string empty = string.Empty;
			// _o depends on the encounter: Sanctum expects [sanctum stats ID, epic flag] and
			// StoneHero expects [type as int]. Any other encounter is logged and shows the title
			// with an empty body.
			switch (_id)
			{
			case FTK_dungeonMiniEncounter.ID.Sanctum:
			{
				FTK_sanctumStats.ID id = (FTK_sanctumStats.ID)_o[0];
				bool isEpic = (bool)_o[1];
				empty = MiniHexSanctum.GetSanctumModDisplay(id, isEpic);
				break;
			}
			case FTK_dungeonMiniEncounter.ID.StoneHero:
			{
				MiniHexStoneHero.StoneHeroType stoneHeroType = (MiniHexStoneHero.StoneHeroType)((int)_o[0]);
				empty = MiniHexStoneHero.GetTributeRewardString(stoneHeroType, characterOverworldByFID.m_HexLand.m_HexInfo.m_Realm, characterOverworldByFID.m_HexLand.m_HexInfo.m_StageIndex);
				// The gold tribute heading goes on its own line above the reward text.
				empty = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_Gold, true, FTKHub.Localized<TextMenu>("STR_PayTributeToReceive")) + "\r\n" + empty;
				break;
			}
			default:
				UnityEngine.Debug.Log(_id + " not supported");
				break;
			}
			uiSlotLegend.Instance.InitializeLegendDungeonEncounterTextLocal(messageTitle, empty);
		}
		else
		{
			uiSlotLegend.Instance.DisengageSlotLegend();
		}
	}

	/// <summary>
	/// A null character is sent as FTKPlayerID.Null with 0 spent focus, so the broadcast still
	/// works when no character is given.
	/// </summary>
	public void ShowSlotLegend(bool _open, CharacterOverworld _cow, FTK_slotOutput.ID _outputID, FTK_weaponStats2.SkillType _skill)
	{
		FTKPlayerID cowID = FTKPlayerID.Null;
		int spentFocus = 0;
		if (_cow)
		{
			cowID = _cow.m_FTKPlayerID;
			spentFocus = _cow.m_CharacterStats.SpentFocus;
		}
		this.RPCAllSelf("ShowSlotLegendRPC", new object[]
			{
				_open,
				cowID,
				spentFocus,
				_outputID,
				_skill
			});
	}

	[PunRPC]
	public void ShowSlotLegendRPC(bool _open, FTKPlayerID _cowID, int _spentFocus, FTK_slotOutput.ID _output, FTK_weaponStats2.SkillType _skill)
	{
		if (_open)
		{
			// Every client builds the legend from the values sent, rather than reading the
			// character's state on its own.
			uiSlotLegend.Instance.InitializeLegendLocal(_open, _cowID, _spentFocus, _output, _skill);
		}
		else
		{
			uiSlotLegend.Instance.DisengageSlotLegend();
		}
	}

	/// <summary>
	/// Open checks are polled every frame by the close coroutines on remote clients, and return
	/// true once the dialog has fully opened.
	/// </summary>
	private bool CheckPortraitMessageOpen(MessageCoordinator.MessageInstance _mi)
	{
		return FTKUI.Instance.m_PortraitMessage.m_IsFullyOpened;
	}

	private bool CheckQuestConfirmOpen(MessageCoordinator.MessageInstance _mi)
	{
		return FTKUI.Instance.m_QuestConfirm.m_IsFullyOpened;
	}

	private bool CheckGlobalMessageOpen(MessageCoordinator.MessageInstance _mi)
	{
		return FTKUI.Instance.m_GlobalMessage.m_IsFullyOpened;
	}

	private bool CheckSkipTurnUIOpen(MessageCoordinator.MessageInstance _mi)
	{
		return FTKUI.Instance.m_MovementSlots.m_Root.gameObject.activeSelf;
	}

	/// <summary>
	/// Per-type configuration, shared by every instance of that type: who may close, whether
	/// spectator mode pauses, and the callbacks CoordinateMsgRPC and the close coroutines call.
	/// </summary>
	public class MessageDefinition
	{
		public CanCloseBy m_CanCloseBy;

		public ContinueBy m_ContinueBy;

		public bool m_StopSpectator;

		public MessageCoordinator.InitiateFunc m_InitFunc;

		public Action<MessageCoordinator.MessageInstance, int> m_CloseFunc;

		public Action<MessageCoordinator.MessageInstance, int, ContinueFSM, int> m_ClosePartFunc;

		public MessageCoordinator.CheckIsOpenFunc m_CheckIsOpenFunc;

		public MessageCoordinator.CheckIsOpenPartFunc m_CheckIsPartOpenFunc;

		public object[] m_InitFuncParams;

		public MessageDefinition(MessageCoordinator.CanCloseBy _canCloseBy, MessageCoordinator.ContinueBy _continueBy, bool _stopSpectator)
		{
			this.m_CanCloseBy = _canCloseBy;
			this.m_ContinueBy = _continueBy;
			this.m_StopSpectator = _stopSpectator;
		}

		public void SetFunc(MessageCoordinator.InitiateFunc _initFunc, Action<MessageCoordinator.MessageInstance, int> _closeFunc, Action<MessageCoordinator.MessageInstance, int, ContinueFSM, int> _closePartFunc, MessageCoordinator.CheckIsOpenFunc _checkOpenFunc, MessageCoordinator.CheckIsOpenPartFunc _checkPartOpenFunc)
		{
			this.m_InitFunc = _initFunc;
			this.m_CloseFunc = _closeFunc;
			this.m_ClosePartFunc = _closePartFunc;
			this.m_CheckIsOpenFunc = _checkOpenFunc;
			this.m_CheckIsPartOpenFunc = _checkPartOpenFunc;
		}
	}

	/// <summary>
	/// One client's state for one coordinated message, found in m_MessageInstances by initiator and
	/// ID.
	/// </summary>
	public class MessageInstance
	{
		public Coroutine m_FlashChaosMeter;

		public Coroutine m_FlashChaosEvent;

		/// <summary>
		/// Continuation from the initiator's CoordinateMsg_CR; the close coroutine continues it
		/// once, with the close payload.
		/// </summary>
		public ContinueFSM m_ContiueFSM;

		/// <summary>
		/// Player ID of the client that started the message; together with m_ID it forms the
		/// instance key.
		/// </summary>
		public int m_Initator;

		public int m_ID;

		/// <summary>
		/// Set after the close function runs; later close requests see it and stop.
		/// </summary>
		public bool m_Closed;

		public MessageDefinition m_CurrentMD;

		public MessageType m_MessageType;

		/// <summary>
		/// Type-specific data from the show function, such as the [QuestMessageType, bool] pair for
		/// quest messages.
		/// </summary>
		public object m_UserData;

		/// <summary>
		/// The three global close delegates are set together in CoordinateMsgRPC, and only on
		/// clients allowed to close.
		/// </summary>
		public Action<MessageInstance> m_GlobalCloseFunc;

		public Action<MessageCoordinator.MessageInstance, object> m_GlobalCloseFunc_1;

		public Action<MessageCoordinator.MessageInstance, ContinueFSM, int> m_GlobalClosePartFunc;

		/// <summary>
		/// Wraps the close delegate as a parameterless Action bound to this instance, so UI code
		/// can close without knowing the instance; it returns null on clients that may not close.
		/// </summary>
		public Action GetCloseFunc()
		{
			if (this.m_GlobalCloseFunc != null)
			{
				return delegate
					{
						this.m_GlobalCloseFunc(this);
					};
			}
			return null;
		}

		/// <summary>
		/// Same wrapping for the close that carries a result; the result is passed through to
		/// CoordinateMsgClose_1.
		/// </summary>
		public Action<object> GetCloseFunc_1()
		{
			if (this.m_GlobalCloseFunc_1 != null)
			{
				return delegate(object _o)
					{
						this.m_GlobalCloseFunc_1(this, _o);
					};
			}
			return null;
		}

		/// <summary>
		/// Checks only the plain close delegate; since all three are assigned together, it also
		/// says whether the other two exist.
		/// </summary>
		public bool HasCloseFunc()
		{
			return this.m_GlobalCloseFunc != null;
		}

		/// <summary>
		/// Page-level variant: the UI passes the page's continuation and index, and the instance is
		/// bound here.
		/// </summary>
		public Action<ContinueFSM, int> GetClosePartFunc()
		{
			if (this.m_GlobalClosePartFunc != null)
			{
				return delegate(ContinueFSM d, int pageIndex)
					{
						this.m_GlobalClosePartFunc(this, d, pageIndex);
					};
			}
			return null;
		}

		public bool HasClosePartFunc()
		{
			return this.m_GlobalClosePartFunc != null;
		}
	}

	/// <summary>
	/// A follow-up message waiting in m_RequestQueue until the current chain completes.
	/// </summary>
	private class Request
	{
		public MessageType m_MessageType;

		public object[] m_Params;
	}

	/// <summary>
	/// Who may close a message, worked out per client in CoordinateMsgRPC.
	/// </summary>
	public enum CanCloseBy
	{
		Anyone,
		Initator,
		MasterClient,
		CurrentCOW
	}

	public enum ContinueBy
	{
		MasterClient,
		CurrentCOW
	}

	/// <summary>
	/// Picks how ShowEngageMessage reads _arguments[1] and which ID it sends to the presenter.
	/// </summary>
	public enum EngageMessageType
	{
		EnemySet,
		DungeonMiniEncounterStart,
		DungeonMiniEncounterEnd,
		MessageID,
		SessionDialogue
	}

	/// <summary>
	/// None is reported when no message is active and is set on an instance when it closes; None
	/// and StoryQuestWarning have no definitions registered in Awake.
	/// </summary>
	public enum MessageType
	{
		None,
		ChaosChange,
		StoryQuestWarning,
		ChaosStatue,
		POIDiscover,
		StoryQuestMessage,
		SideQuestMessage,
		SideQuestConfirm,
		StoryQuestConfirm,
		IntroStory,
		GlobalMessage,
		Haunt,
		GlobalMessageCOW,
		GeneralPortraitMsg,
		EndGameMessage,
		ChooseReward,
		CultDeviceReveal,
		EngageMessage,
		SummaryScreen,
		LoreStoreStore,
		PlayerChooseQuest,
		PreEncounterMessage
	}

	/// <summary>
	/// Signature of the show functions; they receive the arguments array sent with
	/// CoordinateMsgRPC.
	/// </summary>
	public delegate void InitiateFunc(MessageCoordinator.MessageInstance _mi, params object[] arguments);

	/// <summary>
	/// Polled each frame until it returns true; a remote close waits on it before running the close
	/// function.
	/// </summary>
	public delegate bool CheckIsOpenFunc(MessageCoordinator.MessageInstance _mi);

	/// <summary>
	/// Page-level open check, polled with the page index before the close-part function runs on
	/// remote clients.
	/// </summary>
	public delegate bool CheckIsOpenPartFunc(MessageCoordinator.MessageInstance _mi, int _pageIndex);
}
