/*
 * Drives a booted game frame by frame through Engine and checks statistics and achievements, the
 * game's built-in web server, bug reports to the services server, and cloud states on the title
 * screen. Most tests call Boot first; the cloud-state test first restarts the services server from
 * a data file, and the persistence tests call Restart to boot again over the same data folder. Web
 * requests go through Get, which keeps stepping frames until the reply arrives, and ApiData adds
 * the JSON checks on top. RunUntil limits each wait to a frame budget and fails the test if the
 * condition still does not hold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using GridEditor;
using Newtonsoft.Json.Linq;
using ServicesApi;
using UnityEngine;
using VELRALIA;
using Xunit;
using Stats = StatsAchievements.StatsAchievements;

// Statistics and achievements over the player database, the local web server (localhost:8282) and
// the services API, reached through the stand-in that the host starts and names in APIENDPOINT.
public class StatsAndServicesTests : GameTests
{
	/// <summary>
	/// One client serves every request; with the ten-second timeout, a request the server never
	/// answers ends as a failed task instead of staying open.
	/// </summary>
	static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

	/// <summary>
	/// Tears the game down with Engine.Reset and FreshProcess and boots again; the callers read
	/// back values written before, so they need the files under m_DataPath kept across the restart.
	/// </summary>
	void Restart()
	{
		Engine.Reset();
		FreshProcess();
		Boot();
	}

	// Runs frames until the condition holds, as the game keeps running while it waits.
	static void RunUntil(Func<bool> _done, int _maxFrames = 600)
	{
		// The condition is checked before each frame, so a condition that already holds runs no
		// frames.
		for (int i = 0; i < _maxFrames && !_done(); i++)
			Engine.Step();
		// Checked again because the loop also stops when the budget runs out, for example after
		// 600 frames with the condition still false.
		Assert.True(_done());
	}

	// A GET to the game's web server; frames run meanwhile, for the actions it queues on the main thread.
	static (HttpStatusCode status, string body, string type) Get(string _path)
	{
		// The server's handlers queue work for the main thread, so the reply cannot come back
		// unless frames keep running while the task is pending.
		Task<HttpResponseMessage> request = s_Http.GetAsync("http://localhost:8282" + _path);
		RunUntil(() => request.IsCompleted);
		HttpResponseMessage response = request.Result;
		// MediaType drops any charset parameter, so an HTML page compares equal to text/html; it
		// is null when the reply has no Content-Type header.
		return (response.StatusCode, response.Content.ReadAsStringAsync().Result, response.Content.Headers.ContentType?.MediaType);
	}

	static JToken ApiData(string _path, string _name)
	{
		(HttpStatusCode status, string body, _) = Get(_path);
		JObject reply = JObject.Parse(body);
		Assert.Equal(HttpStatusCode.OK, status);
		// The body carries its own code next to the HTTP status, and both must be 200.
		Assert.Equal(200, (int)reply["code"]);
		// Single fails on zero or several rows with that Name, so each name must appear exactly
		// once in data.
		return reply["data"].Single(row => (string)row["Name"] == _name);
	}

	static int? StatValue(FTK_statistic.ID _id)
	{
		return Stats.GetPlayerStatistic(_id).Value;
	}

	static bool Achieved(FTK_achievement.ID _id)
	{
		return Stats.GetPlayerAchievement(_id).IsAchieved;
	}

	static bool NewLore()
	{
		// Only a stored 1 counts; a missing key defaults to 0 and reads as false.
		return PlayerPrefs.GetInt(StartGameFE.MainScreen.NEW_LORE, 0) == 1;
	}

	[Fact]
	public void AShipwreckCountedInPlayUnlocksItsAchievementAndShowsInTheWebApi()
	{
		Boot();
		// Adding one shipwreck is enough for the API to show the statistic at 1 and the
		// achievement as earned, so that achievement's threshold is 1.
		Stats.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_SHIPWRECKS, 1);
		Assert.Equal(1, (int)ApiData("/api/statistics", "STAT_SHIPWRECKS")["Value"]);
		Assert.True((bool)ApiData("/api/achievements", "ACH_SHIPWRECK")["IsAchieved"]);
		Assert.True(NewLore());
	}

	[Fact]
	public void ABugReportSentThroughTheGameDialogReachesTheServerAndItsIdComesBack()
	{
		Boot();
		uiSystemDialog dialog = OpenBugForm();
		// The report goes with a Steam ticket: the client runs, with no user signed in.
		SteamManager.Initialized = true;
		dialog.OnSubmit();
		// m_BugReport is cleared on success and stays set after a failed submit, as the last test
		// shows, so this wait tells the two outcomes apart.
		RunUntil(() => dialog.m_BugReport == null);
		Assert.False(dialog.m_ButtonSubmit.GetComponent<UnityEngine.UI.Button>().interactable);
		JObject report = ServicesApiServer.BugReports.Single();
		string id = (string)report["Id"];
		Assert.Equal("Boat sank twice", (string)report["Description"]);
		Assert.Equal("player@example.com", (string)report["Email"]);
		Assert.Equal("DungeonCrawl", (string)report["GameDefinition"]);
		Assert.Contains("player.db", ((JObject)report["Files"]).Properties().Select(p => p.Name));
		Assert.Contains("screenshot.jpg", ((JObject)report["Files"]).Properties().Select(p => p.Name));
		// The returned Id is also copied to the clipboard and names the local log file under
		// BugReport.
		Assert.Equal(id, System.Windows.Forms.Clipboard.GetText());
		Assert.True(File.Exists(Path.Combine(m_DataPath, "BugReport", id + ".log")));
	}

	// The bug button's way in: the form opens after a screenshot; the player fills it in.
	uiSystemDialog OpenBugForm()
	{
		SerializeGO.Instance.ShowBugForm();
		uiSystemDialog dialog = uiSystemDialog.Instance;
		// Both conditions are needed: the form must be open and its adventure list filled before
		// the fields are set.
		RunUntil(() => dialog.m_BugFormRoot.gameObject.activeSelf && dialog.m_GameDefinition.options.Count > 0);
		dialog.m_Email.text = "player@example.com";
		dialog.m_Description.text = "Boat sank twice";
		// The privacy toggle has no public access, so it is reached through reflection; every
		// submit in these tests has it accepted.
		Private<UnityEngine.UI.Toggle>(dialog, "m_BugFormPrivacyPolicyAccept").isOn = true;
		return dialog;
	}

	static T Private<T>(object _owner, string _field)
	{
		// A wrong field name gives a null FieldInfo, so GetValue throws; a wrong T makes the cast
		// fail.
		return (T)_owner.GetType().GetField(_field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_owner);
	}

	[Fact]
	public void CloudStatesTurnTheTitleDioramaToItsHolidaySetAndOpenLore()
	{
		// The running server is stopped so it can start again from a file that holds one cloud
		// state for the title diorama category and one for a lore item.
		ServicesApiServer.Stop();
		string data = Path.Combine(m_DataPath, "services.json");
		Directory.CreateDirectory(m_DataPath);
		File.WriteAllText(data, "{ \"cloudstates\": [ { \"StateId\": \"XMAS\", \"State\": 1, \"Category\": \"MAIN_START_DIO\" }, { \"StateId\": \"StoneTable\", \"State\": 1, \"Category\": \"LORE_ITEM\" } ] }");
		Program.StartServices(data);
		Boot();
		uiStartGame title = uiStartGame.Instance;
		title.OnPrepareToDie();
		// The start page is shown only after the title graph has sent NewGameLoadScene; the
		// diorama is read after that.
		RunUntil(() => title.m_FSM.Fsm.SentEvents.Contains("NewGameLoadScene"));
		// The graph loads the title and shows its start page.
		title.ShowStartPage();
		// The XMAS state selects the Xmas set, which is active while the Normal set is switched
		// off.
		Assert.Equal(SelectScreenCamera.DioramaType.Xmas, title.m_DioramaType);
		Assert.True(SelectScreenCamera.Instance.m_DioramaSets[(int)SelectScreenCamera.DioramaType.Xmas].activeSelf);
		Assert.False(SelectScreenCamera.Instance.m_DioramaSets[(int)SelectScreenCamera.DioramaType.Normal].activeSelf);
		// The lore item's cloud state makes it available and raises the new-lore flag.
		Assert.True(LorePersistence.Instance.m_CloudAvailable[FTK_loreItem.ID.StoneTable]);
		Assert.True(NewLore());
	}

	string PlayerDb => Path.Combine(m_DataPath, "save", "0", "player.db");

	[Fact]
	public void StatisticRulesKeepIncrementOnlyValuesAndUnlockAchievementsAtTheirThresholds()
	{
		Boot();
		// Four side quests stay below the first tier and a fifth reaches it, so T1 unlocks at 5
		// and T2 needs more than 5.
		Stats.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_SIDE_QUESTS_COMPLETED, 4);
		Assert.False(Achieved(FTK_achievement.ID.ACH_COMPLETE_SIDEQUEST_T1));
		Stats.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_SIDE_QUESTS_COMPLETED);
		Assert.True(Achieved(FTK_achievement.ID.ACH_COMPLETE_SIDEQUEST_T1));
		Assert.False(Achieved(FTK_achievement.ID.ACH_COMPLETE_SIDEQUEST_T2));
		// Setting this statistic to 0 leaves it at 5, because it only ever increases.
		Stats.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_SIDE_QUESTS_COMPLETED, 0);
		Assert.Equal(5, StatValue(FTK_statistic.ID.STAT_SIDE_QUESTS_COMPLETED));
		// The wallet statistic does take the lower 100 after 600; T1, reached at 600, stays
		// earned, while T2 was not reached even at 600.
		Stats.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_GOLD_WALLET, 600);
		Stats.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_GOLD_WALLET, 100);
		Assert.Equal(100, StatValue(FTK_statistic.ID.STAT_GOLD_WALLET));
		Assert.True(Achieved(FTK_achievement.ID.ACH_GOLD_WALLET_T1));
		Assert.False(Achieved(FTK_achievement.ID.ACH_GOLD_WALLET_T2));
	}

	[Fact]
	public void LoreIsRevealedWhenAStatisticCrossesItsThresholdAndAnAchievementCountsOnItsStatistic()
	{
		Boot();
		// One tribute both unlocks T1 and adds 1 to the lore statistic that counts on that
		// achievement.
		Stats.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_HERO_STATUES_TRIBUTED, 1);
		Assert.True(Achieved(FTK_achievement.ID.ACH_HERO_STATUE_TRIBUTE_T1));
		Assert.Equal(1, StatValue(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES));
		Assert.True(NewLore());
		// With the flag cleared, going from 1 to 2 leaves it off and going from 2 to 3 raises it,
		// so this lore is revealed at 3.
		PlayerPrefs.SetInt(StartGameFE.MainScreen.NEW_LORE, 0);
		Stats.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES, 1);
		Assert.False(NewLore());
		Stats.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES, 1);
		Assert.True(NewLore());
		// A statistic stored with no value counts from 0.
		sPlayerStatistic purchases = Stats.GetPlayerStatistic(FTK_statistic.ID.STAT_NIGHT_MARKET_PURCHASES);
		// The row is written back with a null Value; setting 1 afterwards raises the flag, so
		// moving from null to 1 crosses that lore's threshold.
		purchases.Value = null;
		DML.Update(DML.DBID.USER_PLAYER, new List<sObject> { purchases });
		PlayerPrefs.SetInt(StartGameFE.MainScreen.NEW_LORE, 0);
		Stats.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_NIGHT_MARKET_PURCHASES, 1);
		Assert.True(NewLore());
	}

	[Fact]
	public void OnEasierHouseRulesOnlyTheStatisticsAndAchievementsThatAllowItChange()
	{
		Boot();
		// Medium rules are loaded first so that raising the life pool by one makes the game easier
		// than its difficulty.
		GameDefinition def = GameCache.Cache.GameDefinitions.GetPreview("DungeonCrawl").GetNewGameDefInstance();
		GameLogic.Instance.SetActiveGameDef(def);
		GameFlow.Instance.SetGameModeDifficulty(GameDifficulty.DifficultyType.Medium);
		GameFlow.Instance.SetRulesFromGameDifficulty(def.m_GameDifficulties[GameDifficulty.DifficultyType.Medium].m_CustomizableRules);
		// A house rule with a larger life pool than the difficulty's makes the game easier.
		GameFlow.Instance.m_Rules.m_StartLifePool += 1;
		Stats.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_SHIPWRECKS, 1);
		Stats.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_LU_TOTAL_LORE, 4);
		Stats.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_REVIVE);
		// Under the easier rule the shipwreck count stays 0, with no achievement and no lore, and
		// ACH_REVIVE is refused; STAT_LU_TOTAL_LORE still takes 4.
		Assert.Equal(0, StatValue(FTK_statistic.ID.STAT_SHIPWRECKS));
		Assert.False(Achieved(FTK_achievement.ID.ACH_SHIPWRECK));
		Assert.False(NewLore());
		Assert.Equal(4, StatValue(FTK_statistic.ID.STAT_LU_TOTAL_LORE));
		Assert.False(Achieved(FTK_achievement.ID.ACH_REVIVE));
		// With the rule back at the difficulty's value, the same calls take effect again.
		GameFlow.Instance.m_Rules.m_StartLifePool -= 1;
		Stats.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_SHIPWRECKS, 1);
		Stats.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_REVIVE);
		Assert.True(Achieved(FTK_achievement.ID.ACH_SHIPWRECK));
		Assert.True(Achieved(FTK_achievement.ID.ACH_REVIVE));
	}

	[Fact]
	public void TheFirstStartBuildsThePlayerDatabaseAndASecondStartKeepsItsValues()
	{
		Boot();
		Assert.True(File.Exists(PlayerDb));
		// The first start creates one player row for each statistic and each achievement that is
		// defined.
		Assert.Equal(Stats.GetAllStatistics().Count, Stats.GetAllPlayerStatistics().Count);
		Assert.Equal(Stats.GetAllAchievements().Count, Stats.GetAllPlayerAchievements().Count);
		// The first start submits statistics once; after the restart and 30 more frames the count
		// is still one, so a second start does not submit again.
		RunUntil(() => ServicesApiServer.SubmittedStatistics.Count == 1);
		Stats.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_TRAPS_DISARMED, 3);
		Restart();
		Assert.Equal(3, StatValue(FTK_statistic.ID.STAT_TRAPS_DISARMED));
		Assert.Equal(Stats.GetAllStatistics().Count, Stats.GetAllPlayerStatistics().Count);
		Engine.Run(30);
		Assert.Single(ServicesApiServer.SubmittedStatistics);
		List<Dictionary<string, object>> tasks = DML.RawQuery(DML.GetConnectionString(DML.DBID.USER_PLAYER), "SELECT Task, Status FROM sys_PostInitTask");
		// Of the three post-start task rows, two are COMPLETE.
		Assert.Equal(3, tasks.Count);
		Assert.Equal(2, tasks.Count(t => (string)t["Status"] == "COMPLETE"));
	}

	[Fact]
	public void AnOldPlayerDatabaseMovesIntoTheUserFolderKeepingItsValues()
	{
		// A player.db from before the per-user folders: a counted statistic and an achievement
		// earned before its story statistic existed.
		string old = Path.Combine(m_DataPath, "save", "player.db");
		Directory.CreateDirectory(Path.GetDirectoryName(old));
		string template = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "db", "player_template.sql"));
		using (Mono.Data.Sqlite.SqliteConnection db = new Mono.Data.Sqlite.SqliteConnection("URI=file:" + old))
		{
			db.Open();
			// The old file is built from the shipped template plus rows: chests opened at 7, the
			// lore statistic at 0, and the tribute achievement earned.
			new Mono.Data.Sqlite.SqliteCommand(template + "INSERT INTO sPlayerStatistic (CreatedDateTime, LastModifiedDateTime, Name, Value) VALUES ('2020-01-01', '2020-01-01', 'STAT_TREASURE_CHESTS_OPENED', 7), ('2020-01-01', '2020-01-01', 'STAT_LU_STONE_HERO_TRIBUTES', 0);" +
				"INSERT INTO sPlayerAchievement (CreatedDateTime, LastModifiedDateTime, Name, IsAchieved) VALUES ('2020-01-01', '2020-01-01', 'ACH_HERO_STATUE_TRIBUTE_T1', 1);", db).ExecuteNonQuery();
		}
		Boot();
		// Boot moves the file: the old path is gone and the per-user path holds the same values.
		Assert.False(File.Exists(old));
		Assert.True(File.Exists(PlayerDb));
		Assert.Equal(7, StatValue(FTK_statistic.ID.STAT_TREASURE_CHESTS_OPENED));
		Assert.True(Achieved(FTK_achievement.ID.ACH_HERO_STATUE_TRIBUTE_T1));
		// The lore statistic is raised to 1 from the earned achievement it counts on, and after
		// Restart it still reads 1, not 2.
		Assert.Equal(1, StatValue(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES));
		Assert.Equal(Stats.GetAllStatistics().Count, Stats.GetAllPlayerStatistics().Count);
		Restart();
		Assert.Equal(1, StatValue(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES));
	}

	[Fact]
	public void TheWebServerServesItsPageAndAnswersUnknownRoutesAndFilesWith404()
	{
		Boot();
		(HttpStatusCode status, string body, string type) page = Get("/");
		Assert.Equal(HttpStatusCode.OK, page.status);
		Assert.Equal("text/html", page.type);
		Assert.Contains("api/statistics", page.body);
		// A missing file returns status 404; an unknown API route returns 404 both as the status
		// and as the code in its JSON body.
		Assert.Equal(HttpStatusCode.NotFound, Get("/missing.html").status);
		(HttpStatusCode status, string body, string type) route = Get("/api/nothing");
		Assert.Equal(HttpStatusCode.NotFound, route.status);
		Assert.Equal(404, (int)JObject.Parse(route.body)["code"]);
		JObject run = JObject.Parse(Get("/api/currentrun").body);
		// With no run in progress, the current-run route replies with code 500 and a message;
		// after a new game starts it reports the adventure and the round.
		Assert.Equal(500, (int)run["code"]);
		Assert.StartsWith("There was a problem getting information for the current run", (string)run["message"]);
		StartNewGameFromTitle();
		run = JObject.Parse(Get("/api/currentrun").body);
		Assert.Equal(200, (int)run["code"]);
		Assert.Equal("DungeonCrawl", (string)run["data"]["Adventure"]);
		Assert.Equal(GameFlow.Instance.m_RoundCount, (int)run["data"]["Round"]);
		// Quit and launched again, the game serves its page again.
		Application.Quit();
		// One frame runs after Quit before the restart, and the page must still be served after
		// that.
		Engine.Step();
		Restart();
		Assert.Equal(HttpStatusCode.OK, Get("/").status);
	}

	[Fact]
	public void WithoutSteamOrWithTheServicesDownTheBugFormSaysSoAndTheTitleKeepsItsNormalDiorama()
	{
		Boot();
		uiSystemDialog dialog = OpenBugForm();
		UnityEngine.UI.Text notice = Private<UnityEngine.UI.Text>(dialog, "m_BugFormNoticeText");
		// Without the flag, the submit stops with this notice and sends nothing.
		dialog.OnSubmit();
		Assert.StartsWith("Sorry, Steam is not running", notice.text);
		// With the server stopped and the flag set, the submit goes out and fails; Submit becomes
		// clickable again, the report is kept, and the server has received nothing.
		ServicesApiServer.Stop();
		SteamManager.Initialized = true;
		dialog.OnSubmit();
		RunUntil(() => dialog.m_ButtonSubmit.m_UnitySelectable.interactable);
		Assert.StartsWith("An error was returned", notice.text);
		Assert.NotNull(dialog.m_BugReport);
		Assert.Empty(ServicesApiServer.BugReports);
		uiStartGame title = uiStartGame.Instance;
		title.OnPrepareToDie();
		RunUntil(() => title.m_FSM.Fsm.SentEvents.Contains("NewGameLoadScene"));
		title.ShowStartPage();
		// With the server stopped before boot, no cloud states arrive: the diorama stays Normal
		// and the lore item gets no entry.
		Assert.Equal(SelectScreenCamera.DioramaType.Normal, title.m_DioramaType);
		Assert.True(SelectScreenCamera.Instance.m_DioramaSets[(int)SelectScreenCamera.DioramaType.Normal].activeSelf);
		Assert.False(LorePersistence.Instance.m_CloudAvailable.ContainsKey(FTK_loreItem.ID.StoneTable));
	}
}
