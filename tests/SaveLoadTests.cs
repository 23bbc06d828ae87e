using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FullInspector;
using GridEditor;
using StartGameFE;
using UnityEngine;
using Xunit;

// Saving a game (save and quit, autosave, the map alone) and resuming it from the title screen or
// the resume browser. Where the code hands over to an FSM graph, the test checks the event and
// makes the call the graph makes.
public class SaveLoadTests : GameTests
{
	static uiStartGame UI => uiStartGame.Instance;

	// The options menu's save and quit: the game is written, the screen fades out and the scene
	// reloads; the front end graph then shows the title.
	static string SaveAndQuit()
	{
		uiStartGame old = UI;
		uiOptionsMenu.Instance.OnSaveAndQuit();
		Step(() => !ReferenceEquals(UI, old) && UI.m_FSM.Fsm.SentEvents.Contains("NewGameLoadScene"));
		return PlayerPrefs.GetString("LastSave");
	}

	static MainScreen Title()
	{
		UI.ShowStartPage();
		Engine.Run(1);
		return UI.m_MainScreen;
	}

	// From the chosen resume, the start flow as the front end graph takes it, to the turn of the
	// hero whose turn it was.
	static CharacterOverworld Resume(Action _choose)
	{
		_choose();
		Assert.Equal("PHOTON / JOINED ROOM", UI.m_FSM.Fsm.SentEvents.Last());
		UI._OnJoinedRoom();
		UI.SyncStats();
		Assert.Equal("Continue", UI.m_FSM.Fsm.SentEvents.Last());
		UI.ShowCreateCharacterMC();
		Step(() => GameFlowMC.Instance.m_IsMapReady);
		SelectScreenCamera.Instance.GetComponent<Animator>().Play("complete");
		Step(() => UI.m_CreateUIs.Count == GameFlowMC.gMaxPlayers && UI.m_CreateUIs.All(c => c.m_IsReady));
		UI.EnterFahrul();
		CharacterOverworld cow = null;
		Step(() => (cow = GameLogic.Instance.GetCurrentCOW()) && cow.m_TurnEngage.Fsm.SentEvents.Any());
		return cow;
	}

	static string Hex(HexLand _hex) => _hex.m_ParentIndex + "/" + _hex.m_Index;

	// What a save must give back: the round and turn, the heroes and the story quest.
	static string GameState()
	{
		QuestLogicBase quest = GameEventManager.Instance.GetCurrentQuest();
		return GameFlow.Instance.m_RoundCount + " " + GameLogic.Instance.GetCurrentCOW().m_FTKPlayerID.TurnIndex + " " + FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD + " " + quest.m_QuestDef.m_StoryQuestID + " "
			+ string.Join(";", FTKHub.Instance.m_CharacterOverworlds.OrderBy(c => c.m_FTKPlayerID.TurnIndex).Select(c => c.m_CharacterStats.m_CharacterName + " " + c.m_CharacterStats.m_CharacterClass
				+ " " + c.m_CharacterStats.m_Gold + " " + c.m_CharacterStats.m_HealthCurrent + " " + c.m_WeaponID + " " + Hex(c.m_HexLand)));
	}

	// The map: every hex with its place, and the points of interest on it.
	static string Map()
	{
		return string.Join(";", FTKHex.Instance.m_HexInfos.Select(h => SerializeGO.GetSerializeKeyForHexInfo(h) + "@" + h.transform.position))
			+ string.Join(";", FTKHex.Instance.m_MiniHexList.Values.SelectMany(l => l).Select(m => m.GetType().Name + "@" + Hex(m.m_HexLand)).OrderBy(s => s));
	}

	[Fact]
	public void SaveAndQuitThenResumeFromTheTitleGivesBackTheSameGame()
	{
		StartNewGame();
		Assert.True(GameEventManager.Instance.GetNextStoryQuest());
		GameLogic.Instance.ResumeWaitRound();
		EndTurn(1);
		EndTurn(2);
		EndTurn(0);
		CharacterOverworld hero = EndTurn(1);
		FTKUI.Instance.m_MovementSlots.ComputeActionSlotResults(hero);
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		hero.StartMovementCycle();
		hero.MoveTo(hero.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI()), 0, 1, true);
		Step(() => Movement.Instance.m_MovementFSM.Fsm.SentEvents.Contains("MoveComplete"));
		hero.m_CharacterStats.m_Gold = 37;
		hero.m_CharacterStats.m_HealthCurrent -= 2;
		string state = GameState(), map = Map();
		Assert.StartsWith("1 1 ", state);

		DateTime day = DateTime.UtcNow;
		string file = SaveAndQuit();
		Assert.Equal(uiStartGame.GetSavePathSlash() + "DungeonCrawl_" + day.Year + "_" + day.Month + "_" + day.Day + "_0.run", file);
		Assert.True(File.Exists(file) && File.Exists(Path.ChangeExtension(file, ".jpg")));
		Assert.Empty(FTKHub.Instance.m_CharacterOverworlds);

		// Resumed in a new process.
		Engine.Reset();
		FreshProcess();
		Boot();
		MainScreen main = Title();
		Assert.True(main.m_ResumeButton.gameObject.activeSelf);
		// A slow load spreads over frames; the game is entered once every place is restored.
		SerializeGO.Instance.m_YieldTime = -1;
		CharacterOverworld cow = Resume(main.OnResume);
		Assert.Equal(1, GameLogic.Instance.m_ClientsReady["DeserializeFinalSync"]);
		Assert.Equal(hero.m_CharacterStats.m_CharacterName, cow.m_CharacterStats.m_CharacterName);
		Assert.Equal("LoadManualSaved", cow.m_TurnEngage.Fsm.SentEvents.Last());
		Assert.Equal(state, GameState());
		Assert.Equal(map, Map());
	}

	// An autosave takes the day's next free name and keeps its screenshot back until the game is
	// left; the browser lists it as an autosave, without the newer run it cannot read; resumed,
	// the hero may roll its move again, and the next save writes the same file.
	[Fact]
	public void AnAutosaveIsListedInTheResumeBrowserAndResumedWithTheMoveRollOffered()
	{
		CharacterOverworld hero = StartNewGame();
		DateTime day = DateTime.UtcNow;
		string name = uiStartGame.GetSavePathSlash() + "DungeonCrawl_" + day.Year + "_" + day.Month + "_" + day.Day + "_";
		File.WriteAllBytes(name + "0.run", new byte[0]);
		File.SetLastWriteTime(name + "0.run", DateTime.Now.AddDays(1));
		hero.m_CharacterStats.m_Gold = 21;
		GameLogic.Instance.AutoSave();
		Assert.Equal(name + "1.run", PlayerPrefs.GetString("LastSave"));
		Engine.Run(2);
		Assert.True(File.Exists(name + "1.jpg.tmp") && !File.Exists(name + "1.jpg"));
		uiStartGame old = UI;
		GameLogic.Instance.RestartGame();
		Step(() => !ReferenceEquals(UI, old) && UI.m_FSM.Fsm.SentEvents.Contains("NewGameLoadScene"));
		Assert.True(File.Exists(name + "1.jpg"));

		Title().OnLoad();
		Assert.Equal("LoadGame", UI.m_FSM.Fsm.SentEvents.Last());
		UI.ShowResumeBrowser();
		ResumeBrowser browser = UI.m_ResumeBrowser;
		ResumeEntry entry = browser.m_EntryRoot.GetComponentsInChildren<ResumeEntry>().Single();
		Assert.Same(entry, browser.m_RunInfo.m_ResumeEntry);
		Assert.Equal(name + "1.run", entry.m_ResumeFile);
		Assert.EndsWith(" (" + FTKHub.Localized<Google2u.TextMenu>("STR_gameAutoSave") + ")", entry.m_MainText.text);
		Assert.Contains("Hero 1, Hero 2, Hero 3", browser.m_GameDetailText.text);
		Assert.True(browser.m_ResumeButton.interactable && entry.m_Selected.gameObject.activeSelf);

		CharacterOverworld cow = Resume(browser.OnResume);
		Assert.Equal("LoadGame", cow.m_TurnEngage.Fsm.SentEvents.Last());
		Assert.False(FTKUI.Instance.m_MovementSlots.m_HasSlotRolled);
		Assert.Equal(21, cow.m_CharacterStats.m_Gold);
		GameLogic.Instance.AutoSave();
		Assert.Equal(name + "1.run", PlayerPrefs.GetString("LastSave"));
		Assert.Equal(2, Directory.GetFiles(uiStartGame.GetSavePath(), "*.run").Length);
	}

	// The map alone, as plain text: its hexes where they stand and the places, without the game's
	// states or what comes and goes (foes, encounters).
	[Fact]
	public void SaveMapWritesTheMapAloneAsPlainText()
	{
		StartNewGame();
		string path = Path.Combine(m_DataPath, "plains.map");
		GameLogic.Instance.SaveMap(path);
		HexMapSerialize map = SerializationHelpers.DeserializeFromContent<HexMapSerialize, FullSerializerSerializer>(File.ReadAllText(path));
		Assert.Equal(FTKHex.Instance.m_HexInfos.Select(SerializeGO.GetSerializeKeyForHexInfo), map.m_BigHexArray);
		Assert.Equal(FTKHex.Instance.m_HexInfos.Select(h => h.transform.position), map.m_BigHexPosArray);
		Assert.Equal(FTKHex.Instance.m_BorderHexInfos.Count, map.m_BorderHexPosArray.Length);
		Assert.Equal(new[] { "", "", "", "" }, map.m_TownStateDataArray);
		Assert.All(map.m_MiniHexStateDataArray, s => Assert.Equal("", s));
		Assert.Contains(FTKHex.Instance.m_MiniHexList.Values.SelectMany(l => l), m => m is MiniEncounter || m is MiniHexEnemy);
		Assert.DoesNotContain(map.m_MiniHexArray, n => n == "MMencounter" || n == "MMenemy");
		Assert.Equal(FTKHex.Instance.m_MiniHexList.Values.SelectMany(l => l).Count(m => !(m is MiniHexTown || m is MiniEncounter || m is MiniHexEnemy)), map.m_MiniHexArray.Length);
	}

	// A save from before the second rules keeps its difficulty as an old difficulty ID and its
	// rules in the old form: the header shows them as the difficulty's type and rules, and the
	// resumed game plays by the rules it was saved with.
	[Fact]
	public void ASaveWithTheOldRulesIsResumedUnderTheSecondRules()
	{
		StartNewGame();
		string file = SaveAndQuit();
		GameSerialize gs = GameSerialize.GetGameSerialize(file);
		gs.m_GameInfo.m_Diff = FTK_gameDifficulty.ID.Medium;
		gs.m_GameInfo.m_DiffType = GameDifficulty.DifficultyType.None;
		gs.m_GameInfo.m_Rules = new GameFlow.Rules();
		gs.m_GameInfo.m_Rules2 = new GameFlow.Rules2();
		Dictionary<string, object> flow = SerializationHelpers.DeserializeFromContent<Dictionary<string, object>, FullSerializerSerializer>(gs.m_GameStates.m_GameFlowStates);
		flow["m_Rules"] = new GameFlow.Rules { m_ChaosFrequency = 7, m_StartLifePool = 3, m_Inflation = 0.5f };
		gs.m_GameStates.m_GameFlowStates = SerializationHelpers.SerializeToContent<Dictionary<string, object>, FullSerializerSerializer>(flow);
		File.WriteAllBytes(file, GameSerialize.Compress(SerializationHelpers.SerializeToContent<GameSerialize, FullSerializerSerializer>(gs)));

		GameSerialize.GameInfo info = GameSerialize.GetGameInfo(file);
		Assert.Equal(GameDifficulty.DifficultyType.Medium, info.m_DiffType);
		Assert.Equal(new[] { 5f, 5f, 0.25f }, new[] { FTK_gameParams.ID.chaos, FTK_gameParams.ID.lifepool, FTK_gameParams.ID.inflation }.Select(p => info.m_Rules2.GetParams()[p]));
		MainScreen main = Title();
		Assert.True(main.m_ResumeButton.gameObject.activeSelf);
		Resume(main.OnResume);
		Assert.Equal(GameDifficulty.DifficultyType.Medium, GameFlow.Instance.m_GameDifficultyType);
		Assert.Equal((7, 3, 0.5f), (GameFlow.Instance.m_Rules.m_ChaosFrequency, GameFlow.Instance.m_Rules.m_StartLifePool, GameFlow.Instance.m_Rules.m_Inflation));
	}

	// A run's file as the game writes it, with its header alone.
	static string WriteRun(string _name, string _gameDef, GameLogic.GameMode _mode, params string[] _heroes)
	{
		Directory.CreateDirectory(uiStartGame.GetSavePath());
		GameSerialize gs = new GameSerialize { m_GameInfo = new GameSerialize.GameInfo { m_GameDefinition = _gameDef, m_GameType = _mode, m_Diff = FTK_gameDifficulty.ID.None, m_DiffType = GameDifficulty.DifficultyType.Medium, m_PlayedWith = _heroes,
			m_Rules2 = GameCache.Cache.GameDefinitions.GetPreview("DungeonCrawl").m_GameDifficulties[GameDifficulty.DifficultyType.Medium].m_CustomizableRules } };
		string path = uiStartGame.GetSavePathSlash() + _name;
		File.WriteAllBytes(path, GameSerialize.Compress(SerializationHelpers.SerializeToContent<GameSerialize, FullSerializerSerializer>(gs)));
		return path;
	}

	// A run that does not unpack (empty, or damaged on the way) or that names no known game is
	// refused: no header, no Resume on the title, no row in the browser.
	[Fact]
	public void ARunThatDoesNotUnpackOrNamesNoKnownGameIsRefused()
	{
		Boot();
		string empty = WriteRun("DungeonCrawl_empty.run", "DungeonCrawl", GameLogic.GameMode.SinglePlayer), damaged = WriteRun("DungeonCrawl_damaged.run", "DungeonCrawl", GameLogic.GameMode.SinglePlayer);
		File.WriteAllBytes(empty, new byte[0]);
		byte[] data = File.ReadAllBytes(damaged);
		Array.Clear(data, data.Length / 2, 8);
		File.WriteAllBytes(damaged, data);
		Assert.Null(GameSerialize.GetGameInfo(empty));
		Assert.Null(GameSerialize.GetGameInfo(damaged));
		foreach (string run in new[] { empty, damaged, WriteRun("Moon_1.run", "Moon", GameLogic.GameMode.SinglePlayer) })
		{
			PlayerPrefs.SetString("LastSave", run);
			MainScreen main = Title();
			Assert.False(main.m_ResumeButton.gameObject.activeSelf);
		}
		UI.ShowResumeBrowser();
		Assert.Empty(UI.m_ResumeBrowser.m_EntryRoot.GetComponentsInChildren<ResumeEntry>());
		Assert.False(UI.m_ResumeBrowser.m_ResumeButton.interactable);
	}

	// An online run is resumed through the game setup: the title keeps the run's game, mode,
	// difficulty and party size for it, and the setup then offers to load that party's game.
	[Fact]
	public void AnOnlineRunIsResumedThroughTheGameSetupWithItsSettings()
	{
		Boot();
		PlayerPrefs.SetString("LastSave", WriteRun("DungeonCrawl_online.run", "DungeonCrawl", GameLogic.GameMode.Multiplayer, "Rook", "Wren"));
		Title().OnResume();
		Assert.Equal("NewGame", UI.m_FSM.Fsm.SentEvents.Last());
		Assert.Equal("DungeonCrawl", PlayerPrefs.GetString("GameDef"));
		Assert.Equal((int)GameLogic.GameMode.Multiplayer, PlayerPrefs.GetInt("DungeonCrawl:GameType"));
		Assert.Equal((int)GameDifficulty.DifficultyType.Medium, PlayerPrefs.GetInt("DungeonCrawl:GameDiff"));
		Assert.Equal(2, PlayerPrefs.GetInt("DungeonCrawl:PlayerCount"));
		UI.ShowGameConfig();
		Assert.Equal(2, UI.m_ActualMaxCharCount);
		Assert.Equal(FTKHub.Localized<Google2u.TextMenu>("STR_buttonLoadGame"), UI.m_GameConfig.m_CreateGameText.text);
		Assert.False(UI.m_GameConfig.m_Difficulty.interactable);
	}
}
