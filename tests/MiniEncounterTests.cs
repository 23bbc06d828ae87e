using System.Collections.Generic;
using System.Linq;
using GridEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Mini encounters met on the map: the hero walks onto the place and the movement graph opens the
// encounter menu, whose graph builds the place's panel on "initialize". The panel's buttons roll
// the slots, pay, open a chest or loot a corpse; the way out hands back to the movement graph.
public class MiniEncounterTests : GameTests
{
	CharacterOverworld m_Cow;

	static uiEncounterMenu Menu => FTKUI.Instance.m_EncounterMenu;
	static PlayMakerFSM MovementFSM => Movement.Instance.m_MovementFSM;
	CharacterStats Stats => m_Cow.m_CharacterStats;

	[Fact]
	public void HeroPaysTheWishingWellAndDrinksItsHealingWater()
	{
		m_Cow = StartNewGame();
		Stats.SetSpecificHealth(2, true);
		Stats.ChangeGold(20);
		MiniEncounter well = Meet(FTK_miniEncounter.ID.WishingWell);
		Assert.Same(Menu.m_WishingWellPanel, Menu.m_ActiveSubPanel);
		Assert.Equal("20", Menu.m_Cost.text);
		Click(SubPanelBaseBase.ButtonID.ThrowCoins);
		Assert.Equal(30 - 20, Stats.m_Gold);
		Assert.Equal(1, well.m_Secondary);
		Focus(SubPanelBaseBase.ButtonID.Drink, 3);
		Roll(SubPanelBaseBase.ButtonID.Drink);
		Assert.Equal(2 + 10, Stats.m_HealthCurrent);
		Assert.Equal(5, Stats.m_PlayerXP);
		Assert.Equal(0, Stats.m_FocusPoints);
		Assert.Equal(0, Stats.SpentFocus);
		LeaveAndSeeItGo(well);
	}

	// A skill test is tried once: a failure hurts and leaves the place used up on the map; with
	// every slot focused the next one passes.
	[Fact]
	public void HeroSinksInQuicksandThenClimbsACliffAndFindsGoldAtTheTop()
	{
		m_Cow = StartNewGame();
		int health = Stats.m_HealthCurrent;
		PinStats(0f);
		MiniEncounter quicksand = Meet(FTK_miniEncounter.ID.Quicksand);
		Assert.Same(Menu.m_SkillTestPanel, Menu.m_ActiveSubPanel);
		Assert.Equal(FTK_weaponStats2.SkillType.quickness, quicksand.m_SkillRoll);
		Roll(SubPanelBaseBase.ButtonID.Attempt);
		Assert.Equal(health - 5, Stats.m_HealthCurrent);
		Assert.Equal(0, Stats.m_PlayerXP);
		Leave();
		Assert.True(quicksand.m_HasBeenConsumed);
		Assert.Same(quicksand, m_Cow.m_HexLand.GetPOI());
		Assert.False(quicksand.IsEncounterable());
		MiniEncounter cliff = Meet(FTK_miniEncounter.ID.Cliff);
		Focus(SubPanelBaseBase.ButtonID.Attempt, 3);
		Roll(SubPanelBaseBase.ButtonID.Attempt);
		Assert.Equal(10 + 20, Stats.m_Gold);
		Assert.Equal(10, Stats.m_PlayerXP);
		LeaveAndSeeItGo(cliff);
	}

	// An identified chest is no mimic: it opens and its loot is the hero's.
	[Fact]
	public void HeroOpensATreasureChest()
	{
		m_Cow = StartNewGame();
		BindDummies();
		MiniEncounter chest = Meet(FTK_miniEncounter.ID.TreasureChest);
		Assert.Same(Menu.m_ServicePanel, Menu.m_ActiveSubPanel);
		chest.m_Identified = true;
		int gold = Stats.m_Gold;
		Click(SubPanelBaseBase.ButtonID.Collect);
		string drop = CollectOwnLoot().Single(i => i.StartsWith("_gold_"));
		Assert.Equal(gold + int.Parse(drop.Substring(6)), Stats.m_Gold);
		Assert.Equal("continueMove", MovementFSM.Fsm.SentEvents.Last());
		Assert.Equal(1, StatsAchievements.StatsAchievements.GetPlayerStatistic(FTK_statistic.ID.STAT_TREASURE_CHESTS_OPENED).Value.Value);
		Assert.Contains("menuFinished", Menu.m_MenuFSM.Fsm.SentEvents);
		Menu.CloseMenu();
		Step(() => !chest);
	}

	[Fact]
	public void HeroLootsADeadAdventurersCorpse()
	{
		m_Cow = StartNewGame();
		BindDummies();
		HexLand to = m_Cow.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		GameFlowMC.Instance.RPC("SpawnDeadAdventurerHex", to.m_ParentIndex, to.m_Index);
		WalkTo(to);
		MiniHexDeadAdventurer corpse = (MiniHexDeadAdventurer)OpenMenu();
		Assert.Same(Menu.m_DeadAdventurerPanel, Menu.m_ActiveSubPanel);
		Assert.NotEqual(FTK_deadAdventurer.SpawnOption.Ocean, corpse.GetDBEntry().m_Spawn);
		Assert.True(Button(SubPanelBaseBase.ButtonID.Journal).gameObject.activeSelf);
		int gold = Stats.m_Gold;
		Click(SubPanelBaseBase.ButtonID.Loot);
		Assert.True(corpse.m_Looted);
		List<string> drops = CollectOwnLoot();
		Assert.Contains("herbGodsbeard1", drops);
		Assert.Equal(2, m_Cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.herbGodsbeard1));
		Assert.Equal(gold + int.Parse(drops.Single(i => i.StartsWith("_gold_")).Substring(6)), Stats.m_Gold);
		Assert.Equal(1, StatsAchievements.StatsAchievements.GetPlayerStatistic(FTK_statistic.ID.STAT_DEAD_ADVENTURER).Value.Value);
		Assert.Equal("continueMove", MovementFSM.Fsm.SentEvents.Last());
		Menu.CloseMenu();
		Step(() => !corpse);
		Assert.Null(to.GetPOI());
	}

	// Each unfocused slot succeeds at the hero's stat plus the place's bonus, a wishing well's
	// 0.1 for each throw of coins; a focused slot always succeeds.
	[Fact]
	public void SlotsSucceedAtTheStatPlusTheWellsCoinsAndFocusedSlotsAlways()
	{
		m_Cow = StartNewGame();
		PinStats(0f);
		Stats.ChangeGold(190);
		Meet(FTK_miniEncounter.ID.WishingWell);
		for (int i = 0; i < 10; i++)
			Click(SubPanelBaseBase.ButtonID.ThrowCoins);
		Assert.Equal(0, Stats.m_Gold);
		Stats.SetSpecificHealth(1, true);
		Roll(SubPanelBaseBase.ButtonID.Drink);
		Assert.Equal(1 + 10, Stats.m_HealthCurrent);
		Leave();
		Meet(FTK_miniEncounter.ID.Healer);
		Focus(SubPanelBaseBase.ButtonID.Attempt, 2);
		Stats.SetSpecificHealth(1, true);
		Roll(SubPanelBaseBase.ButtonID.Attempt);
		Assert.Equal(1 + 10, Stats.m_HealthCurrent);
		Assert.Equal(1, Stats.m_FocusPoints);
	}

	// The outcome is the row of the slot output for the number of successes; the test is passed
	// at its required successes, and only a pass earns XP, the reward of the tier reached.
	[Fact]
	public void TheOutcomeIsTheRowOfTheSuccessCountAndAPassEarnsTheTiersXp()
	{
		m_Cow = StartNewGame();
		PinStats(0f);
		GameFlow.Instance.m_RoundCount = 30;
		int health = Stats.m_HealthCurrent;
		MiniEncounter cliff = Meet(FTK_miniEncounter.ID.Cliff);
		Focus(SubPanelBaseBase.ButtonID.Attempt, 1);
		Roll(SubPanelBaseBase.ButtonID.Attempt);
		Assert.Equal(health - 2, Stats.m_HealthCurrent);
		Assert.Equal(0, Stats.m_PlayerXP);
		Leave();
		Assert.True(cliff.m_HasBeenConsumed);
		Meet(FTK_miniEncounter.ID.FortuneTeller);
		Focus(SubPanelBaseBase.ButtonID.Attempt, 2);
		Roll(SubPanelBaseBase.ButtonID.Attempt);
		Assert.Equal(0 + 2, Stats.m_FocusPoints);
		Assert.Equal(FTK_progressionTierDB.Get(FTK_progressionTier.ID.Tier2).m_VeryLowXpReward, Stats.m_PlayerXP);
	}

	// A throw of coins costs the well's price, which rises with the tier; a hero who cannot pay
	// it finds the throw locked and pays nothing, but may still drink.
	[Fact]
	public void AHeroWhoCannotPayTheWellCannotThrowCoins()
	{
		m_Cow = StartNewGame();
		Stats.ChangeGold(20);
		GameFlow.Instance.m_RoundCount = 30;
		MiniEncounter well = Meet(FTK_miniEncounter.ID.WishingWell);
		Assert.Equal("25", Menu.m_Cost.text);
		Click(SubPanelBaseBase.ButtonID.ThrowCoins);
		Assert.Equal(30 - 25, Stats.m_Gold);
		Assert.False(Button(SubPanelBaseBase.ButtonID.ThrowCoins).m_Button.interactable);
		Click(SubPanelBaseBase.ButtonID.ThrowCoins);
		Assert.Equal(5, Stats.m_Gold);
		Assert.Equal(1, well.m_Secondary);
		Assert.True(Button(SubPanelBaseBase.ButtonID.Drink).m_Button.interactable);
	}

	// The hero walks onto a place of the kind on the hex beside it; there the movement graph has
	// the encounter menu shown, and the menu's graph builds its panel and zooms it in.
	MiniEncounter Meet(FTK_miniEncounter.ID _type)
	{
		HexLand to = m_Cow.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", to.m_ParentIndex, to.m_Index, (int)_type, true, false);
		WalkTo(to);
		return (MiniEncounter)OpenMenu();
	}

	MiniHexInfo OpenMenu()
	{
		Assert.True(m_Cow.m_HexLand.GetPOI().IsEncounterable());
		Menu.m_MenuFSM.Fsm.SentEvents.Clear();
		FTKUI.Instance.EnableEncounterMenu(false, new ContinueFSM(MovementFSM.Fsm, null));
		Step(() => Menu.m_MenuFSM.Fsm.SentEvents.Contains("initialize"));
		Menu.m_MenuFSM.Fsm.ActiveStateName = "EnableMenu";
		Menu.GenerateMenu(false);
		Step(() => Menu.m_ActiveSubPanel.m_ZoomFinished);
		return Menu.m_ThisMiniHex;
	}

	void WalkTo(HexLand _to)
	{
		FTKUI.Instance.m_MovementSlots.ComputeActionSlotResults(m_Cow);
		MovementFSM.Fsm.SentEvents.Clear();
		MovementFSM.Fsm.ActiveStateName = "Tracking";
		m_Cow.StartMovementCycle();
		m_Cow.MoveTo(_to, 0, 1, true);
		Step(() => MovementFSM.Fsm.SentEvents.Contains("MoveComplete"));
		Assert.Same(_to, m_Cow.m_HexLand);
	}

	// The loot graph, once the other heroes' loot screen is up; then the encounter ends. Gives the
	// drops.
	static List<string> CollectOwnLoot()
	{
		Step(() => EncounterSessionMC.Instance.m_LootCollectionFSM.Fsm.SentEvents.Contains("initializeOtherLootScreen"));
		List<string> items = CollectLoot();
		Step(() => !EncounterSessionMC.Instance.m_IsInCombat);
		return items;
	}

	// The scene's dummy graphs bind each hero to a combat dummy, which the loot screen uses too.
	static void BindDummies()
	{
		for (int i = 0; i < FTKHub.Instance.m_CharacterOverworlds.Count; i++)
			FTKHub.Instance.m_Dummies[i].GetComponent<CharacterDummy>().SetCharacterOverworld(FTKHub.Instance.GetCOWByTurnIndex(i).gameObject);
	}

	// Every stat of the hero at the one value.
	static void PinStats(float _value)
	{
		GameFlow.Instance.m_MinCharacterStat = GameFlow.Instance.m_MaxCharacterStat = _value;
	}

	static uiPoiButton Button(SubPanelBaseBase.ButtonID _id)
	{
		return Menu.m_ActiveSubPanel.m_Buttons[_id];
	}

	static void Click(SubPanelBaseBase.ButtonID _id)
	{
		Button(_id).m_Button.onClick.Invoke();
	}

	// A right click on a roll's button spends a focus point on its next slot.
	void Focus(SubPanelBaseBase.ButtonID _id, int _points)
	{
		for (int i = 0; i < _points; i++)
		{
			int spent = Stats.SpentFocus;
			Button(_id).OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Right });
			Step(() => Stats.SpentFocus == spent + 1);
		}
	}

	// A roll's button; the slots show, and the outcome leaves only the way out.
	void Roll(SubPanelBaseBase.ButtonID _id)
	{
		Click(_id);
		Step(() => Button(SubPanelBaseBase.ButtonID.Leave).m_Button.interactable && !Button(_id).m_Button.interactable);
	}

	// The way out: the movement graph goes on moving, and the menu's graph closes the menu.
	void Leave()
	{
		Click(SubPanelBaseBase.ButtonID.Leave);
		Assert.Equal("continueMove", MovementFSM.Fsm.SentEvents.Last());
		Step(() => Menu.m_MenuFSM.Fsm.SentEvents.Contains("menuFinished"));
		Menu.CloseMenu();
	}

	// A place used up sinks away from its hex.
	void LeaveAndSeeItGo(MiniEncounter _place)
	{
		HexLand hex = m_Cow.m_HexLand;
		Leave();
		Step(() => !_place);
		Assert.Null(hex.GetPOI());
	}
}
