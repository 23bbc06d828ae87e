using System.Collections.Generic;
using System.Linq;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class TownTests : GameTests
{
	readonly ITestOutputHelper m_Out;
	public TownTests(ITestOutputHelper _out) { m_Out = _out; }

	[Fact]
	public void HeroBuysAnItemInTheTownShopAndSellsOne()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexTown town = (MiniHexTown)cow.m_HexLand.m_POI;
		OpenMenu(cow, town);
		Click("OnVisitShop");
		Assert.Equal("ShowSubMenu", uiLocationMenuDisplay.Instance.m_FSM.Fsm.SentEvents.Last());
		uiLocationMenuDisplay.Instance.SlideOutMainMenu();
		Step(() => uiBuyMenuHud.Instance.gameObject.activeSelf);
		Button herb = ShopRow("STR_herbGodsbeard1");
		herb.onClick.Invoke();
		Assert.True(FTKUI.Instance.m_PopupMenu.IsShowing(uiPopupMenu.MenuType.Shop));
		FTKUI.Instance.m_PopupMenu.m_Button.GetComponent<Button>().onClick.Invoke();
		uiPlayerInventory.Instance.ShowCharacterInventory(cow, false);
		ItemMenu(cow, FTK_itembase.ID.herbGodsbeard1).m_SellButton.onClick.Invoke();
		m_Out.WriteLine("gold " + cow.m_CharacterStats.m_Gold + " bp " + string.Join(",", cow.m_PlayerInventory.m_ContainerBackpack.m_ItemCounts.Select(k => k.Key + "=" + k.Value)) + " stock " + town.m_ShopItemStockCurrent.GetItemCount(FTK_itembase.ID.herbGodsbeard1));
	}

	[Fact]
	public void HeroRestsAtTheInnAndIsHealedAtTheHealer()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexTown town = (MiniHexTown)cow.m_HexLand.m_POI;
		CharacterStats stats = cow.m_CharacterStats;
		stats.SetSpecificHealth(2, true);
		OpenMenu(cow, town);
		Click("OnTownService");
		uiLocationMenuDisplay.Instance.SlideOutMainMenu();
		Step(() => uiTownServiceMenu.Instance.gameObject.activeSelf);
		foreach (Transform t in uiTownServiceMenu.Instance.m_ListRoot)
			m_Out.WriteLine(t.name + " " + t.gameObject.activeSelf + " " + t.GetComponentInChildren<Text>()?.text + " " + t.GetComponent<Button>().interactable);
		ServiceRow("Inn").onClick.Invoke();
		m_Out.WriteLine("gold " + stats.m_Gold + " inn " + stats.m_InnQue + " hp " + stats.m_HealthCurrent + "/" + stats.MaxHealth);
		bool done = false;
		stats.CheckEndTurnAction(new ContinueFSM(() => done = true, ContinueFSM.WaitClients.Self));
		Step(() => done);
		m_Out.WriteLine("gold " + stats.m_Gold + " inn " + stats.m_InnQue + " hp " + stats.m_HealthCurrent + "/" + stats.MaxHealth + " focus " + stats.m_FocusPoints);
	}

	[Fact]
	public void HeroPaysATrainerAndChoosesItsTraining()
	{
		CharacterOverworld cow = StartNewGame();
		HexLand to = cow.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", to.m_ParentIndex, to.m_Index, (int)FTK_miniEncounter.ID.Trainer, true, false);
		MiniEncounter trainer = (MiniEncounter)to.GetPOI();
		WalkTo(cow, to);
		cow.m_CharacterStats.ChangeGold(100);
		bool stopped = false;
		cow.OnStopAtHex(new ContinueFSM(() => stopped = true, ContinueFSM.WaitClients.Self));
		Assert.True(stopped);
		OpenMenu(cow, trainer);
		m_Out.WriteLine("entries " + string.Join(",", uiLocationMenuDisplay.Instance.m_MenuPanel.GetComponentsInChildren<uiLocationMenuEntry>().Select(e => e.m_MethodInfo.Name)) + " cost " + trainer.GetCost(cow));
		int hp = cow.m_CharacterStats.MaxHealth;
		Click("OnTrain");
		Step(() => FTKUI.Instance.m_ChooseRewardMenu.m_DisplayRoot.gameObject.activeSelf);
		uiChooseRewardButton[] choices = FTKUI.Instance.m_ChooseRewardMenu.m_DisplayRoot.GetComponentsInChildren<uiChooseRewardButton>();
		m_Out.WriteLine("choices " + string.Join(",", choices.Select(c => c.m_Text.text)));
		choices[0].GetComponent<Button>().onClick.Invoke();
		Engine.Run(5);
		m_Out.WriteLine("gold " + cow.m_CharacterStats.m_Gold + " hp " + hp + " -> " + cow.m_CharacterStats.MaxHealth + " used " + trainer.m_UsedBy.Count + " fsm " + string.Join(",", uiLocationMenuDisplay.Instance.m_FSM.Fsm.SentEvents));
	}

	[Fact]
	public void ProbeTable()
	{
		Boot();
		var db = GridEditor.TableManager.Instance.Get<FTK_miniEncounterDB>();
		m_Out.WriteLine("len " + db.m_Array.Length + " " + string.Join(",", db.m_Array.Select(a => a.m_ID)));
		var go = (GameObject)Resources.Load("Tables/FTK_miniEncounterDB");
		m_Out.WriteLine("comps " + string.Join(",", go.GetComponents<Component>().Select(c => c.GetType().Name)));
	}

	[Fact]
	public void HeroEquipsAWeaponAndUsesAHealingHerb()
	{
		CharacterOverworld cow = StartNewGame();
		CharacterStats stats = cow.m_CharacterStats;
		stats.SetSpecificHealth(2, true);
		// The scene's graphs give each hero its combat dummy.
		FTKHub.Instance.m_Dummies[0].GetComponent<CharacterDummy>().SetCharacterOverworld(cow.gameObject);
		cow.AddItemToBackpack(FTK_itembase.ID.axeHand, false);
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		uiPlayerInventory.Instance.ShowCharacterInventory(cow, false);
		ItemMenu(cow, FTK_itembase.ID.axeHand).m_EquipButton.onClick.Invoke();
		m_Out.WriteLine("weapon " + cow.m_WeaponID + " bp " + string.Join(",", cow.m_PlayerInventory.m_ContainerBackpack.m_ItemCounts.Select(k => k.Key + "=" + k.Value)) + " rh " + cow.m_PlayerInventory.m_ContainerRightHand.GetOne());
		uiItemMenu menu = ItemMenu(cow, FTK_itembase.ID.herbGodsbeard1);
		m_Out.WriteLine("use " + menu.m_UseButton.interactable + " pipe " + stats.m_Pipe);
		menu.m_UseButton.onClick.Invoke();
		Engine.Run(3);
		m_Out.WriteLine("hp " + stats.m_HealthCurrent + " bp " + string.Join(",", cow.m_PlayerInventory.m_ContainerBackpack.m_ItemCounts.Select(k => k.Key + "=" + k.Value)) + " mv " + string.Join(",", Movement.Instance.m_MovementFSM.Fsm.SentEvents.TakeLast(3)));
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

	static Button ServiceRow(string _name)
	{
		foreach (Transform t in uiTownServiceMenu.Instance.m_ListRoot)
			if (t.gameObject.activeSelf && t.GetComponentInChildren<Text>().text.StartsWith(_name + " "))
				return t.GetComponent<Button>();
		return null;
	}

	// The hero's open inventory: the item's right click menu.
	static uiItemMenu ItemMenu(CharacterOverworld _cow, FTK_itembase.ID _item)
	{
		uiItemIcon icon = uiPlayerInventory.Instance.GetComponentsInChildren<uiItemIcon>(true).First(i => i.m_ItemName == _item);
		icon.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Right });
		return Object.FindObjectsOfType<uiItemMenu>().Last();
	}

	static Button ShopRow(string _name)
	{
		foreach (Transform t in uiBuyMenuHud.Instance.m_ListRoot)
			if (t.gameObject.activeSelf && t.GetComponentInChildren<Text>().text.StartsWith(_name + " "))
				return t.GetComponent<Button>();
		return null;
	}

	void OpenMenu(CharacterOverworld _cow, MiniHexInfo _poi)
	{
		_poi.ShowLocationMenu(_cow, true, new ContinueFSM(ContinueFSM.WaitClients.Self));
		Assert.True(uiLocationMenuDisplay.Instance.IsShowing());
		// The menu's graph shows the entries.
		uiLocationMenuDisplay.Instance.m_FSM.Fsm.ActiveStateName = "Showing";
	}

	static void Click(string _entry)
	{
		uiLocationMenuDisplay.Instance.m_MenuPanel.GetComponentsInChildren<uiLocationMenuEntry>().Single(e => e.m_MethodInfo.Name == _entry).GetComponent<Button>().onClick.Invoke();
	}
}
