using System.Collections.Generic;
using System.Linq;
using GridEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Encounters and combat: a hero walks onto an enemy on the map and fights it in the diorama. The
// combat graphs (scene data) are absent: where the code sends their events or waits on their
// states, the tests check the event, set the state the graph reaches and make the call it makes.
public class CombatTests : GameTests
{
	CharacterOverworld m_Cow;
	HexLand m_EnemyHex;
	bool m_Finished;

	static EncounterSessionMC MC => EncounterSessionMC.Instance;
	static EncounterSession Session => EncounterSession.Instance;

	[Fact]
	public void HeroesKillAnEnemyTheyMeetAndTakeTheRewardBackOnTheMap()
	{
		m_Cow = StartNewGame();
		StartFight("banditA", "fight");
		Assert.Equal(3, Session.m_PlayerDummies.Count);
		EnemyDummy bandit = Session.m_EnemyDummies.Values.Single();
		Assert.Equal(16, bandit.m_CurrentHealth);
		List<CharacterDummy> actors = new List<CharacterDummy>();
		for (int turn = 0; turn < 30 && !MC.m_LootCollectionFSM.Fsm.SentEvents.Contains("initializeCombatLootScreen"); turn++)
			actors.Add(PlayTurn());
		Assert.False(bandit.m_IsAlive);
		Assert.Equal(0, bandit.m_CurrentHealth);
		// The hunter, the quickest, opened the fight.
		Assert.Same(FTKHub.Instance.GetCOWByTurnIndex(1).m_CurrentDummy, actors[0]);
		// The living heroes share the XP; the winner collects the dropped gold.
		List<CharacterOverworld> living = FTKHub.Instance.m_CharacterOverworlds.Where(c => c.m_CurrentDummy.m_IsAlive).ToList();
		int xp = MC.m_LootCollectionFSM.FsmVariables.GetFsmInt("xpCount").Value;
		Assert.True(xp > 0);
		CharacterOverworld winner = FTKHub.Instance.GetCharacterOverworldByFID(MC.m_WinningPlayerID);
		Assert.Contains(winner, living);
		int gold = winner.m_CharacterStats.m_Gold;
		string goldDrop = LootItems().Single(i => i.StartsWith("_gold_"));
		CollectLoot();
		Assert.All(FTKHub.Instance.m_CharacterOverworlds, c => Assert.Equal(living.Contains(c) ? xp : 0, c.m_CharacterStats.m_PlayerXP));
		Assert.Equal(gold + int.Parse(goldDrop.Substring(6)), winner.m_CharacterStats.m_Gold);
		ReturnToOverworld();
		Assert.Null(m_EnemyHex.m_POI);
		Assert.Same(m_EnemyHex, m_Cow.m_HexLand);
		Assert.All(FTKHub.Instance.m_CharacterOverworlds, c => Assert.False(c.m_CharacterStats.m_IsInCombat));
		Assert.True(OverworldCamera.Instance.m_Camera.enabled);
	}

	[Fact]
	public void AHeroWhoFleesLeavesTheEnemyOnItsHexAndStepsOffIt()
	{
		StartNewGame();
		// The hunter is quicker than the bandit, so it acts first.
		m_Cow = EndTurn(1);
		StartFight("banditA", "fightsolo");
		CharacterDummy hero = Assert.Single(Session.m_PlayerDummies.Values);
		Assert.Same(hero, NextActor());
		// With the flee skill a flee takes one slot, which the hunter focuses.
		m_Cow.m_CharacterStats.m_CharacterSkills.m_Flee = true;
		m_Cow.m_CharacterStats.SpentFocus = 1;
		Click(uiBattleButton.BattleButtonType.flee);
		Step(() => hero.m_CharacterDummyFSM.Fsm.SentEvents.Contains("FleeSelected"));
		hero.m_CharacterDummyFSM.Fsm.ActiveStateName = "WaitForSlots";
		Step(() => hero.m_CharacterDummyFSM.Fsm.SentEvents.Contains("FleeFinished"));
		Assert.True(hero.m_DidFlee);
		Assert.Empty(MC.m_AllCombtatantsAlive);
		// The flee clip ends with the hero gone from the diorama.
		hero.FleeDisappear();
		Assert.Contains("DisappearFinished", hero.m_CharacterDummyFSM.Fsm.SentEvents);
		FTKHub.Instance.TempCombatCycleEnd();
		ReturnToOverworld();
		Assert.IsType<MiniHexEnemy>(m_EnemyHex.m_POI);
		Assert.Contains(m_Cow.m_HexLand, m_EnemyHex.m_Neighbors);
		Assert.False(m_Cow.m_WaitForRespawn);
	}

	[Fact]
	public void AHeroWhoDiesAloneLosesTheFightAndWaitsToRespawn()
	{
		m_Cow = StartNewGame();
		m_Cow.m_CharacterStats.SetSpecificHealthRPC(1);
		StartFight("bearA", "fightsolo");
		for (int turn = 0; turn < 20 && m_Cow.m_CurrentDummy.m_IsAlive; turn++)
			PlayTurn();
		Assert.False(m_Cow.m_CurrentDummy.m_IsAlive);
		Assert.Equal(0, m_Cow.m_CharacterStats.m_HealthCurrent);
		Assert.True(m_Cow.m_WaitForRespawn);
		Assert.Empty(MC.m_LootCollectionFSM.Fsm.SentEvents);
		ReturnToOverworld();
		Assert.IsType<MiniHexEnemy>(m_EnemyHex.m_POI);
		Assert.Equal(0, m_Cow.m_CharacterStats.m_PlayerXP);
	}

	// A hit deals the rolled share of the weapon's maximum, less armour (physical) or resist
	// (magic); a critical strike adds half the hit again before armour; a blow to zero kills.
	[Fact]
	public void DamageIsTheRolledShareOfMaximumLessArmourOrResistPlusTheCrit()
	{
		m_Cow = StartNewGame();
		StartFight("banditA", "fight");
		EnemyDummy bandit = Session.m_EnemyDummies.Values.Single();
		// Just after a dodge an enemy cannot dodge.
		bandit.ToggleDodgeCoolDown(true);
		CharacterDummy warrior = m_Cow.m_CurrentDummy, scholar = FTKHub.Instance.GetCOWByTurnIndex(2).m_CurrentDummy;
		int Max(CharacterDummy _hero) => _hero.m_CharacterOverworld.m_CharacterStats.GetWeaponMaxDamage(bandit.m_EnemyCombat.m_RaceTypes);
		DummyDamageInfo hit = Hit(warrior, bandit, 0.5f);
		Assert.Equal(FTKUtil.RoundToInt(0.5f * Max(warrior)) - 2, hit.m_Damage);
		Assert.Equal(16 - hit.m_Damage, hit.m_NewHealth);
		Assert.Equal(CharacterDummy.AttackResponse.Damaged, hit.m_AttackResponse);
		hit = Hit(scholar, bandit, 1f);
		Assert.Equal(FTK_weaponStats2.DamageType.magic, hit.m_DamageType);
		Assert.Equal(Max(scholar) - 1, hit.m_Damage);
		warrior.m_CriticalStrike = true;
		hit = Hit(warrior, bandit, 1f);
		int crit = FTKUtil.RoundToInt(Max(warrior) * GameFlow.Instance.m_CritDmgPercent);
		Assert.Equal(crit, hit.m_CritDamage);
		Assert.Equal(Max(warrior) + crit - 2, hit.m_Damage);
		Assert.Equal(0, hit.m_NewHealth);
		Assert.Equal(CharacterDummy.AttackResponse.Death, hit.m_AttackResponse);
	}

	// A hero on an enemy's hex may retreat from the enemy panel: the focus put on a roll comes back
	// and the movement graph is told to take the hero back; the enemy stays.
	[Fact]
	public void AHeroRetreatsFromTheEnemyPanelAndGetsItsFocusBack()
	{
		m_Cow = StartNewGame();
		PlayMakerFSM movement = WalkOntoEnemy("banditA");
		CharacterStats stats = m_Cow.m_CharacterStats;
		stats.UpdateFocusPoints(-1);
		stats.SpentFocus = 1;
		uiEnemyPoiMenu panel = OpenEnemyPanel("Arrive_EnemyPOI", new ContinueFSM(movement.Fsm, null));
		// Hovering the ambush shows its roll's legend, a row per number of successes.
		panel.m_Buttons[SubPanelBaseBase.ButtonID.Ambush].OnPointerEnter(new PointerEventData(null));
		Assert.True(uiSlotLegend.Instance.m_LegendOn);
		Assert.NotEmpty(uiSlotLegend.Instance.m_EntryRoot.GetComponentsInChildren<uiSlotLegendEntry>());
		Assert.True(panel.m_Buttons[SubPanelBaseBase.ButtonID.Retreat].gameObject.activeSelf);
		Press(SubPanelBaseBase.ButtonID.Retreat);
		Assert.Equal("menuRetreat", movement.Fsm.SentEvents.Last());
		CloseEncounterMenu();
		Assert.Equal(0, stats.SpentFocus);
		Assert.Equal(stats.MaxFocus, stats.m_FocusPoints);
		Assert.IsType<MiniHexEnemy>(m_EnemyHex.m_POI);
	}

	// A ghost's ambush passes at once: no roll follows that could fail it into a fight.
	[Fact]
	public void AGhostsAmbushPassesWithoutARoll()
	{
		m_Cow = StartNewGame();
		PlayMakerFSM movement = WalkOntoEnemy("banditA");
		m_Cow.m_CharacterStats.m_GhostPoints = 1;
		GameCheat.Instance.m_FailSkillRoll = true;
		OpenEnemyPanel("Arrive_EnemyPOI", new ContinueFSM(movement.Fsm, null));
		Press(SubPanelBaseBase.ButtonID.Ambush);
		Assert.Equal("menuAmbush", movement.Fsm.SentEvents.Last());
		// The graph hands the menu its next continuation.
		FTKUI.Instance.m_EncounterMenu.m_ContinueFSM = new ContinueFSM(movement.Fsm, null);
		Engine.Run(600);
		Assert.DoesNotContain("menuFightDefend", movement.Fsm.SentEvents);
	}

	// A hero who reaches a fallen hero's hex is offered to revive it; the revival brings the fallen
	// hero back and the movement graph goes on.
	[Fact]
	public void AHeroRevivesAFallenHeroItMeets()
	{
		m_Cow = StartNewGame();
		CharacterOverworld fallen = FTKHub.Instance.GetCOWByTurnIndex(1);
		fallen.m_WaitForRespawn = true;
		uiEncounterMenu menu = FTKUI.Instance.m_EncounterMenu;
		ContinueFSM cfsm = new ContinueFSM(Movement.Instance.m_MovementFSM.Fsm, null);
		FTKUI.Instance.EnableEncounterMenu(true, cfsm);
		Step(() => menu.m_MenuFSM.Fsm.SentEvents.Contains("initializeRevival"));
		menu.m_MenuFSM.Fsm.ActiveStateName = "Revival Menu";
		menu.GenerateMenu(true);
		Assert.True(menu.m_RevivalPanel.m_Buttons[SubPanelBaseBase.ButtonID.Revive0].gameObject.activeSelf);
		menu.m_RevivalPanel.m_Buttons[SubPanelBaseBase.ButtonID.Revive0].m_Button.onClick.Invoke();
		// The hero's animator graph plays the revive clip back to idle.
		Engine.Step();
		fallen.m_Avatar.m_Animator.Play("Idle");
		Step(() => Movement.Instance.m_MovementFSM.Fsm.SentEvents.LastOrDefault() == "reviveFinished");
		Assert.False(fallen.m_WaitForRespawn);
	}

	// A hero with a second weapon in its pack may take it up in the fight from its stance buttons:
	// the choice list equips it and the hero's turn passes without an attack.
	[Fact]
	public void AHeroTakesUpAnotherWeaponInTheFightInsteadOfAttacking()
	{
		m_Cow = StartNewGame();
		m_Cow.AddItemToBackpack(FTK_itembase.ID.axeHand, false);
		StartFight("banditA", "fightsolo");
		CharacterDummy hero = m_Cow.m_CurrentDummy, actor;
		while ((actor = NextActor()) != hero)
			FinishTurn(actor, uiBattleButton.BattleButtonType.attack);
		Assert.True(FTKUI.Instance.m_BattleStanceButtons.m_Buttons.Single(b => b.m_ButtonType == uiBattleButton.BattleButtonType.equipweapon).gameObject.activeSelf);
		Click(uiBattleButton.BattleButtonType.equipweapon);
		uiChooseRewardButton axe = FTKUI.Instance.m_ChooseRewardMenu.m_DisplayRoot.GetComponentsInChildren<uiChooseRewardButton>().First();
		axe.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.Equal(FTK_itembase.ID.axeHand, m_Cow.m_WeaponID);
		Step(() => hero.m_CharacterDummyFSM.Fsm.SentEvents.Contains("SkipFinished"));
		Assert.DoesNotContain("StanceSelected", hero.m_CharacterDummyFSM.Fsm.SentEvents);
		Assert.Equal(16, Session.m_EnemyDummies.Values.Single().m_CurrentHealth);
	}

	// Attack up (the glory orb) multiplies a hero's maximum damage by one plus its value and wears
	// off after its turns on the timeline.
	[Fact]
	public void AttackUpRaisesAHerosDamageUntilItsTurnsRunOut()
	{
		m_Cow = StartNewGame();
		StartFight("banditA", "fight");
		EnemyDummy bandit = Session.m_EnemyDummies.Values.Single();
		bandit.ToggleDodgeCoolDown(true);
		CharacterDummy warrior = m_Cow.m_CurrentDummy;
		int plain = Hit(warrior, bandit, 1f).m_Damage;
		warrior.RPCAllSelf("AddProfToDummy", new[] { FTK_proficiencyTable.ID.orbAttackUp }, false, false);
		Assert.Equal(2f, warrior.AttackDmgMod);
		Assert.Equal(FTKUtil.RoundToInt((plain + 2) * 3f) - 2, Hit(warrior, bandit, 1f).m_Damage);
		for (int turn = 0; turn < 3; turn++)
		{
			Assert.True(warrior.m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Attack));
			warrior.UpdateProficiency(1f);
		}
		Assert.Equal(0f, warrior.AttackDmgMod);
		Assert.Equal(plain, Hit(warrior, bandit, 1f).m_Damage);
	}

	// The timeline places each combatant's turns one time to attack (1 / quickness) apart, shifted
	// so the soonest turn is at 0; an ambush puts the hero's first strike in front of them.
	[Fact]
	public void TheTimelineSpacesTurnsByQuicknessAndAnAmbushStrikesFirst()
	{
		m_Cow = StartNewGame();
		StartFight("banditA", "ambush");
		List<EncounterSessionMC.FightOrderEntry> order = MC.m_FightOrder;
		Assert.Equal(m_Cow.m_FTKPlayerID, order[0].m_Pid);
		Assert.Equal(0f, order[0].m_TTA);
		Assert.Equal(0f, order[1].m_TTA);
		Assert.Equal(order.OrderBy(e => e.m_TTA).Select(e => e.m_TTA), order.Select(e => e.m_TTA));
		float soonest = Session.m_Dummies.Values.Min(d => FTKUtil.GetQuicknessToTime(d.GetCombatQuickness(true)));
		foreach (CharacterDummy dummy in Session.m_Dummies.Values)
		{
			float time = FTKUtil.GetQuicknessToTime(dummy.GetCombatQuickness(true));
			float[] times = order.Skip(1).Where(e => e.m_Pid == dummy.FID).Select(e => e.m_TTA).ToArray();
			Assert.True(times.Length >= 2, dummy.GameLogID);
			Assert.Equal(time - soonest, times[0], 3);
			for (int i = 1; i < times.Length; i++)
				Assert.Equal(time, times[i] - times[i - 1], 3);
		}
	}

	// An enemy attacks a taunting hero whatever else it would choose.
	[Fact]
	public void AnEnemyTurnsOnTheTauntingHero()
	{
		m_Cow = StartNewGame();
		StartFight("banditA", "fight");
		// A sturdy bandit: the heroes before it do not fell it.
		Session.m_EnemyDummies.Values.Single().m_CurrentHealth = 1000;
		CharacterDummy hunter = FTKHub.Instance.GetCOWByTurnIndex(1).m_CurrentDummy;
		hunter.RPCAllSelf("AddProfToDummy", new[] { FTK_proficiencyTable.ID.taunt }, false, false);
		Assert.True(hunter.Taunting);
		CharacterDummy actor;
		while (!((actor = NextActor()) is EnemyDummy))
			FinishTurn(actor, uiBattleButton.BattleButtonType.attack);
		Assert.Equal(hunter.FID, actor.m_CurrentVictimID);
	}

	// The warrior's discipline: its killing blow gives each ally out of focus a point back. (Its
	// ambush has it strike first.)
	[Fact]
	public void TheWarriorsDisciplineKillGivesAnAllyOutOfFocusAPoint()
	{
		m_Cow = StartNewGame();
		StartFight("banditA", "ambush");
		EnemyDummy bandit = Session.m_EnemyDummies.Values.Single();
		bandit.m_CurrentHealth = 1;
		bandit.ToggleDodgeCoolDown(true);
		CharacterStats scholar = FTKHub.Instance.GetCOWByTurnIndex(2).m_CharacterStats;
		scholar.UpdateFocusPoints(-scholar.m_FocusPoints, true);
		CharacterDummy warrior = NextActor();
		Assert.Same(m_Cow.m_CurrentDummy, warrior);
		// Focus on every slot makes the blow land.
		m_Cow.m_CharacterStats.SpentFocus = 3;
		FinishTurn(warrior, uiBattleButton.BattleButtonType.attack);
		Assert.False(bandit.m_IsAlive);
		Assert.Equal(1, scholar.m_FocusPoints);
	}

	// XP raises the level at each threshold of the table (the XP the next level needs); the level
	// up keeps the damage taken and adds to the hero's health.
	[Fact]
	public void XpRaisesTheLevelAtEachThresholdAndTheHealthWithIt()
	{
		m_Cow = StartNewGame();
		CharacterStats stats = m_Cow.m_CharacterStats;
		int health = stats.MaxHealth;
		stats.UpdateXP(GameFlow.Instance.m_LevelXpValues[0] - 1, true, true);
		Engine.Step();
		Assert.Equal(0, stats.m_PlayerLevel);
		Assert.Equal(1, stats.GetXpTillNextPlayerLevel());
		stats.UpdateXP(1, true, true);
		Engine.Step();
		Assert.Equal(1, stats.m_PlayerLevel);
		Assert.True(stats.MaxHealth > health);
		Assert.Equal(stats.MaxHealth, stats.m_HealthCurrent);
		stats.UpdateXP(100000, true, true);
		Engine.Step();
		Assert.Equal(GameFlow.Instance.m_MaxCharacterLevels, stats.m_PlayerLevel);
		Assert.Equal(GameFlow.Instance.m_LevelXpValues[GameFlow.Instance.m_MaxCharacterLevels] - 1, stats.m_PlayerXP);
	}

	// The enemy on the land hex beside the hero, who walks onto it. On arrival the movement graph
	// opens the encounter menu in attack mode; its fight button answers "menuFight", on which the
	// graph starts the combat session. The camera graph, on "Camera Encounter Battle", loads the
	// diorama the session names (it runs inside the event, so the test loads it first), zooms in
	// and enters combat. The scene's dummy graphs have bound each hero to a dummy.
	void StartFight(string _enemy, string _combatType)
	{
		for (int i = 0; i < FTKHub.Instance.m_CharacterOverworlds.Count; i++)
			FTKHub.Instance.m_Dummies[i].GetComponent<CharacterDummy>().SetCharacterOverworld(FTKHub.Instance.GetCOWByTurnIndex(i).gameObject);
		PlayMakerFSM movement = WalkOntoEnemy(_enemy);
		uiEnemyPoiMenu panel = OpenEnemyPanel("Arrive_EnemyPOI", new ContinueFSM(movement.Fsm, null));
		Assert.True(panel.m_Buttons[SubPanelBaseBase.ButtonID.Fight].gameObject.activeSelf);
		Press(SubPanelBaseBase.ButtonID.Fight);
		Assert.Equal("menuFight", movement.Fsm.SentEvents.Last());
		CloseEncounterMenu();
		DioramaManager.Instance.m_LoadDioramaName = m_EnemyHex.m_POI.GetDioramaCode(0);
		OverworldCamera.Instance.LoadDiorama();
		GameFlow.Instance.LocalInitCombatSession(_combatType, new ContinueFSM(() => m_Finished = true));
		PlayMakerFSM camera = OverworldCamera.Instance.m_FSM;
		Assert.Equal("Camera Encounter Battle", camera.Fsm.SentEvents.Last());
		OverworldCamera.Instance.StartEnterEncounter();
		Step(() => camera.Fsm.SentEvents.Contains("EnterEncounterComplete"));
		OverworldCamera.Instance.EnterCombat();
		Step(() => MC.m_FightOrder != null && MC.m_FightOrder.Count > 0);
	}

	PlayMakerFSM WalkOntoEnemy(string _enemy)
	{
		m_EnemyHex = m_Cow.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		GameFlowMC.Instance.RPC("SpawnEnemyHex", m_EnemyHex.m_ParentIndex, m_EnemyHex.m_Index, _enemy);
		Step(() => m_EnemyHex.m_POI is MiniHexEnemy);
		PlayMakerFSM movement = Movement.Instance.m_MovementFSM;
		FTKUI.Instance.m_MovementSlots.ComputeActionSlotResults(m_Cow);
		movement.Fsm.ActiveStateName = "Tracking";
		m_Cow.StartMovementCycle();
		m_Cow.MoveTo(m_EnemyHex, 0, 1, true);
		Assert.Equal(CharacterOverworld.MovementMode.Attack, m_Cow.m_MovementMode);
		Step(() => movement.Fsm.SentEvents.Contains("MoveComplete"));
		return movement;
	}

	// The movement graph sets the panel's mode by how the hero arrived and has the encounter menu
	// shown; the menu's graph builds the enemy panel and zooms it in.
	uiEnemyPoiMenu OpenEnemyPanel(string _arrival, ContinueFSM _cfsm)
	{
		GameLogic.Instance.SetEnemyPOIMode(_arrival, m_Cow);
		uiEncounterMenu menu = FTKUI.Instance.m_EncounterMenu;
		menu.m_MenuFSM.Fsm.SentEvents.Clear();
		FTKUI.Instance.EnableEncounterMenu(false, _cfsm);
		Step(() => menu.m_MenuFSM.Fsm.SentEvents.Contains("initialize"));
		menu.m_MenuFSM.Fsm.ActiveStateName = "EnableMenu";
		menu.GenerateMenu(false);
		Step(() => menu.m_ActiveSubPanel.m_ZoomFinished);
		Assert.Same(menu.m_EnemyPanel, menu.m_ActiveSubPanel);
		return menu.m_EnemyPanel;
	}

	static void Press(SubPanelBaseBase.ButtonID _id)
	{
		FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Buttons[_id].m_Button.onClick.Invoke();
	}

	// A choice made closes the panel; the menu's graph then closes the menu.
	static void CloseEncounterMenu()
	{
		uiEncounterMenu menu = FTKUI.Instance.m_EncounterMenu;
		Step(() => menu.m_MenuFSM.Fsm.SentEvents.Contains("menuFinished"));
		menu.CloseMenu();
	}

	// The next combatant the engage graph gets "BattleEngage" for: it steps out and engages. The
	// dummy graphs wait their turns in "Waiting For Turn"; the actor waits for its stance.
	CharacterDummy NextActor()
	{
		foreach (CharacterDummy dummy in Session.m_Dummies.Values.Where(d => d.m_CharacterDummyFSM.ActiveStateName == ""))
			dummy.m_CharacterDummyFSM.Fsm.ActiveStateName = "Waiting For Turn";
		CharacterDummy actor = null;
		Step(() => (actor = Session.m_Dummies.Values.FirstOrDefault(d => d.m_EngageBattleFSM.Fsm.SentEvents.Contains("BattleEngage"))) != null);
		actor.m_EngageBattleFSM.Fsm.SentEvents.Clear();
		actor.m_CharacterDummyFSM.Fsm.SentEvents.Clear();
		bool steppedOut = false;
		actor.StepOut(new ContinueFSM(() => steppedOut = true));
		Step(() => steppedOut);
		Assert.Contains("StepOut", actor.m_CharacterDummyFSM.Fsm.SentEvents);
		actor.m_CharacterDummyFSM.Fsm.ActiveStateName = "Wait For Stance";
		actor.EngageAttack();
		return actor;
	}

	// A hero attacks with the attack button, an enemy with its own decision; once the stance is
	// taken the attack plays, and when its animation has finished the graph ends the cycle.
	CharacterDummy PlayTurn()
	{
		CharacterDummy actor = NextActor();
		FinishTurn(actor, uiBattleButton.BattleButtonType.attack);
		return actor;
	}

	void FinishTurn(CharacterDummy _actor, uiBattleButton.BattleButtonType _button)
	{
		if (!(_actor is EnemyDummy))
			Click(_button);
		Step(() => _actor.m_CharacterDummyFSM.Fsm.SentEvents.Contains("StanceSelected"));
		_actor.m_CharacterDummyFSM.Fsm.ActiveStateName = "Attack";
		Step(() => _actor.m_CharacterDummyFSM.Fsm.SentEvents.Contains("AnimationFinished"));
		_actor.m_CharacterDummyFSM.Fsm.ActiveStateName = "Waiting For Turn";
		FTKHub.Instance.TempCombatCycleEnd();
	}

	static void Click(uiBattleButton.BattleButtonType _type)
	{
		FTKUI.Instance.m_BattleStanceButtons.m_Buttons.First(b => b.m_ButtonType == _type).m_Button.onClick.Invoke();
	}

	// An attack as a slot roll applies it: the blow the victim will take.
	static DummyDamageInfo Hit(CharacterDummy _attacker, CharacterDummy _victim, float _slotShare)
	{
		DamageCalculator.StartEngageAttack(_attacker, _victim, _slotShare, 0, FTK_proficiencyTable.ID.None, false, SlotControl.AttackCheatType.None);
		return _victim.m_DamageInfo;
	}

	// The end graph, on "StartEndCombatSequence": the camera leaves the diorama, which is put
	// away, and the session ends; the hero whose turn it is then finishes the encounter on the map.
	void ReturnToOverworld()
	{
		Assert.Contains("StartEndCombatSequence", Session.m_FSM.Fsm.SentEvents);
		PlayMakerFSM camera = OverworldCamera.Instance.m_FSM;
		OverworldCamera.Instance.StartExitEncounter();
		Step(() => camera.Fsm.SentEvents.Contains("ExitEncounterComplete"));
		Session.TurnOffDioramaObjects();
		OverworldCamera.Instance.EnterNormal(false);
		Session.OnEncounterSessionEnd();
		Step(() => m_Finished);
		Assert.False(MC.m_IsInCombat);
	}
}
