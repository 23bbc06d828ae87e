using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ServicesApi;
using Steamworks;
using UnityEngine;
using VELRALIA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots the scene afresh, as the host does, in a persistent-data folder of its own, with
// the services stand-in on 127.0.0.1 named in APIENDPOINT.
public abstract class GameTests : IDisposable
{
	protected readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTests()
	{
		Engine.Reset();
		FreshProcess();
		Engine.PersistentDataPath = m_DataPath;
		Engine.ThrowExceptions = true;
		ServicesApiServer.BugReports.Clear();
		ServicesApiServer.SubmittedStatistics.Clear();
		Program.StartServices();
	}

	protected void Boot(int _frames = 5)
	{
		BootScene.Load();
		Engine.Run(_frames);
	}

	// A new process: the platform, the databases, the title and the web server start as they do at launch.
	protected static void FreshProcess()
	{
		const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(PublishPlatform).GetField("gInstance", flags).SetValue(null, null);
		DML.CloseAllConnections();
		((HashSet<DML.DBID>)typeof(DML).GetField("gBuilt", flags).GetValue(null)).Clear();
		typeof(MigrationAssistant).GetProperty("CheckComplete").SetValue(null, false);
		uiStartGame.m_CloudCallbackResponse = null;
		uiStartGame.gIsFirstTime = true;
		PhotonNetwork.offlineMode = false;
		foreach (Type cache in new[] { typeof(GameCache.Cache), typeof(GameCache.Cache.Items) })
			cache.GetField("_isInitialized", flags).SetValue(null, false);
	}

	// Title screen to the first hero's first turn on a new single player "DungeonCrawl" game (three
	// heroes, warrior, hunter and scholar, at the start town).
	protected CharacterOverworld StartNewGame()
	{
		Boot();
		return StartNewGameFromTitle();
	}

	protected CharacterOverworld StartNewGameFromTitle()
	{
		uiStartGame ui = uiStartGame.Instance;
		ui.ShowStartPage();
		ui.m_MainScreen.OnNewGame();
		Assert.Equal("NewGame", ui.m_FSM.Fsm.SentEvents.Last());
		ui.ShowGameConfig();
		ui.m_GameConfig.OnChangeValueGameDef("DungeonCrawl");
		ui.m_GameConfig.OnStartGame();
		Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.room != null);
		Assert.Equal("PHOTON / JOINED ROOM", ui.m_FSM.Fsm.SentEvents.Last());
		ui._OnJoinedRoom();
		Assert.Equal("Continue", ui.m_FSM.Fsm.SentEvents.Last());
		ui.SyncStats();
		Assert.Equal("Continue", ui.m_FSM.Fsm.SentEvents.Last());
		ui.ShowCreateCharacterMC();
		Step(() => GameFlowMC.Instance.m_IsMapReady);
		// The camera's pan to the create screen is an animation of the scene.
		SelectScreenCamera.Instance.GetComponent<Animator>().Play("complete");
		Step(() => ui.m_CreateUIs.Count == GameFlowMC.gMaxPlayers && ui.m_CreateUIs.All(c => c.m_IsReady));
		ui.EnterFahrul();
		return WaitForTurn(0);
	}

	// The current hero ends its turn with the end turn button; the movement graph, tracking,
	// answers with GameFlow.EndTurn.
	protected CharacterOverworld EndTurn(int _nextTurnIndex)
	{
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		uiEndTurnButton.Instance.m_Button.onClick.Invoke();
		Assert.Equal("forceEndTurn", Movement.Instance.m_MovementFSM.Fsm.SentEvents.Last());
		GameFlow.Instance.EndTurn();
		return WaitForTurn(_nextTurnIndex);
	}

	// Until the hero's turn engage graph is activated for its turn.
	protected static CharacterOverworld WaitForTurn(int _turnIndex)
	{
		CharacterOverworld cow = null;
		Step(() => (cow = FTKHub.Instance.GetCOWByTurnIndex(_turnIndex)) && cow.m_CharacterStats.m_IsMyTurn && cow.m_TurnEngage.Fsm.SentEvents.LastOrDefault() == "Activate");
		Assert.Same(cow, GameLogic.Instance.GetCurrentCOW());
		return cow;
	}

	// The loot graph: each living hero's XP and gold with its banner, the chaos change, then each
	// drop shown to the winner, who collects it; then the encounter is finished. Gives the drops.
	protected static List<string> CollectLoot()
	{
		EncounterSessionMC mc = EncounterSessionMC.Instance;
		EncounterSession session = EncounterSession.Instance;
		PlayMakerFSM loot = mc.m_LootCollectionFSM;
		int xp = loot.FsmVariables.GetFsmInt("xpCount").Value, gold = loot.FsmVariables.GetFsmInt("goldCount").Value;
		loot.Fsm.SentEvents.Clear();
		for (mc.CheckShowXPGold(xp, gold); !loot.Fsm.SentEvents.Remove("Continue"); mc.CheckShowXPGold(xp, gold))
		{
			Assert.Equal("toggleVictoryBanner", session.m_ShowXPGoldFSM.Fsm.SentEvents.Last());
			session.ShowVictorBannerFinished();
			Step(() => loot.Fsm.SentEvents.Contains("nextPlayer"));
			loot.Fsm.SentEvents.Clear();
		}
		mc.CheckShowChaos(loot.FsmVariables.GetFsmInt("chaosCount").Value);
		Assert.True(loot.Fsm.SentEvents.Remove("Continue"));
		List<string> items = LootItems();
		foreach (string item in items)
		{
			session.DisplayLootItemAllClient(item);
			mc.VotePrepare();
			Assert.True(loot.Fsm.SentEvents.Remove("singlePlayer"));
			mc.RPC("VoteButtonClick", mc.m_WinningPlayerID, VoteButton.VoteOption.Collect);
			Step(() => loot.Fsm.SentEvents.Contains("accept"));
			loot.Fsm.SentEvents.Clear();
			mc.VoteAccept(false);
			session.HideLootItemAllClient();
		}
		mc.RPC("EncounterFinished", true, false);
		return items;
	}

	protected static List<string> LootItems()
	{
		return FTKUtil.GetPlaymakerListByName(EncounterSessionMC.Instance.gameObject, "lootDropItems").arrayList.Cast<string>().ToList();
	}

	// The movement graph shows the place's menu once the hero stops there; the menu's graph then
	// shows the entries.
	protected static void OpenMenu(CharacterOverworld _cow, MiniHexInfo _poi)
	{
		_poi.ShowLocationMenu(_cow, true, new ContinueFSM(ContinueFSM.WaitClients.Self));
		Assert.True(uiLocationMenuDisplay.Instance.IsShowing());
		uiLocationMenuDisplay.Instance.m_FSM.Fsm.ActiveStateName = "Showing";
	}

	// The entry asks the menu's graph for the sub-menu; the graph slides the main menu out.
	protected static void OpenSubMenu(string _entry, GeneralMenuBase _sub)
	{
		Click(_entry);
		Assert.Equal("ShowSubMenu", uiLocationMenuDisplay.Instance.m_FSM.Fsm.SentEvents.Last());
		uiLocationMenuDisplay.Instance.SlideOutMainMenu();
		Step(() => _sub.gameObject.activeSelf);
	}

	protected static uiLocationMenuEntry[] Entries()
	{
		return uiLocationMenuDisplay.Instance.m_MenuPanel.GetComponentsInChildren<uiLocationMenuEntry>();
	}

	protected static void Click(string _entry)
	{
		Entries().Single(e => e.m_MethodInfo.Name == _entry).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
	}

	protected static UnityEngine.UI.Button Row(Transform _list, string _name)
	{
		return _list.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponentInChildren<UnityEngine.UI.Text>().text.StartsWith(_name + " ")).Select(t => t.GetComponent<UnityEngine.UI.Button>()).SingleOrDefault();
	}

	protected static void Step(System.Func<bool> _until, int _frames = 600)
	{
		for (int i = 0; i < _frames && !_until(); i++)
			Engine.Step();
		Assert.True(_until());
	}

	public virtual void Dispose()
	{
		ServicesApiServer.Stop();
		SteamManager.Initialized = false;
		Engine.Reset();
		FreshProcess();
		if (Directory.Exists(m_DataPath))
			Directory.Delete(m_DataPath, true);
	}
}
