using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GridEditor;
using UnityEngine;
using Xunit;

// A new single player game from the title screen: the map, the heroes' first turns, the rounds and
// a first step. Where the code hands over to an FSM graph (scene data, absent), the test checks
// the event and makes the call the graph makes.
public class NewGameTests : GameTests
{
	[Fact]
	public void NewGameReachesTheFirstHerosFirstTurnOnAGeneratedMap()
	{
		CharacterOverworld cow = StartNewGame();
		Assert.Equal(3, FTKHub.Instance.m_CharacterOverworlds.Count);
		Assert.Equal(new[] { FTK_playerGameStart.ID.warrior, FTK_playerGameStart.ID.hunter, FTK_playerGameStart.ID.scholar }, FTKHub.Instance.m_CharacterOverworlds.Select(c => c.m_CharacterStats.m_CharacterClass));
		Assert.Equal(0, GameFlow.Instance.m_RoundCount);
		Assert.Equal(TimeOfDayProperties.TimeOfDay.Dawn, FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD);
		Assert.True(AkSoundEngine.RTPCValues["AMB_GOLDEN_PLAINS_VOLUME"] > 0);
		// The hero stands in a town of the start realm with the class's starting kit.
		Assert.IsType<MiniHexTown>(cow.m_HexLand.m_POI);
		Assert.Equal(FTK_realm.ID.GoldenPlains, cow.m_HexLand.m_HexInfo.m_Realm);
		Assert.Equal(FTK_itembase.ID.swordShort, cow.m_WeaponID);
		Assert.Equal(10, cow.m_CharacterStats.m_Gold);
		Assert.True(cow.m_CharacterStats.m_HealthCurrent > 5 && cow.m_CharacterStats.m_HealthCurrent == cow.m_CharacterStats.MaxHealth);
	}

	[Fact]
	public void EndTurnHandsTheTurnToTheNextHeroAndTheLastStartsTheNextRound()
	{
		CharacterOverworld first = StartNewGame();
		EndTurn(1);
		Assert.False(first.m_CharacterStats.m_IsMyTurn);
		Assert.Equal("Deactivate", first.m_TurnEngage.Fsm.SentEvents.Last());
		Assert.Equal(0, GameFlow.Instance.m_RoundCount);
		EndTurn(2);
		Assert.Same(first, EndTurn(0));
		Assert.Equal(1, GameFlow.Instance.m_RoundCount);
	}

	[Fact]
	public void HeroWalksToANeighbouringHex()
	{
		CharacterOverworld cow = StartNewGame();
		// The turn engage graph has the movement slots rolled for the hero's action points.
		FTKUI.Instance.m_MovementSlots.ComputeActionSlotResults(cow);
		int actions = cow.m_CharacterStats.m_ActionPoints;
		Assert.True(actions >= 1);
		HexLand from = cow.m_HexLand;
		HexLand to = from.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		// The movement graph, tracking, walks the one hex path it drew to the clicked hex: its call,
		// made from the console, names the hero and the hex.
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		cow.StartMovementCycle();
		DeveloperConsole.Instance.Execute("\"" + cow.name + ".CharacterOverworld.MoveTo\" " + to.m_ParentIndex + "," + to.m_Index + " 0 1 true");
		Step(() => Movement.Instance.m_MovementFSM.Fsm.SentEvents.Contains("MoveComplete"));
		Assert.Same(to, cow.m_HexLand);
		Assert.Same(from, cow.m_LastHexLand);
		Assert.Contains(cow, to.m_PlayersInHex);
		Assert.DoesNotContain(cow, from.m_PlayersInHex);
		Assert.Equal(actions - 1, cow.m_CharacterStats.m_ActionPoints);
		Assert.False(cow.m_IsMoving);
	}

	// The seeded path must give the same range as the engine's: min inclusive, max exclusive.
	[Fact]
	public void SeededRangeGivesEveryValueFromMinUpToMaxExcluded()
	{
		FTKRandom rand = new FTKRandom(7);
		HashSet<int> seen = new HashSet<int>();
		for (int i = 0; i < 300; i++)
			seen.Add(FTKRandom.Range(rand, 2, 5));
		Assert.Equal(new[] { 2, 3, 4 }, seen.OrderBy(v => v));
		Assert.Equal(0, FTKRandom.Range(new FTKRandom(7), 0, 1));
		Assert.Equal(new FTKRandom(11).Range(0, 100), new FTKRandom(11).Range(0, 100));
	}

	// The seeded layout: a two cell mountain border, each realm grown to its size around its
	// caster with its towns, the rest ocean; the same seed gives the same map.
	[Fact]
	public void MapPreGenerationPlacesBorderRealmsTownsAndOceanFromTheSeed()
	{
		Boot();
		GameDefinitionPreview plains = GameCache.Cache.GameDefinitions.GetPreview("DungeonCrawl");
		for (int seed = 1; seed <= 20; seed++)
		{
			List<PreGenHexInfo> map = plains.GetNewGameDefInstance().GetNewPreGenMapResults(new FTKRandom(seed));
			Assert.Equal(10 * 9, map.Count);
			Assert.Equal(10 * 9 - 6 * 5, map.Count(h => h.RealmID == FTK_realm.ID.None && h.StageIndex == -99));
			Assert.All(map.Where(h => h.MapCoord.x < 2 || h.MapCoord.x > 7 || h.MapCoord.y < 2 || h.MapCoord.y > 6), h => Assert.Equal(FTK_realm.ID.None, h.RealmID));
			Assert.Equal(9, map.Count(h => h.RealmID == FTK_realm.ID.GoldenPlains && h.StageIndex == 0));
			Assert.Equal(7, map.Count(h => h.RealmID == FTK_realm.ID.GuardianForest && h.StageIndex == 0));
			Assert.Equal(30 - 16, map.Count(h => h.RealmID == FTK_realm.ID.Ocean && h.StageIndex == -1));
			Assert.Equal(FTK_realm.ID.GoldenPlains, map.Single(h => h.MapCoord == new Vector2Int(3, 4)).RealmID);
			Assert.Equal(FTK_realm.ID.GuardianForest, map.Single(h => h.MapCoord == new Vector2Int(6, 5)).RealmID);
			Assert.Equal(new[] { "HexGoldenPlainsTown1", "HexGoldenPlainsTown2", "HexGuardianForestTown3", "HexGuardianForestTown4" }, map.Where(h => h.PrefabName.Contains("Town")).Select(h => h.PrefabName).OrderBy(n => n));
			Assert.All(map.Where(h => h.PrefabName.Contains("Town")), h => Assert.StartsWith("Hex" + h.RealmID + "Town", h.PrefabName));
		}
		string Layout(int _seed) => string.Join(";", plains.GetNewGameDefInstance().GetNewPreGenMapResults(new FTKRandom(_seed)).OrderBy(h => h.MapCoord.x * 100 + h.MapCoord.y).Select(h => h.PrefabName));
		Assert.Equal(Layout(5), Layout(5));
		Assert.NotEqual(Layout(5), Layout(6));
	}

	// Built from the layout: realms and towns where the definition puts them, the heroes at a town of
	// the start realm, and every hex linked to the hexes one step around it, both ways.
	[Fact]
	public void TheBoardHoldsTheRealmsTownsAndHexesLinkedBothWaysToTheirNeighbours()
	{
		CharacterOverworld cow = StartNewGame();
		FTKHex map = FTKHex.Instance;
		Assert.Equal(60, map.m_BorderHexInfos.Count);
		Assert.Equal(9, map.m_HexInfoInRealmStage[0][FTK_realm.ID.GoldenPlains].Count);
		Assert.Equal(7, map.m_HexInfoInRealmStage[0][FTK_realm.ID.GuardianForest].Count);
		List<MiniHexInfo> towns = map.GetPOIList(MiniHexInfo.MiniHexType.Town);
		Assert.Equal(2, towns.Count(t => t.m_HexLand.m_HexInfo.m_Realm == FTK_realm.ID.GoldenPlains));
		Assert.Equal(2, towns.Count(t => t.m_HexLand.m_HexInfo.m_Realm == FTK_realm.ID.GuardianForest));
		Assert.Contains(cow.m_HexLand.m_POI, towns);
		Assert.All(FTKHub.Instance.m_CharacterOverworlds, c => Assert.Same(cow.m_HexLand, c.m_HexLand));
		List<HexLand> hexes = map.m_AllLandHexes.Concat(map.m_AllWaterHexes).Concat(map.m_AllNonWalkableHexes).ToList();
		foreach (HexLand hex in hexes)
		{
			Assert.Equal(hex.m_Neighbors.Length, hex.m_NeighborCount);
			Assert.InRange(hex.m_NeighborCount, 2, 6);
			Assert.DoesNotContain(hex, hex.m_Neighbors);
			Assert.All(hex.m_Neighbors, n => Assert.Contains(hex, n.m_Neighbors));
			Assert.All(hex.m_Neighbors, n => Assert.InRange(Vector3.Distance(hex.transform.position, n.transform.position), 2.5f, 3.47f));
		}
		Assert.Equal(6, cow.m_HexLand.m_NeighborCount);
		Assert.Equal(map.m_AllLandHexes.Where(h => h.m_Neighbors.Any(n => n.IsWater())), map.m_AllShoreHexes);
	}

	// Skipping the round (debug menu) ends it at once: the first seat plays next, in the next round,
	// even when it is the first seat's turn; the third round is the day's first morning one.
	[Fact]
	public void SkippingTheRoundGivesTheTurnToTheFirstSeatInTheNextRound()
	{
		StartNewGame();
		EndTurn(1);
		SkipRound();
		Assert.Equal(1, GameFlow.Instance.m_RoundCount);
		Assert.Empty(FTKHub.Instance.GetCOWByTurnIndex(2).m_TurnEngage.Fsm.SentEvents);
		Assert.False(FTKHub.Instance.m_SkipRound);
		SkipRound();
		Assert.Equal(2, GameFlow.Instance.m_RoundCount);
		Assert.Equal(TimeOfDayProperties.TimeOfDay.Morning, FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD);
		EndTurn(1);
		Assert.Equal(2, GameFlow.Instance.m_RoundCount);
	}

	void SkipRound()
	{
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		FTKHub.Instance.AdvanceRound();
		Assert.Equal("forceEndTurn", Movement.Instance.m_MovementFSM.Fsm.SentEvents.Last());
		GameFlow.Instance.EndTurn();
		WaitForTurn(0);
	}

	// The tracker comes up once the game has begun (the quest loop graph switches it on) and builds
	// its chaos meter to the difficulty's maximum. Every fifth round
	// chaos rises with a message from the game's general talker, which the player closes, and the
	// rounds go on.
	[Fact]
	public void RoundsGoOnPastTheChaosEventsAndChaosRises()
	{
		StartNewGame();
		Assert.Equal("Start Game", GameEventManager.Instance.m_QuestLoopFSM.Fsm.SentEvents.Last());
		Assert.Equal(6, uiGameTrackerHUD.Instance.m_ChaosMarkerIcons.Count);
		List<int> chaos = new List<int>(), messages = new List<int>();
		for (int round = 1; round <= 10; round++)
		{
			EndTurn(1);
			EndTurn(2);
			messages.Add(EndRound());
			chaos.Add(GameFlow.Instance.m_Chaos);
		}
		Assert.Equal(10, GameFlow.Instance.m_RoundCount);
		Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 1, 1, 1, 2 }, chaos);
		Assert.Equal(new[] { 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }, messages);
		Assert.Equal(FTK_talkingHeadDB.Get(FTK_talkingHead.ID.queen).GetDisplayName(), FTKUI.Instance.m_PortraitMessage.m_Name.text);
		Assert.Equal(2, uiGameTrackerHUD.Instance.m_ChaosMarkerIcons.Count(i => i.GetChild(0).gameObject.activeSelf));
	}

	// The last hero ends the round; the player closes each message that waits for a click.
	int EndRound()
	{
		int clicks = 0;
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		uiEndTurnButton.Instance.m_Button.onClick.Invoke();
		GameFlow.Instance.EndTurn();
		Step(() =>
		{
			if (FTKClickAnywhere.Instance.m_HasInputFocus)
			{
				clicks++;
				FTKClickAnywhere.Instance.m_Button.onClick.Invoke();
			}
			return FTKHub.Instance.GetCOWByTurnIndex(0).m_CharacterStats.m_IsMyTurn;
		});
		WaitForTurn(0);
		return clicks;
	}

	// Plains has ten day rounds, two to each phase from dawn to dusk, then five night rounds; the
	// round after the last night is dawn again.
	[Fact]
	public void EachNewRoundMovesTheTimeOfDayThroughTheDayAndNightRounds()
	{
		StartNewGame();
		TimeOfDayProperties tod = FTKHub.Instance.m_TimeOfDayProperties;
		List<TimeOfDayProperties.TimeOfDay> phases = new List<TimeOfDayProperties.TimeOfDay> { tod.m_CurrentTOD };
		for (int round = 1; round <= 15; round++)
		{
			GameLogic.Instance.m_DayManager.UpdateTurn(true);
			phases.Add(tod.m_CurrentTOD);
			Assert.Equal(round == 10, tod.IsFirstNightIndex());
		}
		GameLogic.Instance.m_DayManager.UpdateTurn(false);
		Assert.Equal(new[] { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 5, 5, 5, 0 }, phases.Select(p => (int)p));
		Assert.Equal(TimeOfDayProperties.TimeOfDay.Dawn, tod.m_CurrentTOD);
		Assert.True(tod.IsFirstDayIndex());
	}
}
