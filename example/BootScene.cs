// The host's part of the boot scene FTK_main: the objects the engine would load from it, with the
// references between them that the scene holds. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class BootScene
{
	static Transform s_Scene;
	static readonly Dictionary<Type, Component> s_Singletons = new Dictionary<Type, Component>();
	static int s_ViewID;

	// Builds the scene and wakes its objects together, as a scene load does; the first frame
	// starts them.
	public static void Load()
	{
		Engine.SceneBuilder = _name => Build();
		Build();
	}

	static void Build()
	{
		s_Singletons.Clear();
		s_Scene = new GameObject("FTK_main").transform;
		s_Scene.gameObject.SetActive(false);
		Add<GridEditor.TableManager>("TableManager");
		Add<VisualParams>("VisualParams");
		Transform onOff = Add<OnOffManager>("OnOffManager").transform;
		// The screens under it start switched off, but the camera and the quest markers; the game turns them on.
		foreach (Type t in typeof(GameStart).Assembly.GetTypes())
			if (typeof(OnOffManager.ISingleton).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(uiStartGame))
				Add(t, t.Name, onOff).gameObject.SetActive(t == typeof(OverworldCamera) || t == typeof(uiQuestMarkerManager));
		Networked<uiStartGame>("uiStartGame", onOff);
		GameObject cam = Get<OverworldCamera>().gameObject;
		Get<OverworldCamera>().m_Camera = cam.AddComponent<Camera>();
		cam.AddComponent<AkAudioListener>();
		cam.AddComponent<RtsCamera>();
		cam.AddComponent<RtsCameraKeys>();
		cam.AddComponent<RtsCameraMouse>();
		FTKHub hub = Add<FTKHub>("FTKHub");
		hub.gameObject.AddComponent<DeveloperConsole>();
		hub.gameObject.AddComponent<CommandLine>();
		// The game's FSM actions, entered from the console (the graphs that hold them are absent).
		Make("PlayMaker").AddComponent<FsmActionHost>();
		hub.m_OverworldCamera = Get<OverworldCamera>().m_Camera;
		hub.m_Dummies = new[] { Make("Dummy", Make("Dummies").transform) };
		hub.m_TimeOfDayProperties = hub.gameObject.AddComponent<TimeOfDayProperties>();
		Networked<GameFlow>("GameFlow");
		Networked<GameFlowMC>("GameFlowMC");
		Networked<MessageCoordinator>("MessageCoordinator");
		Add<MessagePresenter>("MessagePresenter");
		Networked<ContinueFSMManager>("ContinueFSMManager");
		Networked<EncounterSession>("EncounterSession");
		Networked<EncounterSessionMC>("EncounterSessionMC");
		Add<SerializeGO>("SerializeGO");
		Add<FTKHex>("FTKHex");
		Add<FTKUI>("FTKUI");
		Add<AudioManager>("AudioManager");
		Add<FTKInput>("FTKInput");
		Add<GameCheat>("GameCheat");
		Add<LorePersistence>("LorePersistence");
		GameLogic logic = Networked<GameLogic>("GameLogic");
		Transform managers = logic.transform;
		logic.m_HazardHexManager = Networked<HazardHexManager>("HazardHexManager", managers);
		logic.m_AlluringPoolManager = Networked<AlluringPoolManager>("AlluringPoolManager", managers);
		logic.m_TownManager = Networked<TownManager>("TownManager", managers);
		logic.m_DayManager = Add<DayManager>("DayManager", managers);
		logic.m_HauntManager = Networked<HauntManager>("HauntManager", managers);
		logic.m_SanctumManager = Networked<SanctumManager>("SanctumManager", managers);
		logic.m_MiscManager = Networked<MiscManager>("MiscManager", managers);
		logic.m_VolcanoManager = Networked<VolcanoManager>("VolcanoManager", managers);
		logic.m_EnemyManager = Networked<EnemyManager>("EnemyManager", managers);
		logic.m_GameEventManager = Networked<GameEventManager>("GameEventManager", managers);
		logic.m_WeatherManager = Networked<WeatherManager>("WeatherManager", managers);
		logic.m_MiniEncounterManager = Networked<MiniEncounterManager>("MiniEncounterManager", managers);
		GameStart start = Add<GameStart>("GameStart");
		start.m_FTKHub = hub;
		start.m_GUIMain = Make("GUIMain").transform;
		start.m_LightRig = Make("LightRig");
		foreach (MonoBehaviour mb in s_Scene.GetComponentsInChildren<MonoBehaviour>(true))
			Fill(mb, 0);
		Get<FTKUI>().m_RewardWindow.AddComponent<uiRewardWindowHUD>();
		Get<OverworldCamera>().m_TitleCamera.gameObject.AddComponent<AkAudioListener>();
		GameObject overlay = Get<OverworldCamera>().m_OverlayCamera.gameObject;
		overlay.AddComponent<AkAudioListener>();
		overlay.AddComponent<FTKBlendImage>();
		overlay.AddComponent<OverlayCamera>();
		hub.m_OverlayCamera = overlay.GetComponent<Camera>();
		// The encyclopedia's pages, named by the page ids of the places.
		foreach (string page in new[] { "Town", "Dungeon", "Sanctum", "StoneHero", "Haunt", "MiniEncounter", "Utility", "Portal", "AirShip", "AlluringPool" })
			Make(page, Get<FTKHelp.Encyclopedia>().m_PageRoot).AddComponent<FTKHelp.Page>().m_PageName = page;
		Get<OverworldCamera>().m_TitleCamera.m_TitleSet.gameObject.AddComponent<Diorama>();
		Fill(Get<uiStartGame>().m_LoreStore.m_CardPrefab, 0);
		Fill(hub.m_FTKVersionPrefab, 0);
		// On the main canvas: the debug panel, the tooltips and the mouse hider.
		Transform canvas = Get<FTKUI>().m_MainCanvas;
		canvas.gameObject.AddComponent<CanvasGroup>();
		foreach (Type t in new[] { typeof(DebugOptionMenu), typeof(FTKDebug), typeof(uiToolTipManager), typeof(MouseVisibility) })
			Fill(Make(t.Name, canvas).AddComponent(t), 0);
		uiToolTipManager tips = canvas.GetComponentInChildren<uiToolTipManager>(true);
		tips.gameObject.AddComponent<CanvasGroup>();
		tips.m_ToolTip.gameObject.SetActive(false);
		// The location menu's entries for a town and a mini encounter, and the way out under every menu.
		uiLocationMenu Menu(string _name, params string[] _funcs)
		{
			uiLocationMenu menu = Make(_name, Get<uiLocationMenuDisplay>().transform).AddComponent<uiLocationMenu>();
			menu.m_Entries = _funcs.Select(f => new uiLocationMenu.Entry { m_Func = f, m_DisplayAs = "STR_" + f }).ToArray();
			return menu;
		}
		Get<uiLocationMenuDisplay>().m_MenuDefinitions = new Dictionary<MiniHexInfo.MiniHexType, uiLocationMenu>
		{
			{ MiniHexInfo.MiniHexType.Town, Menu("TownMenu", "OnVisitShop", "OnGetQuest", "OnTownService") },
			{ MiniHexInfo.MiniHexType.MiniEncounter, Menu("EncounterMenu", "OnTrain", "OnViewWares", "OnEnter") },
		};
		// A statue's tribute and a dungeon's way in.
		Get<uiLocationMenuDisplay>().m_MenuDefinitions[MiniHexInfo.MiniHexType.StoneHero] = Menu("StoneHeroMenu", "OnPayTribute", "OnReadInscription");
		Get<uiLocationMenuDisplay>().m_MenuDefinitions[MiniHexInfo.MiniHexType.Dungeon] = Menu("DungeonMenu", "OnLoadParty");
		// A port's boats for sale and its boat services.
		Get<uiLocationMenuDisplay>().m_MenuDefinitions[MiniHexInfo.MiniHexType.Utility] = Menu("UtilityMenu", "OnVisitShop", "OnTownService");
		// A haunt's fight (its minions' portraits unknown), a pool's and a portal's way on, an
		// airship's boarding and flights (each with its own check), and a sanctum's way out alone.
		Get<uiLocationMenuDisplay>().m_MenuDefinitions[MiniHexInfo.MiniHexType.Haunt] = Menu("HauntMenu", "OnFight");
		Get<FTKUI>().m_EncounterUnknown = new Sprite();
		Get<uiLocationMenuDisplay>().m_MenuDefinitions[MiniHexInfo.MiniHexType.AlluringPool] = Menu("AlluringPoolMenu", "OnEnterPool");
		Get<uiLocationMenuDisplay>().m_MenuDefinitions[MiniHexInfo.MiniHexType.Portal] = Menu("PortalMenu", "OnEnterPortal");
		Get<uiLocationMenuDisplay>().m_MenuDefinitions[MiniHexInfo.MiniHexType.Sanctum] = Menu("SanctumMenu");
		uiLocationMenu airship = Get<uiLocationMenuDisplay>().m_MenuDefinitions[MiniHexInfo.MiniHexType.AirShip] = Menu("AirShipMenu", "OnLoadParty", "OnLoadPartyAndLaunch", "OnLaunch", "OnLand");
		foreach ((uiLocationMenu.Entry entry, string check) in airship.m_Entries.Zip(new[] { "CheckLoadPartyButton", "CheckLoadAndLaunchButton", "CheckLaunchButton", "CheckLandButton" }))
			entry.m_CheckFunc = check;
		Get<uiLocationMenuDisplay>().m_LeaveOrEndTurnEntry = new uiLocationMenu.Entry { m_Func = "OnLeaveOrEndTurn", m_DisplayAs = "STR_buttonLeave" };
		// The menu is on with its root hidden; its panel takes the input, its entries and portraits
		// are templates, and the shop, quest board and services slide in over it. Its more-info
		// button opens the place's page.
		Get<uiLocationMenuDisplay>().m_MenuPanel.gameObject.AddComponent<FTKInputFocus>();
		Get<uiLocationMenuDisplay>().m_MoreInfoButton.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(Get<uiLocationMenuDisplay>().OnMoreInfo);
		Fill(Get<uiLocationMenuDisplay>().m_EntryPrefab, 0);
		Fill(Get<uiLocationMenuDisplay>().m_PortraitPrefab, 0);
		// The roll legend's row template.
		Fill(Get<uiSlotLegend>().m_EntryPrefab, 0);
		Fill(Get<FTKUI>().m_EncounterMenu.m_EnemyPanel.m_ActiveTimePortraitPrefab, 0);
		Component[] subs = new[] { typeof(uiBuyMenuHud), typeof(uiGetQuestMenu), typeof(uiTownServiceMenu) }.Select(t => Make(t.Name, Get<uiLocationMenuDisplay>().transform).AddComponent(t)).ToArray();
		foreach (Component sub in subs)
			Fill(sub, 0);
		foreach (uiFTKButton row in new[] { ((uiBuyMenuHud)subs[0]).m_ItemPrefab, ((uiTownServiceMenu)subs[2]).m_ServicePrefab })
			Make("Text", row.transform).AddComponent<UnityEngine.UI.Text>();
		Get<uiLocationMenuDisplay>().gameObject.SetActive(true);
		Add<OffscreenCamManager>("OffscreenCamManager");
		// The item card blurs the world behind it; an item's right click menu is a template.
		Get<OverworldCamera>().gameObject.AddComponent<Blur>();
		Fill(hub.m_ItemMenuPrefab, 0);
		// The choice list (a trainer's training) takes the input while it shows.
		Get<FTKUI>().m_ChooseRewardMenu.gameObject.AddComponent<CanvasGroup>();
		Get<FTKUI>().m_ChooseRewardMenu.gameObject.AddComponent<FTKInputFocus>();
		Fill(Get<FTKUI>().m_ChooseRewardButton, 0);
		Get<FTKUI>().m_LoreLockSprites = new[] { "BASE_T1", "BASE_T2", "BASE_T3", "BASE_T4", "BASE_SPECIAL" }.ToDictionary(k => k, k => new Sprite());
		// The title diorama's decoration sets, one per DioramaType.
		SelectScreenCamera titleCamera = Get<OverworldCamera>().m_TitleCamera;
		titleCamera.m_DioramaSets = new[] { Make("Normal", titleCamera.m_TitleSet), Make("Xmas", titleCamera.m_TitleSet) };
		StartGameFE.HouseRule rules = s_Scene.GetComponentInChildren<StartGameFE.HouseRule>(true);
		rules.m_DefaultSlider = Make("Slider", rules.transform).AddComponent<HouseRuleSlider>();
		Fill(rules.m_DefaultSlider, 0);
		// The front-end screens are switched off until shown.
		foreach (uiScreen screen in Get<uiStartGame>().GetComponentsInChildren<uiScreen>(true))
			screen.gameObject.SetActive(false);
		// New game: the game setup's button template, a single player game runs offline.
		StartGameFE.GameConfig config = Get<uiStartGame>().m_GameConfig;
		GameObject defButton = Make("GameDefButton", config.m_GameDefRoot);
		defButton.AddComponent<UnityEngine.UI.Button>();
		config.m_GameDefButtonPrefab = defButton.AddComponent<StartGameFE.GameDefButton>();
		config.m_GameDefButtonPrefab.m_GameDefNameText = Make("Text", defButton.transform).AddComponent<UnityEngine.UI.Text>();
		// The setup's dropdowns and the lore store's purchase call their handlers.
		config.m_GameType.onValueChanged.AddListener(config.OnChangeValueGameType);
		config.m_Difficulty.onValueChanged.AddListener(config.OnChangeValueDiff);
		config.m_Region.onValueChanged.AddListener(config.OnChangeValueRegion);
		Get<uiStartGame>().m_LoreStore.m_PurchaseButton.onClick.AddListener(Get<uiStartGame>().m_LoreStore.OnPurchase);
		// The room name, password and region each sit on a row of their own, hidden for a single player game;
		// the region dropdown sits in the region's root.
		config.m_Region.transform.SetParent(config.m_RegionRoot.transform, false);
		foreach (Transform field in new[] { config.m_RoomMessage.transform, config.m_Password.transform, config.m_RegionRoot.transform })
			field.SetParent(Make(field.name + "Row", config.transform).transform, false);
		Get<uiStartGame>().m_UseOnlineSinglePlayer = false;
		// Character creation: the slot template, one target per seat and the tip.
		uiCharacterCreateRoot create = Get<uiStartGame>().m_CreateCharacterRoot;
		create.m_CreateUIPrefab = ((GameObject)Resources.Load("uiQuickPlayerCreate")).GetComponent<uiQuickPlayerCreate>();
		create.m_CreateUITargets = new Transform[GameFlowMC.gMaxPlayers];
		for (int i = 0; i < create.m_CreateUITargets.Length; i++)
			create.m_CreateUITargets[i] = Make("Target" + i, create.m_UIRoot).transform;
		create.m_DidyYouKnow = Make("DidYouKnow", create.transform).AddComponent<uiCharacterCreateRoot.DidYouKnow>();
		create.m_DidyYouKnow.m_CanvasGroup = create.m_DidyYouKnow.gameObject.AddComponent<CanvasGroup>();
		Get<OverworldCamera>().m_TitleCamera.gameObject.AddComponent<Animator>();
		Get<uiStartGame>().m_EnterFahrulButton.gameObject.AddComponent<UnityEngine.UI.Button>();
		// The heroes, their HUD cards and item icons; the cards' root scrolls them and hides while
		// slots roll.
		hub.m_PlayerPrefab = (GameObject)Resources.Load("Hero");
		hub.m_PlayerHudPrefab = (GameObject)Resources.Load("uiPlayerMainHud");
		hub.m_ItemListContentPrefab = (GameObject)Resources.Load("uiItemIcon");
		hub.m_PlayerHudTarget.gameObject.AddComponent<uiHudScroller>();
		hub.m_PlayerHudTarget.gameObject.AddComponent<CanvasGroup>();
		hub.m_PlayerHudTarget.gameObject.AddComponent<uiCanvasGroupHideDuringSlot>();
		// Overworld movement sits with its FSM and the graph's list of the hexes on the path.
		Movement movement = hub.m_Movement.gameObject.AddComponent<Movement>();
		movement.m_MovementFSM = hub.m_Movement;
		movement.m_CursorHexRenderer = Make("Cursor", movement.transform).AddComponent<HexLandRenderer>();
		movement.gameObject.AddComponent<PlayMakerArrayListProxy>().referenceName = "Move Path";
		// The movement graph's turn start ends in its "Tracking" state, where it follows the hovered hex.
		hub.m_Movement.Fsm.OnEvent = _event => { if (_event == "startTurn") hub.m_Movement.Fsm.ActiveStateName = "Tracking"; };
		// The kinds of shop and the item types each one stocks.
		GridEditor.FTK_itembase.ObjectType[] arms = { GridEditor.FTK_itembase.ObjectType.weapon, GridEditor.FTK_itembase.ObjectType.shield };
		GridEditor.FTK_itembase.ObjectType[] armor = { GridEditor.FTK_itembase.ObjectType.armor, GridEditor.FTK_itembase.ObjectType.helmet, GridEditor.FTK_itembase.ObjectType.boots };
		GridEditor.FTK_itembase.ObjectType[] magic = { GridEditor.FTK_itembase.ObjectType.orb, GridEditor.FTK_itembase.ObjectType.scroll };
		GridEditor.FTK_itembase.ObjectType[] use = { GridEditor.FTK_itembase.ObjectType.herb, GridEditor.FTK_itembase.ObjectType.candy, GridEditor.FTK_itembase.ObjectType.scroll };
		GridEditor.FTK_itembase.ObjectType[] all = arms.Concat(armor).Concat(magic).Concat(use).Append(GridEditor.FTK_itembase.ObjectType.tool).Distinct().ToArray();
		logic.m_TownManager.m_ShopDictionarys = new Dictionary<TownManager.ShopType, GridEditor.FTK_itembase.ObjectType[]>
		{
			{ TownManager.ShopType.Weapon, arms }, { TownManager.ShopType.Magic, magic }, { TownManager.ShopType.Armor, armor }, { TownManager.ShopType.All, all },
			{ TownManager.ShopType.Herbs, new[] { GridEditor.FTK_itembase.ObjectType.herb } }, { TownManager.ShopType.Scrolls, new[] { GridEditor.FTK_itembase.ObjectType.scroll } },
			{ TownManager.ShopType.Candy, new[] { GridEditor.FTK_itembase.ObjectType.candy } }, { TownManager.ShopType.Tools, new[] { GridEditor.FTK_itembase.ObjectType.tool } },
			{ TownManager.ShopType.Consumables, use }, { TownManager.ShopType.DropArmory, arms.Concat(armor).ToArray() }, { TownManager.ShopType.DropAll, all },
			{ TownManager.ShopType.DropMagic, magic }, { TownManager.ShopType.DropConsumables, use }, { TownManager.ShopType.Orbs, new[] { GridEditor.FTK_itembase.ObjectType.orb } },
		};
		// Plain armour for sale, one row per item level of the progression tiers (0 to 5).
		GridEditor.FTK_itembase.ID[] simpleArmor = { GridEditor.FTK_itembase.ID.armorLeather, GridEditor.FTK_itembase.ID.helmetLeather, GridEditor.FTK_itembase.ID.bootsLeather };
		logic.m_TownManager.m_SimpleArmorTiers = Enumerable.Repeat(simpleArmor, 6).ToArray();
		// The town services' base prices.
		logic.m_TownManager.m_BaseInnCost = 6;
		logic.m_TownManager.m_BaseMeditationCost = 6;
		logic.m_TownManager.m_BaseHealerCost = 8;
		logic.m_TownManager.m_BasePriestCost = 10;
		// The boats a port sells, by the realm stage's port boat levels.
		logic.m_TownManager.m_BoatTiers = new[] { GridEditor.FTK_itembase.ID.boatA, GridEditor.FTK_itembase.ID.boatB };
		// Weapon impact sounds, one and two handed, per weapon type.
		foreach (Weapon.WeaponType type in Enum.GetValues(typeof(Weapon.WeaponType)))
		{
			Get<AudioManager>().m_WeaponImpactOneHand[type] = new AkEventID { m_EventID = (int)AkSoundEngine.GetIDFromString("Play_com_imp_" + type + "_1h") };
			Get<AudioManager>().m_WeaponImpactTwoHands[type] = new AkEventID { m_EventID = (int)AkSoundEngine.GetIDFromString("Play_com_imp_" + type + "_2h") };
		}
		// The title music, arrows, text, focus and loot stingers, and footsteps and body falls per ground.
		AudioManager audio = Get<AudioManager>();
		AkEventID Sound(string _name) => new AkEventID { m_EventID = (int)AkSoundEngine.GetIDFromString(_name) };
		(audio.m_GameStartMusic, audio.m_ArrowHit, audio.m_ArrowMiss, audio.m_TextChangeSound, audio.m_FocusSound) = (Sound("Play_mus_main_menu"), Sound("Play_com_arrow_hit"), Sound("Play_com_arrow_miss"), Sound("Play_gui_ex_text_change"), Sound("Play_gui_ex_focus"));
		foreach (AudioManager.LootLevel level in Enum.GetValues(typeof(AudioManager.LootLevel)))
			audio.m_LootStingerLevels[level] = Sound("Play_mus_stinger_loot_" + level);
		foreach (GridEditor.FTK_realm.GroundMaterial ground in Enum.GetValues(typeof(GridEditor.FTK_realm.GroundMaterial)))
		{
			audio.m_FootSteps[ground] = new AkFootStepID { m_FootStepID = (int)AkSoundEngine.GetIDFromString("Play_foley_footstep_" + ground) };
			audio.m_BodyFall[ground] = new AkBodyFallID { m_BodyFallID = (int)AkSoundEngine.GetIDFromString("Play_foley_bodyfall_" + ground) };
		}
		// The heroes' rules: base health, the stat range, levels and slots.
		GameFlow flow = Get<GameFlow>();
		flow.m_CharacterHpBaseValue = 5;
		flow.m_MinCharacterStat = 0.05f;
		flow.m_MaxCharacterStat = 0.95f;
		flow.m_MaxGameLevels = flow.m_MaxEnemyLevel = flow.m_MaxCharacterLevels = 10;
		flow.m_LevelXpValues = new[] { 20, 50, 100, 170, 260, 380, 530, 720, 950, 1250, 1600 };
		flow.m_MaxQuickItems = 3;
		flow.m_CritDmgPercent = 1.5f;
		flow.m_LuckPercentValue = 0.1f;
		flow.m_DefaultSlots = 5;
		flow.m_MaxSlots = 8;
		// Each skill's curse, as the stats' CurseHelper attributes pair them.
		CharacterStats.CurseType[] curses = { CharacterStats.CurseType.Feeble, CharacterStats.CurseType.Foolish, CharacterStats.CurseType.Blind, CharacterStats.CurseType.Clumsy, CharacterStats.CurseType.Lethargic, CharacterStats.CurseType.Unwell, CharacterStats.CurseType.Unlucky };
		for (int i = 0; i < curses.Length; i++)
			Get<FTKUI>().m_SkillCurseAssociation[(GridEditor.FTK_weaponStats2.SkillType)i] = curses[i];
		// Combat: three hero and three foe dummies, the status effects each dummy copies, and a
		// battle diorama for each land realm, named by the realm's diorama code.
		Transform dummyRoot = hub.m_Dummies[0].transform.parent;
		UnityEngine.Object.Destroy(hub.m_Dummies[0]);
		hub.m_DummyFX = ((GameObject)Resources.Load("Combat/DummyFX")).GetComponent<CharacterDummyStatusFX>();
		hub.m_Dummies = new[] { "Player 1 Dummy", "Player 2 Dummy", "Player 3 Dummy", "Enemy Dummy 1", "Enemy Dummy 2", "Enemy Dummy 3" }.Select(n =>
		{
			GameObject dummy = UnityEngine.Object.Instantiate((GameObject)Resources.Load(n.StartsWith("Player") ? "Combat/PlayerDummy" : "Combat/EnemyDummy"), dummyRoot);
			dummy.name = n;
			return dummy;
		}).ToArray();
		hub.m_DioramaManager.m_Dioramas = new[] { "baseGP", "baseGF" }.Select(n =>
		{
			Diorama diorama = UnityEngine.Object.Instantiate(((GameObject)Resources.Load("Combat/Diorama")).GetComponent<Diorama>(), hub.m_DioramaManager.transform);
			diorama.name = n;
			return diorama;
		}).ToArray();
		// The session's loot list, its end and banner graphs, the timeline portraits, enemy cards,
		// status icons, reward window and static messages.
		Get<EncounterSessionMC>().gameObject.AddComponent<PlayMakerArrayListProxy>().referenceName = "lootDropItems";
		foreach (string fsm in new[] { "encounterEndFlow", "showXPGold" })
			Get<EncounterSession>().gameObject.AddComponent<PlayMakerFSM>().FsmName = fsm;
		Fill(Get<uiActiveTime>().m_PortraitPrefab, 0);
		Fill(hub.m_EnemyHubPrefab, 0);
		DummyStatusManager statusIcons = Add<DummyStatusManager>("DummyStatusManager", canvas);
		statusIcons.m_FirstPrefab = Make("StatusIcons", statusIcons.transform).AddComponent<CharacterDummyStatusIcons>();
		Fill(Get<FTKUI>().m_RewardWindow.GetComponent<uiRewardWindowHUD>(), 0);
		Fill(Add<uiStaticMessageHud>("uiStaticMessageHud", canvas), 0);
		// The heroes' and the foes' slot rollers and the hero's combat actions, one button each
		// (attackcrit has no action); the hub's graphs name the same stance object.
		foreach (string roller in new[] { "m_PlayerSlots", "m_EnemySlots" })
		{
			SlotControl slots = Make(roller, canvas).AddComponent<SlotControl>();
			Fill(slots, 0);
			typeof(FTKUI).GetField(roller).SetValue(Get<FTKUI>(), slots);
		}
		uiBattleStanceButtons stance = Get<FTKUI>().m_BattleStanceButtons;
		UnityEngine.Object.Destroy(hub.m_BattleStanceButtons);
		hub.m_BattleStanceButtons = stance.gameObject;
		foreach (uiBattleButton.BattleButtonType type in Enum.GetValues(typeof(uiBattleButton.BattleButtonType)).Cast<uiBattleButton.BattleButtonType>().Where(t => t != uiBattleButton.BattleButtonType.attackcrit))
		{
			GameObject go = Make(type.ToString(), stance.transform);
			go.AddComponent<UnityEngine.UI.Image>();
			uiBattleButton button = go.AddComponent<uiBattleButton>();
			button.m_ButtonType = type;
			button.m_Owner = stance;
			button.m_Button = go.AddComponent<UnityEngine.UI.Button>();
			stance.m_Buttons.Add(button);
		}
		// A hit effect per weapon type, the effect bundles the dummies play, the proficiencies, the
		// overlay camera's cuts and the world camera's fade. No cheat proficiency is set.
		HitEffectManager hits = Add<HitEffectManager>("HitEffectManager");
		foreach (string effect in Enum.GetNames(typeof(Weapon.WeaponType)).Append("Fizzle"))
		{
			HitEffect hit = Make(effect, hits.transform).AddComponent<HitEffect>();
			Fill(hit, 0);
			if (Enum.TryParse(effect, out Weapon.WeaponType type))
				hits.m_DefaultHitEffects[type] = hit;
			else
				hits.m_FizzleEffect = hit;
		}
		Add<DefaultFXBundles>("DefaultFXBundles").m_FXBundles = new[] { "Dodge", "Damaged", "DamagedHeavy", "Death" }.ToDictionary(k => k, k => new FXBundle { m_Particles = new GameObject[0] });
		Add<ProficiencyManager>("ProficiencyManager");
		Get<OverworldCamera>().m_OverlayCamera.gameObject.AddComponent<CameraCutManager>();
		Get<OverworldCamera>().gameObject.AddComponent<FadeToBlack>();
		Get<GameCheat>().m_CheatProficiency = GridEditor.FTK_proficiencyTable.ID.None;
		// The plains cave's rooms, named by its diorama code, and the scroll from room to room.
		DioramaDungeon cave = UnityEngine.Object.Instantiate(((GameObject)Resources.Load("Dungeon/Cave")).GetComponent<DioramaDungeon>(), hub.m_DioramaManager.transform);
		cave.name = "Cave";
		hub.m_DioramaManager.m_Dioramas = hub.m_DioramaManager.m_Dioramas.Append(cave).ToArray();
		hub.m_OverlayCamera.gameObject.AddComponent<FadeToColor>();
		// Rain may bring a few lightning strikes near the heroes.
		logic.m_WeatherManager.m_LightningPrefab = ((GameObject)Resources.Load("Lightning")).GetComponent<LightningEffect>();
		logic.m_WeatherManager.m_ChanceOfLightning = 0.25f;
		logic.m_WeatherManager.m_LightningCountRange = new Vector2(1, 3);
		logic.m_WeatherManager.m_LightningDistanceToPlayer = 20f;
		// The world camera shakes when a sanctum crumbles.
		hub.m_CameraShakeManager = Add<CameraShakeManager>("CameraShakeManager");
		logic.m_DungeonScroller.m_ScrollCurve = new AnimationCurve { keys = new[] { new Keyframe { time = 0, value = 0 }, new Keyframe { time = 1, value = 1 } } };
		// The dungeon menu is hidden until shown; its leave button makes its choice.
		uiExploreDungeonMenu dungeonMenu = Get<FTKUI>().m_ExploreDungeonMenu;
		dungeonMenu.m_BtnLeave.onClick.AddListener(dungeonMenu.OnLeave);
		dungeonMenu.gameObject.SetActive(false);
		// Every networked object of the scene has its view.
		foreach (FTKNetworkNonMC net in s_Scene.GetComponentsInChildren<FTKNetworkNonMC>(true))
			if (!net.GetComponent<PhotonView>())
				net.gameObject.AddComponent<PhotonView>().viewID = ++s_ViewID;
		Get<FTKUI>().m_MouseIconMap = new FTKUI.ButtonIconMap();
		Get<FTKUI>().m_ControllerIconMaps = new Dictionary<uiButtonPromptTag.ControllerModel, FTKUI.ButtonIconMap>();
		// A button prompt's glyph is its own child.
		foreach (uiButtonPromptTag tag in s_Scene.GetComponentsInChildren<uiButtonPromptTag>(true))
		{
			tag.m_Prefab = Make("Prompt", tag.transform).AddComponent<uiButtonPromptPrefab>();
			tag.m_Prefab.m_Button = Make("Button", tag.m_Prefab.transform).AddComponent<UnityEngine.UI.Image>();
			tag.m_Prefab.m_Text = Make("Text", tag.m_Prefab.transform).AddComponent<UnityEngine.UI.Text>();
		}
		// The hero's mini and full inventories open on demand.
		Get<FTKUI>().m_PlayerMiniInventory.gameObject.SetActive(false);
		Get<FTKUI>().m_PlayerInventory.transform.SetParent(Get<FTKUI>().transform, false);
		Get<FTKUI>().m_PlayerInventory.gameObject.SetActive(false);
		// Floating texts, the tracker's chaos and life markers, and the timeline's squares.
		HudTextManager hudText = Add<HudTextManager>("HudTextManager");
		hudText.m_OverWorldCamera = hub.m_OverworldCamera;
		Fill(hudText, 0);
		Make("Icon", Get<uiGameTrackerHUD>().m_ChaosMeterMarker).AddComponent<UnityEngine.UI.Image>();
		Make("Icon", Get<uiGameTrackerHUD>().m_LifeMeterMarker).AddComponent<UnityEngine.UI.Image>();
		// The quest loop graph switches the tracker on when a game starts or loads.
		GameObject tracker = Get<uiGameTrackerHUD>().gameObject;
		logic.m_GameEventManager.m_QuestLoopFSM.Fsm.OnEvent = _event => tracker.SetActive(true);
		uiConveyorBelt belt = Get<uiGameTrackerHUD>().m_ConveyorBelt;
		for (int i = 0; i < belt.m_SquareDisplayCount; i++)
		{
			GameObject square = Make("Square" + i, belt.transform);
			belt.m_Squares.Add(new uiConveyorBelt.Square { m_Frame = (RectTransform)square.transform, m_ChaosIcon = Make("Icon", square.transform).AddComponent<UnityEngine.UI.Image>() });
		}
		// The map: its serialized values (Resources/Map/FTKHex) and the board that builds it.
		FTKHex hex = Get<FTKHex>();
		FTKHex hexValues = ((GameObject)Resources.Load("Map/FTKHex")).GetComponent<FTKHex>();
		foreach (FieldInfo f in typeof(FTKHex).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			if (f.GetValue(hexValues) is object v && !v.Equals(f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null))
				f.SetValue(hex, v);
		hex.m_HexBoard = Make("HexBoard", hex.transform).AddComponent<GenerateHexGrid>();
		Get<FTKUI>().m_PoiNameTagPrefab = ((GameObject)Resources.Load("uiPoiNameTag")).GetComponent<uiPoiNameTag>();
		// A zooming panel reports the end of its zoom to the HUD that owns it.
		foreach (MonoBehaviour owner in s_Scene.GetComponentsInChildren<MonoBehaviour>(true).Where(m => m is uiWorldSpaceZoom.IWorldSpaceZoom))
			if (owner.GetType().GetField("m_WorldSpaceZoom")?.GetValue(owner) is uiWorldSpaceZoom zoom)
				zoom.m_ZoomCallback = owner;
		// The click-anywhere catcher over the main canvas; it waits for a click once a panel asks.
		FTKClickAnywhere clickAnywhere = Add<FTKClickAnywhere>("FTKClickAnywhere", Get<FTKUI>().m_MainCanvas);
		clickAnywhere.m_Button = clickAnywhere.gameObject.AddComponent<UnityEngine.UI.Button>();
		// A slot roller shows a roll in as many slots as a roll can have.
		foreach (SlotSystemBase roller in s_Scene.GetComponentsInChildren<SlotSystemBase>(true).Where(r => r.m_Slots.Length == 0))
			roller.m_Slots = Enumerable.Range(0, flow.m_MaxSlots).Select(i =>
			{
				SlotProperty slot = Make("Slot" + i, roller.transform).AddComponent<SlotProperty>();
				slot.m_result = Make("Result", slot.transform).AddComponent<UnityEngine.UI.Image>();
				slot.m_combo = Make("Combo", slot.transform).AddComponent<UnityEngine.UI.Image>();
				return slot;
			}).ToArray();
		// The portrait message and the quest confirm panels are closed until a message opens them.
		Get<FTKUI>().m_PortraitMessage.m_MessagePanel.gameObject.SetActive(false);
		Get<FTKUI>().m_QuestConfirm.m_MessagePanel.gameObject.SetActive(false);
		Get<MessagePresenter>().m_StartQuestMsgLoopFSM.enabled = Get<MessagePresenter>().m_StartMultiQuestMsgLoopFSM.enabled = false;
		// The in-game HUD's canvas group, faded out during engagements and the end credits.
		uiCanvasGroupGameMain gameMain = Add<uiCanvasGroupGameMain>("uiCanvasGroupGameMain", Get<FTKUI>().m_MainCanvas);
		gameMain.m_CanvasGroup = gameMain.gameObject.AddComponent<CanvasGroup>();
		// A town's quest board lists its quests from templates, each with its detail.
		uiGetQuestMenu board = s_Scene.GetComponentInChildren<uiGetQuestMenu>(true);
		board.m_QuestItemPrefab = Engine.CreatePrefab("Scene/uiGetQuestMenu/m_QuestItemPrefab").AddComponent<QuestListItem>();
		Fill(board.m_QuestItemPrefab, 0);
		Fill(board.m_QuestDetailPrefab, 0);
		// A quest marker over its destination, in the marker holder over the hex.
		foreach (MonoBehaviour marker in new MonoBehaviour[] { Get<uiQuestMarkerManager>().m_QuestMarkPrefab, Get<uiQuestMarkerManager>().m_MarkerHolderPrefab })
		{
			marker.gameObject.AddComponent<RectTransform>();
			Fill(marker, 0);
		}
		// The tracker's story quest heading is a text; its quest lines are filled in from a template.
		Get<uiGameTrackerHUD>().m_StoryQuestParent.gameObject.AddComponent<UnityEngine.UI.Text>();
		Fill(Get<uiGameTrackerHUD>().m_QuestItemPrefab, 0);
		// A slot's icon by the value it shows.
		Get<FTKUI>().m_SlotIcons = Enum.GetNames(typeof(GridEditor.FTK_weaponStats2.SkillType)).SelectMany(s => new[] { s, "base" + s })
			.Concat(new[] { "miss", "vexxed", "distract", "badweather", "deadslot", SlotSystemBase.RoyalDrollSlotValue }).Concat(Enum.GetNames(typeof(Weapon.WeaponType))).ToDictionary(k => k, k => new Sprite());
		// The portraits over a place that hides its heroes (a town on their turn).
		uiPortraitHolder holder = Get<uiPortraitHolderManager>().m_HolderPrefab;
		holder.m_PortraitPrefab = Engine.CreatePrefab("Scene/uiPortraitHolder/m_PortraitPrefab").AddComponent<uiPortraitAndName>();
		Fill(holder.m_PortraitPrefab, 0);
		// The resume browser's row template, one row per saved run.
		StartGameFE.ResumeBrowser resume = Get<uiStartGame>().m_ResumeBrowser;
		resume.m_EntryPrefab = Engine.CreatePrefab("Scene/ResumeBrowser/m_EntryPrefab").AddComponent<ResumeEntry>();
		Fill(resume.m_EntryPrefab, 0);
		// The encounter menu's panels and their buttons (a button calls its panel's method by name;
		// a roll's button is a slot button), with the ways out under every panel; a panel is off
		// until a hero meets its kind of place.
		uiEncounterMenu encounter = Get<FTKUI>().m_EncounterMenu;
		UnityEngine.Object.Destroy(encounter.m_SlotPanel.m_Owner.gameObject);
		encounter.m_SlotPanel.m_Owner = encounter;
		uiPoiButton poiButton = Get<FTKUI>().m_PoiButtonPrefab;
		poiButton.gameObject.AddComponent<CanvasGroup>();
		poiButton.gameObject.AddComponent<UnityEngine.UI.Image>();
		Make("Text", poiButton.transform).AddComponent<UnityEngine.UI.Text>();
		SubPanelBaseBase.ButtonInfo Button(SubPanelBaseBase.ButtonID _id, string _func, bool _slot = false, string _enter = null, string _exit = null) => new SubPanelBaseBase.ButtonInfo { m_ButtonType = _id, m_Func = _func, m_SlotButton = _slot, m_EnterFunc = _enter, m_ExitFunc = _exit, m_DisplayAs = "STR_button" + _id, m_Arguments = new SubPanelBaseBase.ButtonInfo.ButtonArguments() };
		encounter.m_DefaultButtons = new[] { Button(SubPanelBaseBase.ButtonID.Leave, "UseLeaveOrEndTurnButton"), Button(SubPanelBaseBase.ButtonID.EndTurn, "UseLeaveOrEndTurnButton") };
		encounter.m_SkillTestPanel.m_ButtonInfos = new[] { Button(SubPanelBaseBase.ButtonID.Attempt, "UseAttemptButton", true) };
		encounter.m_WishingWellPanel.m_ButtonInfos = new[] { Button(SubPanelBaseBase.ButtonID.Drink, "UseDrinkWellButton", true), Button(SubPanelBaseBase.ButtonID.ThrowCoins, "UseThrowCoinsButton") };
		encounter.m_GambleDenPanel.m_ButtonInfos = new[] { Button(SubPanelBaseBase.ButtonID.BuyIn, "UseBuyInButton"), Button(SubPanelBaseBase.ButtonID.Attempt, "UseAttemptButton", true) };
		encounter.m_ServicePanel.m_ButtonInfos = new[] { Button(SubPanelBaseBase.ButtonID.Collect, "UseCollectButton"), Button(SubPanelBaseBase.ButtonID.Give, "UseGiveButton") };
		encounter.m_DeadAdventurerPanel.m_ButtonInfos = new[] { Button(SubPanelBaseBase.ButtonID.Loot, "UseLootButton"), Button(SubPanelBaseBase.ButtonID.Journal, "UseJournalButton") };
		// An enemy's choices; hovering one tells of it, and a sneak's or an ambush's shows its roll's legend.
		encounter.m_EnemyPanel.m_ButtonInfos = new[] { Button(SubPanelBaseBase.ButtonID.Fight, "UseFightButton", false, "OnFightMouseOver"), Button(SubPanelBaseBase.ButtonID.Ambush, "UseAmbushButton", true, "OnAmbushMouseOver", "OnMouseOff"),
			Button(SubPanelBaseBase.ButtonID.Sneak, "UseSneakButton", true, "OnSneakMouseOver", "OnMouseOff"), Button(SubPanelBaseBase.ButtonID.Defend, "UseGotAmbushedButton", false, "OnDefendMouseOver"), Button(SubPanelBaseBase.ButtonID.Retreat, "UseRetreatButton", false, "OnRetreatMouseOver") };
		// A fallen hero met on a hex may be revived.
		encounter.m_RevivalPanel.m_ButtonInfos = new[] { Button(SubPanelBaseBase.ButtonID.Revive0, "OnRevive") };
		// The world camera greys out what lies outside an enemy's range.
		Get<OverworldCamera>().gameObject.AddComponent<Colorful.Grayscale>();
		Get<OverworldCamera>().m_CompImage = Get<OverworldCamera>().gameObject.AddComponent<FTKCompImage>();
		Get<uiPortraitHolderManager>().gameObject.AddComponent<CanvasGroup>();
		// The enemy panel's portraits are made from a template whose level text sits in its level frame.
		uiEnemyEncounterPortrait portrait = encounter.m_PortraitPrefab;
		Fill(portrait, 0);
		portrait.m_EnemyLevel.transform.SetParent(portrait.m_EnemyLevelParent.transform, false);
		foreach (SubPanelBaseBase panel in encounter.GetComponentsInChildren<SubPanelBaseBase>(true))
			panel.gameObject.SetActive(false);
		s_Scene.gameObject.SetActive(true);
		while (s_Scene.childCount > 0)
			s_Scene.GetChild(0).SetParent(null, true);
		UnityEngine.Object.Destroy(s_Scene.gameObject);
	}

	// The scene's serialized values: strings, arrays, lists and serializable classes are never null,
	// and every reference the scene would hold points at the scene's one object of a singleton type
	// or at an object of its own under its owner.
	static void Fill(object _target, int _depth)
	{
		for (Type t = _target.GetType(); t != null && t.Assembly == typeof(GameStart).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// A button's own Selectable is left for its Awake to take.
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(_target) != null || f == typeof(uiFTKButton).GetField("m_UnitySelectable"))
					continue;
				object value = Value(f.FieldType, f.Name, _target as Component, _depth);
				if (value != null)
					f.SetValue(_target, value);
			}
	}

	static object Value(Type _type, string _name, Component _owner, int _depth)
	{
		if (_type == typeof(string))
			return "";
		if (_type.IsArray)
			return Array.CreateInstance(_type.GetElementType(), 0);
		if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(_type);
		if (_type == typeof(Material))
			return new Material((Shader)null);
		if (_type.IsAbstract || _type.IsInterface || _type.IsGenericType)
			return null;
		if (typeof(Component).IsAssignableFrom(_type) || _type == typeof(GameObject))
		{
			if (_depth > 3 || _owner == null)
				return null;
			bool singleton = _type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy) != null;
			if (singleton && s_Singletons.TryGetValue(_type, out Component one))
				return one;
			// Of the game's own kinds the scene holds its screens and widgets; the map, the
			// characters and the points of interest come at run time.
			if (_type.Assembly == typeof(GameStart).Assembly && !singleton && !_type.Name.StartsWith("ui") && !typeof(FTKInputFocus).IsAssignableFrom(_type) && !typeof(FTKSelectable).IsAssignableFrom(_type))
				return null;
			// A prefab the scene names is a template outside the scene.
			bool prefab = _name.Contains("Prefab");
			GameObject go = prefab ? Engine.CreatePrefab("Scene/" + _owner.name + "/" + _name) : Make(_name, singleton ? null : _owner.transform);
			if (_type == typeof(GameObject))
				return go;
			if (typeof(FTKSelectable).IsAssignableFrom(_type))
				go.AddComponent<UnityEngine.UI.Button>();
			Component c = typeof(Transform).IsAssignableFrom(_type) ? go.transform : go.AddComponent(_type);
			if (singleton)
				s_Singletons[_type] = c;
			if (c is MonoBehaviour)
				Fill(c, prefab ? 4 : _depth + 1);
			return c;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(_type) || _type.IsValueType || !_type.IsDefined(typeof(SerializableAttribute), false) || _type.GetConstructor(Type.EmptyTypes) == null)
			return null;
		object plain = Activator.CreateInstance(_type);
		Fill(plain, _depth + 1);
		return plain;
	}

	static T Get<T>() where T : Component
	{
		return (T)s_Singletons[typeof(T)];
	}

	static GameObject Make(string _name, Transform _parent = null)
	{
		GameObject go = new GameObject(_name);
		go.AddComponent<RectTransform>().SetParent(_parent ?? s_Scene, false);
		return go;
	}

	static Component Add(Type _type, string _name, Transform _parent = null)
	{
		return s_Singletons[_type] = Make(_name, _parent).AddComponent(_type);
	}

	static T Add<T>(string _name, Transform _parent = null) where T : Component
	{
		return (T)Add(typeof(T), _name, _parent);
	}

	// A scene object whose RPCs go through its own PhotonView.
	static T Networked<T>(string _name, Transform _parent = null) where T : Component
	{
		GameObject go = Make(_name, _parent);
		go.AddComponent<PhotonView>().viewID = ++s_ViewID;
		return (T)(s_Singletons[typeof(T)] = go.AddComponent<T>());
	}
}
