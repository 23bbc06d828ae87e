/*
 * Runs the story-quest and side-quest flow of a networked game and the end-of-game sequences. When
 * the game starts or loads, it prepares the game definition and starts a quest loop FSM. Each
 * round it can advance to the next story quest, expire side quests and place chaos events on the
 * timeline belt. A quest check asks for a status check by RPC; the handler waits until the current
 * character stands on the requested hex, then fills the queue lists in SetupQuestCheck. The check
 * FSM then calls the Check* methods in turn, and each one consumes one queue entry and answers
 * with "next", "noMore", "Continue" or "complete".
 */
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using Newtonsoft.Json;
using UnityEngine;
using HutongGames.PlayMaker;
using FTKHelp;
using FTK;
using Google2u;

/// <summary>
/// Reached from code through Instance, and from PlayMaker through the global FSM object that Awake
/// sets.
/// </summary>
public class GameEventManager : GameLogicManagerBase
{
	/// <summary>
	/// Selects which story message MessageCoordinator shows for a quest. This class passes Pre,
	/// Start, Complete, PostReward, Post and PostStart alongside a quest ID.
	/// </summary>
	public enum QuestMessageType
	{
		Pre = 0,
		Post = 1,
		Start = 2,
		Complete = 3,
		Engage = 4,
		PostReward = 5,
		PostStart = 6,
		PlayerChoose = 7,
		PreEncounter = 8,
	}
	
	// state
	public PlayMakerFSM m_QuestLoopFSM;
	/// <summary>
	/// The check FSM whose states call the Check* methods. SetupQuestCheck enables it, and
	/// CheckQuestStatusDone and InitializeMC disable it. It receives the events "next", "noMore",
	/// "Continue" and "complete" from this class.
	/// </summary>
	public PlayMakerFSM m_CheckQuestStatusFSM;
	/// <summary>
	/// Written only through SetLastStageCompletedOnRoundMC, which syncs the member by name after
	/// each change.
	/// </summary>
	[ExplicitSync]
	[FTKSerialize]
	public int m_LastActCompletedOnRound;

	/// <summary>
	/// Zero means there is no story quest. GetNextStoryQuest sets it to 0 when no quest follows,
	/// and a load with 0 sends "Game Completed" in InitializeMC.
	/// </summary>
	[FTKSerialize]
	public int m_CurrentQuestID; // main story quest

	/// <summary>
	/// Set when a story quest starts, or when a completed sub-quest's multi-one master has a
	/// current pick. Every branch of CheckShowPostStartMessage resets it to 0.
	/// </summary>
	[System.NonSerialized]
	public int m_StartMessageQuestID; // main story quest that needs start message

	/// <summary>
	/// AcceptSideQuestRPC adds IDs here and rejects duplicates. UpdateTurnMC checks every listed
	/// quest for expiry each new round.
	/// </summary>
	[FTKSerialize]
	[System.NonSerialized]
	public System.Collections.Generic.List<int> m_SideQuestIDs = new System.Collections.Generic.List<int>();

	/// <summary>
	/// Holds the story quest ID and stage ID. GameDefinition.StartGame returns it on a new game and
	/// receives it back on a load.
	/// </summary>
	[System.NonSerialized]
	[FTKSerialize]
	public GameDefinition.Data m_GameDefData;

	/// <summary>
	/// Seconds that ShowQuestCompleteHudText waits after it spawns the hud text.
	/// </summary>
	public float m_QuestCompleteWaitTime = 1f;

	public List<string> m_ChaosHexMessages = new System.Collections.Generic.List<string>();

	/// <summary>
	/// The continuation given to SetupQuestCheck, run by ContinueFSMs when the check ends. It is
	/// null for the round-start check that GetNextStoryQuest runs.
	/// </summary>
	private ContinueFSM m_ContinueFSM = null;

	// not sync
	List<QuestLogicBase> m_CheckFetchItem = new List<QuestLogicBase>();
	/// <summary>
	/// Queue of Fetch and Fetch2 quests whose map markers CheckGetFetchStatus refreshes, one per
	/// FSM step.
	/// </summary>
	List<QuestLogicBase> m_CheckFetchStatus = new List<QuestLogicBase>();
	/// <summary>
	/// Completed quests. CheckQuestComplete and CheckShowLoots only read the front entry;
	/// CheckShowPostRewardMessage removes it, so all three steps see the same quest.
	/// </summary>
	List<QuestLogicBase> m_CheckQuestComplete = new List<QuestLogicBase>();
	List<QuestLogicBase> m_CheckShowLoots = new List<QuestLogicBase>();
	/// <summary>
	/// Quests that passed the post-reward step; RemoveQuests removes them from the game and then
	/// empties this list.
	/// </summary>
	List<QuestLogicBase> m_RemoveQuestList = new List<QuestLogicBase>();

	/// <summary>
	/// Reset by SetupQuestCheck and set by AddQuestToQueue. CheckQuestStatusComplete reads it to
	/// decide whether every client refreshes the quest tracker.
	/// </summary>
	bool m_QuestWasCompleted = false;

	/// <summary>
	/// Cached instance, filled on first use of Instance.
	/// </summary>
	static GameEventManager gGameEventManager;

	/// <summary>
	/// The quest whose completion message is showing, kept so the argument-less
	/// QuestCompleteMessageDelivered can choose between "complete" and "Continue".
	/// </summary>
	QuestLogicBase m_QuestCompleteMessageDelivered;

	public GameEventManager()
	{
	}

	/// <summary>
	/// Any exception thrown by the lookup becomes null. Callers treat null as "no story quest".
	/// </summary>
	public QuestLogicBase GetCurrentQuest()
	{
		try {
			return GameLogic.Instance.GetQuestByID(m_CurrentQuestID);
		} catch {
			return null;
		}
	}

	/// <summary>
	/// Same lookup as GetCurrentQuest, for m_StartMessageQuestID; an exception becomes null.
	/// </summary>
	public QuestLogicBase GetStartMessageQuest()
	{
		try {
			return GameLogic.Instance.GetQuestByID(m_StartMessageQuestID);
		} catch {
			return null;
		}
	}

	/// <summary>
	/// Created lazily by AddQuestDeliveryItem and drained one quest per call by
	/// CheckShowDeliveryItems. CheckStoryQuestStartMessage clears it.
	/// </summary>
	private List<QuestLogicBase> _giveQuestDeliveryItems { get; set; }

	protected override void Awake()
	{
		base.Awake ();

		// Publishes this component in the PlayMaker global "compGameEventManager" so FSM actions
		// can call its methods.
		HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmObject("compGameEventManager").Value = this;
		this.m_CurrentQuestID = 0;

	}

	/// <summary>
	/// Finds the first GameEventManager in the scene on first use and caches it. The result is null
	/// if none exists.
	/// </summary>
	public static GameEventManager Instance
	{
			get
			{
				if (gGameEventManager == null)
				{
					gGameEventManager = FindObjectOfType<GameEventManager>();
				}
				return gGameEventManager;
			}
	}

	// =========================
		public override void InitializeMC(GameDefinition _gameDef, bool _isLoadGame)
		{
			// Both paths disable the check FSM and enable the loop FSM first. A load restores the
			// game definition from m_GameDefData and reactivates its current quest definition,
			// then sends "Game Completed" or "Load Game". A new game creates the data, sets up a
			// dungeon start, resets chaos and the life pool, then sends "Start Game".
			m_CheckQuestStatusFSM.enabled = false;

			m_StartMessageQuestID = 0;
			m_QuestLoopFSM.enabled = true;

			if (_isLoadGame)
			{
				_gameDef.StartGame(m_GameDefData);

				QuestDefBase lastQuest = _gameDef.GetCurrentQuest();
				if (lastQuest != null)
					lastQuest.OnActivateQuestDef(_isLoadGame);

				if ( m_CurrentQuestID == 0 )
				{
					// we completed the "last" quest, so we need to move to the next stage/quest now
					m_QuestLoopFSM.SendEvent("Game Completed");
				} else	{
					m_QuestLoopFSM.SendEvent("Load Game");
				}

				// Passes the deserialized value back through the setter so it is synced again
				// after the load.
				SetLastStageCompletedOnRoundMC(m_LastActCompletedOnRound);
			}
			else
			{
				m_GameDefData = _gameDef.StartGame(null);

				// On a dungeon start the first overworld character becomes the current player
				// before the infinite dungeon content is loaded.
				if (_gameDef.m_StartPOI == MiniHexInfo.MiniHexType.Dungeon)
				{
					GameLogic.Instance.m_CurrentPlayer = FTKHub.Instance.m_CharacterOverworlds[0].m_FTKPlayerID;
					MiniHexDungeon dungeon = (MiniHexDungeon) _gameDef.GetStartGamePOI_MCOnly();
					dungeon.OnLoadInfiniteDungeon(); // add the dungeon stuff
				}


				// Chaos starts at 0 and the life pool at GameFlow.MaxLifePool before the loop FSM
				// receives "Start Game".
				GameFlow.Instance.RPCAllSelf("SetChaos", 0);
				GameFlow.Instance.RPCAllSelf("SetLifePool", GameFlow.Instance.MaxLifePool);

				m_QuestLoopFSM.SendEvent("Start Game");
			}
		}

	/// <summary>
	/// SyncMember takes the field name as a string, so renaming the field also needs this literal
	/// to change.
	/// </summary>
	public void SetLastStageCompletedOnRoundMC(int _value)
	{
		this.m_LastActCompletedOnRound = _value;
		SyncMember("m_LastActCompletedOnRound");
	}

	/// <summary>
	/// RPC entry point that only forwards to the game definition's ComputeMapInfo.
	/// </summary>
	[PunRPC]
	public void ComputeMapInfo()
	{
		GameLogic.Instance.GetGameDef().ComputeMapInfo();
	}

	// =========================
		public override void UpdateTurnMC(GameDefinition _gameDef, bool _isNewRound)
		{
			// Does nothing between rounds. On a new round it runs, in order, side-quest expiry,
			// chaos placement, the kraken cooldown and the herb cooldown.
			if (_isNewRound)
			{
				// Expire side quests
				if (m_SideQuestIDs.Count > 0)
				{
					// Collects expired IDs during the loop and removes them with one RemoveQuests
					// call afterwards, and only when at least one expired.
					List<int> _expired = new List<int> ();
					int roundCount = GameFlow.Instance.m_RoundCount;
					foreach (int _qid in m_SideQuestIDs) 
					{
						QuestLogicBase q = GameLogic.Instance.GetQuestByID (_qid);
						if (q.IsExpiredSideQuest()) 
						{
							_expired.Add (_qid);
						}
					}
					if (_expired.Count > 0)
						GameLogic.Instance.RemoveQuests (FTKUtil.ListToArray (_expired), false);
				}

				// Put chaos event on geometryBelt
				int beltSize = uiGameTrackerHUD.Instance.m_ConveyorBelt.m_SquareDisplayCount; 
				// Round 0 fills the visible belt at once. Each later round adds at most one event
				// at the far end, slot beltSize, when that slot's round is a multiple of the
				// frequency. Example: belt 5 and frequency 3 at round 4 gives (4+5)%3 == 0, so an
				// event is queued 5 slots ahead, which is round 9.
				if (GameFlow.Instance.GameHasChaos)
				{
					if (GameFlow.Instance.ChaosFrequency > 0) 
					{
						if (GameFlow.Instance.m_RoundCount == 0) 
						{
							InitializeTrickleEventOnTimeLine (GameFlow.Instance.ChaosType, GameFlow.Instance.ChaosFrequency);

						} else if ((GameFlow.Instance.m_RoundCount + beltSize) % GameFlow.Instance.ChaosFrequency == 0) 
						{
							// A stored chaos save cancels this event, and SetChaosSaves(0) uses up
							// all saves at once instead of one.
							if (GameFlow.Instance.m_ChaosSaves > 0) 
							{
								GameFlow.Instance.SetChaosSaves (0);

							} else {
								GameLogic.Instance.QueueEvent (GameFlow.Instance.ChaosType, beltSize, HexLandID.NullHexLandID);
							}
						}
					}
				}

				// Update Kraken Lair cooldown
				if (GameFlow.Instance.m_KrakenCoolDownTime > 0) 
				{
					// The kraken cooldown drops by one per round while it is above zero.
					GameFlow.Instance.UpdateKrakenCoolDown (-1);
				}

				// Check for Find Herb Cooldown
				if (GameFlow.Instance.m_FindHerbRoundCoolDown) 
				{
					// The herb cooldown lasts a single round; the flag is cleared at the next new
					// round.
					GameFlow.Instance.UpdateFindHerbRoundCoolDown (false);
				}
			}
		}

	/// <summary>
	/// Queues a quest so its delivery item is shown later by CheckShowDeliveryItems. The same quest
	/// can be added twice.
	/// </summary>
	public void AddQuestDeliveryItem( QuestLogicBase pQuest)
	{
		if (_giveQuestDeliveryItems == null)
		{
			_giveQuestDeliveryItems = new List<QuestLogicBase>();
		}
		_giveQuestDeliveryItems.Add(pQuest);
	}

	// place trickle events on belt as needed during begin turn
	// -------------------------
	private void InitializeTrickleEventOnTimeLine(GameLogic.EventType _eventType, int _eventFrequency) 
	{
		// Seeds the belt so that position p stands for round p. Example: belt 8, frequency 3,
		// round 0 gives roundMod 0 and numEvents (8+0)/3 = 2, so events go to positions 3 and 6;
		// UpdateTurnMC then adds position 8 at round 1, because (1+8)%3 == 0. The frequency must
		// be positive, which UpdateTurnMC checks before calling.
		int beltSize = uiGameTrackerHUD.Instance.m_ConveyorBelt.m_SquareDisplayCount;
		int roundMod = GameFlow.Instance.m_RoundCount % _eventFrequency;
		int numEvents = (beltSize + roundMod) / _eventFrequency;

		for (int i=0; i<numEvents; i++) 
		{
			int eventStartPos = (_eventFrequency * (i+1)) - roundMod;
			// Keeps only positions that fall on the belt, 0 to beltSize inclusive.
			if (eventStartPos >= 0 && eventStartPos <= beltSize) 
			{
				GameLogic.Instance.QueueEvent (_eventType, eventStartPos, HexLandID.NullHexLandID);
			}
		}
	}

	/// <summary>
	/// Called when the chaos sequence ends: it recenters the camera shift and resumes the round
	/// that was waiting.
	/// </summary>
	public void ChaosSequenceComplete() {
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		GameLogic.Instance.ResumeWaitRound();
	}

	/// <summary>
	/// Same camera reset and round resume as ChaosSequenceComplete, for the end of the story quest
	/// warning.
	/// </summary>
	public void StoryQuestWarningComplete() {
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		GameLogic.Instance.ResumeWaitRound();
	}

	public void SyncProgress(bool _setStageComplete)
	{
		// Sends the current quest ID and the story/stage IDs to every other client. The flag tells
		// each receiver to complete its current stage before it takes the new stage ID.
		RPCAllButSelf("SyncProgressRPC", m_CurrentQuestID, m_GameDefData.m_StoryQuestID, m_GameDefData.m_StageID, _setStageComplete);
	}

	[PunRPC]
	public void SyncProgressRPC(int _currentQuestID, string _gameDefStoryQuestID, string _gameDefStageID, bool _setStageComplete)
	{
		// Applies the master's progress. A missing quest is only logged, and the ID is kept
		// anyway.
		m_CurrentQuestID = _currentQuestID;
		if (GetCurrentQuest() == null)
			Debug.Log("SyncProgressRPC: did not find quest id " + m_CurrentQuestID);

		// A client without progress data yet creates a fresh record before it writes the IDs into
		// it.
		if (m_GameDefData == null)
			m_GameDefData = GameLogic.Instance.GetGameDef().StartGame( null );
		m_GameDefData.m_StoryQuestID = _gameDefStoryQuestID;
		// SetCompleted runs while the old m_StageID is still stored, the same order as in
		// _advanceStoryQuest, and only then is the new stage ID written.
		if (_setStageComplete)
			GameLogic.Instance.GetGameDef().GetGameStage().SetCompleted();
		m_GameDefData.m_StageID = _gameDefStageID;
	}

	// Master Client Only, called at the start of every round
	public bool GetNextStoryQuest()
	{
		// With no story quest, the game is just starting: the round is put on hold, the
		// definition's current quest starts on the start POI's hex, and a check runs with no
		// continuation. The hold is lifted later by CheckResumeTurn. Otherwise the previous quest
		// counts as completed and the next one starts; with no next quest the ID becomes 0 and
		// false is returned.
		if (GetCurrentQuest() == null)
		{
			// new game, starting the game
			GameLogic.Instance.SetWaitRound();

			// spawn quest, it may be first stage (which has nothing to do, no hexes to reveal, no dungeons to spawn, no poi to set, no quest to start)
			List<HexLand> revealHexList = new System.Collections.Generic.List<HexLand>();
			QuestDefBase q = GameLogic.Instance.GetGameDef().GetCurrentQuest();

			_startStoryQuest(q, q.m_Stage.m_MyGameDef.GetStartGamePOI_MCOnly().m_HexLand.GetHexLandID());

			SyncProgress (false);
			// Marks the new quest so that CheckStoryQuestStartMessage shows its start messages.
			m_StartMessageQuestID = m_CurrentQuestID;

			SetupQuestCheck(null);

			return true;
		}

		// The statistic counts one completed quest on each call that finds a current quest,
		// whether or not a next quest exists.
		FTKGameStats.Inst.m_QuestCompleted++;
		// Saved before _advanceStoryQuest can change the stage ID, so SyncProgress can tell
		// clients whether the stage changed.
		var prevStageID = m_GameDefData.m_StageID;

		if (!_advanceStoryQuest())
		{
			m_CurrentQuestID = 0;

			SyncProgress (false);

			return false;
		}

		// true tells clients that the stage changed, matching _advanceStoryQuest, which only
		// completes the stage when the stage ID differs.
		SyncProgress (m_GameDefData.m_StageID != prevStageID);

		m_StartMessageQuestID = m_CurrentQuestID;
		return true;
	}

	/// <summary>
	/// Returns false when the definition has no next quest, or when the next quest has no stage
	/// (after logging). Otherwise it stores the new story quest ID, completes the old stage when
	/// the stage ID changes, and starts the quest on the current character's hex.
	/// </summary>
	bool _advanceStoryQuest()
	{
		// We have more quests
			GameDefinition gameDef = GameLogic.Instance.GetGameDef();
			QuestDefBase nextQuest = gameDef.GetNextQuest();

			if (nextQuest == null)
				return false;
			if (nextQuest.m_Stage == null)
			{
				Debug.LogError(nextQuest.m_StoryQuestID + " has no GameStage?");
				return false;
			}

			m_GameDefData.m_StoryQuestID = nextQuest.m_StoryQuestID;

			if (m_GameDefData.m_StageID != nextQuest.m_Stage.m_ThisStageID)
			{
				GameLogic.Instance.GetGameDef().GetGameStage().SetCompleted();
				m_GameDefData.m_StageID = nextQuest.m_Stage.m_ThisStageID;
			}

			HexLandID hexLandID = GameLogic.Instance.GetCurrentCOW().m_HexLand.GetHexLandID();
			_startStoryQuest(nextQuest, hexLandID);

		return true;
	}

	/// <summary>
	/// Builds the runtime quest from its definition at the start hex and registers it. It becomes
	/// the current story quest, and the loop FSM receives "New Story Quest".
	/// </summary>
	void _startStoryQuest(QuestDefBase _nextQuest, HexLandID _startHex)
	{
		List<HexLand> revealHexlandList = new List<HexLand>();
		QuestLogicBase newQuest = QuestLogicBase.GetQuestLogicTypeInstanceFromQuestDef(_nextQuest, _startHex, true, 0, revealHexlandList);

		GameLogic.Instance.RegisterQuest(newQuest);

		m_CurrentQuestID = newQuest.m_QuestID;
		m_QuestLoopFSM.SendEvent("New Story Quest");
	}

	public void ShowQuestStartMessage()
	{
		// Check that the ones we start in on are initialized
		{
			// A master ID of 0 means the quest has no master. Otherwise the master is looked up so
			// a MultiSequential parent can be detected.
			QuestLogicBase qlb = (GetStartMessageQuest().m_MasterQuestID == 0) ? null : GameLogic.Instance.GetQuestByID(GetStartMessageQuest().m_MasterQuestID);
			// A sub-quest of a MultiSequential master can reach its start message before its
			// destination is known. Its destinations are decided now, and each quest they affect
			// has its destinations synced to all clients.
			if (qlb != null && qlb.IsQuestType(QuestLogicBase.Type.MultiSequential) && !GetStartMessageQuest().IsDestinationDetermined())
			{
				List<int> sqIDs = new List<int>();
				List<HexLand> revealList = new List<HexLand>();
				GetStartMessageQuest().LateDetermineDestinations(sqIDs, revealList);
				foreach(int sqID in sqIDs)
				{
					QuestLogicBase q = GameLogic.Instance.GetQuestByID(sqID);
					GameLogic.Instance.SyncQuestDestination(sqID, q.m_Destination, q.m_Destination2);
				}
			}
		}

		// continue with FSM because we wait for player to press continue when reading
		if (GetStartMessageQuest().HasStartQuestMessage())
		{
			MessageCoordinator.Instance.CoordinateMsg( new ContinueFSM(QuestStartMessageDelivered, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.StoryQuestMessage, GetStartMessageQuest().m_QuestID,
				QuestMessageType.Start );
		}
		else if (!GetStartMessageQuest().m_QuestDef.m_NoQuestConfirmMsg)
		{
			MessageCoordinator.Instance.CoordinateMsg( new ContinueFSM(QuestStartMessageDelivered, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.StoryQuestConfirm, 
				GetStartMessageQuest().m_QuestID);
		} else {
			QuestStartMessageDelivered();
		}
	}

	void QuestStartMessageDelivered()
	{
		// For a multi pick-one quest the player-choose dialog is shown, and its continuation runs
		// ShowQuestStartMessage again, so start messages follow the choice. Other quests resume
		// the check FSM.
		if (GetStartMessageQuest().IsMultiPickOne() )
			MessageCoordinator.Instance.CoordinateMsg( new ContinueFSM(ShowQuestStartMessage, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.PlayerChooseQuest, GetStartMessageQuest().m_QuestID );
		else
			_continueCheckQuestStatus();
	}

	void _continueCheckQuestStatus()
	{
		// Every "Continue" for the check FSM from the start-message path goes through this method.
		m_CheckQuestStatusFSM.SendEvent("Continue");
	}

	public bool ShowQuestCompleteMessage(QuestLogicBase _quest)
	{
		// The stinger plays for quests without a definition ID and for definitions that are not
		// invisible.
		if(!_quest.HasQuestDefID() || !_quest.m_QuestDef.m_IsInvisibleQuest)
			AudioManager.Instance.AudioEvent("Play_mus_stinger_quest_complete", null);

		m_QuestCompleteMessageDelivered = _quest;
		// Returns true when a Complete story message was queued; its continuation then advances
		// the FSM. False means the caller must send the FSM event itself, after the optional hud
		// text.
		if (_quest.HasCompleteQuestMessage())
		{
			MessageCoordinator.Instance.CoordinateMsg( new ContinueFSM(QuestCompleteMessageDelivered, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.StoryQuestMessage, m_QuestCompleteMessageDelivered.m_QuestID, GameEventManager.QuestMessageType.Complete);
			return true;
		}
		else // no quest confirm message, display a small hub text
		{
			if(!_quest.HasQuestDefID() || !_quest.m_QuestDef.m_IsInvisibleQuest)
				StartCoroutine(ShowQuestCompleteHudText());
		}

		return false;
	}

	/// <summary>
	/// Spawns the localized objective-complete text over the current character and then waits
	/// m_QuestCompleteWaitTime seconds. The caller does not wait for this coroutine.
	/// </summary>
	IEnumerator ShowQuestCompleteHudText() {
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		cow.SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_HudObjectiveComplete"), string.Empty, false);
		yield return new WaitForSeconds( m_QuestCompleteWaitTime );
	}

	void QuestCompleteMessageDelivered()
	{
		// go on to the next quest, if this quest was the last quest then don't send an event
		if (m_QuestCompleteMessageDelivered.m_IsLastQuest)
			m_CheckQuestStatusFSM.SendEvent("complete");
		else
			m_CheckQuestStatusFSM.SendEvent("Continue");
	}

	// /Quest Complete

	QuestLogicBase showingLootForQuest;

	/// <summary>
	/// Stores the quest in showingLootForQuest because the continuations take no argument. A
	/// choose-reward table with one choice is accepted automatically; several choices open the
	/// ChooseReward menu. Either way ShowQuestLoot2 runs next, and it also runs directly when there
	/// is no choose reward.
	/// </summary>
	void ShowQuestLoot(QuestLogicBase _quest)
	{
		showingLootForQuest = _quest;
		if (_quest.m_ChooseReward != FTK_chooseReward.ID.None)
		{
			var choices = FTK_chooseRewardDB.Get(_quest.m_ChooseReward).GetChoices();
			if (choices.Count == 1)
			{
				ContinueFSM continueFSM = new ContinueFSM(ShowQuestLoot2, ContinueFSM.WaitClients.Self);
				uiChooseRewardMenu.AcceptChooseReward(new object[]{choices[0].m_Choose, choices[0].m_Value, choices[0].m_Item}, continueFSM);
			}
			else
			{
				ContinueFSM continueFSM = new ContinueFSM( SpecialRewardChoosen, ContinueFSM.WaitClients.Self);
                MessageCoordinator.Instance.CoordinateMsg(continueFSM, MessageCoordinator.MessageType.ChooseReward, new OnlineText(new OnlineText.Data("STR_Choose", false, OnlineText.Data.LocTable.TextMenu), OnlineText.FormatType.None, 0), _quest.m_ChooseReward);
			}
		}
		else
			ShowQuestLoot2();
	}

	// side reward was choosen by player, now mc must execute it with playermp rpc
	void SpecialRewardChoosen(object _v)
	{
		// Passes the menu's chosen value on unchanged, then continues to ShowQuestLoot2.
		uiChooseRewardMenu.AcceptChooseReward( _v, new ContinueFSM( ShowQuestLoot2, ContinueFSM.WaitClients.Self ));
	}

	public void ShowQuestLoot2()
	{
		// show encounter null, show loot, item = item, money, xp
		// talking head Treasure Chest
		// Loot FSM the Quest Complete -> Clean Up FSM), PlayerMP starts the loot acquired FSM!

		// i reward the winner of this high endevour, and me reward those who merely joined in on the fun
		QuestLogicBase _quest = showingLootForQuest;
		// Works on showingLootForQuest, so ShowQuestLoot must have run first.
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();

		// pass the continue back to the checkQuestStatus approprirately
		ContinueFSM continueFSM = new ContinueFSM( m_CheckQuestStatusFSM.Fsm, "Continue", ContinueFSM.WaitClients.Self);
		if (_quest.m_ShowLootsWhenComplete && !_quest.m_IsLootGiven)
		{
			// Marked given before the session starts, so a later check does not give the same loot
			// twice.
			_quest.m_IsLootGiven = true;

								// The team is the current character plus the others in its hex,
								// without duplicates and without anyone waiting to respawn. If
								// that is empty, only the first such character from the whole
								// party gets the loot.
								List<FTKPlayerID> team = new List<FTKPlayerID>();
								if (!cow.m_WaitForRespawn) team.Add(cow.m_FTKPlayerID);
								foreach(CharacterOverworld _other in cow.m_HexLand.m_PlayersInHex)
								{
									if (!team.Contains(_other.m_FTKPlayerID) && !_other.m_WaitForRespawn)
										team.Add(_other.m_FTKPlayerID);
								}
								if (team.Count == 0) {
									foreach(CharacterOverworld _chr in FTKHub.Instance.m_CharacterOverworlds) 
									{
										if (!team.Contains(_chr.m_FTKPlayerID) && !_chr.m_WaitForRespawn) {
											team.Add(_chr.m_FTKPlayerID);
											break;
										}
									}		
								}
								FTKPlayerID[] teamMC = FTKUtil.ListToArray<FTKPlayerID>(team);
			{
					// Lore stays 0 unless the quest definition names a lore tier, and then the
					// current stage supplies the amount.
					int lore = 0;
					if (_quest.HasQuestDefID() && _quest.m_QuestDef.m_LoreReward != GameStage.LoreTier.None)
					{
						var glore = GameLogic.Instance.GetGameDef().GetGameStage().GetLoreAmount(_quest.m_QuestDef.m_LoreReward, FTK_progressionTier.ID.None);
						lore = glore;
					}

				// m_RewardAmount goes into the single slot that matches m_RewardType, gold, XP,
				// chaos or life; the others get 0. Example: an XP reward of 50 passes 0, 50, 0, 0.
				EncounterSessionMC.Instance.InitiateEncounterSession(cow.m_FTKPlayerID, teamMC, string.Empty, EncounterSessionMC.EncounterLocation.Overworld,
													string.Empty, MiniHexDungeon.EncounterType.JustLoots, default(int), new string[] {}, new HexLandID[] {cow.m_HexLand.GetHexLandID() },
													GameFlow.CombatType.Fight, _quest.GetRewardItemArray(),
													(_quest.m_RewardType == QuestLogicBase.Reward.Gold ? _quest.m_RewardAmount : 0),
													(_quest.m_RewardType == QuestLogicBase.Reward.XP ? _quest.m_RewardAmount : 0),
													(_quest.m_RewardType == QuestLogicBase.Reward.Chaos ? _quest.m_RewardAmount : 0),
													(_quest.m_RewardType == QuestLogicBase.Reward.Life ? _quest.m_RewardAmount : 0),lore, null,
													new OnlineText(FTK.TextMisc.STR_lootQuestSuccess, OnlineText.FormatType.None, 0),
													new OnlineText(FTK.TextMisc.STR_lootQuestDelivery, OnlineText.FormatType.None, 0),
													HexLandID.NullHexLandID,
													continueFSM);

			}
		}
		else
			continueFSM.Continue();
	}

	public void ShowQuestDeliveryItems(QuestLogicBase _quest, ContinueFSM _cfm)
	{
		// show encounter null, show loot, item = item, money, xp
		// talking head Treasure Chest
		// Loot FSM the Quest Complete -> Clean Up FSM), PlayerMP starts the loot acquired FSM!

		// i reward the winner of this high endevour, and me reward those who merely joined in on the fun
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		// A respawning current character is replaced by the first party member not waiting to
		// respawn. With nobody available, the continuation runs at once and no item is shown.
		if (cow.m_WaitForRespawn)
		{
			cow = null;
			foreach(var c in FTKHub.Instance.m_CharacterOverworlds) 
			{
				if (!c.m_WaitForRespawn)
				{
					cow = c;
					break;
				}
			}
			// no coworld available with items? just skip it.
			if (cow == null)
			{
				_cfm.Continue();
				return;
			}
		}

		OnlineText onlineText = new OnlineText(FTK.TextMisc.STR_DeliverToThe, OnlineText.FormatType.QuestParam, _quest.m_QuestID);

		// remove fetch quest items
		if (_quest.IsQuestType(QuestLogicBase.Type.Delivery))
			GameLogic.Instance.SetQuestItemPickup(_quest);

		// Gives m_DeliveryItem to that single character in a loot-only session, which runs _cfm
		// when it ends.
		EncounterSessionMC.Instance.InitiateEncounterSession(cow.m_FTKPlayerID, new FTKPlayerID[] {cow.m_FTKPlayerID}, string.Empty, EncounterSessionMC.EncounterLocation.Overworld,
													string.Empty, MiniHexDungeon.EncounterType.JustLoots, default(int), new string[] {}, new HexLandID[] {cow.m_HexLand.GetHexLandID() },
													GameFlow.CombatType.Fight, new FTK_itembase.ID[] { _quest.m_DeliveryItem },
													0, 0, 0, 0, 0, null,
													new OnlineText(FTK.TextMisc.STR_lootQuest, OnlineText.FormatType.None, 0),
													onlineText,
													HexLandID.NullHexLandID,
													_cfm);
	}

	/// Called from Game State
	void AddQuestToQueue(QuestLogicBase _q)
	{
			// Sorts one quest into the check queues, and a quest can land in several of them. A
			// quest with pickups, a Fetch/Fetch2 quest and a completed quest each go to their own
			// queue. When a completed sub-quest's master is multi-one with a current pick, that
			// pick becomes the start-message quest.
			if (_q.CheckPickups())
				m_CheckFetchItem.Add(_q);
			if (_q.IsQuestType(QuestLogicBase.Type.Fetch, QuestLogicBase.Type.Fetch2))
				m_CheckFetchStatus.Add(_q);
			if (_q.CheckIsComplete())
			{
				m_QuestWasCompleted = true;
				m_CheckQuestComplete.Add(_q);
				if (_q.m_MasterQuestID != 0)
				{
					var master = GameLogic.Instance.GetQuestByID(_q.m_MasterQuestID);
					if (master.IsMultiOne() && master.GetMultiOneCurrent() != null)
					{
						m_StartMessageQuestID = master.GetMultiOneCurrent().m_QuestID;
					}
				}
			}
	}

	// 1. we must be on the same hex on the client and server to check quest inventory status
	// 2. spamming client greedily asks for quest status every round, only one computation on server though since this is a single threaded game
	ContinueFSM m_CheckQuestStatusCFSM;
	/// <summary>
	/// Photon player ID of the client that asked for the check; the reply is addressed to it.
	/// </summary>
	int m_CallerID;

	/// <summary>
	/// Continuation held across the final credits click; FinalClickContinue runs it.
	/// </summary>
	ContinueFSM _tmpCFSM;
	/// <summary>
	/// Time scale saved before ShowStoneHero_CR sets it to 0, restored in FinalClickContinue.
	/// </summary>
	float _tmpTimeScale = 1f;


	public void CheckQuestStatus2(ContinueFSM _cfsm)
	{
		// The continuation must be stored before the RPC, because the reply RPC resumes
		// m_CheckQuestStatusCFSM. The hex is taken from the current character.
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		m_CheckQuestStatusCFSM = _cfsm;
		RPC("CheckQuestStatusRPC", PhotonNetwork.player.ID , cow.m_HexLand.GetHexLandID()); // - player might not be in correct hex after we capture game state...
	}

	public void CheckQuestStatus(ContinueFSM _cfsm, HexLandID _hexID)
	{
		// Same as CheckQuestStatus2, with the hex given by the caller.
		m_CheckQuestStatusCFSM = _cfsm;
		RPC("CheckQuestStatusRPC", PhotonNetwork.player.ID , _hexID); // - player might not be in correct hex after we capture game state...
	}

	// 2
	[PunRPC]
	public void CheckQuestStatusCompleteRPC()
	{
		// Second step, on the requesting client: it resumes the stored continuation, or does
		// nothing when none is stored.
		if (m_CheckQuestStatusCFSM != null)
			m_CheckQuestStatusCFSM.Continue();
	}
		
	[PunRPC]
	public void UpdateGameTrackerQuest()
	{
		// Refreshes the tracker's story goals from the current stage.
		uiGameTrackerHUD.Instance.SetStoryQuestGoals(GameLogic.Instance.GetGameDef().GetGameStage(), -1);
	}

	public void CheckQuestStatusComplete()
	{
		// Replies only to the requester, built from m_CallerID. A tracker refresh goes to every
		// client only when this check found a completed quest.
		RPC_Client("CheckQuestStatusCompleteRPC", new FTKPlayerID(0, m_CallerID), null);
		if (m_QuestWasCompleted)
			RPCAllSelf("UpdateGameTrackerQuest");
	}

	// 1
	[PunRPC]
	public void CheckQuestStatusRPC(int _callerID, HexLandID _hexID)
	{
		// First step: it records the caller. With no story quest and no side quests it replies at
		// once; otherwise it waits for the current character to reach the requested hex.
		m_CallerID = _callerID;

		QuestLogicBase _q = GetCurrentQuest();
		if (_q == null && m_SideQuestIDs.Count == 0)
		{
			CheckQuestStatusComplete();
			return;
		}

		StartCoroutine( WaitForCOWStop(_hexID) );
	}

	/// <summary>
	/// Polls once per frame until the current character stands on the requested hex. Only then does
	/// it build the queues, so checks that depend on the hex see the requester's hex.
	/// </summary>
	IEnumerator WaitForCOWStop(HexLandID _hexID)
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		while (cow.m_HexLand.GetHexLandID() != _hexID)
		{
			yield return null;
		}

		// hexland game state
		SetupQuestCheck( new ContinueFSM(CheckQuestStatusComplete, ContinueFSM.WaitClients.Self) );
	}

	/// <summary>
	/// Walks sub-quests depth first. A nested multi-many or multi-one quest has its own sub-quests
	/// visited before the action runs on it. Example: A holds B (a multi quest holding C) and D, so
	/// the action runs on C, B, D.
	/// </summary>
	public static void TraverseSubQuests( QuestLogicBase _q, System.Action<QuestLogicBase> _a )
	{
		foreach (int _sqID in _q.m_SubQuestIDs)
		{
			QuestLogicBase _sq = GameLogic.Instance.GetQuestByID(_sqID);
			if (_sq.IsMultiMany() || _sq.IsMultiOne() )
				TraverseSubQuests(_sq, _a);
			_a(_sq);
		}
	}

	public void SetupQuestCheck(ContinueFSM _cfsm)
	{
		// Stores the continuation for ContinueFSMs and resets the completion flag for this check.
		m_ContinueFSM = _cfsm;
		m_QuestWasCompleted = false;

		// Call CheckForCompletion for CurrentQuestID, could be a chain
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		// Without a current character the queues are neither cleared nor refilled, yet the check
		// FSM is still enabled below.
		if (cow)
		{
			m_CheckFetchItem.Clear();
			m_CheckFetchStatus.Clear();
			m_CheckQuestComplete.Clear();
			m_CheckShowLoots.Clear();
			m_RemoveQuestList.Clear();

			QuestLogicBase q = GetCurrentQuest();
			if (q != null)
			{
				// Uncompleted sub-quests are queued before the main quest, so their completion is
				// handled first in the queue order.
				if (q.IsMultiMany() || q.IsMultiOne())
				{
					// Check Completion on All Dependant Sub Quests (not already completed)
					TraverseSubQuests(q, delegate ( QuestLogicBase sq) 
					{
						if (!sq.m_IsCompleted)
							AddQuestToQueue( sq );
					});
				}

				// Check completion of the main quest
				AddQuestToQueue( q );
			}

			// Iterates over a copy of the side-quest list.
			List<int> sq2 = new List<int>(m_SideQuestIDs);
			foreach (int _sqID in sq2)
			{
				QuestLogicBase q2 = GameLogic.Instance.GetQuestByID(_sqID);

				// Check completion of the side quest
				AddQuestToQueue( q2 );
			}
		}
		m_CheckQuestStatusFSM.enabled = true;
	}

	public void CheckStoryQuestStartMessage()
	{
		// Starts each story check with an empty delivery queue.
		if (_giveQuestDeliveryItems != null)
			_giveQuestDeliveryItems.Clear();

		QuestLogicBase _currentQuest = GetCurrentQuest();
		if (_currentQuest != null)
		{
			// A completed current story quest sends "Story Quest Completed" to the loop FSM. This
			// does not stop the start-message step below.
			if (_currentQuest.m_IsCompleted)
				m_QuestLoopFSM.SendEvent("Story Quest Completed");
		}

		if (GetStartMessageQuest() != null)
		{
			// Looks up the definition by the start quest's story ID and expects it to exist.
			// Pre-quest events show a Pre message first; either way ShowQuestStartMessage follows.
			QuestDefBase q = GameLogic.Instance.GetGameDef().GetQuestByHashID(GetStartMessageQuest().m_StoryQuestID, false);
			if (q.m_PreQuestEvents != null && q.m_PreQuestEvents.Count > 0 )
				MessageCoordinator.Instance.CoordinateMsg( new ContinueFSM(PreQuestMessageDelivered, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.StoryQuestMessage, GetStartMessageQuest().m_QuestID, GameEventManager.QuestMessageType.Pre);
			else
				ShowQuestStartMessage();

		}
		else
		{
			// With no start message pending the check FSM moves on at once.
			m_CheckQuestStatusFSM.SendEvent("Continue");
			return;
		}
	}

	public void PreQuestMessageDelivered()
	{
		// priority, assume only first hex is needed, maybe add second location later
		ShowQuestStartMessage();		
	}

	public void CheckQuestStatusDone()
	{
		// Disables the check FSM before ContinueFSMs, so the round resumes and the stored
		// continuation runs after the check has stopped.
		m_CheckQuestStatusFSM.enabled = false;
		ContinueFSMs();
	}

	public void CheckGetFetchItem()
	{
		// One loop step: "noMore" when empty, otherwise pop the front quest and show its delivery
		// loot, whose continuation sends "next" so the FSM calls this again.
		if (m_CheckFetchItem.Count == 0)
		{
			m_CheckQuestStatusFSM.SendEvent("noMore");
			return;
		}

		// Show UI that explains we got the item
		QuestLogicBase q = m_CheckFetchItem[0];
		m_CheckFetchItem.RemoveAt(0);
		ShowQuestDeliveryItems(q, new ContinueFSM(m_CheckQuestStatusFSM.Fsm, "next", ContinueFSM.WaitClients.Self));
	}

	public void CheckGetFetchStatus()
	{
		if (m_CheckFetchStatus.Count == 0)
		{
			m_CheckQuestStatusFSM.SendEvent("noMore");
			return;
		}

		// Unlike the other steps this one finishes at once: it pops a quest, refreshes its fetch
		// markers, and sends "next" immediately.
		QuestLogicBase _q = m_CheckFetchStatus[0];
		m_CheckFetchStatus.RemoveAt (0);

		// Set the Marker Status
		_q.SetFetchMarkers(); // this SyncVars map markers

		m_CheckQuestStatusFSM.SendEvent("next");
	}

	public void CheckShowDeliveryItems()
	{
		// Same one-per-call loop as CheckGetFetchItem, over quests added by AddQuestDeliveryItem;
		// a null list counts as empty.
		if (_giveQuestDeliveryItems == null || _giveQuestDeliveryItems.Count == 0)
		{
			m_CheckQuestStatusFSM.SendEvent("noMore");
			return;
		}


		QuestLogicBase q = _giveQuestDeliveryItems[0];
		_giveQuestDeliveryItems.RemoveAt (0);
		ShowQuestDeliveryItems(q, new ContinueFSM(m_CheckQuestStatusFSM.Fsm, "next", ContinueFSM.WaitClients.Self));
	}

	// only reveals the story quest, should include also side quest that have been completed and are the side quest.
	public void CheckQuestComplete()
	{
		// End of Stage check
		if (m_CheckQuestComplete.Count == 0)
		{
			// An empty queue sends "Continue" here, unlike the steps that answer "noMore". The
			// front quest is read but not removed, because CheckShowLoots and
			// CheckShowPostRewardMessage still need it.
			m_CheckQuestStatusFSM.SendEvent("Continue");
			return;
		}

		// Show UI that explains we won
		QuestLogicBase _q = m_CheckQuestComplete [0];

		// remove any items
		if (_q.m_QuestDef != null)
			RemoveItemsFromAllPlayers(_q.m_QuestDef.m_RemoveOnComplete);

		// For delivery and fetch quests with m_RemoveGivenItems, one copy of the delivery item is
		// taken from the current character's backpack if it holds any.
		if (_q.IsQuestType(QuestLogicBase.Type.Delivery, QuestLogicBase.Type.Fetch, QuestLogicBase.Type.Fetch2) && _q.m_RemoveGivenItems)
		{
			CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
			if (cow.m_PlayerInventory.m_ContainerBackpack.GetItemCount( _q.m_DeliveryItem ) > 0)
				cow.RemoveItemFromBackpack( _q.m_DeliveryItem );
		}

		// advance on next, go to narrative, then to loot if available
		if (!ShowQuestCompleteMessage(_q))
		{
			// Reached when no completion message was queued, so the FSM event is sent here instead
			// of by QuestCompleteMessageDelivered.
			if (_q.m_IsLastQuest)
				m_CheckQuestStatusFSM.SendEvent("complete");
			else
				m_CheckQuestStatusFSM.SendEvent("Continue");
		}
	}

	public void CheckShowLoots()
	{
		// End of Stage check
		if (m_CheckQuestComplete.Count == 0)
		{
			m_CheckQuestStatusFSM.SendEvent("Continue");
			return;
		}

		// Show UI that explains we won
		QuestLogicBase _q = m_CheckQuestComplete [0];

		// Peeks the same front quest. A choose-reward quest always goes through ShowQuestLoot,
		// even after its plain loot was given.
		if ((_q.m_ShowLootsWhenComplete && !_q.m_IsLootGiven) || _q.m_ChooseReward != FTK_chooseReward.ID.None)
		{
			ShowQuestLoot(_q);
		} else {
			m_CheckQuestStatusFSM.SendEvent("Continue");
		}
	}

	public void CheckShowPostRewardMessage()
	{
		// End of Stage check
		if (m_CheckQuestComplete.Count == 0)
		{
			// The front entry is removed here and moved to m_RemoveQuestList, which ends its pass
			// through the completion steps. A PostReward message is shown when the definition has
			// post-reward events; otherwise "next" is sent right away.
			m_CheckQuestStatusFSM.SendEvent("noMore");
			return;
		}

		// Show UI that explains we won
		QuestLogicBase _q = m_CheckQuestComplete [0];
		m_CheckQuestComplete.RemoveAt(0);
		m_RemoveQuestList.Add(_q);

		if (_q.HasQuestDefID() && _q.m_QuestDef.HasPostRewardEvents())
			MessageCoordinator.Instance.CoordinateMsg( new ContinueFSM(PostRewardMessageDelivered, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.StoryQuestMessage, _q.m_QuestID, GameEventManager.QuestMessageType.PostReward);
		else
			m_CheckQuestStatusFSM.SendEvent("next");
	}


	public void PostRewardMessageDelivered()
	{
		// Sends "next" once the PostReward message is closed.
		m_CheckQuestStatusFSM.SendEvent("next");
	}


	void RemoveQuests()
	{
		if (m_RemoveQuestList.Count > 0)
		{
			// Finished quests are removed first with true. Then every uncompleted sub-quest of a
			// removed multi quest is removed with false, and the list is emptied.
			int[] removeIDs = new int[m_RemoveQuestList.Count];
			for (int i=0; i<m_RemoveQuestList.Count; i++) 
				removeIDs[i] = m_RemoveQuestList[i].m_QuestID;

			GameLogic.Instance.RemoveQuests(removeIDs, true);

			// remove unfinished subquests
			List<QuestLogicBase> unfinishedQuests = new List<QuestLogicBase>();
			System.Action<QuestLogicBase> traverseRemoveDoneQuests = delegate (QuestLogicBase q) {
				// Skips quests already collected, quests being removed in the first pass, and
				// completed quests.
				if (!unfinishedQuests.Contains(q) && !m_RemoveQuestList.Contains(q) && !q.m_IsCompleted)
					unfinishedQuests.Add( q );
			};

			foreach (QuestLogicBase q in m_RemoveQuestList)
			{
				if (q.IsMultiMany() || q.IsMultiOne())
					TraverseSubQuests(q, traverseRemoveDoneQuests);
			}

			removeIDs = new int[unfinishedQuests.Count];
			for (int i=0; i<unfinishedQuests.Count; i++) 
				removeIDs[i] = unfinishedQuests[i].m_QuestID;
			GameLogic.Instance.RemoveQuests(removeIDs, false);

			m_RemoveQuestList.Clear();
		}
	}

	public void CheckShowPostQuestMessage()
	{
		// Removes the finished quests before the current quest's post message is looked at.
		RemoveQuests();
		QuestLogicBase _currentQuest = GetCurrentQuest();
		if (_currentQuest != null && _currentQuest.HasQuestDefID() && _currentQuest.m_IsCompleted) 
		{
			// The post events come from the definition's current quest, not from the runtime
			// quest. With none, or with no completed story quest, the FSM continues directly.
			if (GameLogic.Instance.GetGameDef().GetCurrentQuest().m_PostQuestEvents != null && GameLogic.Instance.GetGameDef().GetCurrentQuest().m_PostQuestEvents.Count > 0 ) {
				MessageCoordinator.Instance.CoordinateMsg ( new ContinueFSM(PostQuestMessageDelivered, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.StoryQuestMessage, _currentQuest.m_QuestID, GameEventManager.QuestMessageType.Post );
			} else {
				PostQuestMessageDelivered();
			}
		} else {
			PostQuestMessageDelivered();
		}
	}

	void PostQuestMessageDelivered()
	{
		// Sends "Continue" to the check FSM for every path out of CheckShowPostQuestMessage.
		m_CheckQuestStatusFSM.SendEvent("Continue");
	}

	public void CheckShowPostStartMessage()
	{
		// Every branch clears m_StartMessageQuestID. When a PostStart message is shown it is
		// cleared right after queuing, before the player continues.
		System.Action _onContinue = delegate {
			m_CheckQuestStatusFSM.SendEvent("Continue");
		};

		if (GetStartMessageQuest() != null)
		{
			if (GetStartMessageQuest().HasPostStartMessage() )
			{
				MessageCoordinator.Instance.CoordinateMsg( new ContinueFSM(_onContinue, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.StoryQuestMessage, GetStartMessageQuest().m_QuestID, GameEventManager.QuestMessageType.PostStart);
				m_StartMessageQuestID = 0; // clean up start messages
			} else {
				m_StartMessageQuestID = 0; // clean up start messages
				_onContinue();
			}
		}
		else // shouldnt happen, but just in
		{
			m_StartMessageQuestID = 0; // clean up start message
			_onContinue();
		}
	}

	public void FinalQuestCompleted(ContinueFSM _cfsm)
	{
		// any statistcs/achievement remains?

		if (GameLogic.Instance.GetGameDef().m_PlayersRankBy != GameDefinition.RankBy.None)
		{
			// on multiplayer, we track player name and score (gold/silver and not stone, assumed by default doing a save, reload or quit game)
			Dictionary<CharacterOverworld, MiniHexStoneHero.StoneHeroType> playersRanking = GameLogic.Instance.GetGameDef().GetPlayersRanking();
			foreach (CharacterOverworld _coW in playersRanking.Keys)
			{
				FTK_achievement.ID achievement = FTK_achievement.ID.None;
				if (playersRanking[_coW] == MiniHexStoneHero.StoneHeroType.StoneHeroGold )
					achievement = FTK_achievement.GetEnum(GameLogic.Instance.GetGameDef().m_DifficultyAchievement[0]);

				_coW.RPCOwner("TryAndSetStatisticRPC", playersRanking[_coW], achievement);
			}
		}
		else
		{
			// else on single player we track difficulty achievement statistics widening to all players

			// ie.
			// winning in diff 3 should set achievments of 1,2 and 3
			// winning in diff 2 should set achievments 1 and 2
			// winning in diff 1 should set achievment 1
			int diffIndex = (int) GameFlow.Instance.m_GameDifficultyType;
			int index = diffIndex;
			if (GameLogic.Instance.GetGameDef().m_DifficultyAchievement != null && index >= 0 && index < GameLogic.Instance.GetGameDef().m_DifficultyAchievement.Count)
			{
				for (; index >= 0; index--)
				{
					if (index < GameLogic.Instance.GetGameDef().m_DifficultyAchievement.Count)
					{
						FTK_achievement.ID _new = FTK_achievement.GetEnum(GameLogic.Instance.GetGameDef().m_DifficultyAchievement[index]);
						GameFlow.Instance.RPCAllSelf("TryAndSetAchievementAllClients", _new);
					}
				}
			}

			// ie.
			// winning in diff 3 should set stat 1,2 and 3
			// winning in diff 2 should set stat 1 and 2
			// winning in diff 1 should set stat 1
			index = diffIndex;
			if (GameLogic.Instance.GetGameDef().m_DifficultyStat != null && index >= 0 && index < GameLogic.Instance.GetGameDef().m_DifficultyStat.Count)
			{
				for (; index >= 0; index--)
				{
					if (index < GameLogic.Instance.GetGameDef().m_DifficultyStat.Count)
					{
						FTK_statistic.ID _new = FTK_statistic.GetEnum(GameLogic.Instance.GetGameDef().m_DifficultyStat[index]);
						GameFlow.Instance.RPCAllSelf("TryAndSetStatisticAllClients", _new);
					}
				}
			}
		}

		// Story_Complete_Day_T1
		// On completing the game, this achievement is awarded once for every party member that completed the game ON OR UNDER 3 days, i.e. on day 1, 2 or 3.
		if (GameFlow.Instance.CurrentGameDay < 4)
		{
			FTK_achievement.ID _new = FTK_achievement.ID.ACH_STORY_COMPLETE_DAY_T1;
			GameFlow.Instance.RPCAllSelf("TryAndSetAchievementAllClients", _new);
		}

		// The continuation runs right after the RPCs are sent.
		_cfsm.Continue();
	}

	public void EndGameMessageClosed()
	{
		// Continue with the state machine to close the game as the for final quest/stage have to play through
		m_CheckQuestStatusFSM.SendEvent("Continue");
	}

	public FTK_talkingHead.ID GetCurrentQuestTalker()
	{
		// The talker and NPC both come from the current stage, not from the quest.
		return GameLogic.Instance.GetGameDef().GetGameStage().m_RegionalMessageTalker;
	}

	public string GetCurrentQuestUserNPC()
	{
		return GameLogic.Instance.GetGameDef().GetGameStage().m_RegionalMessageUserNPC;
	}

	// ==================

	void ContinueFSMs()
	{
		// The waiting round resumes before the stored check continuation runs.
		CheckResumeTurn();
		if (m_ContinueFSM != null)
			m_ContinueFSM.Continue();
	}

	void CheckProceedTurnEngage()
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		// Sends "Done" to the character's turn FSM only when its active state name contains "Check
		// Quest Status".
		if ( cow.m_TurnEngage.ActiveStateName.Contains("Check Quest Status"))
			cow.m_TurnEngage.SendEvent ("Done");
	}

	void CheckStopAtHex()
	{
		// Sends "Continue" to the OnStopAtHex sub-FSM of movement only while it is in the
		// "CheckQuest" state.
		if ( FTKUtil.FSMIsActiveState( FTKHub.Instance.m_Movement, new string[] { "OnStopAtHex" }, "CheckQuest" ) )
			FTKUtil.SendEventMultiSubFSM(FTKHub.Instance.m_Movement, new string[] { "OnStopAtHex" }, "Continue");
	}

	void CheckResumeTurn()
	{
		// Resumes only when GameLogic reports that it is waiting.
		if (GameLogic.Instance.IsWaiting())
			GameLogic.Instance.ResumeWaitRound();
	}

	// Members that are not necessary to be serializable are set to nil

	public override void StateDataSerializePrepare ()
	{
		// A current quest ID that no longer resolves is saved as 0, and loading 0 makes
		// InitializeMC send "Game Completed".
		if (GetCurrentQuest() == null)
		{
			this.m_CurrentQuestID = 0;
		}

		base.StateDataSerializePrepare ();

	}

	public override void StateDataDeserializeDone ()
	{
		// only need this to be non-null, Non Master Clients
		if (!IsMasterClient)
		{
			// Non-master clients rebuild the definition's progress from the deserialized data. The
			// master does this in InitializeMC.
			GameLogic.Instance.GetGameDef().StartGame (m_GameDefData);

		}
		base.StateDataDeserializeDone ();
	}

	// ============= Side Quests ==============
	public void AcceptSideQuest(int _questID)
	{
		// Sends the side quest to all clients, this one included. A duplicate ID is logged instead
		// of added.
		RPCAllSelf("AcceptSideQuestRPC", _questID);
	}

	[PunRPC]
	public void AcceptSideQuestRPC(int _questID)
	{
		if (!m_SideQuestIDs.Contains(_questID))
		{
			this.m_SideQuestIDs.Add(_questID);
		} else {
			Debug.LogError ("This quest is already part of the sidequest list: " + _questID);
		}
	}

	// ============= Story Act/Phase Quest End Stuff ===============
	// Act 1
	IEnumerator RevealHarazuel()
	{
		// A timed reveal: wait 1s, point the camera at the dungeon, wait 0.75s, play the sound,
		// reveal the hex, shake the camera and find the POI. If the dungeon is missing it only
		// logs.
		MiniHexDungeon harazuel = FTKHex.Instance.GetSpecificDungeon(FTK_dungeonEncounter.ID.Harazuel, FTK_realm.ID.None, -1);

		if (harazuel)
		{
			yield return new WaitForSeconds (1f);

			harazuel.m_FollowHelper.SetCameraTarget (true);

			yield return new WaitForSeconds (0.75f);

			AudioManager.Instance.AudioEvent("Play_gui_ex_poi_harazuel", null);
			harazuel.m_HexLand.Reveal();

			// clear fog and bring up hazaruel, give some ambiance while we are there towards the end credits
			FTKHub.Instance.m_CameraShakeManager.CameraShake(2, OverworldCamera.Instance.m_Camera);
			harazuel.FindPoi(false, false);
		}
		else
		{
			Debug.LogError("Harazuel does not exist!");
		}
	}

	public void CompletedActI(ContinueFSM _cfsm)
	{
		// The continuation runs at once, without waiting for the reveal coroutine.
		StartCoroutine( RevealHarazuel () );
		_cfsm.Continue();
	}

	// Act 2
	public void CompletedActII(ContinueFSM _cfsm)
	{
		// Like Act I, the unlock coroutine keeps running after the continuation has already
		// returned.
		StartCoroutine( UnlockHarazuelSequence() );
		_cfsm.Continue();
	}

	IEnumerator UnlockHarazuelSequence()
	{
		// Centers the camera, waits one second, then unlocks the dungeon; if it is missing it only
		// logs.
		MiniHexDungeon harazuel = FTKHex.Instance.GetSpecificDungeon(FTK_dungeonEncounter.ID.Harazuel, FTK_realm.ID.None, -1);

		if (harazuel)
		{
			harazuel.m_FollowHelper.SetCameraTarget (true);

			yield return new WaitForSeconds (1f);

			harazuel.UnlockMiniHex();

		}
		else
		{
			Debug.LogError("Harazuel does not exist!");
		}
	}

	// Act 3
	public void CompletedActIII(ContinueFSM _cfsm)
	{
		// Only the master client spawns the balloon, since the spawn is sent as an RPC; every
		// client continues.
		if (PhotonNetwork.isMasterClient)
			SpawnAirBalloonReward();
		_cfsm.Continue();
	}

	// Frost Adventure
	public void StartFrostAdventureActI(ContinueFSM _cfsm)
	{
		// Lock Port Towns
		foreach (MiniHexUtility h in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Utility))
		{
			// Locks every Utility POI whose ID is Port; the foreach casts each Utility POI to
			// MiniHexUtility.
			if (h.m_ID == FTK_utility.ID.Port)
			{
				h.LockToggleMiniHex(true);
			}
		}

		_cfsm.Continue();
	}

	public void FrostAdventureUnlockPorts(ContinueFSM _cfsm)
	{
		// Unlock Port Towns
		foreach (MiniHexUtility h in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Utility))
		{
			// The reverse of StartFrostAdventureActI: it unlocks the same Port POIs.
			if (h.m_ID == FTK_utility.ID.Port)
			{
				h.LockToggleMiniHex(false);
			}
		}

		_cfsm.Continue();
	}

	// Act 3 Completion for MC Only
	// ------------------------------
	private void SpawnAirBalloonReward() {
		// Get the POI AirShip Reward
		HexLand currHexLand = GameLogic.Instance.GetCurrentCOW().m_HexLand;

		// Get Neighbor Tiles and find one that is good for playing sequence
		HexLand targetHexLand = currHexLand.GetRandomNeighbor(true);

		// If target not found, check further out and more fancy
		int range = 0;
		// Tries a random neighbor first. Then it searches rings 1 through 6 for a travelable land
		// hex with no POI and no players, and after ring 6 it logs and stops. A random hex in the
		// same realm and stage is the last resort.
		while(!targetHexLand) 
		{
			range++;
			if (range > 6) 
			{
				Debug.LogError("SpawnAirBalloonReward Error");
				break;
			}
			List<HexLand> hexList = new List<HexLand>();
			currHexLand.GetRange(range, HexLand.SelectType.Land, hexList);
			foreach (HexLand h in hexList) 
			{
				if (h.CanTravel() && !h.GetPOI() && h.m_PlayersInHex.Count == 0) 
				{
					targetHexLand = h;
					break;
				}
			}
		}

		// Find a random realm hex that is good for placing the airship balloon POI
		if (!targetHexLand) {
			targetHexLand = FTKHex.Instance.GetRandomRealmHex (currHexLand.m_HexInfo.m_Realm, currHexLand.m_HexInfo.m_StageIndex, true);
		}

		// If found, Spawn POI
		if (targetHexLand) {
			// The spawn is sent through GameFlowMC using the hex's parent index and index.
			GameFlowMC.Instance.RPC ("SpawnAirShipMiniHex", targetHexLand.m_ParentIndex, targetHexLand.m_Index, Color.white, MiniHexAirShip.State.Landed);
		} else {
			Debug.LogError ("No suitable hex found to place AirShip");
		}
	}

	// Utility Methods
	// ----------------
	private void RemoveItemsFromAllPlayers(List<FTK_itembase.ID> _items) {
		// For each character and item it removes copies while the item is still held, at most 11
		// per item per character: breakout reaches 11 on the eleventh removal and the loop stops
		// with a log. A null list does nothing.
		if (_items == null)
			return;

		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds) {
			foreach (FTK_itembase.ID itemID in _items) {
				int breakout = 0;
				while (cow.HasInventoryItem (itemID)) {
					cow.RemoveItemFromBackpack(itemID);
					breakout++;
					if (breakout > 10) {
						Debug.LogError ("Is this correct?");
						break;
					}
				}
			}
		}
	}

	// ============= Story End Sequence ===============
	// Act 4 Sequence
	public void HarazuealExplode(object[] param)
	{
		// param[0] is the continuation. param[1] to param[3] are strings parsed as floats: the
		// sound delay, the camera distance and the camera z offset.
		ContinueFSM _cfsm = (ContinueFSM)param [0];
		float _audioTime = float.Parse ((string)param [1]);
		float _cameraDistance = float.Parse ((string)param [2]);
		float _cameraTargetShift = float.Parse ((string)param [3]);

		// Play Audio Clip
		AudioManager.Instance.PlayHarauelExplode();

		// Get Harzuel Selection
		List<MiniHexInfo> dungeons = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon);
		MiniHexDungeon hazuelDungeon = null;
		// Takes the first dungeon whose parent hex lies in the Harazuel realm; the code after this
		// expects one to exist.
		foreach (MiniHexDungeon dungeon in dungeons) 
		{
			if (dungeon.m_ParentHexInfo.m_Realm == FTK_realm.ID.Harazuel) 
			{
				hazuelDungeon = dungeon;
				break;
			}
		}


		// Play out the animation
		RtsCamera.Instance.m_TargetShift = 0f;
		hazuelDungeon.m_FollowHelper.SetCameraTarget (true);
		RtsCamera.Instance.Distance = _cameraDistance;
		RtsCamera.Instance.FollowPosition(hazuelDungeon.transform.position + new Vector3(0, 0, _cameraTargetShift), true, false);

		Animator animator = hazuelDungeon.m_AttachedObject.GetComponentInChildren<Animator>();
		AnimEventProxy animEvent = animator.gameObject.AddComponent<AnimEventProxy> ();
		// An AnimEventProxy added to the animator's object runs the continuation when the
		// animation raises "complete".
		animEvent.m_Events ["complete"] = delegate  {
			_cfsm.Continue();
		};

		animator.Play ("animHarazuelExplode");

		// The destroyed sound is delayed by _audioTime seconds after the animation starts.
		StartCoroutine (TriggerHazaruelExplodeSFX(_audioTime));
	}

	IEnumerator TriggerHazaruelExplodeSFX(float _s) {
		yield return new WaitForSeconds (_s);
		AudioManager.Instance.AudioEvent("Play_gui_ex_poi_harazuel_destroyed", null);
	}


	// Act 5 Wait
	public void Wait(object[] param) 
	{
		// param[0] is the continuation and param[1] the wait in seconds as a string; the
		// continuation runs after that many scaled seconds.
		ContinueFSM _cfsm = (ContinueFSM)param[0];
		float _sec = float.Parse ((string)param [1]);
		StartCoroutine (Wait_CR (_cfsm, _sec));
	}

	IEnumerator Wait_CR(ContinueFSM _cfsm, float _sec) {
		yield return new WaitForSeconds(_sec);
		_cfsm.Continue();
	}


	// Act 5 Cycle town Constants
	public void PlayCreditMusic(ContinueFSM _cfsm)
	{
		// In two-stage mode the credit music plays now and the fanfare later in ShowStoneHero_CR;
		// otherwise the fanfare plays now.
		if (GameLogic.Instance.GetGameDef().m_TwoStageEndGameMusic) 
		{
			AudioManager.Instance.PlayCreditMusic();
		} else {
			AudioManager.Instance.PlayFanFareMusic();
		}
		_cfsm.Continue();
	}

	public void FadeToBlack(ContinueFSM _cfsm) 
	{
		// Fades from 0 to 1 over 0.5 seconds and hands _cfsm to the fade info.
		FTKUI.ScreenFadeInfo[] fadeInfos = new FTKUI.ScreenFadeInfo[] {
			new FTKUI.ScreenFadeInfo (0f, 1f, 0.5f, _cfsm)
		};

		FTKUI.Instance.ScreenFade (Color.black, fadeInfos);
	}


	// Act 5 Roll Credits
	public void RollCredit(object[] param)
	{
		// param[0] is the continuation and param[1] the first town wait in seconds. The in-game
		// fade and the main UI are hidden and the chat box is reparented before the credits start
		// cycling.
		ContinueFSM _cfsm = (ContinueFSM)param [0];
		float _initialWait = float.Parse ((string)param [1]);

		// remove ugly fade
		FTKUI.Instance.m_InGameFade.enabled = false;
		FTKUI.Instance.m_InGameFade.gameObject.SetActive(false);

		// blend out UI
		FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>().alpha = 0f;
		if (uiChatBox.Instance)
			uiChatBox.Instance.transform.SetParent(FTKVersion.Instance.transform, true);
		uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 0f;

		// hook up credit screen so we can cycle
		FTKHelp.CreditScreen.Instance.ShowEndGame();

		StartCoroutine( CycleTownFade_CR(_cfsm, _initialWait) );
	}

	IEnumerator CycleTownFade_CR(ContinueFSM _cfsm, float _initialWait)
	{
		// reveal map
		GameLogic.Instance.RevealMap();

		// present camera is on a town? get list of towns to look at
		List<MiniHexInfo> towns = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town);
		int townIndex = 0;
		bool skip = false;

		while (FTKHelp.CreditScreen.Instance.gameObject.activeInHierarchy)
		{
			RtsCamera.Instance.m_TargetShift = FTKHelp.CreditScreen.Instance.m_CameraTargetShift;
			towns[townIndex].m_FollowHelper.SetCameraTarget(true);
			RtsCamera.Instance.Distance = FTKHelp.CreditScreen.Instance.m_CameraHeight;

			WaitOrClick wc = null;
			// The first town uses the caller's initial wait; later towns use m_CreditWaitBlack.
			if (townIndex == 0)
				wc = new WaitOrClick(_initialWait, false);
			else
				wc = new WaitOrClick(FTKHelp.CreditScreen.Instance.m_CreditWaitBlack, false);

			yield return wc;

			// Steps backward through the towns and wraps around. With 4 towns the order is 0, 3,
			// 2, 1, 0.
			townIndex = (townIndex - 1 + towns.Count) % towns.Count;
			// A click sticks: once skip is set, the remaining fades are skipped and the loop ends
			// after this pass.
			skip |= wc.m_Clicked;

			// fade to black, wait a small amount
			bool waitFade = false;
			{
				FTKUI.ScreenFadeInfo[] fadeInfos;
				if (!skip && FTKHelp.CreditScreen.Instance.gameObject.activeSelf)
				{
					fadeInfos = new FTKUI.ScreenFadeInfo[]
					{ 
						new FTKUI.ScreenFadeInfo(1f, 0f, FTKHelp.CreditScreen.Instance.m_FadeTimeBlackToClear, new ContinueFSM(delegate(){ waitFade = false; }, ContinueFSM.WaitClients.Self))
					};
					waitFade = true;
					FTKHelp.CreditScreen.Instance.ScreenFade(Color.black, fadeInfos);

					// Polls for clicks every frame while the fade runs; the fade continuation
					// clears waitFade.
					while (waitFade)
					{
						skip |= WaitOrClick.CheckClicked();
						yield return null;
					}
				}

				wc = new WaitOrClick(FTKHelp.CreditScreen.Instance.m_CreditWaitVisible, false);
				yield return wc;

				// fade from black, wait a small amount, continue
				skip |= wc.m_Clicked;

				if (!skip && FTKHelp.CreditScreen.Instance.gameObject.activeSelf)
				{
					fadeInfos = new FTKUI.ScreenFadeInfo[] 
					{ 
						new FTKUI.ScreenFadeInfo(0f, 1f, FTKHelp.CreditScreen.Instance.m_FadeTimeClearToBlack, new ContinueFSM(delegate(){ waitFade = false; }, ContinueFSM.WaitClients.Self))
					};
					waitFade = true;
					FTKHelp.CreditScreen.Instance.ScreenFade(Color.black, fadeInfos);

					while (waitFade)
					{
						skip |= WaitOrClick.CheckClicked();
						yield return null;
					}
				}
			}

			// Leaves the loop on a click or when the credits report their end, then shows the
			// stone heroes.
			if (skip || FTKHelp.CreditScreen.Instance.m_EndReached)
				break;
		}

		yield return ShowStoneHero_CR(_cfsm);
	}

	public void ShowStoneHero(ContinueFSM _cfsm)
	{
		// remove ugly fade
		FTKUI.Instance.m_InGameFade.enabled = false;
		FTKUI.Instance.m_InGameFade.gameObject.SetActive(false);

		// blend out UI
		FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>().alpha = 0f;
		if (uiChatBox.Instance)
			uiChatBox.Instance.transform.SetParent(FTKVersion.Instance.transform, true);
		uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 0f;

		// hook up credit screen so we can cycle
		FTKHelp.CreditScreen.Instance.ShowEndGame();

		StartCoroutine( ShowStoneHero_CR(_cfsm) );
	}

	IEnumerator ShowStoneHero_CR(ContinueFSM _cfsm)
	{
		// Shows the in-game fade again, which RollCredit and ShowStoneHero hid.
		FTKUI.Instance.m_InGameFade.enabled = true;
		FTKUI.Instance.m_InGameFade.gameObject.SetActive(true);

		// With a stone hero image, the diorama and overlay camera are set to the "StoneHeroes"
		// shot and a posed copy of each character's avatar is built. Otherwise the definition's
		// end image is shown.
		if (GameLogic.Instance.GetGameDef().m_StoneHeroEndImage)
		{
			uiQuestMarkerManager.Instance.m_CanvasGroup.alpha = 0f;
			FTKHelp.CreditScreen.Instance.m_EndGameImage.gameObject.SetActive(false);
			Diorama stoneHeroDiorama = SelectScreenCamera.Instance.m_TitleSet.GetComponent<Diorama>();
			FTKHub.SetOverlayLayer(stoneHeroDiorama.gameObject);
			stoneHeroDiorama.gameObject.SetActive(true);
			EncounterSession.Instance.OnSetDiorama(stoneHeroDiorama, true);
			OverworldCamera.Instance.m_RtsCamera.enabled = false;

			// Fade Stoneheroes
			CameraShotManager _cs = EncounterSession.Instance.m_ActiveDiorama.GetCameraShotManager();
			Transform groupShot = _cs.GetTarget("StoneHeroes");
			CameraShot s2 = groupShot.GetComponent<CameraShot>();
			OverlayCamera.Instance.transform.position = groupShot.position;
			OverlayCamera.Instance.transform.rotation = groupShot.rotation;
			var dof = OverlayCamera.Instance.GetComponent<DepthOfFieldScatter>();
			dof.focalLength = s2.m_FocalLength;
			OverlayCamera.Instance.m_RadialBlur.enabled = false;
			OverlayCamera.Instance.m_BlendImage.enabled = false;
			OverlayCamera.Instance.m_ZoomMode = OverlayCamera.ZoomMode.None;
			OverlayCamera.Instance.m_RadialBlur.enabled = false;
			OverlayCamera.Instance.m_Camera.farClipPlane = 250f;
			OverworldCamera.Instance.EnterCombat();
			FTKHelp.CreditScreen.Instance.m_FadeImage.gameObject.SetActive(false);
			SelectScreenCamera.Instance.SetForEndGame(FTKHub.Instance.m_CharacterOverworlds.Count);

			// Show Stone heroes
			List<CharacterOverworld> listCharacters = new List<CharacterOverworld>(FTKHub.Instance.m_CharacterOverworlds);
			Dictionary<CharacterOverworld, MiniHexStoneHero.StoneHeroType> rankings = GameLogic.Instance.GetGameDef().GetPlayersRanking();
			int count = 0;
			foreach (CharacterOverworld c in FTKHub.Instance.m_CharacterOverworlds)
			{
				// Each avatar copy is posed by sampling a clip whose name starts with "stonehero"
				// at 1 second, placed at target slot count, given its ranking's stone material and
				// stripped of particles.
				CharacterEventListener _o = (CharacterEventListener)Instantiate(c.m_Avatar);
				_o.m_Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
				_o.SetVisible(true);
				_o.m_OffscreenCamera = null;
				_o.SetDisplayLayer(CharacterEventListener.DisplayLayer.Overlay, 0);
				_o.m_UseLightProbe = false;
				_o.m_UpdateOffscreen = true;
				FTKUtil.SetLightProbe(_o.gameObject, _o.m_UseLightProbe);
				FTKUtil.SetUpdateOffscreen(_o.gameObject, _o.m_UpdateOffscreen);

				_o.RetrieveHolders();
				_o.HookupWeaponForBattle();
				AnimationClip foundClip = null;
				foreach (AnimationClip ac in _o.m_Animator.runtimeAnimatorController.animationClips)
				{
					if (ac.name.StartsWith("stonehero"))
						foundClip = ac;
				}
				if (foundClip)
				{
					_o.m_Animator.Play("StoneHero");
					foundClip.SampleAnimation(_o.gameObject, 1f);
				}
				// Slot count follows the party order, so m_StoneHeroesTargets needs an entry for
				// every character.
				_o.transform.parent = SelectScreenCamera.Instance.m_StoneHeroesTargets[count];
				_o.transform.localPosition = Vector3.zero;
				_o.transform.rotation = Quaternion.identity;

				Renderer[] renderers = _o.GetComponentsInChildren<Renderer>();
				foreach (Renderer r in renderers)
				{
					var materials = new Material[r.materials.Length];
					for (int i = 0; i < r.materials.Length; ++i)
						materials[i] = FTKHex.Instance.m_StoneHeroMaterials[rankings[c]];
					r.materials = materials;
				}

				ParticleSystem[] particleSystems = _o.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem p in particleSystems)
					p.gameObject.SetActive(false);

				count++;
			}
		}
		else
		{
			FTKHelp.CreditScreen.Instance.m_EndGameImage.gameObject.SetActive(true);
			FTKHelp.CreditScreen.Instance.m_EndGameImage.sprite = GameLogic.Instance.GetGameDef().GetEndGameImage();
		}

		if (GameLogic.Instance.GetGameDef().m_TwoStageEndGameMusic) 
			AudioManager.Instance.PlayFanFareMusic();

		bool waitDone = false;
		{
			FTKUI.ScreenFadeInfo[] fadeInfos = new FTKUI.ScreenFadeInfo[] 
			{ 
				new FTKUI.ScreenFadeInfo(1f, 0f, FTKHelp.CreditScreen.Instance.m_FadeTimeBlackToClear, new ContinueFSM(delegate(){ waitDone = true; }, ContinueFSM.WaitClients.Self))
			};
			// Time is frozen here, so the fade runs in realtime and the one-second pause uses
			// WaitForSecondsRealtime. Only FinalClickContinue restores the old scale.
			_tmpTimeScale = Time.timeScale;
			Time.timeScale = 0f;
			FTKUI.Instance.ScreenFadeRealtime(Color.black, fadeInfos);

			while (!waitDone)
				yield return null;

			yield return new WaitForSecondsRealtime(1f);
		}

		_tmpCFSM = _cfsm;

		// The final click action stays null until the screenshot step is done and is set at the
		// end of this coroutine.
		FTKHelp.CreditScreen.Instance.m_AfterFinalClick = null;
		FTKHelp.CreditScreen.Instance.m_FinalClickText.gameObject.SetActive(true);
		if (GameLogic.Instance.GetGameDef().m_PlayersRankBy != GameDefinition.RankBy.None)
		{
			FTKHelp.CreditScreen.Instance.m_WinnerName.gameObject.SetActive(true);
			// In ranked mode the winner shown is the current character's name.
			FTKHelp.CreditScreen.Instance.m_WinnerName.GetComponentInChildren<UnityEngine.UI.Text>().text = GameLogic.Instance.GetCurrentCOW().m_CharacterStats.m_CharacterName;
		} else {
			FTKHelp.CreditScreen.Instance.m_WinnerName.gameObject.SetActive(false);
		}
		yield return null;

		if (GameLogic.Instance.GetGameDef().m_StoneHeroEndImage)
		{
			// Save Screenshot
			string name = uiStartGame.Instance.GetResumeFilename();
			if (string.IsNullOrEmpty(name))
			{
				uiStartGame.Instance.GenerateResumeFilename();
				name = uiStartGame.Instance.GetResumeFilename();
			}
			// Drops the last four characters of the resume filename and appends "_victory.jpg".
			// Example: "abc.sav" becomes "abc_victory.jpg".
			string filename = name.Substring(0, name.Length - 4);
			filename += "_victory.jpg";
			bool done = false;
			System.Action<string> callback = (string _s) => { done = true; };
			FTKScreenshot.CaptureScreenshot(1f, FTKScreenshot.FILE_TYPE.JPG, filename, 100, false, callback);
			// Waits for the capture callback before the shot is registered with the platform.
			while (!done)
				yield return null;

			PublishPlatform.Instance.AddScreenShot(filename, Screen.width, Screen.height);
		}

		// either close the game or wait for user to click continue
		if (GameLogic.Instance.GetGameDef().m_EndGameAfterLastQuest)
		{
			FTKHelp.CreditScreen.Instance.m_AfterFinalClick = new ContinueFSM(FinalClickEndGame, ContinueFSM.WaitClients.Self);
		} else {
			FTKHelp.CreditScreen.Instance.m_AfterFinalClick = new ContinueFSM(FinalClickContinue, ContinueFSM.WaitClients.Self);
		}
	}

	void FinalClickEndGame()
	{
		// Restarts the game; the frozen time scale is not restored on this path.
		GameLogic.Instance.RestartGameRT();
	}

	void FinalClickContinue()
	{
		// Undoes the credits setup: it restores the saved time scale, closes the credits, shows
		// the main canvas, moves the chat box back, then runs the saved continuation.
		Time.timeScale = _tmpTimeScale;
		FTKHelp.CreditScreen.Instance.Close();

		FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>().alpha = 1f;

		if (uiChatBox.Instance)
		{
			uiChatBox.Instance.transform.SetParent(uiHudButtonRoot.Instance.m_ChatBoxTarget, false);
			uiChatBox.Instance.transform.localPosition = Vector3.zero;
			uiChatBox.Instance.transform.localScale = Vector3.one;
		}

		_tmpCFSM.Continue();
	}

	// ============= Bonus Quest Endings ===============
	public void BonusQuestAdditionalReward(ContinueFSM _cfsm)
	{
		// Only the master gives the current character a conTinderbox in a loot session, which runs
		// the continuation; other clients continue at once.
		if (GameLogic.Instance.IsMasterClient)
		{
			CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
				
			FTKPlayerID[] team = new FTKPlayerID[] {cow.m_FTKPlayerID};
			EncounterSessionMC.Instance.InitiateEncounterSession(cow.m_FTKPlayerID, team, string.Empty, EncounterSessionMC.EncounterLocation.Overworld,
				string.Empty, MiniHexDungeon.EncounterType.JustLoots, default(int), new string[] {}, new HexLandID[] {cow.m_HexLand.GetHexLandID() },
				GameFlow.CombatType.Fight, new FTK_itembase.ID[] { FTK_itembase.ID.conTinderbox },
				0, 0, 0, 0, 0, null,
				new OnlineText(FTK.TextMisc.STR_lootQuestSuccess, OnlineText.FormatType.None, 0),
				new OnlineText(FTK.TextMisc.STR_lootQuestDelivery, OnlineText.FormatType.None, 0),
				HexLandID.NullHexLandID,
				_cfsm);
		}
		else
		{
			_cfsm.Continue();
		}
	}

	// ============= Save Game Deletion ===============
	private void DeleteSaveGame(ContinueFSM _cfsm)
	{
		// SavedGames only multiplayer! need to delete prior to allowing it to return to main menu!
		if (IsMasterClient)
		{
			// Only the master checks for save deletion; every client continues.
			FTKHub.Instance.CheckDeleteSaveGame();
		}

		_cfsm.Continue();
	}


	// ============= Flood Tutorial ================
	public void CheckShowFloodTutorial(ContinueFSM _cfsm)
	{
		// tutorials are for single player only
		if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer)
		{
			// Multiplayer skips the tutorial. In single player the continuation waits for the
			// flood flasher when one will show, and otherwise runs at once.
			_cfsm.Continue();
			return;
		}

		if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.Flood))
		{
			FTKHelp.FTKTutorial.Instance.ResumeAfterNextFlasher(_cfsm);
			FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Flood);
		} else {
			_cfsm.Continue();
		}
	}

	// Sea King Quest may have been completed after the caravan target was removed
	public void RevealSeaKingCloud(ContinueFSM _cfsm)
	{
		// In each stage's SeaKing hexes, the enemy POI whose combat ID matches the first sea king
		// enemy has its neighbors revealed. The break only leaves the inner loop, so at most one
		// hex per stage key is revealed.
		GridEditor.FTK_enemySet seaKingSet = GridEditor.FTK_enemySetDB.Get(GridEditor.FTK_enemySet.ID.seaKing);
		foreach (int _real in FTKHex.Instance.m_HexLandInRealmStage.Keys) 
		{
			if (FTKHex.Instance.m_HexLandInRealmStage[_real].ContainsKey(FTK_realm.ID.SeaKing)) 
			{
				foreach (HexLand h in FTKHex.Instance.m_HexLandInRealmStage[_real][FTK_realm.ID.SeaKing]) 
				{
					MiniHexInfo poi = h.GetPOI() as MiniHexInfo;
					if (poi != null && poi is MiniHexEnemy)
					{
						MiniHexEnemy _enemy = (MiniHexEnemy)poi;
						if (_enemy.m_EnemyCombat.m_ID == seaKingSet.GetEnemySet()[0].ToString())
						{
							h.RevealNeighbor();
							break;
						}
					}
				}
			}
		}
		_cfsm.Continue();
	}

	// ============ Tutorial Methods ==============
	// 
	public void TutorialSpawnChaosOnTimeline(ContinueFSM _cfsm)
	{
		// The tutorial queues one Chaos event 8 positions ahead on the belt, then continues.
		GameLogic.Instance.QueueEvent (GameLogic.EventType.Chaos, 8, HexLandID.NullHexLandID);
		_cfsm.Continue();
	}
}
