using System.Linq;
using GridEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Towns, places to visit and items: the hero at the start town opens its location menu and uses
// the shop and the services; a trainer met on the map; gear and herbs from the inventory. Where
// the code hands over to a graph (the location menu's, the movement's), the test sets the graph's
// state or makes the call the graph makes.
public class TownTests : GameTests
{
	[Fact]
	public void HeroBuysAnItemInTheTownShopAndSellsOne()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexTown town = (MiniHexTown)cow.m_HexLand.m_POI;
		OpenShop(cow, town);
		Assert.Equal(3, town.m_ShopItemStockCurrent.GetItemCount(FTK_itembase.ID.herbGodsbeard1));
		Assert.Equal(1, cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.herbGodsbeard1));
		Buy("STR_herbGodsbeard1");
		Assert.Equal(0, cow.m_CharacterStats.m_Gold);
		Assert.Equal(2, cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.herbGodsbeard1));
		Assert.Equal(2, town.m_ShopItemStockCurrent.GetItemCount(FTK_itembase.ID.herbGodsbeard1));
		Assert.StartsWith("STR_herbGodsbeard1 x2 ", ShopRow("STR_herbGodsbeard1").GetComponentInChildren<Text>().text);
		// The hero sells one back from the inventory for the difficulty's share of its price.
		uiPlayerInventory.Instance.ShowCharacterInventory(cow, false);
		ItemMenu(FTK_itembase.ID.herbGodsbeard1).m_SellButton.onClick.Invoke();
		Assert.Equal(2, cow.m_CharacterStats.m_Gold);
		Assert.Equal(2, cow.m_CharacterStats.m_StatTrack[CharacterStats.StatTrackType.ItemSellGoldTotal]);
		Assert.Equal(1, cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.herbGodsbeard1));
	}

	// The town's pipe upgrade raises the buyer's pipe a step at each purchase.
	[Fact]
	public void BuyingThePipeUpgradeRaisesTheHerosPipe()
	{
		CharacterOverworld cow = StartNewGame();
		cow.m_CharacterStats.ChangeGold(190);
		OpenShop(cow, cow.m_HexLand.m_POI);
		Buy("STR_pipeUpgrade");
		Assert.Equal(FTK_pipe.ID.pipe2, cow.m_CharacterStats.m_Pipe);
		// The market restocks when the tier rises.
		GameFlow.Instance.m_RoundCount = 30;
		GameLogic.Instance.m_TownManager.UpdateTurnMC(GameLogic.Instance.GetGameDef(), true);
		uiBuyMenuHud.Instance.Refresh();
		Buy("STR_pipeUpgrade");
		Assert.Equal(FTK_pipe.ID.pipe3, cow.m_CharacterStats.m_Pipe);
		Assert.False(cow.HasInventoryItem(FTK_itembase.ID.pipeUpgrade));
	}

	// The menu's more-info button opens the encyclopedia at the place's page.
	[Fact]
	public void MoreInfoOpensThePlacesPageOfTheEncyclopedia()
	{
		CharacterOverworld cow = StartNewGame();
		OpenMenu(cow, cow.m_HexLand.m_POI);
		Assert.True(uiLocationMenuDisplay.Instance.m_MoreInfoButton.gameObject.activeSelf);
		uiLocationMenuDisplay.Instance.m_MoreInfoButton.GetComponent<Button>().onClick.Invoke();
		FTKHelp.Encyclopedia help = FTKHelp.Encyclopedia.Instance;
		Assert.Same(help, FTKInput.Instance.GetFocus());
		Assert.Equal("Town", help.m_CurrentPage.m_PageName);
		Assert.True(help.m_CurrentPage.gameObject.activeSelf);
	}

	[Fact]
	public void HeroRestsAtTheInnAndIsHealedAtTheHealer()
	{
		CharacterOverworld cow = StartNewGame();
		CharacterStats stats = cow.m_CharacterStats;
		stats.SetSpecificHealth(2, true);
		OpenServices(cow);
		ServiceRow("Inn").onClick.Invoke();
		Assert.Equal(10 - 6, stats.m_Gold);
		Assert.Equal(1, stats.m_InnQue);
		// The night's rest heals at the end of the turn.
		bool done = false;
		stats.CheckEndTurnAction(new ContinueFSM(() => done = true, ContinueFSM.WaitClients.Self));
		Step(() => done);
		Assert.Equal(2 + cow.GetInnHealAmount(), stats.m_HealthCurrent);
		Assert.Equal(0, stats.m_InnQue);
		stats.SetSpecificHealth(2, true);
		stats.SetPoison(1, true, false);
		stats.ChangeGold(20);
		ServiceRow("Healer").onClick.Invoke();
		Assert.Equal(24 - 8, stats.m_Gold);
		Assert.Equal(stats.MaxHealth, stats.m_HealthCurrent);
		Assert.Equal(0, stats.m_PoisonLvl);
		// The priest lifts curses, meditation brings the focus back.
		stats.SetNewCurse(CharacterStats.CurseType.Feeble);
		stats.UpdateFocusPoints(-100);
		ServiceRow("Priest").onClick.Invoke();
		ServiceRow("Meditation").onClick.Invoke();
		Assert.False(stats.IsCursed);
		Assert.Equal(stats.MaxFocus, stats.m_FocusPoints);
		Assert.Equal(16 - 10 - 6, stats.m_Gold);
	}

	// With the pools' lore bought, each forest realm holds an alluring pool; a hero stopping at one
	// enters it and comes out at the other.
	[Fact]
	public void AHeroEntersAnAlluringPoolAndComesOutAtTheOther()
	{
		Boot();
		LorePersistence.Instance.Purchase(FTK_loreItemDB.Get(FTK_loreItem.ID.AlluringPools));
		Engine.Reset();
		FreshProcess();
		CharacterOverworld cow = StartNewGame();
		MiniHexInfo[] pools = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.AlluringPool).ToArray();
		Assert.Equal(2, pools.Length);
		cow.SnapToRPC(pools[0].m_HexLand.m_ParentIndex, pools[0].m_HexLand.m_Index, false, true);
		OpenMenu(cow, pools[0]);
		Click("OnEnterPool");
		uiChooseRewardButton[] choices = FTKUI.Instance.m_ChooseRewardMenu.m_DisplayRoot.GetComponentsInChildren<uiChooseRewardButton>();
		Assert.Equal(2, choices.Length);
		choices[0].GetComponent<Button>().onClick.Invoke();
		Step(() => cow.m_HexLand == pools[1].m_HexLand);
	}

	[Fact]
	public void HeroPaysATrainerMetOnTheMapAndChoosesItsTraining()
	{
		CharacterOverworld cow = StartNewGame();
		HexLand to = cow.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", to.m_ParentIndex, to.m_Index, (int)FTK_miniEncounter.ID.Trainer, true, false);
		MiniEncounter trainer = (MiniEncounter)to.GetPOI();
		WalkTo(cow, to);
		cow.m_CharacterStats.ChangeGold(40);
		bool stopped = false;
		cow.OnStopAtHex(new ContinueFSM(() => stopped = true, ContinueFSM.WaitClients.Self));
		Assert.True(stopped);
		OpenMenu(cow, trainer);
		Assert.Equal(new[] { "OnTrain", "OnLeaveOrEndTurn" }, Entries().Select(e => e.m_MethodInfo.Name));
		Assert.Equal(38, trainer.GetCost(cow));
		int maxHealth = cow.m_CharacterStats.MaxHealth;
		Click("OnTrain");
		Step(() => FTKUI.Instance.m_ChooseRewardMenu.m_DisplayRoot.gameObject.activeSelf);
		uiChooseRewardButton[] choices = FTKUI.Instance.m_ChooseRewardMenu.m_DisplayRoot.GetComponentsInChildren<uiChooseRewardButton>();
		Assert.Equal(3, choices.Length);
		choices[0].GetComponent<Button>().onClick.Invoke();
		Assert.Equal(50 - 38, cow.m_CharacterStats.m_Gold);
		Assert.Equal(maxHealth + 2, cow.m_CharacterStats.MaxHealth);
		Assert.Equal("Shutdown", uiLocationMenuDisplay.Instance.m_FSM.Fsm.SentEvents.Last());
		// A hero trains there once; the trainer stays for the others.
		Assert.Equal(new[] { cow.m_FTKPlayerID }, trainer.m_UsedBy);
		Assert.Same(trainer, to.GetPOI());
		// The menu's graph, on Shutdown, slides the menu out.
		uiLocationMenuDisplay.Instance.Shutdown();
		Step(() => !uiLocationMenuDisplay.Instance.IsShowing());
		uiLocationMenuDisplay.Instance.ShutdownComplete();
		Engine.Step();
		OpenMenu(cow, trainer);
		Assert.False(Entries().First().m_UnitySelectable.interactable);
	}

	[Fact]
	public void HeroEquipsAWeaponFromTheBackpack()
	{
		CharacterOverworld cow = StartNewGame();
		cow.AddItemToBackpack(FTK_itembase.ID.axeHand, false);
		// The full inventory is hidden until opened, and opens again after it closes.
		Assert.False(uiPlayerInventory.Instance.gameObject.activeSelf);
		uiPlayerInventory.Instance.ShowCharacterInventory(cow, false);
		uiPlayerInventory.Instance.CloseInventory();
		DeveloperConsole.Instance.Execute("m_PlayerInventory.uiPlayerInventory.ShowCharacterInventory \"" + cow.name + "\" false");
		Assert.True(uiPlayerInventory.Instance.m_IsShowing);
		ItemMenu(FTK_itembase.ID.axeHand).m_EquipButton.onClick.Invoke();
		Assert.Equal(FTK_itembase.ID.axeHand, cow.m_WeaponID);
		// The weapon's tooltip names it once the hover has lasted the open delay.
		uiToolTipManager tips = uiToolTipManager.Instance;
		tips.ClientOnPointerEnter(cow.m_UIPlayMainHud.m_WeaponContainer, new PointerEventData(null));
		Assert.False(tips.m_ToolTip.gameObject.activeSelf);
		Step(() => tips.m_ToolTip.gameObject.activeSelf);
		Assert.Equal("STR_axeHand", tips.m_Text.text);
		Assert.Equal(FTK_itembase.ID.axeHand, cow.m_PlayerInventory.m_ContainerRightHand.GetOne());
		Assert.Equal(1, cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.swordShort));
		Assert.Equal(0, cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.axeHand));
		Assert.Equal("axeHand", cow.m_Avatar.m_Weapon.name.Replace("(Clone)", ""));
	}

	// Armour, helmet, boots and shield each add their defence to the hero's armour while worn.
	[Fact]
	public void WornArmourRaisesTheHerosArmour()
	{
		CharacterOverworld cow = StartNewGame();
		int armor = cow.m_CharacterStats.TotalArmor;
		FTK_itembase.ID[] gear = { FTK_itembase.ID.armorLeather, FTK_itembase.ID.helmetLeather, FTK_itembase.ID.bootsLeather, FTK_itembase.ID.shieldWooden };
		foreach (FTK_itembase.ID item in gear)
			cow.AddItemToBackpack(item, false);
		uiPlayerInventory.Instance.ShowCharacterInventory(cow, false);
		foreach (FTK_itembase.ID item in gear)
			ItemMenu(item).m_EquipButton.onClick.Invoke();
		Assert.Equal(armor + 6, cow.m_CharacterStats.TotalArmor);
		// A two handed bow puts the shield away, and its defence with it.
		cow.AddItemToBackpack(FTK_itembase.ID.bowHunting, false);
		cow.ForceEquip(FTK_itembase.ID.bowHunting, false);
		Assert.Equal(armor + 4, cow.m_CharacterStats.TotalArmor);
	}

	// The mini inventory shows the hero's name, gear and backpack by category, and follows the
	// hero's containers while it shows.
	[Fact]
	public void HeroShowsItsMiniInventoryWhichFollowsItsPack()
	{
		CharacterOverworld cow = StartNewGame();
		uiPlayerMiniInventory mini = FTKUI.Instance.m_PlayerMiniInventory;
		mini.ShowCharacterMiniInventory(cow);
		Assert.True(mini.gameObject.activeSelf);
		Assert.Equal(cow.m_CharacterStats.m_CharacterName, mini.m_playerNameDisplay.text);
		Assert.Equal(FTK_itembase.ID.swordShort, mini.m_RightHandUIContainer.GetItemIcon().m_ItemName);
		Assert.Equal(1, mini.m_BackpackUIContainer.GetItemCountInCat(uiPlayerInventory.BackpackCatagory.Herbs));
		mini.SetBackpackCatagory("Weapons");
		Assert.True(mini.m_EmptyListMessage.gameObject.activeSelf);
		cow.AddItemToBackpack(FTK_itembase.ID.axeHand, false);
		Engine.Step();
		Assert.Equal(1, mini.m_BackpackUIContainer.GetItemCountInCat(uiPlayerInventory.BackpackCatagory.Weapons));
		Assert.False(mini.m_EmptyListMessage.gameObject.activeSelf);
		cow.ForceEquip(FTK_itembase.ID.axeHand, false);
		Assert.Equal(FTK_itembase.ID.axeHand, mini.m_RightHandUIContainer.GetItemIcon().m_ItemName);
	}

	[Fact]
	public void HeroUsesAHealingHerbFromTheBackpack()
	{
		CharacterOverworld cow = StartNewGame();
		CharacterStats stats = cow.m_CharacterStats;
		stats.SetSpecificHealth(2, true);
		// The scene's graphs give the hero its combat dummy; the hero is tracking its movement.
		FTKHub.Instance.m_Dummies[0].GetComponent<CharacterDummy>().SetCharacterOverworld(cow.gameObject);
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		uiPlayerInventory.Instance.ShowCharacterInventory(cow, false);
		uiItemMenu menu = ItemMenu(FTK_itembase.ID.herbGodsbeard1);
		Assert.True(menu.m_UseButton.interactable);
		Assert.False(menu.m_SellButton.interactable);
		menu.m_UseButton.onClick.Invoke();
		Assert.Equal(2 + FTK_pipeDB.Get(FTK_pipe.ID.pipe1).m_Heal, stats.m_HealthCurrent);
		Assert.Equal(0, cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.herbGodsbeard1));
	}

	// Prices scale by (1 + inflation) per tier past the first; the inflation is the difficulty's,
	// or the house rule's. Half of the stage's rounds make Tier2.
	[Fact]
	public void PricesRiseWithEachTierByTheInflationHouseRule()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexTown town = (MiniHexTown)cow.m_HexLand.m_POI;
		OpenShop(cow, town);
		Assert.EndsWith(" 10", ShopRow("STR_herbGodsbeard1").GetComponentInChildren<Text>().text);
		GameFlow.Instance.m_RoundCount = 30;
		Assert.Equal(FTK_progressionTier.ID.Tier2, GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTier());
		Assert.Equal(0.25f, GameFlow.Instance.Inflation);
		int Price() { uiBuyMenuHud.Instance.Refresh(); return int.Parse(ShopRow("STR_herbGodsbeard1").GetComponentInChildren<Text>().text.Split(' ').Last()); }
		Assert.Equal(13, Price());
		Assert.Equal(8, town.GetServiceCost(MiniHexServiceType.Inn, cow, true));
		GameFlow.Instance.m_Rules.m_Inflation = 0f;
		Assert.Equal(10, Price());
		GameFlow.Instance.m_Rules.m_Inflation = 1f;
		Assert.Equal(20, Price());
		Assert.Equal(12, town.GetServiceCost(MiniHexServiceType.Inn, cow, true));
		// What the hero pays is what the row shows; a sale brings a fifth of it.
		cow.m_CharacterStats.ChangeGold(10);
		Buy("STR_herbGodsbeard1");
		Assert.Equal(0, cow.m_CharacterStats.m_Gold);
		uiPlayerInventory.Instance.ShowCharacterInventory(cow, false);
		ItemMenu(FTK_itembase.ID.herbGodsbeard1).m_SellButton.onClick.Invoke();
		Assert.Equal(4, cow.m_CharacterStats.m_Gold);
	}

	[Fact]
	public void NotEnoughGoldIsRefusedAndTheLastItemSellsOnce()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexTown town = (MiniHexTown)cow.m_HexLand.m_POI;
		town.m_ShopItemStockCurrent.Add(FTK_itembase.ID.axeHand, 1 - town.m_ShopItemStockCurrent.GetItemCount(FTK_itembase.ID.axeHand));
		OpenShop(cow, town);
		Buy("STR_axeHand");
		Assert.Equal(10, cow.m_CharacterStats.m_Gold);
		Assert.Equal(1, town.m_ShopItemStockCurrent.GetItemCount(FTK_itembase.ID.axeHand));
		Assert.False(cow.HasInventoryItem(FTK_itembase.ID.axeHand));
		cow.m_CharacterStats.ChangeGold(80);
		Buy("STR_axeHand");
		Assert.Equal(50, cow.m_CharacterStats.m_Gold);
		Assert.Null(ShopRow("STR_axeHand"));
		// A second buyer of the same last axe gets nothing and pays nothing.
		town.BuyItemRPC(cow.m_FTKPlayerID, FTK_itembase.ID.axeHand, 40, false);
		Assert.Equal(50, cow.m_CharacterStats.m_Gold);
		Assert.Equal(1, cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.axeHand));
		// Back at the menu (its graph, on Done, brings it in again), the services the hero cannot
		// pay for are shown but cannot be chosen.
		cow.m_CharacterStats.ChangeGold(-43);
		uiBuyMenuHud.Instance.DisableMenu();
		Assert.Equal("Done", uiLocationMenuDisplay.Instance.m_FSM.Fsm.SentEvents.Last());
		uiLocationMenuDisplay.Instance.Unhide();
		Step(() => uiLocationMenuDisplay.Instance.m_SubMenu == null);
		OpenSubMenu("OnTownService", uiTownServiceMenu.Instance);
		Assert.True(ServiceRow("Inn").interactable);
		Assert.False(ServiceRow("Healer").interactable);
		Assert.False(ServiceRow("Priest").interactable);
	}

	// Markets restock on the first round and then once each time the progression tier rises.
	[Fact]
	public void TownMarketsRestockOnceWhenTheTierRises()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexTown town = (MiniHexTown)cow.m_HexLand.m_POI;
		GameDefinition def = GameLogic.Instance.GetGameDef();
		Assert.Equal(1, town.m_MarketRefreshHistory);
		town.m_ShopItemStockCurrent.Remove(FTK_itembase.ID.herbGodsbeard1);
		GameFlow.Instance.m_RoundCount = 1;
		GameLogic.Instance.m_TownManager.UpdateTurnMC(def, true);
		Assert.Equal(1, town.m_MarketRefreshHistory);
		Assert.Equal(2, town.m_ShopItemStockCurrent.GetItemCount(FTK_itembase.ID.herbGodsbeard1));
		GameFlow.Instance.m_RoundCount = 30;
		GameLogic.Instance.m_TownManager.UpdateTurnMC(def, true);
		Assert.Equal(2, town.m_MarketRefreshHistory);
		Assert.Equal(3, town.m_ShopItemStockCurrent.GetItemCount(FTK_itembase.ID.herbGodsbeard1));
		Assert.Equal(town.m_ShopItemStock.Keys.OrderBy(k => k), town.m_ShopItemStockCurrent.m_ItemCounts.Keys.OrderBy(k => k));
		Assert.All(FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town), t => Assert.Equal(2, ((MiniHexTown)t).m_MarketRefreshHistory));
		GameFlow.Instance.m_RoundCount = 31;
		GameLogic.Instance.m_TownManager.UpdateTurnMC(def, true);
		Assert.Equal(2, town.m_MarketRefreshHistory);
	}

	// Hands hold one weapon, or a one handed weapon and a shield; a slot that is taken is only
	// emptied into the backpack when the item is forced in.
	[Fact]
	public void EquipmentSlotsKeepTheHandsAndSlotsConsistent()
	{
		CharacterOverworld cow = StartNewGame();
		PlayerInventory inv = cow.m_PlayerInventory;
		foreach (FTK_itembase.ID item in new[] { FTK_itembase.ID.shieldWooden, FTK_itembase.ID.bowHunting, FTK_itembase.ID.axeHand, FTK_itembase.ID.candyHoney })
			cow.AddItemToBackpack(item, false);
		cow.EquipItem(FTK_itembase.ID.shieldWooden, false);
		Assert.Equal(FTK_itembase.ID.shieldWooden, cow.m_ShieldID);
		cow.EquipItem(FTK_itembase.ID.axeHand, false);
		Assert.Equal(FTK_itembase.ID.swordShort, cow.m_WeaponID);
		Assert.Equal(1, inv.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.axeHand));
		cow.ForceEquip(FTK_itembase.ID.bowHunting, false);
		Assert.Equal(FTK_itembase.ID.bowHunting, cow.m_WeaponID);
		Assert.Equal(FTK_itembase.ID.None, cow.m_ShieldID);
		Assert.True(inv.m_ContainerLeftHand.IsEmpty());
		Assert.Equal(1, inv.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.shieldWooden));
		Assert.Equal(1, inv.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.swordShort));
		// A shield takes the second hand back from a two handed weapon.
		cow.ForceEquip(FTK_itembase.ID.shieldWooden, false);
		Assert.Equal(FTK_itembase.ID.shieldWooden, cow.m_ShieldID);
		Assert.Equal(FTK_itembase.ID.unarmed, cow.m_WeaponID);
		Assert.True(inv.m_ContainerRightHand.IsEmpty());
		Assert.Equal(1, inv.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.bowHunting));
		// A belt item goes to the quick items and leaves them with the last of it.
		cow.EquipItem(FTK_itembase.ID.candyHoney, false);
		Assert.Contains(FTK_itembase.ID.candyHoney, cow.m_QuickItems);
		cow.RemoveItemFromBackpack(FTK_itembase.ID.candyHoney);
		Assert.DoesNotContain(FTK_itembase.ID.candyHoney, cow.m_QuickItems);
	}

	// A merchant stocks ten wares of its kind at the adventure's merchant price scale.
	[Fact]
	public void HeroBuysFromAMerchantMetOnTheMap()
	{
		CharacterOverworld cow = StartNewGame();
		HexLand to = cow.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", to.m_ParentIndex, to.m_Index, (int)FTK_miniEncounter.ID.MerchantGeneral, true, false);
		MiniEncounter merchant = (MiniEncounter)to.GetPOI();
		WalkTo(cow, to);
		cow.m_CharacterStats.ChangeGold(90);
		OpenMenu(cow, merchant);
		Assert.Equal(new[] { "OnViewWares", "OnLeaveOrEndTurn" }, Entries().Select(e => e.m_MethodInfo.Name));
		OpenSubMenu("OnViewWares", uiBuyMenuHud.Instance);
		Assert.Equal(10, merchant.m_ShopItemStockCurrent.m_ItemCounts.Count);
		FTK_itembase.ID item = merchant.m_ShopItemStockCurrent.GetOne();
		int price = FTKUtil.RoundToInt(FTK_itembase.GetItemBase(item)._goldValue * 0.75f);
		Assert.EndsWith(" " + price, ShopRow("STR_" + item).GetComponentInChildren<Text>().text);
		Buy("STR_" + item);
		Assert.Equal(100 - price, cow.m_CharacterStats.m_Gold);
		Assert.True(cow.HasInventoryItem(item));
	}

	static void OpenShop(CharacterOverworld _cow, MiniHexInfo _poi)
	{
		OpenMenu(_cow, _poi);
		OpenSubMenu("OnVisitShop", uiBuyMenuHud.Instance);
	}

	static void OpenServices(CharacterOverworld _cow)
	{
		OpenMenu(_cow, _cow.m_HexLand.m_POI);
		OpenSubMenu("OnTownService", uiTownServiceMenu.Instance);
	}

	static Button ShopRow(string _name)
	{
		return Row(uiBuyMenuHud.Instance.m_ListRoot, _name);
	}

	static Button ServiceRow(string _name)
	{
		return Row(uiTownServiceMenu.Instance.m_ListRoot, _name);
	}

	// A click on the shop's row, then on the shop popup's button.
	static void Buy(string _name)
	{
		ShopRow(_name).onClick.Invoke();
		Assert.True(FTKUI.Instance.m_PopupMenu.IsShowing(uiPopupMenu.MenuType.Shop));
		FTKUI.Instance.m_PopupMenu.m_Button.GetComponent<Button>().onClick.Invoke();
	}

	// A right click on the item in the hero's open inventory.
	static uiItemMenu ItemMenu(FTK_itembase.ID _item)
	{
		uiItemIcon icon = uiPlayerInventory.Instance.GetComponentsInChildren<uiItemIcon>(true).First(i => i.m_ItemName == _item);
		icon.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Right });
		return Object.FindObjectsOfType<uiItemMenu>().Last();
	}

	static void WalkTo(CharacterOverworld _cow, HexLand _to)
	{
		FTKUI.Instance.m_MovementSlots.ComputeActionSlotResults(_cow);
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		_cow.StartMovementCycle();
		_cow.MoveTo(_to, 0, 1, true);
		Step(() => Movement.Instance.m_MovementFSM.Fsm.SentEvents.Contains("MoveComplete"));
		Assert.Same(_to, _cow.m_HexLand);
	}
}
