using System.Collections.Generic;
using System.Linq;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Boats and the sea: a hero buys a boat at a port on the shore, boards it, sails the ocean and
// lands on another shore; a damaged boat is repaired at a port; a boat sunk in a fight. Where the code hands over to a
// graph (the location menu's, the movement's), the test sets the graph's state or makes the call
// the graph makes.
public class SeaTests : GameTests
{
	[Fact]
	public void HeroBuysABoatAtAPortAndSailsItToAnotherShore()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexUtility port = ReachPort(cow);
		cow.m_CharacterStats.ChangeGold(20);
		OpenMenu(cow, port);
		Assert.Equal(new[] { "OnVisitShop", "OnTownService", "OnLeaveOrEndTurn" }, Entries().Select(e => e.m_MethodInfo.Name));
		OpenSubMenu("OnVisitShop", uiBuyMenuHud.Instance);
		Assert.Equal(new[] { FTK_itembase.ID.boatA, FTK_itembase.ID.boatB }, port.m_ShopItemStockCurrent.m_ItemCounts.Keys.OrderBy(k => k));
		Buy("STR_boatA");
		// The boat is launched on the water beside the port, in the hero's colour.
		MiniHexBoat boat = port.GetNearbyBoats().Single();
		Assert.Equal(0, cow.m_CharacterStats.m_Gold);
		Assert.False(cow.HasInventoryItem(FTK_itembase.ID.boatA));
		Assert.Equal(FTK_itembase.ID.boatA, boat.m_BoatItem);
		Assert.Equal(FTK_boatDB.Get(FTK_boat.ID.boatA).m_BoatHealth, boat.m_Health);
		Assert.Equal(cow.m_CharacterStats.m_ColorMain, boat.m_Color);
		Assert.Same(boat, boat.m_HexLand.m_POI);
		// The hero boards it.
		Walk(cow, boat.m_HexLand);
		Assert.True(cow.IsInBoat());
		Assert.Same(boat, cow.GetMyBoat());
		Assert.Equal(new[] { cow }, boat.m_CarryingPlayers);
		// It sails over the ocean, the boat under it, for as many turns as it takes, and lands.
		List<HexLand> route = SeaRoute(boat.m_HexLand, port.m_HexLand);
		Calm(route);
		foreach (HexLand sea in route.Take(route.Count - 1))
		{
			Walk(cow, sea);
			Assert.Same(boat, sea.m_POI);
			Assert.Same(boat, cow.GetMyBoat());
		}
		Walk(cow, route.Last());
		Assert.False(cow.IsInBoat());
		Assert.Empty(boat.m_CarryingPlayers);
		Assert.Same(boat, route[route.Count - 2].m_POI);
		Assert.True(route.Last().IsShoreLand());
		Assert.DoesNotContain(route.Last(), port.m_HexLand.m_Neighbors);
	}

	[Fact]
	public void HeroHasADamagedBoatRepairedAtThePort()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexUtility port = ReachPort(cow);
		MiniHexBoat boat = Moor(port, FTK_itembase.ID.boatB, cow);
		OpenMenu(cow, port);
		OpenSubMenu("OnTownService", uiTownServiceMenu.Instance);
		Assert.Null(ServiceRow("BoatRepair"));
		// A sea fight has holed it; the repair costs more than the hero has.
		boat.m_Health = 3;
		uiTownServiceMenu.Instance.Refresh();
		Assert.False(ServiceRow("BoatRepair").interactable);
		cow.m_CharacterStats.ChangeGold(10);
		uiTownServiceMenu.Instance.Refresh();
		ServiceRow("BoatRepair").onClick.Invoke();
		Assert.Equal(FTK_boatDB.Get(FTK_boat.ID.boatB).m_BoatHealth, boat.m_Health);
		Assert.Equal(20 - 15, cow.m_CharacterStats.m_Gold);
		Assert.Null(ServiceRow("BoatRepair"));
	}

	// Water is entered only onto a boat; from a boat the way goes on over the water and back to
	// land. A boat bought where no water beside the port is free stays a deed in the backpack.
	[Fact]
	public void WaterIsCrossedOnlyByBoatAndABoatIsLaunchedOnlyOnFreeWater()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexUtility port = ReachPort(cow);
		List<HexLand> water = port.m_HexLand.m_Neighbors.Where(n => n.IsWater() && !n.HasPOI()).ToList();
		List<HexLand> path = null;
		Assert.False(HexLand.FindPath(port.m_HexLand, water[0], HexLand.PathFindingStartState.OnLand, ref path));
		MiniHexBoat boat = Moor(port, FTK_itembase.ID.boatA, cow);
		Assert.True(HexLand.FindPath(port.m_HexLand, boat.m_HexLand, HexLand.PathFindingStartState.OnLand, ref path));
		Assert.Same(boat.m_HexLand, path.Last());
		HexLand sea = boat.m_HexLand.m_Neighbors.First(n => n.IsWater() && !n.HasPOI());
		Assert.True(HexLand.FindPath(boat.m_HexLand, sea, HexLand.PathFindingStartState.OnBoat, ref path));
		Assert.True(HexLand.FindPath(boat.m_HexLand, port.m_HexLand, HexLand.PathFindingStartState.OnLand, ref path));
		// Every free water hex beside the port gets a boat; the next one bought is kept as a deed.
		foreach (HexLand w in water.Skip(1))
			Moor(port, FTK_itembase.ID.boatA, cow);
		Assert.False(port.m_HexLand.HasVacantWaterNeighbor());
		cow.m_CharacterStats.ChangeGold(20);
		OpenMenu(cow, port);
		OpenSubMenu("OnVisitShop", uiBuyMenuHud.Instance);
		Buy("STR_boatA");
		Assert.True(cow.HasInventoryItem(FTK_itembase.ID.boatA));
		Assert.Equal(water.Count, port.GetNearbyBoats().Count);
	}

	// A landed airship offers the flights its state allows: with the party near, boarding them,
	// boarding and lifting off, or lifting off alone; no landing while it stands on land.
	[Fact]
	public void ALandedAirshipOffersBoardingAndLiftOffButNoLanding()
	{
		CharacterOverworld cow = StartNewGame();
		HexLand field = cow.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		GameFlowMC.Instance.RPC("SpawnAirShipMiniHex", field.m_ParentIndex, field.m_Index, cow.m_CharacterStats.m_ColorMain, MiniHexAirShip.State.Landed);
		MiniHexAirShip airship = Assert.IsType<MiniHexAirShip>(field.m_POI);
		cow.SnapTo(field, false, true);
		OpenMenu(cow, airship);
		Assert.Equal(new[] { "OnLoadParty", "OnLoadPartyAndLaunch", "OnLaunch", "OnLeaveOrEndTurn" }, Entries().Select(e => e.m_MethodInfo.Name));
	}

	// The rescue search steps out over the map ring by ring and checks each hex once: the tenth
	// hex of a place is not taken for the first.
	[Fact]
	public void TheRescueSearchTellsTheHexesOfAPlaceApart()
	{
		StartNewGame();
		HexLand ten = FTKHex.Instance.m_HexInfos.SelectMany(i => i.m_HexLands).First(h => h.m_Index == 10);
		HexLand.Locator locator = new HexLand.Locator(FTKHex.Instance.GetHexLand(ten.m_ParentIndex, 1), (h, l) => h == ten, 25);
		locator.Locate(true);
		Assert.Same(ten, locator.GetValid());
	}

	// A hero attacks a foe on the water from its boat and the fight is fought on that boat; when
	// the fight sinks it, the crew is washed up on a free shore and the boat is gone.
	[Fact]
	public void AFightFromABoatIsFoughtOnItAndABoatSunkInItWashesTheCrewAshore()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexUtility port = ReachPort(cow);
		MiniHexBoat boat = Moor(port, FTK_itembase.ID.boatA, cow);
		Walk(cow, boat.m_HexLand);
		HexLand foe = boat.m_HexLand.m_Neighbors.First(n => n.IsWater() && !n.HasPOI() && !n.m_Neighbors.Contains(port.m_HexLand));
		GameFlowMC.Instance.RPC("SpawnEnemyHex", foe.m_ParentIndex, foe.m_Index, "banditA");
		Step(() => foe.m_POI is MiniHexEnemy);
		HexLand moored = boat.m_HexLand;
		Walk(cow, foe);
		Assert.Equal(CharacterOverworld.MovementMode.Attack, cow.m_MovementMode);
		Assert.Same(moored, boat.m_HexLand);
		Assert.Same(boat, cow.GetMyBoat());
		Assert.True(cow.UseBoatForCombatEncounter());
		// The foe's blows have sunk the boat; the encounter's end hands the hero back to the map.
		boat.m_Health = 0;
		bool done = false;
		cow.EncounterFinish(false, false, false, new ContinueFSM(() => done = true, ContinueFSM.WaitClients.Self));
		Step(() => !boat);
		Assert.False(cow.IsInBoat());
		Assert.Equal(HexLand.Type.Land, cow.m_HexLand.m_Type);
		Assert.True(cow.m_HexLand.IsShoreLand());
		Assert.Null(moored.m_POI);
		Assert.IsType<MiniHexEnemy>(foe.m_POI);
		Step(() => FTKClickAnywhere.Instance.m_HasInputFocus);
		FTKClickAnywhere.Instance.m_Button.onClick.Invoke();
		Step(() => done);
	}

	// Pirates at sea keep to their ship: they come as a camp with their faction's boat.
	[Fact]
	public void PiratesAtSeaComeAsTheirShip()
	{
		StartNewGame();
		HexLand sea = FTKHex.Instance.m_AllWaterHexes.First(h => !h.HasPOI() && h.m_Neighbors.All(n => n.IsWater() && !n.HasPOI()));
		GameFlowMC.Instance.RPC("SpawnEnemyCampHex", sea.m_ParentIndex, sea.m_Index, "pirateA");
		Step(() => sea.m_POI is MiniHexEnemyCamp);
		MiniHexEnemyCamp camp = (MiniHexEnemyCamp)sea.m_POI;
		Assert.True(camp.IsBoat());
		Step(() => camp.m_AttachedObject.activeSelf);
		Assert.NotNull(camp.m_AttachedObject.GetComponentInChildren<BoatPrefab>());
	}

	// Calm seas and no one about: no encounter comes up on the way.
	static void Calm(List<HexLand> _route)
	{
		foreach (HexLand hex in _route)
			hex.GetOverworldRealmProperties().m_WaterEncounterChance = hex.GetOverworldRealmProperties().m_EncounterChance = 0f;
	}

	// The hero's boat, bought here earlier, lies at the port.
	static MiniHexBoat Moor(MiniHexUtility _port, FTK_itembase.ID _boat, CharacterOverworld _cow)
	{
		HexLand water = _port.m_HexLand.m_Neighbors.First(n => n.IsWater() && !n.HasPOI());
		GameFlowMC.Instance.RPC("SpawnBoatHex", water.m_ParentIndex, water.m_Index, _boat, _cow.m_CharacterStats.m_ColorMain);
		return Assert.IsType<MiniHexBoat>(water.m_POI);
	}

	static Button ServiceRow(string _name)
	{
		return Row(uiTownServiceMenu.Instance.m_ListRoot, _name);
	}

	// The hero has walked to a port on the shore and stops there.
	static MiniHexUtility ReachPort(CharacterOverworld _cow)
	{
		MiniHexUtility port = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Utility).Cast<MiniHexUtility>().First(u => u.m_ID == FTK_utility.ID.Port);
		_cow.SnapTo(port.m_HexLand, false, true);
		Assert.Same(port, _cow.m_HexLand.m_POI);
		return port;
	}

	// Water hexes from the boat to the farthest water hex (at most six steps out) beside free land
	// away from the port, then that land.
	static List<HexLand> SeaRoute(HexLand _from, HexLand _port)
	{
		Dictionary<HexLand, HexLand> cameFrom = new Dictionary<HexLand, HexLand> { { _from, null } };
		List<HexLand> frontier = new List<HexLand> { _from };
		HexLand end = null, land = null;
		for (int step = 0; step < 6 && frontier.Count > 0; step++)
		{
			List<HexLand> next = new List<HexLand>();
			foreach (HexLand hex in frontier)
			{
				HexLand shore = hex.m_Neighbors.FirstOrDefault(n => n.m_Type == HexLand.Type.Land && n.CanTravel() && !n.HasPOI() && n.m_PlayersInHex.Count == 0 && !_port.m_Neighbors.Contains(n) && n != _port);
				if (shore && step > 0)
				{
					end = hex;
					land = shore;
				}
				foreach (HexLand n in hex.m_Neighbors.Where(n => n.m_Type == HexLand.Type.Sea && !n.HasPOI() && !cameFrom.ContainsKey(n)))
				{
					cameFrom[n] = hex;
					next.Add(n);
				}
			}
			frontier = next;
		}
		Assert.NotNull(end);
		List<HexLand> route = new List<HexLand> { land };
		for (HexLand h = end; h != _from; h = cameFrom[h])
			route.Insert(0, h);
		return route;
	}

	// One step as the movement graph takes it; a hero out of action points ends its turn and rolls
	// again on its next one, as its turn engage graph has it.
	void Walk(CharacterOverworld _cow, HexLand _to)
	{
		if (_cow.m_CharacterStats.m_ActionPoints == 0)
		{
			EndTurn(1);
			EndTurn(2);
			Assert.Same(_cow, EndTurn(0));
			FTKUI.Instance.m_MovementSlots.ComputeActionSlotResults(_cow);
		}
		Movement.Instance.m_MovementFSM.Fsm.SentEvents.Clear();
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		_cow.StartMovementCycle();
		_cow.MoveTo(_to, 0, 1, true);
		Step(() => Movement.Instance.m_MovementFSM.Fsm.SentEvents.Contains("MoveComplete"));
		Assert.Same(_to, _cow.m_HexLand);
	}

	static void Buy(string _name)
	{
		Row(uiBuyMenuHud.Instance.m_ListRoot, _name).onClick.Invoke();
		Assert.True(FTKUI.Instance.m_PopupMenu.IsShowing(uiPopupMenu.MenuType.Shop));
		FTKUI.Instance.m_PopupMenu.m_Button.GetComponent<Button>().onClick.Invoke();
	}
}
