/*
 * Drives the title screen, the options and the game setup through the booted start scene. Most
 * tests reach the title with ToTitle, call the screens' handlers directly, and then check which
 * screen has focus, which events the start FSM was sent, and what was written to PlayerPrefs.
 * WriteRun puts compressed run saves on disk so the resume button has runs to choose from. Tests
 * that need settings to survive a restart call Engine.Reset and FreshProcess and then boot again.
 * The console tests send text lines through DeveloperConsole, and through Program.Main reading
 * standard input.
 */
using System;
using System.IO;
using System.Linq;
using StartGameFE;
using UnityEngine;
using Xunit;

public class TitleAndOptionsTests : GameTests
{
	/// <summary>
	/// Reads uiStartGame.Instance on every use, so after a scene reload it names the new instance;
	/// the online failure tests compare it with the earlier one to detect the reload.
	/// </summary>
	static uiStartGame UI => uiStartGame.Instance;

	// A fresh start: the start gate, then the title screen that the FSM shows next.
	protected MainScreen ToTitle()
	{
		Boot();
		// Right after boot the prepare-to-die gate holds input focus, and OnPrepareToDie dismisses
		// it.
		Assert.Same(UI.m_PrepareToDie, FTKInput.Instance.GetFocus());
		UI.OnPrepareToDie();
		// Step waits until the FSM has been sent NewGameLoadScene. ShowStartPage is then called
		// directly, and one frame lets the main screen become uiScreen.gCurrent.
		Step(() => UI.m_FSM.Fsm.SentEvents.Contains("NewGameLoadScene"));
		UI.ShowStartPage();
		Engine.Run(1);
		Assert.Same(UI.m_MainScreen, uiScreen.gCurrent);
		return UI.m_MainScreen;
	}

	/// <summary>
	/// Writes a minimal run save named _name for game definition _gameDef and returns its full
	/// path. The GameSerialize is serialized with FullSerializer and packed with
	/// GameSerialize.Compress, so the title's scan can read its game definition.
	/// </summary>
	protected static string WriteRun(string _name, string _gameDef, int _daysOld)
	{
		string path = uiStartGame.GetSavePathSlash() + _name;
		// The save folder is created first, because a fresh data path may not have one.
		Directory.CreateDirectory(uiStartGame.GetSavePath());
		GameSerialize gs = new GameSerialize { m_GameInfo = new GameSerialize.GameInfo { m_GameDefinition = _gameDef, m_Diff = GridEditor.FTK_gameDifficulty.ID.None, m_DiffType = GameDifficulty.DifficultyType.Medium } };
		File.WriteAllBytes(path, GameSerialize.Compress(FullInspector.SerializationHelpers.SerializeToContent<GameSerialize, FullInspector.FullSerializerSerializer>(gs)));
		// Back-dating the last write time by _daysOld days decides which run counts as the newest.
		File.SetLastWriteTime(path, DateTime.Now.AddDays(-_daysOld));
		return path;
	}

	[Fact]
	public void TitleScreenButtonsReachTheirScreens()
	{
		MainScreen main = ToTitle();
		// No run has been written in this test, so the resume button is hidden.
		Assert.False(main.m_ResumeButton.gameObject.activeSelf);
		Assert.Equal(FTKVersion.Instance.GetVersionFull(), main.m_VersionText.text);

		// OnLoad only sends LoadGame and leaves no screen current, so Show brings the title back.
		main.OnLoad();
		Assert.Equal("LoadGame", UI.m_FSM.Fsm.SentEvents.Last());
		Assert.Null(uiScreen.gCurrent);
		main.Show();

		// The NEW_LORE flag lights the new-lore marker on the next Show. Opening the lore store
		// clears the flag, and the marker is gone once the title is back.
		PlayerPrefs.SetInt(MainScreen.NEW_LORE, 1);
		main.Show();
		Assert.True(main.m_NewLore.gameObject.activeSelf);
		main.ShowLoreStore();
		Assert.Same(UI.m_LoreStore, uiScreen.gCurrent);
		Assert.Equal(0, PlayerPrefs.GetInt(MainScreen.NEW_LORE));
		UI.m_LoreStore.OnBack();
		Assert.Same(main, uiScreen.gCurrent);
		Assert.False(main.m_NewLore.gameObject.activeSelf);

		// The options menu takes input focus while it shows and gives it back to the title on
		// Close.
		main.OnOptionsMenu();
		Assert.True(uiOptionsMenu.Instance.m_Showing);
		Assert.Same(uiOptionsMenu.Instance, FTKInput.Instance.GetFocus());
		uiOptionsMenu.Instance.Close();
		Assert.Same(main, FTKInput.Instance.GetFocus());

		main.ShowLanguage();
		Assert.Equal("Language", UI.m_FSM.Fsm.SentEvents.Last());

		// The quit takes effect only after one engine step.
		main.OnGameExit();
		Engine.Step();
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void ResumeIsOfferedForTheLastOrNewestRunOfAKnownGame()
	{
		// Two runs of the same game, three days and one day old, plus a file that is not a run.
		// The scan picks the newer file even though its extension is ".RUN", and stores its path
		// as LastSave.
		WriteRun("DungeonCrawl_old.run", "DungeonCrawl", 3);
		string newest = WriteRun("DungeonCrawl_new.RUN", "DungeonCrawl", 1);
		File.WriteAllText(uiStartGame.GetSavePathSlash() + "notes.txt", "not a run");
		MainScreen main = ToTitle();
		Assert.True(main.m_ResumeButton.gameObject.activeSelf);
		Assert.Equal(newest, PlayerPrefs.GetString("LastSave"));

		// A LastSave that points at a run of Moon hides the resume button, even though that run is
		// the newest file.
		PlayerPrefs.SetString("LastSave", WriteRun("Moon_1.run", "Moon", 0));
		main.Show();
		Assert.False(main.m_ResumeButton.gameObject.activeSelf);

		// A LastSave whose file is gone falls back to the newest run. Moon_1.run is deleted first
		// so it cannot win as the newest.
		PlayerPrefs.SetString("LastSave", uiStartGame.GetSavePathSlash() + "gone.run");
		File.Delete(uiStartGame.GetSavePathSlash() + "Moon_1.run");
		main.Show();
		Assert.True(main.m_ResumeButton.gameObject.activeSelf);
		Assert.Equal(newest, PlayerPrefs.GetString("LastSave"));
	}

	[Fact]
	public void JoiningOnlineWithoutNetworkShowsTheFailureAndReturnsToTitle()
	{
		MainScreen main = ToTitle();
		// Without Steam no ticket: the sign-in failure is shown.
		main.OnJoinGame();
		// The sign-in failure dialog takes focus. Its Yes reloads the start scene, which Step
		// detects as a new uiStartGame instance reaching NewGameLoadScene within 120 steps.
		Assert.Same(uiSystemDialog.Instance, FTKInput.Instance.GetFocus());
		Assert.Equal("STR_FailedToAuthenticateMessage", uiSystemDialog.Instance.m_Warning.text);
		uiSystemDialog.Instance.OnYes();
		uiStartGame first = UI;
		Step(() => UI != first && UI.m_FSM.Fsm.SentEvents.Contains("NewGameLoadScene"), 120);
	}

	[Fact]
	public void OnlineConnectFailureOffersRetryThenBackToTitle()
	{
		MainScreen main = ToTitle();
		// Marking Steam as initialized gets past sign-in, so the attempt goes on to connect. The
		// connection fails, the dialog reports ExceptionOnConnect and Photon stays disconnected.
		SteamManager.Initialized = true;
		main.OnJoinGame();
		Engine.Run(2);
		uiSystemDialog dialog = uiSystemDialog.Instance;
		Assert.Same(dialog, FTKInput.Instance.GetFocus());
		Assert.Equal("STR_FAIL_TO_CONNECT", dialog.m_Title.text);
		Assert.Contains("ExceptionOnConnect", dialog.m_Msg.text);
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
		// Yes retries, and after two frames the same dialog is back in focus. No gives up and
		// reloads the start scene, as the sign-in failure does.
		dialog.OnYes();
		Engine.Run(2);
		Assert.Same(dialog, FTKInput.Instance.GetFocus());
		dialog.OnNo();
		uiStartGame first = UI;
		Step(() => UI != first && UI.m_FSM.Fsm.SentEvents.Contains("NewGameLoadScene"), 120);
	}

	[Fact]
	public void GameOptionsAreStoredAndAppliedOnTheNextStart()
	{
		MainScreen main = ToTitle();
		main.OnOptionsMenu();
		uiOptionsMenu.Instance.OnGameOptions();
		uiOptionsGame options = uiOptionsMenu.Instance.m_GameOptions;
		Assert.Same(options, FTKInput.Instance.GetFocus());
		Assert.True(options.m_MouseEdgeScroll.isOn);
		Assert.True(options.m_EnableTutorial.isOn);
		// Each toggle takes effect at once; the checks below look at the objects each one drives
		// before anything is closed.
		options.ToggleEdgeScroll(false);
		options.ToggleAutoEndTurn(true);
		options.ToggleLockCursor(false);
		options.ToggleIgnoreControllers(true);
		options.ToggleShowBugButton(true);
		options.TogglePlaySoundInBackground(true);
		options.OnAutoSave(false);
		options.ToggleTurboMode(true);
		options.ToggleTutorial(false);
		// The online name is committed only by OnNameChangeFinished, and the title shows it after
		// the next Show.
		options.m_OnlineName.text = "Rook";
		options.OnNameChangeFinished();
		Assert.False(OverworldCamera.Instance.GetComponent<RtsCameraMouse>().AllowScreenEdgeMove);
		Assert.True(GameFlow.Instance.m_AutoEndTurnOverworld);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Assert.True(FTKVersion.Instance.m_BugButton.activeSelf);
		// Turbo mode sets the in-game time scale to 1.5.
		Assert.Equal(1.5f, uiOptionsMenu.Instance.InGameTimeScale);
		Assert.False(FTKHelp.FTKTutorial.Instance.m_IsShowTutorial);
		options.Close();
		uiOptionsMenu.Instance.Close();
		Assert.Same(main, uiScreen.gCurrent);
		main.Show();
		Assert.Equal("Rook", main.m_SteamNameText.text);

		// After Reset and FreshProcess the title is reached again. Every setting checked below
		// must be restored at startup, and the toggles must show the stored values once the
		// options open.
		Engine.Reset();
		FreshProcess();
		main = ToTitle();
		options = uiOptionsMenu.Instance.m_GameOptions;
		Assert.False(OverworldCamera.Instance.GetComponent<RtsCameraMouse>().AllowScreenEdgeMove);
		Assert.True(GameFlow.Instance.m_AutoEndTurnOverworld);
		Assert.True(FTKVersion.Instance.m_BugButton.activeSelf);
		// With the tutorial switched off, the tutorial prompt is not set up at start.
		Assert.False(FTKHelp.FTKTutorial.Instance.m_IsPromptTutorial);
		Assert.Equal("Rook", main.m_SteamNameText.text);
		main.OnOptionsMenu();
		uiOptionsMenu.Instance.OnGameOptions();
		Assert.False(options.m_MouseEdgeScroll.isOn);
		Assert.True(options.m_AutoEndTurn.isOn);
		Assert.False(options.m_LockCursor.isOn);
		Assert.True(options.m_IgnoreControllers.isOn);
		Assert.True(options.m_ShowBugButton.isOn);
		Assert.True(options.m_PlaySoundInBackground.isOn);
		Assert.False(options.m_AutoSave.isOn);
		Assert.True(options.m_TurboModeToggle.isOn);
		Assert.False(options.m_EnableTutorial.isOn);
	}

	[Fact]
	public void ResetLoreAndTutorialAskFirst()
	{
		MainScreen main = ToTitle();
		// Ten lore is enough for the selected card, and its cost is taken from the total.
		LorePersistence.Instance.SetLore(10);
		main.ShowLoreStore();
		uiLoreCard card = UI.m_LoreStore.m_SelectedCard;
		UI.m_LoreStore.m_PurchaseButton.onClick.Invoke();
		Assert.True(card.m_LoreItem.IsPurchased());
		Assert.Equal(10 - card.m_LoreItem.m_LoreCost, LorePersistence.Instance.GetLore());
		UI.m_LoreStore.OnBack();
		// A tutorial.bin file in the save folder is what the tutorial reset has to delete.
		string seen = Path.Combine(m_DataPath, "save", "tutorial.bin");
		File.WriteAllText(seen, "TurnStart");

		main.OnOptionsMenu();
		uiOptionsMenu.Instance.OnGameOptions();
		uiOptionsGame options = uiOptionsMenu.Instance.m_GameOptions;
		Assert.True(options.m_ResetButton.gameObject.activeSelf);
		uiSystemDialog dialog = uiSystemDialog.Instance;
		// Both resets ask through the system dialog first. No changes nothing and returns focus to
		// the game options; Yes zeroes lore and unpurchases the card, or deletes the tutorial
		// file.
		options.OnReset();
		Assert.Equal("STR_resetWarning", dialog.m_Msg.text);
		dialog.OnNo();
		Assert.Same(options, FTKInput.Instance.GetFocus());
		Assert.True(card.m_LoreItem.IsPurchased());
		options.OnReset();
		dialog.OnYes();
		Assert.Equal(0, LorePersistence.Instance.GetLore());
		Assert.False(card.m_LoreItem.IsPurchased());

		options.ResetTutorial();
		Assert.Equal("STR_resetTutorialWarning", dialog.m_Msg.text);
		dialog.OnNo();
		Assert.True(File.Exists(seen));
		options.ResetTutorial();
		dialog.OnYes();
		Assert.False(File.Exists(seen));
		Assert.Same(options, FTKInput.Instance.GetFocus());
	}

	[Fact]
	public void GameSetupKeepsItsChoicesPerGameAndOnlineCreateFailsBackToIt()
	{
		MainScreen main = ToTitle();
		// OnNewGame only sends NewGame, so ShowGameConfig is then called directly.
		main.OnNewGame();
		Assert.Equal("NewGame", UI.m_FSM.Fsm.SentEvents.Last());
		UI.ShowGameConfig();
		GameConfig config = UI.m_GameConfig;
		Assert.Same(config, uiScreen.gCurrent);
		Assert.True(config.gameObject.activeInHierarchy);
		// The default game definition is DungeonCrawl, stored under GameDef.
		Assert.Equal("DungeonCrawl", PlayerPrefs.GetString("GameDef"));
		// The region's dropdown shows only for an online game.
		Assert.False(config.m_Region.gameObject.activeInHierarchy);
		// Game type 1 is online. The choice is saved under the game definition's own key,
		// DungeonCrawl:GameType, as Multiplayer, and difficulty 1 is saved as Hard.
		config.m_GameType.value = 1;
		Assert.True(config.m_Region.gameObject.activeInHierarchy);
		config.m_Difficulty.value = 1;
		Assert.Equal((int)GameLogic.GameMode.Multiplayer, PlayerPrefs.GetInt("DungeonCrawl:GameType"));
		Assert.Equal((int)GameDifficulty.DifficultyType.Hard, PlayerPrefs.GetInt("DungeonCrawl:GameDiff"));
		Assert.True(config.m_RoomMessage.transform.parent.gameObject.activeSelf);
		// Leading, trailing and repeated spaces are collapsed when the message changes.
		config.m_RoomMessage.text = "  Rook's   table ";
		config.OnRoomMessageChange();
		Assert.Equal("Rook's table", config.m_RoomMessage.text);

		// OnStartGame stops the canvas taking input while it connects. After the failure dialog's
		// No, the config is current again, shows the error and takes input.
		SteamManager.Initialized = true;
		config.OnStartGame();
		Assert.False(config.m_CanvasGroup.interactable);
		Engine.Run(2);
		uiSystemDialog.Instance.OnNo();
		Assert.Same(config, uiScreen.gCurrent);
		Assert.Equal("ExceptionOnConnect", config.m_ErrorText.text);
		Assert.True(config.m_CanvasGroup.interactable);
		// Given up, the connect no longer times out half a minute later.
		Engine.Run(1900);
		// Focus is still on the config 1900 frames later, so no later dialog has taken it.
		Assert.Same(config, FTKInput.Instance.GetFocus());

		// After Back and a second new game, the config shows the saved online type again, and
		// GameLogic is already set to Multiplayer.
		config.OnBack();
		Assert.Equal("Back", UI.m_FSM.Fsm.SentEvents.Last());
		UI.ShowStartPage();
		main.OnNewGame();
		UI.ShowGameConfig();
		Assert.Equal(1, config.m_GameType.value);
		Assert.Equal(GameLogic.GameMode.Multiplayer, GameLogic.Instance.m_GameMode);
	}

	/// <summary>
	/// Finds the one slider under _rules whose title is _title; Single throws if no slider or
	/// several match.
	/// </summary>
	static HouseRuleSlider Slider(HouseRule _rules, string _title)
	{
		return _rules.GetComponentsInChildren<HouseRuleSlider>().Single(s => s.m_TitleText.text == _title);
	}

	[Fact]
	public void HouseRuleSlidersWriteTheRules()
	{
		ToTitle().OnNewGame();
		UI.ShowGameConfig();
		GameConfig config = UI.m_GameConfig;
		config.OnHouseRule();
		HouseRule rules = UI.m_HouseRule;
		Assert.Same(rules, uiScreen.gCurrent);
		Assert.False(config.m_CanvasGroup.interactable);
		// There are four sliders; on Medium, inflation starts at 25 and deliver gold at 10.
		Assert.Equal(4, rules.GetComponentsInChildren<HouseRuleSlider>().Length);
		HouseRuleSlider chaos = Slider(rules, "STR_chaosFrequency"), life = Slider(rules, "STR_lifePool");
		HouseRuleSlider inflation = Slider(rules, "STR_inflation"), gold = Slider(rules, "STR_deliverGold");
		Assert.Equal(25f, inflation.m_Slider.value);
		Assert.Equal(10f, gold.m_Slider.value);
		Assert.Equal("STR_Medium", config.m_GameDiffTitleText.text);

		chaos.m_Slider.value = 8;
		life.m_Slider.value = 3;
		// The console line sets a slider by its path in the scene; the checks below show that it
		// is the inflation slider.
		DeveloperConsole.Instance.Execute("Slider(Clone)#1/m_Slider.Slider.value 50");
		// Slider values are stored scaled down by 10 or 100: deliver gold 20 becomes a parameter
		// of 2, and inflation 50 becomes 0.5.
		gold.m_Slider.value = 20;
		GameFlow.Rules2 r = GameFlow.Instance.m_Rules;
		Assert.Equal(8, r.m_ChaosFrequency);
		Assert.Equal(3, r.m_StartLifePool);
		Assert.Equal(0.5f, r.m_Inflation);
		Assert.Equal(2f, r.GetParams()[GridEditor.FTK_gameParams.ID.deliver_gold]);
		// A slider's colour shows whether its value is easier or harder than the default: chaos 8
		// shows easier, life pool 3 and inflation 50 show harder. Any change adds an asterisk to
		// the difficulty title and switches its description.
		Assert.Equal(rules.m_EasierColor, chaos.m_DifficultyColor.color);
		Assert.Equal(rules.m_HarderColor, life.m_DifficultyColor.color);
		Assert.Equal(rules.m_HarderColor, inflation.m_DifficultyColor.color);
		Assert.Equal("50", inflation.m_ValueText.text);
		Assert.Equal("STR_Medium*", config.m_GameDiffTitleText.text);
		Assert.Equal("STR_gameDefInfoHouseRules", config.m_GameDiffDescriptionText.text);

		// OnReset puts the rules and sliders back to their defaults: chaos 5, inflation 0.25, a
		// white colour and the plain title.
		rules.OnReset();
		Assert.Equal(5, GameFlow.Instance.m_Rules.m_ChaosFrequency);
		Assert.Equal(0.25f, GameFlow.Instance.m_Rules.m_Inflation);
		Assert.Equal(5f, chaos.m_Slider.value);
		Assert.Equal(Color.white, chaos.m_DifficultyColor.color);
		Assert.Equal("STR_Medium", config.m_GameDiffTitleText.text);

		// Back keeps the current values, so deliver gold 5 is stored as 0.5, and the config takes
		// input again.
		gold.m_Slider.value = 5;
		rules.OnBack();
		Assert.Same(config, uiScreen.gCurrent);
		Assert.True(config.m_CanvasGroup.interactable);
		Assert.Equal(0.5f, GameFlow.Instance.m_Rules.GetParams()[GridEditor.FTK_gameParams.ID.deliver_gold]);
	}

	[Fact]
	public void LanguageComesFromThePreferenceWithEnglishFallback()
	{
		MainScreen main = ToTitle();
		// English is the language on first start.
		Assert.Equal(FTKHub.LanguageCode._en, FTKHub.Instance.m_Language);
		main.ShowLanguage();
		Assert.Equal("Language", UI.m_FSM.Fsm.SentEvents.Last());
		// Localized returns the key itself for both a known and an unknown key, while
		// LocalizeString appends a not-localized marker only to the unknown one.
		PlayerPrefs.SetString("Language", "_zh_cn");
		FTKHub.Instance.SetLanguageCode();
		Assert.True(FTKHub.Instance.IsSimpifiedChinese());
		Assert.Equal("STR_buttonYes", FTKHub.Localized<Google2u.TextMenu>("STR_buttonYes"));
		Assert.Equal("STR_buttonYes", FTKHub.LocalizeString("Menu", "STR_buttonYes"));
		Assert.Equal("STR_noSuchText", FTKHub.Localized<Google2u.TextMenu>("STR_noSuchText"));
		Assert.Equal("STR_noSuchText# Not Localized #", FTKHub.LocalizeString("Menu", "STR_noSuchText"));

		// The language preference survives a restart, and an unknown code falls back to English.
		Engine.Reset();
		FreshProcess();
		ToTitle();
		Assert.Equal(FTKHub.LanguageCode._zh_cn, FTKHub.Instance.m_Language);
		PlayerPrefs.SetString("Language", "Klingon");
		FTKHub.Instance.SetLanguageCode();
		Assert.Equal(FTKHub.LanguageCode._en, FTKHub.Instance.m_Language);
	}

	[Fact]
	public void ConsoleLinesRunSceneMethodsAndThereAreNoCommands()
	{
		ToTitle();
		DeveloperConsole console = DeveloperConsole.Instance;
		// No command is registered, so any line that is not a scene path is reported as unknown.
		Assert.Empty(CommandLine.Instance.FindStartsWith(""));
		// A line names an object, a component type and a member. Several lines can be joined with
		// semicolons, and a field is set by giving its value after its name.
		Assert.Contains("m_MainScreen.MainScreen.OnLoad", console.Autocomplete("m_MainScreen.MainScreen.OnL"));
		console.Execute("m_MainScreen.MainScreen.OnLoad");
		Assert.Equal("LoadGame", UI.m_FSM.Fsm.SentEvents.Last());
		console.Execute("GameCheat.GameCheat.m_IsGodMode true; GameCheat.GameCheat.m_AdvanceRoundCount 3");
		Assert.True(GameCheat.Instance.m_IsGodMode);
		Assert.Equal(3, GameCheat.Instance.m_AdvanceRoundCount);
		// The console writes its answers to Console.Out, which is captured here. Afterwards a new
		// auto-flushing writer on standard output takes its place.
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			console.Execute("RevealAll");
			console.Execute("GameStart.GameStart.GetUserName");
			// A screen that is switched off is not found by name.
			console.Execute("m_GameOptions.uiOptionsGame.ToggleTurboMode true");
		}
		finally
		{
			Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		}
		Assert.Contains("Unknown command: RevealAll", output.ToString());
		// A method's return value is printed after its name; the value of GetUserName is not
		// checked.
		Assert.Contains("GetUserName: ", output.ToString());
		Assert.Contains("Unknown command: m_GameOptions.uiOptionsGame.ToggleTurboMode", output.ToString());
		// The game options screen is not active, so the console cannot find it and TurboMode stays
		// 0.
		Assert.Equal(0, PlayerPrefs.GetInt("TurboMode"));
		// The lobby's graph starts the server warning by name; the lobby shows once it has come.
		console.Execute("uiStartGame.uiStartGame.StartCoroutine WaitingForWebMessage");
		// Steps until ShowLobby is the latest event the FSM was sent.
		Step(() => UI.m_FSM.Fsm.SentEvents.Last() == "ShowLobby");
	}

	[Fact]
	public void HostRunsTypedLinesAndStopsAtTheEndOfInput()
	{
		TextReader stdin = Console.In;
		// Two lines followed by end of input: Program.Main runs them in order and returns at end
		// of input without the game quitting.
		Console.SetIn(new StringReader("uiStartGame.uiStartGame.ShowStartPage\nm_MainScreen.MainScreen.OnLoad\n"));
		try
		{
			Program.Main(new string[0]);
		}
		finally
		{
			// Standard input is restored even if Main throws, so later code reads the real
			// console.
			Console.SetIn(stdin);
		}
		Assert.Equal("LoadGame", UI.m_FSM.Fsm.SentEvents.Last());
		Assert.False(Engine.HasQuit);
	}

	static void Press(KeyCode _key)
	{
		// The key is held for exactly one engine step, so handlers that check it see it on one
		// frame only.
		Input.SetKey(_key, true);
		Engine.Step();
		Input.SetKey(_key, false);
	}

	[Fact]
	public void DebugMenuTogglesCheatsAndDevelopmentBuildsHideTheUi()
	{
		ToTitle();
		DebugOptionMenu debug = UnityEngine.Object.FindObjectOfType<DebugOptionMenu>();
		// The debug panel starts hidden, but its handlers work when called directly; EdgeScroll
		// also writes the EdgeScroll preference.
		Assert.False(debug.m_DebugPanel.gameObject.activeSelf);
		debug.ToggleAlwaysEffect(true);
		debug.ToggleEnemyNoDamage(true);
		Assert.True(GameCheat.Instance.m_AlwaysEffect);
		Assert.True(GameCheat.Instance.m_EnemyNoDamage);
		debug.EdgeScroll(false);
		Assert.False(OverworldCamera.Instance.GetComponent<RtsCameraMouse>().AllowScreenEdgeMove);
		Assert.Equal(0, PlayerPrefs.GetInt("EdgeScroll"));

		CanvasGroup canvas = FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>();
		// Outside a development build F5 changes nothing. With m_IsDevelopment set, F5 hides the
		// main canvas, the tooltips and the cursor, and F6 brings them back.
		Press(KeyCode.F5);
		Assert.Equal(1f, canvas.alpha);
		FTKVersion.Instance.m_IsDevelopment = true;
		Press(KeyCode.F5);
		Assert.Equal(0f, canvas.alpha);
		Assert.Equal(0f, uiToolTipManager.Instance.GetComponent<CanvasGroup>().alpha);
		Assert.False(MouseVisibility.Instance.enabled);
		Assert.False(Cursor.visible);
		Press(KeyCode.F6);
		Assert.Equal(1f, canvas.alpha);
		Assert.True(MouseVisibility.Instance.enabled);
		Assert.True(Cursor.visible);
	}

	[Fact]
	public void DebugMenuCheatsActOnTheRunningGame()
	{
		CharacterOverworld cow = StartNewGame();
		DebugOptionMenu debug = UnityEngine.Object.FindObjectOfType<DebugOptionMenu>();
		debug.RevealMap();
		// RevealMap reveals every land and water hex. UnrevealMap hides land again but keeps the
		// hero's own hex revealed.
		Assert.All(FTKHex.Instance.m_AllLandHexes.Concat(FTKHex.Instance.m_AllWaterHexes), h => Assert.True(h.m_IsRevealed));
		debug.UnrevealMap();
		Assert.Contains(FTKHex.Instance.m_AllLandHexes, h => !h.m_IsRevealed);
		Assert.True(cow.m_HexLand.m_IsRevealed);

		CharacterStats stats = cow.m_CharacterStats;
		int gold = stats.m_Gold;
		// The current player gains exactly 100 gold.
		debug.CurrentPlayerAddGold();
		Assert.Equal(gold + 100, stats.m_Gold);
		foreach (CharacterOverworld c in FTKHub.Instance.m_CharacterOverworlds)
			c.m_CharacterStats.m_HealthCurrent = 1;
		debug.PartyFullHeal();
		Assert.All(FTKHub.Instance.m_CharacterOverworlds, c => Assert.Equal(c.m_CharacterStats.MaxHealth, c.m_CharacterStats.m_HealthCurrent));

		ItemContainer backpack = cow.m_PlayerInventory.m_ContainerBackpack;
		// Ten teleport scrolls go to the current hero, and ten group teleport scrolls go to the
		// hero at turn index 2.
		debug.AddTeleportScrolls();
		Assert.Equal(10, backpack.GetItemCount(GridEditor.FTK_itembase.ID.scrollteleport));
		Assert.Equal(10, FTKHub.Instance.GetCOWByTurnIndex(2).m_PlayerInventory.m_ContainerBackpack.GetItemCount(GridEditor.FTK_itembase.ID.scrollgroupteleport));
		// Only the number of item kinds has to rise after each bulk add; the items themselves are
		// not checked.
		int kinds = backpack.m_ItemCounts.Count;
		debug.CurrentPlayerAddAllConsumables();
		Assert.True(backpack.m_ItemCounts.Count > kinds);
		kinds = backpack.m_ItemCounts.Count;
		debug.CurrentPlayerAddAllItems();
		Assert.True(backpack.m_ItemCounts.Count > kinds);

		// With a forced enemy type, PlaceRandomEnemy puts a wolfA on a hex next to the hero.
		FTKDebug.Instance.m_ForceEnemyType.text = "wolfA";
		FTKDebug.Instance.PlaceRandomEnemy();
		Assert.Contains(cow.m_HexLand.m_Neighbors, h => h.m_POI is MiniHexEnemy enemy && enemy.m_EnemyType == "wolfA");

		// SkipRound sets m_SkipRound and, with the movement FSM in Tracking, sends it
		// forceEndTurn.
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		debug.SkipRound();
		Assert.True(FTKHub.Instance.m_SkipRound);
		Assert.Equal("forceEndTurn", Movement.Instance.m_MovementFSM.Fsm.SentEvents.Last());
	}
}
