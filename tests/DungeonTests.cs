using System;
using System.Collections.Generic;
using System.Linq;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DungeonTests : GameTests
{
	// The map raises a statue in the plains; the hero pays it tribute from its menu: full focus and
	// the stage's high XP reward, once.
	[Fact]
	public void HeroPaysTributeToTheStoneHeroOfThePlains()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexStoneHero statue = (MiniHexStoneHero)FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.StoneHero).Single();
		Assert.Equal(FTK_realm.ID.GoldenPlains, statue.m_HexLand.m_HexInfo.m_Realm);
		Assert.Equal(MiniHexStoneHero.StoneHeroType.StoneHeroRegular, statue.m_StoneHeroType);
		StandAt(cow, statue);
		CharacterStats stats = cow.m_CharacterStats;
		stats.UpdateFocusPoints(-stats.m_FocusPoints, true);
		int xp = stats.m_PlayerXP;
		OpenMenu(cow, statue);
		Click("OnPayTribute");
		HexInfo hex = statue.m_HexLand.m_HexInfo;
		Assert.Equal(xp + GameLogic.Instance.GetGameDef().GetCappedStage(hex.m_Realm, hex.m_StageIndex).GetXpReward(GameStage.GenericRewardTier.High, FTK_progressionTier.ID.None), stats.m_PlayerXP);
		Assert.Equal(stats.MaxFocus, stats.m_FocusPoints);
		Assert.All(FTKHub.Instance.m_CharacterOverworlds.Where(c => c != cow), c => Assert.Equal(0, c.m_CharacterStats.m_PlayerXP));
		Assert.True(statue.m_Deactivated);
		Assert.False(statue.ShowLocationMenu());
		// The statue's own talker tells of the tribute; read, its message closes the menu.
		Step(() => FTKUI.Instance.m_PortraitMessage.m_IsFullyOpened);
		Assert.Equal(FTK_talkingHeadDB.Get(statue.GetIDString()).GetDisplayName(), FTKUI.Instance.m_PortraitMessage.m_Name.text);
		FTKClickAnywhere.Instance.m_Button.onClick.Invoke();
		Assert.Equal("Shutdown", uiLocationMenuDisplay.Instance.m_FSM.Fsm.SentEvents.Last());
		Assert.Equal(1, StatsAchievements.StatsAchievements.GetPlayerStatistic(FTK_statistic.ID.STAT_HERO_STATUES_TRIBUTED).Value.Value);
	}

	// A bronze statue's tribute gives the whole party XP, a silver one max health and a gold one max
	// focus; the tributer also gets its own reward, a regular statue gives nothing to the others.
	[Fact]
	public void SpecialStatuesGiveTheWholePartyTheirBonus()
	{
		CharacterOverworld cow = StartNewGame();
		GameDefinition def = GameLogic.Instance.GetGameDef();
		List<CharacterStats> party = FTKHub.Instance.m_CharacterOverworlds.Select(c => c.m_CharacterStats).ToList();
		int high = def.GetCappedStage(FTK_realm.ID.GoldenPlains, 0).GetXpReward(GameStage.GenericRewardTier.High, FTK_progressionTier.ID.None);
		int mid = def.GetCappedStage(FTK_realm.ID.GoldenPlains, 0).GetXpReward(GameStage.GenericRewardTier.Mid, FTK_progressionTier.ID.None);
		int[] Tribute(MiniHexStoneHero.StoneHeroType _type, Func<CharacterStats, int> _stat)
		{
			int[] before = party.Select(_stat).ToArray();
			MiniHexStoneHero.TributeStoneHero(def, cow, _type);
			Engine.Run(2);
			return party.Select((p, i) => _stat(p) - before[i]).ToArray();
		}
		Assert.Equal(new[] { high, 0, 0 }, Tribute(MiniHexStoneHero.StoneHeroType.StoneHeroRegular, p => p.m_PlayerXP));
		Assert.Equal(new[] { high + mid, mid, mid }, Tribute(MiniHexStoneHero.StoneHeroType.StoneHeroBronze, p => p.m_PlayerXP));
		Assert.Equal(new[] { 3, 3, 3 }, Tribute(MiniHexStoneHero.StoneHeroType.StoneHeroSilver, p => p.MaxHealth));
		Assert.Equal(new[] { 1, 1, 1 }, Tribute(MiniHexStoneHero.StoneHeroType.StoneHeroGold, p => p.MaxFocus));
	}

	// The plains cave: the party goes in from its menu, crosses the empty room, opens the chest of the
	// next, and the last room's foes attack; once they are beaten the cave is cleared and the party
	// is back on the map.
	[Fact]
	public void PartyEntersThePlainsCaveAndLeavesItCleared()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexDungeon cave = (MiniHexDungeon)FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon).Single();
		Assert.Equal(FTK_dungeonEncounter.ID.Cave, cave.m_ID);
		StandAt(cow, cave);
		OpenMenu(cow, cave);
		Click("OnLoadParty");
		Assert.All(FTKHub.Instance.m_CharacterOverworlds, c => Assert.True(c.IsInDungeon() && c.m_HexLand == cave.m_HexLand));
		Assert.Same(cave, GameFlow.Instance.m_DungeonEntered);
		Assert.Equal(new[] { MiniHexDungeon.EncounterType.EmptyRoom, MiniHexDungeon.EncounterType.UnlockedChest, MiniHexDungeon.EncounterType.Enemy }, cave.m_DungeonEncounters[0].Select(r => r.m_Type));
		Assert.All(cave.m_DungeonEncounters[0][2].m_EncounterObjects, e => Assert.True(FTK_enemyCombatDB.GetDB().GetEntryByStringID(e).m_SpawnDungeon));
		Assert.True(PlayRoom(cow, cave));
		Assert.Equal(1, cave.m_RoomIndex);
		Assert.True(PlayRoom(cow, cave));
		Assert.False(PlayRoom(cow, cave));
		Assert.Equal(MiniHexDungeon.EncounterType.Enemy, EncounterSession.Instance.m_EncounterType);
		Assert.Equal(5, EncounterSessionMC.Instance.m_FightOrder.Select(f => f.m_Pid).Distinct().Count());
		// The fight is jobcombat's; won, its loot graph ends the encounter.
		EncounterSessionMC.Instance.EncounterFinished(true, false);
		EncounterSession.Instance.OnEncounterSessionEnd();
		Engine.Run(5);
		Assert.True(cave.IsDungeonCleared());
		Assert.False(cave.m_Deactivated);
		// The hero ends the turn; the next one starts it in the cleared cave, which lets the party out.
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		uiEndTurnButton.Instance.m_Button.onClick.Invoke();
		GameFlow.Instance.EndTurn();
		CharacterOverworld next = FTKHub.Instance.GetCOWByTurnIndex(1);
		Step(() => next.m_CharacterStats.m_IsMyTurn && next.m_TurnEngage.Fsm.SentEvents.LastOrDefault() == "LoadGame");
		Assert.True(cave.m_Deactivated);
		Assert.Equal(MiniHexDungeon.EncounterType.Cleared, cave.m_EncounterType);
		Assert.All(FTKHub.Instance.m_CharacterOverworlds, c => Assert.False(c.IsInDungeon()));
		Assert.Equal(1, GameLogic.Instance.GetGameDef().m_GameDefData.m_MiniDungeonCleared);
		Assert.False(cave.ShowLocationMenu());
	}

	// A hero devotes to a sanctum of the map: its modifier and a full heal; when the sanctum is
	// broken the hero loses the devotion and the sanctum stays broken.
	[Fact]
	public void HeroDevotesToASanctumAndLosesItWhenTheSanctumBreaks()
	{
		CharacterOverworld cow = StartNewGame();
		SanctumManager manager = GameLogic.Instance.m_SanctumManager;
		Assert.Equal(2, FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Sanctum).Count);
		Assert.Null(manager.GetSanctumByID(FTK_sanctumStats.ID.Sanctum03));
		MiniHexSanctum sanctum = manager.GetSanctumByID(FTK_sanctumStats.ID.Sanctum02);
		CharacterStats stats = cow.m_CharacterStats;
		int resist = stats.TotalResist;
		stats.SetSpecificHealth(2, true);
		manager.ClaimSanctum(sanctum.m_ID, cow.m_FTKPlayerID, true);
		Step(() => stats.m_MySanctumID == sanctum.m_ID);
		Assert.True(sanctum.m_SanctumClaimed && sanctum.m_Deactivated);
		Assert.Equal(cow.m_FTKPlayerID, sanctum.m_DevotedPlayer);
		Assert.Equal(resist + 1, stats.TotalResist);
		Assert.Equal(stats.MaxHealth, stats.m_HealthCurrent);
		Assert.Equal(1, MiniHexSanctum.GetDevoteCount(sanctum.m_ID));
		manager.RPCAllSelf("BreakSanctum", sanctum.m_ID, true, false);
		Step(() => stats.m_MySanctumID == FTK_sanctumStats.ID.None);
		Assert.True(sanctum.m_SanctumBroken);
		Assert.False(sanctum.m_SanctumClaimed);
		Assert.Equal(FTKPlayerID.Null, sanctum.m_DevotedPlayer);
		Assert.Equal(resist, stats.TotalResist);
		Assert.False(sanctum.ShowLocationMenu());
	}

	// The dungeon decks deal every sanctum a dungeon may hold, and every statue, once before any
	// repeats; with the statue lore owned, the three special kinds go to three of the four statues.
	[Fact]
	public void DungeonDecksDealEachSanctumAndStatueOnceBeforeRepeating()
	{
		StartNewGame();
		foreach (FTK_loreItem.ID lore in new[] { FTK_loreItem.ID.StoneHeroBronze, FTK_loreItem.ID.StoneHeroSilver, FTK_loreItem.ID.StoneHeroGold })
			GameLogic.Instance.m_SharedPurchases[Array.IndexOf(FTK_loreItemDB.GetDB().m_Array, FTK_loreItemDB.Get(lore))] |= GameLogic.SharedUnlocks.Purchased;
		SanctumManager manager = GameLogic.Instance.m_SanctumManager;
		manager.InitializeMC(GameLogic.Instance.GetGameDef(), false);
		FTK_sanctumStats.ID[] sanctums = Enumerable.Range(0, 4).Select(i => manager.GetNewDungeonSanctum()).ToArray();
		Assert.Equal(new[] { FTK_sanctumStats.ID.Sanctum02, FTK_sanctumStats.ID.Sanctum03 }, sanctums.Take(2).OrderBy(x => x));
		Assert.Equal(sanctums.Take(2).OrderBy(x => x), sanctums.Skip(2).OrderBy(x => x));
		FTK_stoneHero.ID[] statues = Enumerable.Range(0, 4).Select(i => manager.GetNewDungeonStoneHero()).ToArray();
		Assert.Equal(4, statues.Distinct().Count());
		Assert.Equal(new[] { MiniHexStoneHero.StoneHeroType.StoneHeroRegular, MiniHexStoneHero.StoneHeroType.StoneHeroGold, MiniHexStoneHero.StoneHeroType.StoneHeroBronze, MiniHexStoneHero.StoneHeroType.StoneHeroSilver },
			statues.Select(manager.GetDungeonStoneHeroType).OrderBy(t => t));
		Assert.Contains(manager.GetNewDungeonStoneHero(), statues);
	}

	// A dungeon level keeps its rooms in order but for the shuffled window, gives a room not yet
	// allowed at its depth over to its replacement, draws its foes at the level's difficulty and ends
	// in a stair but for the last; clearing rooms walks through the stair into the next level and
	// past the last room the dungeon is cleared.
	[Fact]
	public void DungeonLevelsAreBuiltRoomByRoomAndWalkedToTheEnd()
	{
		StartNewGame();
		MiniHexDungeon cave = (MiniHexDungeon)FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon).Single();
		RoomDef.Fixed Door(int _context) => new RoomDef.Fixed { m_Type = MiniHexDungeon.EncounterType.Door, m_Context = _context };
		GameLogic.Instance.GetGameDef().m_DungeonDefOverride[cave.m_ID] = new DungeonDefinition
		{
			m_StartDifficulty = DungeonDefinition.StartDungeonDifficulty.Override,
			m_DungeonLevels = new List<DungeonDefinition.DungeonLevel>
			{
				new DungeonDefinition.DungeonLevel { m_IsShuffle = true, m_ShuffleStart = 1, m_ShuffleEnd = 3, m_DungeonRooms = new List<RoomDef.Base>
				{
					new RoomDef.RandomEnemies { m_Count = 1 }, Door(1), Door(2), Door(3),
					new RoomDef.Fixed { m_Type = MiniHexDungeon.EncounterType.ExitRoom, m_MinDungeonLevel = 1, m_Replacement = new RoomDef.Fixed { m_Type = MiniHexDungeon.EncounterType.UnlockedChest, m_Objects = { "treasureA" } } },
				} },
				new DungeonDefinition.DungeonLevel { m_DungeonRooms = new List<RoomDef.Base>
				{
					new RoomDef.Fixed { m_Type = MiniHexDungeon.EncounterType.ExitRoom, m_MinDungeonLevel = 1 },
					new RoomDef.RandomEnemies { m_Count = 2 },
					new RoomDef.EnemySet { m_EnemySet = FTK_enemySet.ID.banditKing },
				} },
			},
		};
		Dictionary<int, List<MiniHexDungeon.RoomInfo>> rooms = MiniHexDungeon.GenerateDungeonEncounters(cave, new FTKRandom(3));
		static string Room(MiniHexDungeon.RoomInfo _r) => _r.m_Type + ":" + _r.m_Context + ":" + string.Join("/", _r.m_EncounterObjects);
		string Layout(Dictionary<int, List<MiniHexDungeon.RoomInfo>> _rooms) => string.Join(" | ", _rooms.Values.Select(l => string.Join(",", l.Select(Room))));
		Assert.Equal(2, rooms.Count);
		Assert.Equal(new[] { "Enemy:-1:scarabA", "UnlockedChest:-1:treasureA", "Stair:-1:" }, rooms[0].Where(r => r.m_Type != MiniHexDungeon.EncounterType.Door).Select(Room));
		Assert.Equal(new[] { 1, 2, 3 }, rooms[0].Skip(1).Take(3).Select(r => r.m_Context).OrderBy(c => c));
		Assert.Equal(new[] { "ExitRoom:-1:", "Enemy:-1:spiderA/spiderA", "Enemy:" + (int)FTK_enemySet.ID.banditKing + ":scourgeB/banditA" }, rooms[1].Select(Room));
		Assert.Equal(Layout(rooms), Layout(MiniHexDungeon.GenerateDungeonEncounters(cave, new FTKRandom(3))));
		Assert.True(Enumerable.Range(4, 20).Select(seed => Layout(MiniHexDungeon.GenerateDungeonEncounters(cave, new FTKRandom(seed)))).Distinct().Count() > 1);
		cave.m_DungeonEncounters = rooms;
		for (int room = 0; room < 6; room++)
			cave.ClearedRoom();
		Assert.Equal((1, 0), (cave.m_Level, cave.m_RoomIndex));
		Assert.Equal(MiniHexDungeon.EncounterType.Stair, cave.GetPreviousRoom().m_Type);
		Assert.True(cave.IsAtLastLevel());
		cave.ClearedRoom();
		cave.ClearedRoom();
		Assert.True(cave.IsInLastRoom());
		Assert.False(cave.IsDungeonCleared());
		Assert.Equal(8, cave.GetRoomOverallIndex());
		cave.ClearedRoom();
		Assert.True(cave.IsDungeonCleared());
	}

	// A cave of two levels: past the first level's room the party comes to its stair, where the
	// hero's owner gets the dungeon menu and the party readies itself; then it goes down into the
	// dark to the next level. Past that level's room the cave is cleared and its menu lets the party
	// out.
	[Fact]
	public void PartyTakesTheStairsDownToTheNextLevelAndLeavesTheClearedCave()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexDungeon cave = (MiniHexDungeon)FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon).Single();
		DungeonDefinition.DungeonLevel Level() => new DungeonDefinition.DungeonLevel { m_DungeonRooms = new List<RoomDef.Base> { new RoomDef.Fixed { m_Type = MiniHexDungeon.EncounterType.EmptyRoom } } };
		GameLogic.Instance.GetGameDef().m_DungeonDefOverride[cave.m_ID] = new DungeonDefinition { m_DungeonLevels = new List<DungeonDefinition.DungeonLevel> { Level(), Level() } };
		StandAt(cow, cave);
		OpenMenu(cow, cave);
		Click("OnLoadParty");
		Assert.True(PlayRoom(cow, cave));
		EnterRoom(cow, cave, new ContinueFSM(ContinueFSM.WaitClients.Self));
		Assert.Equal(MiniHexDungeon.EncounterType.Stair, cave.m_EncounterType);
		uiExploreDungeonMenu menu = FTKUI.Instance.m_ExploreDungeonMenu;
		Assert.True(menu.gameObject.activeSelf);
		// The vote graph: the party is ready, and the menu goes on down the stair.
		EncounterSessionMC session = EncounterSessionMC.Instance;
		session.VotePrepare();
		session.VoteShowButtons();
		session.VoteButtonClick(cow.m_FTKPlayerID, VoteButton.VoteOption.Ready);
		Step(() => session.m_VoteFSM.Fsm.SentEvents.Last() == "pass");
		session.VotePass();
		Assert.Equal("voteComplete", session.m_VoteFSM.Fsm.SentEvents.Last());
		session.VoteComplete();
		Assert.False(menu.gameObject.activeSelf);
		// The dungeon flow graph: into the dark, a pause, and on to the next level's first room.
		DungeonScroller scroller = GameLogic.Instance.m_DungeonScroller;
		List<string> flow = GameLogic.Instance.m_DungeonFlow.Fsm.SentEvents;
		Step(() => flow.LastOrDefault() == "fadeOutFinished");
		Assert.True(scroller.m_FadeIn);
		scroller.StartCoroutine(scroller.StairPause());
		Step(() => flow.LastOrDefault() == "fadeInFinished");
		scroller.StairAnotherEncounter();
		Assert.Equal((1, 0), (cave.m_Level, cave.m_RoomIndex));
		Assert.Equal("stairEncounter", cow.m_TurnEngage.Fsm.SentEvents.Last());
		PlayRoom(cow, cave);
		Assert.True(cave.IsDungeonCleared());
		// The turn engage graph shows the menu again: the cleared cave offers the way out.
		FTKUI.Instance.EnableExploreDungeonMenu();
		Assert.True(menu.m_BtnLeave.gameObject.activeSelf);
		Assert.False(menu.m_BtnExplore.gameObject.activeSelf);
		menu.m_BtnLeave.onClick.Invoke();
		Assert.All(FTKHub.Instance.m_CharacterOverworlds, c => Assert.False(c.IsInDungeon()));
		Assert.True(uiGameTrackerHUD.Instance.m_ConveyorBelt.gameObject.activeSelf);
		Assert.Equal("LoadGame", cow.m_TurnEngage.Fsm.SentEvents.Last());
	}

	// A realm's main dungeon stands in the realm's hex furthest from its start town, which then
	// leaves the story quests' queue.
	[Fact]
	public void MainDungeonStandsInTheRealmsHexFurthestFromItsStartTown()
	{
		StartNewGame();
		GameDefinition def = GameLogic.Instance.GetGameDef();
		RealmProperties plains = def.GetRealmProperties(FTK_realm.ID.GoldenPlains, 0);
		plains.m_MainDungeon = FTK_dungeonEncounter.ID.Cave;
		plains.m_MiniDungeons.Clear();
		List<HexInfo> queue = FTKHex.Instance.m_StoryQuestRealmStageQueue[0][FTK_realm.ID.GoldenPlains];
		HexInfo start = FTKHex.Instance.m_HexInfoInRealmStage[0][FTK_realm.ID.GoldenPlains].Single(h => h.m_TownID == FTK_realmDB.Get(FTK_realm.ID.GoldenPlains).m_TownHexes[0].m_TownID);
		HexInfo furthest = queue.OrderByDescending(h => Vector3.Distance(h.transform.position, start.transform.position)).First();
		FTKHex.Instance.GenerateRealmPOIs(def, FTK_realm.ID.GoldenPlains, 0, 0, 0, 0, true);
		MiniHexDungeon main = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon).Cast<MiniHexDungeon>().Single(d => d.m_Type == MiniHexDungeon.DungeonType.Main);
		Assert.Same(furthest, main.m_HexLand.m_HexInfo);
		Assert.DoesNotContain(furthest, queue);
	}

	// The forest haunt: at the game's start its scourge's awakening is queued a day ahead; awake, the
	// scourge breaks a sanctum on the rounds' world update, then rests its cool down before the next.
	[Fact]
	public void AwakenedScourgeBreaksTheSanctumsAsTheRoundsPass()
	{
		StartNewGame();
		MiniHexHaunt haunt = (MiniHexHaunt)FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Haunt).Single();
		Assert.Equal(FTK_realm.ID.GuardianForest, haunt.m_HexLand.m_HexInfo.m_Realm);
		Assert.True(haunt.m_Hidden);
		GameLogic.ScheduleEvent awakening = GameLogic.Instance.m_ScheduleEvents.Single(e => e.m_Type == GameLogic.EventType.Scourge);
		Assert.Equal(haunt.m_HexLand.GetHexLandID(), awakening.m_HexlandID);
		Assert.Equal(GameFlow.Instance.RoundsPerDay, awakening.m_RoundCount);
		Assert.False(HauntManager.IsScourgeActive(HauntManager.Scourge.BanditKing));
		// The awakening, moved to the next round, comes: the haunt's own talker tells of it, and
		// once read the round goes on to the first hero's turn.
		GameLogic.Instance.m_ScheduleEvents.Remove(awakening);
		GameLogic.Instance.QueueEvent(GameLogic.EventType.Scourge, 1, awakening.m_HexlandID);
		EndTurn(1);
		EndTurn(2);
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		uiEndTurnButton.Instance.m_Button.onClick.Invoke();
		GameFlow.Instance.EndTurn();
		Step(() => FTKUI.Instance.m_PortraitMessage.m_IsFullyOpened);
		Assert.Equal(FTK_talkingHeadDB.Get(FTK_talkingHead.ID.Haunt01).GetDisplayName(), FTKUI.Instance.m_PortraitMessage.m_Name.text);
		FTKClickAnywhere.Instance.m_Button.onClick.Invoke();
		WaitForTurn(0);
		Assert.True(HauntManager.IsScourgeActive(HauntManager.Scourge.BanditKing));
		Assert.False(haunt.m_Hidden);
		List<MiniHexSanctum> sanctums = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Sanctum).Cast<MiniHexSanctum>().ToList();
		int[] broken = new int[4];
		for (int round = 0; round < broken.Length; round++)
		{
			WorldRound();
			broken[round] = sanctums.Count(s => s.m_SanctumBroken);
		}
		Assert.Equal(new[] { 1, 1, 2, 2 }, broken);
		Assert.Equal(4, haunt.m_TurnsActiveFor);
		// Sealed, the haunt's scourge sleeps for good and its queued awakening is dropped.
		haunt.RPCAllSelf("DisableHaunt", true);
		Assert.True(haunt.m_HauntSealed);
		Assert.False(HauntManager.IsScourgeActive(HauntManager.Scourge.BanditKing));
		Assert.DoesNotContain(GameLogic.Instance.m_ScheduleEvents, e => e.m_Type == GameLogic.EventType.Scourge);
		Assert.False(haunt.ShowLocationMenu());
	}

	// The forest haunt's menu offers its fight: the party goes against the haunt's enemy set.
	[Fact]
	public void PartyFightsTheHauntFromItsMenu()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexHaunt haunt = (MiniHexHaunt)FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Haunt).Single();
		StandAt(cow, haunt);
		OpenMenu(cow, haunt);
		Assert.Equal(new[] { "OnFight", "OnLeaveOrEndTurn" }, uiLocationMenuDisplay.Instance.m_MenuPanel.GetComponentsInChildren<uiLocationMenuEntry>().Select(e => e.m_MethodInfo.Name));
		// The dummy graphs bind each hero to a dummy; the camera graph loads the diorama inside the
		// event it gets, so the test loads it first.
		for (int i = 0; i < FTKHub.Instance.m_CharacterOverworlds.Count; i++)
			FTKHub.Instance.m_Dummies[i].GetComponent<CharacterDummy>().SetCharacterOverworld(FTKHub.Instance.GetCOWByTurnIndex(i).gameObject);
		DioramaManager.Instance.m_LoadDioramaName = haunt.GetDioramaCode(0);
		OverworldCamera.Instance.LoadDiorama();
		Click("OnFight");
		Assert.Equal("Camera Encounter Battle", OverworldCamera.Instance.m_FSM.Fsm.SentEvents.Last());
		Assert.Equal(FTK_enemySetDB.Get(haunt.GetHauntDBEntry().m_EnemySet).GetEnemySet().Select(e => e.ToString()), EncounterSessionMC.Instance.m_SessionData.EncounterDatas.Single().EnemyTypes);
		Assert.Equal("Shutdown", uiLocationMenuDisplay.Instance.m_FSM.Fsm.SentEvents.Last());
	}

	// Chaos spreads over the map: each round adds chaos hexes, a few at a time, toward the map's
	// hex count times the chaos level and the difficulty's share; without chaos they decay away.
	[Fact]
	public void ChaosHexesSpreadWithTheChaosLevelAsTheRoundsPass()
	{
		StartNewGame();
		// The tracker's chaos meter is built when the HUD starts with the game.
		uiGameTrackerHUD.Instance.GenerateChaosMeter();
		int hexes = FTKHex.Instance.m_HexInfoInRealmStage.Values.Sum(r => r.Values.Sum(l => l.Count));
		GameFlow.Instance.SetChaos(2);
		int[] counts = new int[4];
		for (int round = 0; round < 3; round++)
		{
			WorldRound();
			counts[round] = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Chaos).Count;
		}
		GameFlow.Instance.SetChaos(0);
		WorldRound();
		Engine.Run(300);
		counts[3] = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Chaos).Count;
		int target = FTKUtil.RoundToInt(hexes * 2 * GameFlow.Instance.GameDif.m_ChaosHexesMultiplier);
		Assert.Equal(6, target);
		Assert.Equal(new[] { 3, target, target, 0 }, counts);
	}

	// A realm's poison hexes: a round may raise one on a free hex of the realm, up to the realm's
	// count.
	[Fact]
	public void PoisonHexesGatherInTheForestUpToTheRealmsCount()
	{
		StartNewGame();
		GameDefinition def = GameLogic.Instance.GetGameDef();
		def.GetRealmProperties(FTK_realm.ID.GuardianForest, 0).m_HazardHexDefs.Add(new RealmHazardDefinition { m_MaxCount = 2, m_SpawnChance = 1f });
		GameLogic.Instance.m_HazardHexManager.InitializeMC(def, false);
		int[] counts = new int[3];
		for (int round = 0; round < counts.Length; round++)
		{
			WorldRound();
			counts[round] = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Poison).Count;
		}
		Assert.Equal(new[] { 1, 2, 2 }, counts);
		Assert.All(FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Poison), p => Assert.Equal(FTK_realm.ID.GuardianForest, p.m_HexLand.m_HexInfo.m_Realm));
		Assert.Equal(2, FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Poison).Select(p => p.m_HexLand).Distinct().Count());
	}

	// The weather clock counts the rounds to its next roll; rain then holds for its rounds, and a
	// rainy round may bring lightning strikes near the heroes, one after another, before the round
	// goes on.
	[Fact]
	public void RainComesWhenTheWeatherClockRunsOutAndBringsLightning()
	{
		StartNewGame();
		WeatherManager weather = GameLogic.Instance.m_WeatherManager;
		GameDefinition def = GameLogic.Instance.GetGameDef();
		def.m_ChanceOfRain = 1f;
		weather.m_ChanceOfLightning = 1f;
		int clock = weather.m_GlobalWeatherClock, rounds = 0;
		while (!weather.IsItRaining() && rounds < 10)
		{
			WorldRound();
			rounds++;
		}
		Assert.Equal(clock, rounds);
		Assert.Equal(def.m_HoldRainForTurns, weather.m_GlobalWeatherClock);
		// A rainy round: its strikes play one at a time, and the round goes on after the last.
		HashSet<LightningEffect> strikes = new HashSet<LightningEffect>();
		int atOnce = 0;
		GameFlowMC.Instance.m_GameLogicUpdating = true;
		GameLogic.Instance.UpdateTurn(true);
		Step(() =>
		{
			LightningEffect[] now = UnityEngine.Object.FindObjectsOfType<LightningEffect>();
			strikes.UnionWith(now);
			atOnce = Math.Max(atOnce, now.Length);
			return !GameFlowMC.Instance.m_GameLogicUpdating;
		});
		Assert.InRange(strikes.Count, 1, 3);
		Assert.Equal(1, atOnce);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<LightningEffect>());
		Assert.True(weather.IsItRaining());
	}

	// The master's world update of a new round: every manager in turn.
	static void WorldRound()
	{
		GameFlowMC.Instance.m_GameLogicUpdating = true;
		GameLogic.Instance.UpdateTurn(true);
		Step(() => !GameFlowMC.Instance.m_GameLogicUpdating);
	}

	// One room as the graphs play it; true when the room was passed and the party is back on the map.
	bool PlayRoom(CharacterOverworld _cow, MiniHexDungeon _dungeon)
	{
		bool done = false;
		int room = _dungeon.m_RoomIndex;
		EnterRoom(_cow, _dungeon, new ContinueFSM(() => done = true, ContinueFSM.WaitClients.Self));
		if (_dungeon.m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
			return false;
		if (_dungeon.m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChest)
			OpenChest(_cow);
		// The cave's rooms stay on screen for the party's next room.
		Step(() => EncounterSession.Instance.m_FSM.Fsm.SentEvents.LastOrDefault() == "StartEndCombatSequenceDioramaRemain");
		EncounterSession.Instance.OnEncounterSessionEnd();
		Step(() => done);
		return _dungeon.m_RoomIndex == room + 1;
	}

	// The camera zooms into the cave, the scroller moves to the next room and the session runs it.
	static void EnterRoom(CharacterOverworld _cow, MiniHexDungeon _dungeon, ContinueFSM _cfsm)
	{
		for (int i = 0; i < 3; i++)
			FTKHub.Instance.m_Dummies[i].GetComponent<CharacterDummy>().SetCharacterOverworld(FTKHub.Instance.GetCOWByTurnIndex(i).gameObject);
		DioramaManager.Instance.m_LoadDioramaName = _dungeon.GetDioramaCode(0);
		OverworldCamera.Instance.LoadDiorama();
		OverworldCamera.Instance.EnterCombat();
		List<string> flow = GameLogic.Instance.m_DungeonFlow.Fsm.SentEvents;
		flow.Clear();
		EncounterSession.Instance.m_FSM.Fsm.SentEvents.Clear();
		_dungeon.Encounter(_cow.m_FTKPlayerID, _cfsm);
		Assert.Contains("Camera Encounter Battle", OverworldCamera.Instance.m_FSM.Fsm.SentEvents);
		DungeonScroller scroller = GameLogic.Instance.m_DungeonScroller;
		Step(() => scroller.m_EncounterType == _dungeon.m_EncounterType);
		scroller.PrepareScroll();
		scroller.StartScrolling();
		Step(() => flow.Contains("scrollDone"));
		scroller.ScrollComplete();
		Assert.Equal("waitCameraCut", flow.Last());
		Step(() => !scroller.IsCameraCutRunning());
		scroller.FinishScrolling();
		Assert.Equal("gotoComplete", flow.Last());
		scroller.TransitionComplete();
		Engine.Run(5);
	}

	// The vote graph: the hero opens the chest; its loot is jobcombat's, whose graph then ends the
	// encounter.
	void OpenChest(CharacterOverworld _cow)
	{
		EncounterSessionMC session = EncounterSessionMC.Instance;
		Assert.IsType<EncounterChest>(EncounterSession.Instance.m_ActiveDiorama.m_EncounterProps);
		Assert.True(session.m_VoteFSM.enabled);
		session.VotePrepare();
		Assert.Equal("singlePlayer", session.m_VoteFSM.Fsm.SentEvents.Last());
		session.VoteShowButtons();
		session.VoteButtonClick(_cow.m_FTKPlayerID, VoteButton.VoteOption.Collect);
		Step(() => session.m_VoteFSM.Fsm.SentEvents.Last() == "accept");
		session.VoteAccept(false);
		Step(() => session.m_LootCollectionFSM.Fsm.SentEvents.LastOrDefault() == "initializeCombatLootScreen");
		Assert.Equal(1, StatsAchievements.StatsAchievements.GetPlayerStatistic(FTK_statistic.ID.STAT_TREASURE_CHESTS_OPENED).Value.Value);
		session.EncounterFinished(true, false);
	}

	// Walking there is the movement's job (NewGameTests); the hero is set down at the place.
	static void StandAt(CharacterOverworld _cow, MiniHexInfo _poi)
	{
		_cow.SnapToRPC(_poi.m_HexLand.m_ParentIndex, _poi.m_HexLand.m_Index, false, true);
		Assert.Same(_poi.m_HexLand, _cow.m_HexLand);
	}

}
