using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GridEditor;
using UnityEngine;
using Xunit;

// The Plains story quests and a town's side quests as the player meets them: the quest loop graph
// starts each story quest, the quest status graph checks the quests where the hero stops, and the
// message presenter's graphs page the story text. Where the code hands over to a graph (scene
// data, absent), the test checks the event and makes the call the graph makes.
public class QuestTests : GameTests
{
	// The quest status graph: each state calls its method on entry and moves on the event it sends.
	static readonly Dictionary<string, Action<GameEventManager>> s_CheckStates = new Dictionary<string, Action<GameEventManager>>
	{
		{ "FetchItem", g => g.CheckGetFetchItem() }, { "FetchStatus", g => g.CheckGetFetchStatus() }, { "Delivery", g => g.CheckShowDeliveryItems() },
		{ "Complete", g => g.CheckQuestComplete() }, { "Final", g => g.FinalQuestCompleted(new ContinueFSM(g.m_CheckQuestStatusFSM.Fsm, "Continue")) },
		{ "Loots", g => g.CheckShowLoots() }, { "PostReward", g => g.CheckShowPostRewardMessage() }, { "PostQuest", g => g.CheckShowPostQuestMessage() },
		{ "StartMessage", g => g.CheckStoryQuestStartMessage() }, { "PostStart", g => g.CheckShowPostStartMessage() },
	};
	static readonly Dictionary<string, string> s_CheckEdges = new Dictionary<string, string>
	{
		{ "FetchItem/next", "FetchItem" }, { "FetchItem/noMore", "FetchStatus" }, { "FetchStatus/next", "FetchStatus" }, { "FetchStatus/noMore", "Delivery" },
		{ "Delivery/next", "Delivery" }, { "Delivery/noMore", "Complete" }, { "Complete/Continue", "Loots" }, { "Complete/complete", "Final" },
		{ "Final/Continue", "Loots" }, { "Loots/Continue", "PostReward" }, { "PostReward/next", "Complete" }, { "PostReward/noMore", "PostQuest" },
		{ "PostQuest/Continue", "StartMessage" }, { "StartMessage/Continue", "PostStart" }, { "PostStart/Continue", "Done" },
	};

	readonly List<string> m_Pages = new List<string>();
	readonly List<string> m_StoryQuests = new List<string>();
	int m_MessageEvents = -1, m_StartEvents = -1;
	bool m_StoryGoesOn = true;

	static GameEventManager Events => GameEventManager.Instance;

	[Fact]
	public void TheStoryOpensWithItsTextAndTheVisitQuestEndsAtTheOtherTown()
	{
		CharacterOverworld cow = StartStory();
		QuestLogicBase visit = Events.GetCurrentQuest();
		Assert.IsType<VisitQuestLogic>(visit);
		Assert.Equal(QuestLogicBase.Type.Visit, visit.m_Type);
		HexLand town = visit.m_Destination.GetHexLand();
		Assert.IsType<MiniHexTown>(town.m_POI);
		Assert.NotSame(cow.m_HexLand, town);
		Assert.Equal(FTK_realm.ID.GoldenPlains, town.m_HexInfo.m_Realm);
		// The stage's two opening pages, then the quest's own, naming the town, with its objective.
		Assert.Equal(3, m_Pages.Count);
		Assert.Equal("Heroes, the plains need you.", m_Pages[0]);
		Assert.Equal("Go from town to town and do what is asked of you.", m_Pages[1]);
		Assert.Equal(new[] { "First visit " + town.m_POI.GetPOIDisplayValue() + ".", "STR_QuestObjectives", "STR_Visit_OneLine" }, m_Pages[2].Split('\n').Select(l => l.Trim()).Where(l => l != ""));
		Assert.Equal(0, visit.m_CommenceAtRound);
		Assert.True(town.m_POI.m_QuestMarkers[visit.m_QuestID].gameObject.activeInHierarchy);
		WalkAndCheck(cow, town);
		Assert.True(visit.m_IsCompleted);
		Assert.False(town.m_POI.m_QuestMarkers.ContainsKey(visit.m_QuestID));
		// Its XP goes to every hero: the stage's low reward at the first tier.
		Assert.All(FTKHub.Instance.m_CharacterOverworlds, c => Assert.Equal(10, c.m_CharacterStats.m_PlayerXP));
		Assert.Equal("Plains_Delivery", Events.GetCurrentQuest().m_QuestDef.m_StoryQuestID);
		Assert.Equal("Plains_Delivery", Events.m_GameDefData.m_StoryQuestID);
		Assert.Equal(0, Events.GetCurrentQuest().m_CommenceAtRound);
	}

	// The gold must be in hand at the forest capital; having the amount is enough.
	[Fact]
	public void TheDeliveryQuestWantsItsGoldAtTheForestCapital()
	{
		CharacterOverworld cow = StartStory();
		QuestLogicBase delivery = ReachQuest("Plains_Delivery");
		Assert.Equal(QuestLogicBase.Type.Delivery, delivery.m_Type);
		Assert.Equal(QuestLogicBase.DeliveryType.Gold, delivery.m_DeliveryType);
		Assert.Equal(10, delivery.m_DeliveryAmount);
		MiniHexTown capital = (MiniHexTown)delivery.m_Destination.GetHexLand().m_POI;
		Assert.True(capital.GetTownDBEntry().m_RealmCapital);
		Assert.Equal(FTK_realm.ID.GuardianForest, capital.m_HexLand.m_HexInfo.m_Realm);
		cow.m_CharacterStats.ChangeGold(-1);
		WalkAndCheck(cow, capital.m_HexLand);
		Assert.False(delivery.m_IsCompleted);
		Assert.Same(delivery, Events.GetCurrentQuest());
		Assert.True(capital.m_QuestMarkers.ContainsKey(delivery.m_QuestID));
		cow.m_CharacterStats.ChangeGold(1);
		CheckQuests();
		Assert.True(delivery.m_IsCompleted);
		Assert.Equal("Plains_Fetch", Events.GetCurrentQuest().m_QuestDef.m_StoryQuestID);
	}

	// At the town the hero is handed the item; the next check finds it delivered.
	[Fact]
	public void TheFetchQuestHandsOverItsItemAtTheForestTown()
	{
		CharacterOverworld cow = StartStory();
		QuestLogicBase fetch = ReachQuest("Plains_Fetch");
		Assert.Equal(QuestLogicBase.Type.Fetch, fetch.m_Type);
		MiniHexTown town = (MiniHexTown)fetch.m_Destination.GetHexLand().m_POI;
		Assert.False(town.GetTownDBEntry().m_RealmCapital);
		Assert.Equal(FTK_realm.ID.GuardianForest, town.m_HexLand.m_HexInfo.m_Realm);
		Assert.Equal(0, cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.candyHoney));
		WalkAndCheck(cow, town.m_HexLand);
		Assert.Equal(1, cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.candyHoney));
		Assert.True(fetch.m_IsItemPickedUp);
		Assert.True(town.m_QuestMarkers.ContainsKey(fetch.m_QuestID));
		Assert.False(fetch.m_IsCompleted);
		CheckQuests();
		Assert.True(fetch.m_IsCompleted);
		Assert.Equal("Plains_MiniEncounter", Events.GetCurrentQuest().m_QuestDef.m_StoryQuestID);
	}

	// Its start puts a cave in the forest that holds the quest's fight; the quest ends when the won
	// fight uses the cave up (the fight itself is combat's).
	[Fact]
	public void TheMiniEncounterQuestEndsWhenItsCaveIsUsedUp()
	{
		CharacterOverworld cow = StartStory();
		QuestLogicBase quest = ReachQuest("Plains_MiniEncounter");
		Assert.IsType<MiniEncounterQuestLogic>(quest);
		MiniEncounter cave = Assert.IsType<MiniEncounter>(quest.m_Destination.GetHexLand().GetPOI());
		Assert.Equal("Cave", cave.GetIDString());
		Assert.Equal(FTK_realm.ID.GuardianForest, cave.m_HexLand.m_HexInfo.m_Realm);
		Assert.Same(quest, cave.GetEncounterQuest());
		Assert.Equal(new[] { "banditA" }, quest.m_Encounters.Single().EnemyTypes);
		WalkAndCheck(cow, cave.m_HexLand);
		Assert.False(quest.m_IsCompleted);
		cave.UseMiniEncounter(FTKPlayerID.Null, true, true, true);
		CheckQuests();
		Assert.True(quest.m_IsCompleted);
		Assert.Equal("Plains_Dungeon", Events.GetCurrentQuest().m_QuestDef.m_StoryQuestID);
	}

	// Its start puts an open crypt on the plains; the quest ends when the crypt is cleared (the
	// rooms are the dungeon's).
	[Fact]
	public void TheDungeonQuestEndsWhenItsCryptIsCleared()
	{
		CharacterOverworld cow = StartStory();
		QuestLogicBase quest = ReachQuest("Plains_Dungeon");
		Assert.IsType<DungeonQuestLogic>(quest);
		MiniHexDungeon crypt = Assert.IsType<MiniHexDungeon>(quest.m_Destination.GetHexLand().GetPOI());
		Assert.Equal(FTK_dungeonEncounter.ID.Crypt, crypt.m_ID);
		Assert.Equal(MiniHexDungeon.DungeonType.Mini, crypt.m_Type);
		Assert.False(crypt.m_Locked);
		Assert.Equal(FTK_realm.ID.GoldenPlains, crypt.m_HexLand.m_HexInfo.m_Realm);
		WalkAndCheck(cow, crypt.m_HexLand);
		Assert.False(quest.m_IsCompleted);
		crypt.RPCAllSelf("SetClear");
		CheckQuests();
		Assert.True(quest.m_IsCompleted);
		Assert.Equal("Plains_Multi", Events.GetCurrentQuest().m_QuestDef.m_StoryQuestID);
	}

	// The story runs in the stage's order; the last quest, a visit to both plains towns, ends the
	// stage with its text and there is no quest after it.
	[Fact]
	public void TheMultiQuestWantsBothTownsAndTheLastQuestEndsTheGame()
	{
		CharacterOverworld cow = StartStory();
		QuestLogicBase multi = ReachQuest("Plains_Multi");
		Assert.Equal(new[] { "Plains_Visit", "Plains_Delivery", "Plains_Fetch", "Plains_MiniEncounter", "Plains_Dungeon", "Plains_Multi" }, m_StoryQuests);
		Assert.True(multi.m_IsLastQuest);
		Assert.Equal(2, multi.m_SubQuestIDs.Count);
		QuestLogicBase[] subs = multi.m_SubQuestIDs.Select(GameLogic.Instance.GetQuestByID).ToArray();
		Assert.All(subs, s => Assert.Equal(multi.m_QuestID, s.m_MasterQuestID));
		Assert.All(subs, s => Assert.True(s.m_Destination.GetHexLand().m_POI.m_QuestMarkers.ContainsKey(s.m_QuestID)));
		Assert.Equal(new[] { true, false }, subs.Select(s => ((MiniHexTown)s.m_Destination.GetHexLand().m_POI).GetTownDBEntry().m_RealmCapital));
		WalkAndCheck(cow, subs[0].m_Destination.GetHexLand());
		Assert.True(subs[0].m_IsCompleted);
		Assert.False(multi.m_IsCompleted);
		m_Pages.Clear();
		WalkAndCheck(cow, subs[1].m_Destination.GetHexLand());
		Assert.True(multi.m_IsCompleted);
		Assert.Contains("complete", Events.m_CheckQuestStatusFSM.Fsm.SentEvents);
		Assert.Equal(new[] { "The plains are safe again." }, m_Pages);
		Assert.False(m_StoryGoesOn);
		Assert.Equal(0, Events.m_CurrentQuestID);
		Assert.Null(Events.GetCurrentQuest());
	}

	// Taking a board's quest empties the board and starts it; done, it pays its reward. (The story
	// is past its visit, whose XP would come on top where both end.)
	[Fact]
	public void ASideQuestFromTheTownBoardPaysItsRewardWhenDone()
	{
		CharacterOverworld cow = StartStory();
		ReachQuest("Plains_Delivery");
		MiniHexTown town = (MiniHexTown)cow.m_HexLand.m_POI;
		Assert.Equal(2, town.m_QuestList.Count);
		QuestLogicBase quest = AcceptSideQuest(cow);
		Assert.Empty(town.m_QuestList);
		Assert.Equal(new[] { quest.m_QuestID }, Events.m_SideQuestIDs);
		Assert.Equal(0, quest.m_CommenceAtRound);
		Assert.True(quest.m_Destination.GetHexLand().m_POI.m_QuestMarkers.ContainsKey(quest.m_QuestID));
		// A fetch or delivery hands its item over on a first check; the check that completes it pays.
		if (quest.m_Destination2 != quest.m_Destination)
			WalkAndCheck(cow, quest.m_Destination.GetHexLand());
		WalkTo(cow, quest.m_Destination2.GetHexLand());
		int gold = 0, xp = 0;
		for (int i = 0; i < 2 && !quest.m_IsCompleted; i++)
		{
			gold = cow.m_CharacterStats.m_Gold;
			xp = cow.m_CharacterStats.m_PlayerXP;
			CheckQuests();
		}
		Assert.True(quest.m_IsCompleted);
		Assert.Empty(Events.m_SideQuestIDs);
		Assert.Equal(1, FTKGameStats.Inst.m_SideQuestCompleted);
		Assert.Equal(quest.m_RewardType == QuestLogicBase.Reward.Gold ? gold + quest.m_RewardAmount : gold, cow.m_CharacterStats.m_Gold);
		Assert.Equal(quest.m_RewardType == QuestLogicBase.Reward.XP ? xp + quest.m_RewardAmount : xp, cow.m_CharacterStats.m_PlayerXP);
	}

	// A side quest lasts the side quest lifetime in rounds from its start; the story quest never
	// expires.
	[Fact]
	public void ASideQuestExpiresAfterItsLifetimeButTheStoryQuestDoesNot()
	{
		CharacterOverworld cow = StartStory();
		QuestLogicBase story = Events.GetCurrentQuest();
		QuestLogicBase quest = AcceptSideQuest(cow);
		MiniHexInfo destination = quest.m_Destination.GetHexLand().m_POI;
		NewRound(GameLogic.SideQuestLifeTime - 1);
		Assert.Contains(quest.m_QuestID, Events.m_SideQuestIDs);
		NewRound(GameLogic.SideQuestLifeTime);
		Assert.Empty(Events.m_SideQuestIDs);
		Assert.False(quest.m_IsCompleted);
		Assert.False(destination.m_QuestMarkers.ContainsKey(quest.m_QuestID));
		Assert.Equal(0, FTKGameStats.Inst.m_SideQuestCompleted);
		Assert.Same(story, Events.GetCurrentQuest());
		Assert.True(story.m_Destination.GetHexLand().m_POI.m_QuestMarkers.ContainsKey(story.m_QuestID));
	}

	// Side quest rewards are the progression tier's: a board's quest pays the tier's amount for how
	// far its town is (the nearest other town very low, the next low, ...), and the boards are
	// offered anew when the tier rises.
	[Fact]
	public void SideQuestRewardsFollowTheProgressionTier()
	{
		StartStory();
		GameStage stage = GameLogic.Instance.GetGameDef().GetGameStage();
		List<MiniHexTown> towns = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town).Cast<MiniHexTown>().ToList();
		List<int> BoardQuests(FTK_progressionTier.ID _tier)
		{
			Assert.Equal(_tier, stage.GetCurrentProgressionTier());
			List<QuestLogicBase> quests = towns.SelectMany(t => t.m_QuestList).Select(GameLogic.Instance.GetQuestByID).ToList();
			foreach (QuestLogicBase q in quests)
			{
				HexLand start = q.m_StartHex.GetHexLand();
				float[] others = towns.Where(t => t.m_HexLand != start).Select(t => HexLand.Distance(start, t.m_HexLand)).ToArray();
				float far = HexLand.Distance(start, q.m_Destination.GetHexLand());
				IEnumerable<GameStage.GenericRewardTier> rank = Enumerable.Range(others.Count(d => d < far) + 1, others.Count(d => d == far)).Select(r => (GameStage.GenericRewardTier)r);
				Assert.Contains(q.m_RewardAmount, rank.Select(r => q.m_RewardType == QuestLogicBase.Reward.Gold ? stage.GetGoldReward(r, _tier) : stage.GetXpReward(r, _tier)));
			}
			Assert.Equal(8, quests.Count);
			return quests.Select(q => q.m_QuestID).ToList();
		}
		List<int> before = BoardQuests(FTK_progressionTier.ID.Tier1);
		// A quarter of the stage's rounds is halfway from its first to its second tier.
		NewRound(15);
		Assert.Empty(before.Intersect(BoardQuests(FTK_progressionTier.ID.Tier2)));
	}

	// A client told that the master finished the stage marks it completed on this round, and the
	// progression then counts from there.
	[Fact]
	public void AStageCompletedOnARoundRestartsTheProgressionFromThatRound()
	{
		StartStory();
		GameStage stage = GameLogic.Instance.GetGameDef().GetGameStage();
		NewRound(30);
		Assert.Equal(FTK_progressionTier.ID.Tier2, stage.GetCurrentProgressionTier());
		Assert.False(stage.IsCompleted);
		Events.SyncProgressRPC(Events.m_CurrentQuestID, "Plains_Multi", "Stage1", true);
		Assert.True(stage.IsCompleted);
		Assert.Equal(30, Events.m_LastActCompletedOnRound);
		Assert.Equal(FTK_progressionTier.ID.Tier1, stage.GetCurrentProgressionTier());
		Assert.Equal("Plains_Multi", Events.m_GameDefData.m_StoryQuestID);
		NewRound(45);
		Assert.Equal(FTK_progressionTier.ID.Tier2, stage.GetCurrentProgressionTier());
	}

	// Title to the first hero's first turn; the dummies are given their heroes as the scene's graph
	// does, and the quest loop graph, on "Start Game", gets the first story quest, which the status
	// graph then shows.
	CharacterOverworld StartStory()
	{
		CharacterOverworld cow = StartNewGame();
		for (int i = 0; i < FTKHub.Instance.m_CharacterOverworlds.Count; i++)
			FTKHub.Instance.m_Dummies[i].GetComponent<CharacterDummy>().SetCharacterOverworld(FTKHub.Instance.GetCOWByTurnIndex(i).gameObject);
		Assert.Equal("Start Game", Events.m_QuestLoopFSM.Fsm.SentEvents.Last());
		Assert.True(Events.GetNextStoryQuest());
		Assert.Equal("New Story Quest", Events.m_QuestLoopFSM.Fsm.SentEvents.Last());
		PlayQuestCheck();
		m_StoryQuests.Add(Events.GetCurrentQuest().m_QuestDef.m_StoryQuestID);
		return cow;
	}

	// The story quests before it are done by their own completion flag (the one a won quest fight
	// sets) and checked where the hero stands.
	QuestLogicBase ReachQuest(string _storyQuestID)
	{
		while (Events.GetCurrentQuest().m_QuestDef.m_StoryQuestID != _storyQuestID)
		{
			Events.GetCurrentQuest().m_IsForceComplete = true;
			CheckQuests();
			m_StoryQuests.Add(Events.GetCurrentQuest().m_QuestDef.m_StoryQuestID);
		}
		m_Pages.Clear();
		return Events.GetCurrentQuest();
	}

	// The hero at its town opens the quest board (the location menu's graph, showing, slides the
	// board in), picks the first quest and takes it; the message pans to the destination, starts
	// the quest and closes the board.
	QuestLogicBase AcceptSideQuest(CharacterOverworld _cow)
	{
		uiLocationMenuDisplay menu = uiLocationMenuDisplay.Instance;
		_cow.m_HexLand.m_POI.ShowLocationMenu(_cow, true, new ContinueFSM(ContinueFSM.WaitClients.Self));
		menu.m_FSM.Fsm.ActiveStateName = "Showing";
		menu.m_MenuPanel.GetComponentsInChildren<uiLocationMenuEntry>().Single(e => e.m_MethodInfo.Name == "OnGetQuest").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.Equal("ShowSubMenu", menu.m_FSM.Fsm.SentEvents.Last());
		menu.SlideOutMainMenu();
		Step(() => uiGetQuestMenu.Instance.gameObject.activeSelf);
		QuestListItem[] items = uiGetQuestMenu.Instance.m_ListRoot.GetComponentsInChildren<QuestListItem>(true);
		Assert.Equal(((MiniHexTown)_cow.m_HexLand.m_POI).m_QuestList, items.Select(i => i.m_Quest.m_QuestID));
		Assert.All(items, i => Assert.Equal(i.m_Quest.GetTypeString(), i.m_Text.text));
		items[0].m_Button.onClick.Invoke();
		Assert.True(items[0].m_QuestDetail.gameObject.activeSelf);
		Assert.False(items[1].m_QuestDetail.gameObject.activeSelf);
		QuestLogicBase quest = items[0].m_Quest;
		items[0].m_QuestDetail.m_AcceptButton.onClick.Invoke();
		Step(() => { PlayMessages(); return quest.m_CommenceAtRound == 0 && MessageCoordinator.Instance.CurrentMessageType() == MessageCoordinator.MessageType.None; }, 2000);
		return quest;
	}

	// A new round as the turn flow starts it: the round count, then each manager's round start.
	static void NewRound(int _round)
	{
		GameFlow.Instance.m_RoundCount = _round;
		GameLogic.Instance.UpdateTurn(true);
		for (int i = 0; i < 10; i++)
			Engine.Step();
	}

	// The hero walks onto _hex (a town or a place: nothing is drawn on the way) and the movement
	// graph, stopped there, has the quests checked.
	void WalkAndCheck(CharacterOverworld _cow, HexLand _hex)
	{
		WalkTo(_cow, _hex);
		CheckQuests();
	}

	static void WalkTo(CharacterOverworld _cow, HexLand _hex)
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
	}

	void CheckQuests()
	{
		bool done = false;
		Events.CheckQuestStatus2(new ContinueFSM(() => done = true));
		PlayQuestCheck();
		Step(() => done);
	}

	void PlayQuestCheck()
	{
		Assert.True(Events.m_CheckQuestStatusFSM.enabled);
		List<string> sent = Events.m_CheckQuestStatusFSM.Fsm.SentEvents, loop = Events.m_QuestLoopFSM.Fsm.SentEvents;
		string state = "FetchItem";
		while (state != "Done")
		{
			int seen = sent.Count, loopSeen = loop.Count;
			s_CheckStates[state](Events);
			Step(() => { PlayMessages(); return sent.Count > seen; }, 3000);
			// On "Story Quest Completed" the loop graph gets the next story quest at once, so the
			// start message state goes on with it.
			if (state == "StartMessage" && loop.Skip(loopSeen).Contains("Story Quest Completed"))
			{
				m_StoryGoesOn = Events.GetNextStoryQuest();
				continue;
			}
			state = s_CheckEdges[state + "/" + sent.Last()];
		}
		Events.CheckQuestStatusDone();
		Assert.False(Events.m_CheckQuestStatusFSM.enabled);
	}

	// The message presenter's loop graphs show a page on entry and on "More Message"; the start
	// loop pans over the destinations at "Last Message". The loot graph and the session's end graph
	// run when they are started. The player clicks each panel that waits for it.
	void PlayMessages()
	{
		MessagePresenter mp = MessagePresenter.Instance;
		m_MessageEvents = PlayLoop(mp.m_MessageLoopFSM, m_MessageEvents, e => mp.DeliverQuestMessagePart());
		m_StartEvents = PlayLoop(mp.m_StartQuestMsgLoopFSM, m_StartEvents, e => { if (e == "Last Message") mp.CycleDestinationStartQuestMsg(); else mp.DeliverStartQuestMsgPart(); });
		if (EncounterSessionMC.Instance.m_LootCollectionFSM.Fsm.SentEvents.Remove("initializeOtherLootScreen"))
			CollectLoot();
		if (EncounterSession.Instance.m_FSM.Fsm.SentEvents.Remove("StartEndCombatSequence"))
		{
			EncounterSession.Instance.TurnOffDioramaObjects();
			EncounterSession.Instance.OnEncounterSessionEnd();
		}
		if (FTKClickAnywhere.Instance.m_HasInputFocus)
		{
			if (FTKUI.Instance.m_PortraitMessage.m_IsFullyOpened)
				m_Pages.Add(Regex.Replace(FTKUI.Instance.m_PortraitMessage.m_Message.text, "<[^>]+>", "").Trim());
			FTKClickAnywhere.Instance.m_Button.onClick.Invoke();
		}
	}

	static int PlayLoop(PlayMakerFSM _loop, int _seen, Action<string> _enter)
	{
		if (!_loop.enabled)
			return -1;
		List<string> sent = _loop.Fsm.SentEvents;
		if (_seen < 0)
		{
			_seen = sent.Count;
			_enter(null);
		}
		for (; _seen < sent.Count; _seen++)
			_enter(sent[_seen]);
		return _seen;
	}
}
