using System;
using System.Collections.Generic;
using System.Linq;
using GridEditor;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class QuestTests : GameTests
{
	readonly ITestOutputHelper m_Out;
	public QuestTests(ITestOutputHelper _out) { m_Out = _out; }

	// The check-quest-status graph: each state calls its method on entry and moves on the event
	// the method sends.
	static readonly Dictionary<string, Action<GameEventManager>> s_CheckStates = new Dictionary<string, Action<GameEventManager>>
	{
		{ "FetchItem", g => g.CheckGetFetchItem() }, { "FetchStatus", g => g.CheckGetFetchStatus() }, { "Delivery", g => g.CheckShowDeliveryItems() },
		{ "Complete", g => g.CheckQuestComplete() }, { "Loots", g => g.CheckShowLoots() }, { "PostReward", g => g.CheckShowPostRewardMessage() },
		{ "PostQuest", g => g.CheckShowPostQuestMessage() }, { "StartMessage", g => g.CheckStoryQuestStartMessage() }, { "PostStart", g => g.CheckShowPostStartMessage() },
	};
	static readonly Dictionary<string, string> s_CheckEdges = new Dictionary<string, string>
	{
		{ "FetchItem/next", "FetchItem" }, { "FetchItem/noMore", "FetchStatus" }, { "FetchStatus/next", "FetchStatus" }, { "FetchStatus/noMore", "Delivery" },
		{ "Delivery/next", "Delivery" }, { "Delivery/noMore", "Complete" }, { "Complete/Continue", "Loots" }, { "Loots/Continue", "PostReward" },
		{ "PostReward/next", "Complete" }, { "PostReward/noMore", "PostQuest" }, { "PostQuest/Continue", "StartMessage" },
		{ "StartMessage/Continue", "PostStart" }, { "PostStart/Continue", "Done" },
	};

	List<string> PlayQuestCheck()
	{
		GameEventManager gem = GameEventManager.Instance;
		Assert.True(gem.m_CheckQuestStatusFSM.enabled);
		List<string> sent = gem.m_CheckQuestStatusFSM.Fsm.SentEvents, loop = gem.m_QuestLoopFSM.Fsm.SentEvents, path = new List<string>();
		string state = "FetchItem";
		while (state != "Done")
		{
			path.Add(state);
			int seen = sent.Count, loopSeen = loop.Count;
			s_CheckStates[state](gem);
			Step(() => { PlayMessages(); return sent.Count > seen; }, 3000);
			m_Out.WriteLine(state + " -> " + sent.Last());
			if (state == "StartMessage" && loop.Skip(loopSeen).Contains("Story Quest Completed"))
			{
				gem.GetNextStoryQuest();
				continue;
			}
			state = s_CheckEdges[state + "/" + sent.Last()];
		}
		gem.CheckQuestStatusDone();
		return path;
	}

	// The message presenter's loop graphs: each shows a page on entry and on "More Message"; the
	// start loop pans over the destinations at its "Last Message". The player clicks each panel.
	int m_MessageEvents = -1, m_StartEvents = -1;
	public List<string> m_Pages = new List<string>();

	void PlayMessages()
	{
		MessagePresenter mp = MessagePresenter.Instance;
		m_MessageEvents = PlayLoop(mp.m_MessageLoopFSM, m_MessageEvents, e => mp.DeliverQuestMessagePart());
		m_StartEvents = PlayLoop(mp.m_StartQuestMsgLoopFSM, m_StartEvents, e => { if (e == "Last Message") mp.CycleDestinationStartQuestMsg(); else mp.DeliverStartQuestMsgPart(); });
		if (FTKClickAnywhere.Instance.m_HasInputFocus)
		{
			m_Pages.Add(FTKUI.Instance.m_PortraitMessage.m_IsFullyOpened + ":" + FTKUI.Instance.m_PortraitMessage.m_Message.text + ":" + FTKUI.Instance.m_QuestConfirm.m_IsFullyOpened);
			FTKClickAnywhere.Instance.m_Button.onClick.Invoke();
		}
	}

	static int PlayLoop(PlayMakerFSM _loop, int _seen, Action<string> _enter)
	{
		List<string> sent = _loop.Fsm.SentEvents;
		if (!_loop.enabled)
			return -1;
		if (_seen < 0)
		{
			_seen = sent.Count;
			_enter("Enter");
		}
		for (; _seen < sent.Count; _seen++)
			_enter(sent[_seen]);
		return _seen;
	}

	// The hero walks onto _hex (a town or a place: no draw on the way) and the movement graph, on
	// stopping there, has the quests checked.
	void WalkAndCheck(CharacterOverworld _cow, HexLand _hex)
	{
		List<string> moves = Movement.Instance.m_MovementFSM.Fsm.SentEvents;
		int seen = moves.Count(e => e == "MoveComplete");
		if (_cow.m_CharacterStats.m_ActionPoints == 0)
			FTKUI.Instance.m_MovementSlots.ComputeActionSlotResults(_cow);
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		_cow.StartMovementCycle();
		_cow.MoveTo(_hex, 0, 1, true);
		Step(() => moves.Count(e => e == "MoveComplete") > seen, 3000);
		Assert.Same(_hex, _cow.m_HexLand);
		bool checkedQuests = false;
		GameEventManager.Instance.CheckQuestStatus2(new ContinueFSM(() => checkedQuests = true));
		m_Out.WriteLine(string.Join(",", PlayQuestCheck()));
		Step(() => checkedQuests);
	}

	[Fact]
	public void Explore()
	{
		CharacterOverworld cow = StartNewGame();
		GameEventManager gem = GameEventManager.Instance;
		Assert.Equal("Start Game", gem.m_QuestLoopFSM.Fsm.SentEvents.Last());
		Assert.True(gem.GetNextStoryQuest());
		PlayQuestCheck();
		foreach (MiniHexTown t in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town))
			m_Out.WriteLine(t.name + " quests " + string.Join(",", t.m_QuestList.Select(id => GameLogic.Instance.GetQuestByID(id)).Select(x => x.m_Type + "/" + x.m_RewardType + x.m_RewardAmount + "/" + x.m_Destination.GetHexLand())));
		m_Out.WriteLine("pages: " + string.Join(" | ", m_Pages));
		m_Out.WriteLine("msgloop: " + string.Join(",", MessagePresenter.Instance.m_MessageLoopFSM.Fsm.SentEvents) + " start: " + string.Join(",", MessagePresenter.Instance.m_StartQuestMsgLoopFSM.Fsm.SentEvents) + " cur " + gem.GetCurrentQuest().m_CommenceAtRound);
		for (int i = 0; i < 6; i++)
		{
			QuestLogicBase q = gem.GetCurrentQuest();
			m_Out.WriteLine(q.GetType() + " " + q.m_Type + " dest " + q.m_Destination.GetHexLand() + " " + q.m_Destination2.GetHexLand() + " commenced " + q.m_CommenceAtRound);
			if (q.m_Type == QuestLogicBase.Type.Multi)
				foreach (int sub in q.m_SubQuestIDs)
					WalkAndCheck(cow, GameLogic.Instance.GetQuestByID(sub).m_Destination.GetHexLand());
			else
			{
				WalkAndCheck(cow, q.m_Destination.GetHexLand());
				if (q.m_Destination2 != q.m_Destination)
					WalkAndCheck(cow, q.m_Destination2.GetHexLand());
			}
			m_Out.WriteLine("completed " + q.m_IsCompleted + " now " + gem.m_CurrentQuestID);
		}
	}
}
