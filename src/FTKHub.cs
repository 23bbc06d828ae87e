/*
 * Acts as the central scene hub that other game code reaches through the static Instance property.
 * Initialize publishes key objects to PlayMaker global variables, starts the embedded web server
 * and sets up cameras and dummies, and EnterFahrul later moves the session from character creation
 * into the overworld. Overworld characters are registered into a list and a player-ID dictionary,
 * and the party queries, HUD creation and turn helpers all read that shared state. Item, weapon
 * and enemy prefabs come from the game cache or database tables, with fallback prefabs when a
 * lookup fails. Localization reads language columns from generated tables through reflection, and
 * actions queued from other threads run on the main thread in Update.
 */
using GridEditor;
using Google2u;
using HutongGames.PlayMaker;
using IO.WebServer;
using Newtonsoft.Json;
using Rewired;
using StatsAchievements;
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Because of this attribute, Update also runs in the editor, so queued web server actions are
/// drained there too; SetLanguageCode and Initialize check Application.isPlaying where play-only
/// services are involved.
/// </summary>
[ExecuteInEditMode]
public class FTKHub : MonoBehaviour
{
	public enum LanguageCode
	{
		_en,
		_zh_cn,
		_ru,
		_pt_br,
		_de,
		_es,
		_fr,
		_it,
		_zh_tw,
		_pl,
		_ja,
		_ko
	}

	/// <summary>
	/// Cached singleton reference, filled lazily by Instance.
	/// </summary>
	private static FTKHub gInstance;

	/// <summary>
	/// Passed by ref into the FTKEventManager constructor, so that constructor can assign this
	/// delegate when m_Events is first read.
	/// </summary>
	public FTKEventManager.DCallEventsByName m_CallEventsByName;

	private FTKEventManager m_events;

	public LanguageCode m_Language;

	public FTKVersion m_FTKVersionPrefab;

	public Dictionary<string, GameDefinitionPreview> m_GameDefPreviews;

	public RectTransform m_uiRoot;

	public GameObject[] m_Dummies;

	public GameObject m_DeadDummyRoot;

	public DioramaCombatParams m_DioCombat;

	public GameObject m_DefaultEnemy;

	public FTKDict_UpgradeWorkshops m_UpgradeWorkshops;

	public GameObject m_PlayerPrefab;

	public string m_IconTexturePath = "Assets/artGUI/Inventory/textures/";

	public string m_ItemPrefabPath = "Assets/artWorld/loot/Resources/";

	public string m_WeaponPrefabPath = "Assets/artCharacters/props/Weapons/";

	public CharacterDummyStatusFX m_DummyFX;

	public TimeOfDayProperties m_TimeOfDayProperties;

	public bool m_UpdateItemAndWeaponsFromDatabase;

	public Sprite m_MissingIcon;

	public GameObject m_MissingItemPrefab;

	public List<GameObject> m_UnarmedWeapons;

	public List<CanvasGroup> m_CanvasGroupList = new List<CanvasGroup>();

	[NonSerialized]
	public Dictionary<FTKPlayerID, CharacterOverworld> m_PlayersOverworldByFID;

	public PlayMakerFSM m_Movement;

	public PlayMakerFSM m_Diorama;

	public Transform m_DioramaObjects;

	public DioramaManager m_DioramaManager;

	public Transform m_GuiMain;

	public GameObject m_BattleStanceButtons;

	public GameObject m_GameAlerts;

	public Camera m_OverworldCamera;

	public Camera m_OverlayCamera;

	public Camera m_UIFXCamera;

	public CameraShakeManager m_CameraShakeManager;

	public int m_OffscreenPortraitAA = 2;

	public int m_OffscreenAA = 1;

	public GameObject m_PortraitRoot;

	[NonSerialized]
	public List<CharacterOverworld> m_CharacterOverworlds = new List<CharacterOverworld>();

	[NonSerialized]
	public bool m_FirstPortrait = true;

	public GameObject m_PlayerHudPrefab;

	public Transform m_PlayerHudTarget;

	public GameObject m_InventoryPrefab;

	public Transform m_InventoryTarget;

	public uiEnemyHUD m_EnemyHubPrefab;

	public Transform m_EnemyHubTarget;

	public GameObject m_ItemListContentPrefab;

	public uiItemMenu m_ItemMenuPrefab;

	public GameObject m_VegetationShaderGO;

	public SetupAdvancedFoliageShader m_FoliageShaderSetup;

	public CharacterTriggerSetter[] m_PlayerTriggerSetters;

	public GameObject m_BakeRoot;

	public FTKInput m_InputManager;

	[NonSerialized]
	public HexLand m_SessionStartHex;

	[NonSerialized]
	public CharacterTriggerSetter m_EnemyTriggerSetter;

	public GameObject m_DebugMaker;

	[NonSerialized]
	public bool m_MarkerSpawned;

	[NonSerialized]
	public RtsCameraMouse m_RtsCameraMouse;

	[NonSerialized]
	public DeveloperConsole m_DeveloperConsole;

	private List<string> _saveFileNames;

	[NonSerialized]
	public bool m_SkipRound;

	private List<Action> _webserverActions = new List<Action>();

	private List<Action> _currentWebserverActions = new List<Action>();

	/// <summary>
	/// Built on the first call to ConvertSteamUILang and shared by every instance from then on.
	/// </summary>
	private static Dictionary<string, int> s_SteamLanguageMap;

	/// <summary>
	/// Unity render queues: 2000 to 2449 is the opaque geometry range and 3000 is the start of the
	/// transparent range. World objects (2100) and clouds (2200) therefore draw as geometry, ground
	/// draws at 3000, and the hex overlay at 3050 draws after the ground.
	/// </summary>
	public static int RenderQueueWorldGround = 3000;

	public static int RenderQueueHexOverlay = 3050;

	public static int RenderQueueWorldObject = 2100;

	public static int RenderQueueCloud = 2200;

	public static FTKHub Instance
	{
		get
		{
			// Searches the scene only while the cache is null; if no FTKHub exists, this returns
			// null.
			if (gInstance == null)
			{
				gInstance = (UnityEngine.Object.FindObjectOfType(typeof(FTKHub)) as FTKHub);
			}
			return gInstance;
		}
	}

	public FTKEventManager m_Events
	{
		get
		{
			// The manager is created on first access with the four inventory and equipment event
			// names, so no event is set up before something reads this property.
			if (m_events == null)
			{
                            List<string> list = new List<string>();
                            list.Add("oncowinvadd");
                            list.Add("oncowinvremove");
                            list.Add("oncowequip");
                            list.Add("oncowunequip");
                            m_events = new FTKEventManager(list, ref m_CallEventsByName);
			}
			return m_events;
		}
		private set
		{
			m_events = value;
		}
	}

	public int TotalPlayers
	{
		get
		{
			// When resuming, the count comes from the start screen rather than from the characters
			// registered so far.
			if (uiStartGame.Instance.m_IsResuming)
			{
				return uiStartGame.Instance.m_ActualMaxCharCount;
			}
			return m_CharacterOverworlds.Count;
		}
	}

	private LanguageCode ConvertSteamUILang(string _steamLang)
	{
		// Maps lowercase platform language names to an intermediate int, then to the enum. The
		// ints do not match enum ordinals: 9 maps to _ja while _ja is ordinal 10, and 11 maps to
		// _pl. Both "brazilian" and "portuguese" map to _pt_br. A null or unknown name falls
		// through to _en.
		string text = _steamLang;
		if (text != null)
		{
			Dictionary<string, int> dictionary;
			if (s_SteamLanguageMap == null)
			{
                                dictionary = new Dictionary<string, int>(13);
                                dictionary.Add("english", 0);
                                dictionary.Add("schinese", 1);
                                dictionary.Add("russian", 2);
                                dictionary.Add("brazilian", 3);
                                dictionary.Add("portuguese", 3);
                                dictionary.Add("german", 4);
                                dictionary.Add("spanish", 5);
                                dictionary.Add("french", 6);
                                dictionary.Add("italian", 7);
                                dictionary.Add("tchinese", 8);
                                dictionary.Add("japanese", 9);
                                dictionary.Add("koreana", 10);
                                dictionary.Add("polish", 11);
				s_SteamLanguageMap = dictionary;
			}
			int value;
			if (s_SteamLanguageMap.TryGetValue(text, out value))
			{
				switch (value)
				{
				case 0:
					return global::FTKHub.LanguageCode._en;
				case 1:
					return global::FTKHub.LanguageCode._zh_cn;
				case 2:
					return global::FTKHub.LanguageCode._ru;
				case 3:
					return global::FTKHub.LanguageCode._pt_br;
				case 4:
					return global::FTKHub.LanguageCode._de;
				case 5:
					return global::FTKHub.LanguageCode._es;
				case 6:
					return global::FTKHub.LanguageCode._fr;
				case 7:
					return global::FTKHub.LanguageCode._it;
				case 8:
					return global::FTKHub.LanguageCode._zh_tw;
				case 9:
					return global::FTKHub.LanguageCode._ja;
				case 10:
					return global::FTKHub.LanguageCode._ko;
				case 11:
					return global::FTKHub.LanguageCode._pl;
				}
			}
		}
		return global::FTKHub.LanguageCode._en;
	}

	public bool IsValidSaveFileName(string pSaveFileName)
	{
		// Match is case-insensitive because the input is upper-cased before the search. For
		// example, "pirates" becomes "PIRATES", which is in the list, so the result is true. Null
		// or empty input always returns false.
		if (_saveFileNames == null)
		{
                        List<string> list = new List<string>();
                        list.Add("DUNGEONCRAWL");
                        list.Add("FROSTADVENTURE");
                        list.Add("GRAVEROBBER");
                        list.Add("HILDEBRANTSCELLAR");
                        list.Add("KILLVEXOR");
                        list.Add("LOSTCIV");
                        list.Add("PIRATES");
                        list.Add("LOSTCIV");
			_saveFileNames = list;
		}
		return !string.IsNullOrEmpty(pSaveFileName) && _saveFileNames.IndexOf(pSaveFileName.ToUpper()) != -1;
	}

	private void Awake()
	{
	}

	public void ConsoleOutput(string _s)
	{
		m_DeveloperConsole.PrintToConsole(_s);
	}

	public void Initialize()
	{
		// Publishes this hub and other singletons as PlayMaker global variables, so FSMs can reach
		// them by name.
		FTKUtil.SetFSMGlobalGameObject("goFTKHub", base.gameObject);
		FTKUtil.SetFSMGlobalGameObject("goBattleStanceButtons", m_BattleStanceButtons);
		FTKUtil.SetFSMGlobalGameObject("goGameAlerts", m_GameAlerts);
		FTKUtil.SetFSMGlobalObject("compFTKHub", this);
		FTKUtil.SetFSMGlobalObject("compFTKFunc", FTKFunc.Instance);
		FTKUtil.SetFSMGlobalObject("TableManager", TableManager.Instance);
		FTKUtil.SetFSMGlobalGameObject("goTableManager", TableManager.Instance.gameObject);
		FTKUtil.SetFSMGlobalObject("compAudioManager", AudioManager.Instance);
		FTKUtil.SetFSMGlobalObject("compVisualParams", VisualParams.Instance);
		FTKUtil.SetFSMGlobalObject("compuiStartGame", uiStartGame.Instance);
		// Starts the web server. OnApplicationQuit stops it, and its callbacks reach the main
		// thread through QueueWebserverActionOnMainThread.
		MonoWebServer.Start();
		m_OverlayCamera.gameObject.SetActive(false);
		// Builds a culling mask by ORing one bit per layer index, so the overlay camera renders
		// only the Overlay, OverlayPlayer and OverlayEnemy layers that SetOverlayLayer assigns.
		m_OverlayCamera.cullingMask = (1 << LayerMask.NameToLayer("Overlay") | 1 << LayerMask.NameToLayer("OverlayPlayer") | 1 << LayerMask.NameToLayer("OverlayEnemy"));
		m_OverworldCamera.gameObject.SetActive(true);
		m_RtsCameraMouse = OverworldCamera.Instance.GetComponent<RtsCameraMouse>();
		DioramaManager.Instance.Initialize();
		// Activates the shared parent of the dummies and then hides each dummy individually.
		// m_Dummies must hold at least one element, or indexing [0] throws.
		m_Dummies[0].transform.parent.gameObject.SetActive(true);
		GameObject[] dummies = m_Dummies;
		foreach (GameObject gameObject in dummies)
		{
			gameObject.SetActive(false);
		}
		m_PlayersOverworldByFID = new Dictionary<FTKPlayerID, CharacterOverworld>();
		m_FoliageShaderSetup.enabled = false;
		m_SkipRound = false;
		if (Application.isPlaying && (bool)m_BakeRoot)
		{
			m_BakeRoot.gameObject.SetActive(false);
		}
		// Runs here so that _languageCodeString is set before any Localized or LocalizeString
		// lookup.
		SetLanguageCode();
		m_DeveloperConsole = GetComponent<DeveloperConsole>();
	}

	public FTKDict_UpgradeWorkshops GetUpgradeWorkshops()
	{
		return m_UpgradeWorkshops;
	}

	public uiEnemyHUD CreateEnemyHud()
	{
		// The HUD is parented without keeping its world position, its local transform is reset,
		// and it starts inactive so the caller decides when to show it.
		uiEnemyHUD uiEnemyHUD = UnityEngine.Object.Instantiate(m_EnemyHubPrefab, Vector3.zero, Quaternion.identity);
		uiEnemyHUD.transform.SetParent(m_EnemyHubTarget, false);
		uiEnemyHUD.transform.localPosition = Vector3.zero;
		uiEnemyHUD.transform.localScale = Vector3.one;
		uiEnemyHUD.gameObject.SetActive(false);
		return uiEnemyHUD;
	}

	public bool AnyControllersPluggedIn()
	{
		return ReInput.controllers.joystickCount > 0;
	}

	public void CheckDeleteSaveGame()
	{
		string resumeFilename = uiStartGame.Instance.GetResumeFilename();
		// Deletes the resume save only when a name exists, this client is master, the build is not
		// a development build, and the file is on disk.
		if (!string.IsNullOrEmpty(resumeFilename) && uiStartGame.Instance.IsMasterClient && !FTKVersion.Instance.m_IsDevelopment && File.Exists(resumeFilename))
		{
			GameLogic.DeleteSaveFile(resumeFilename);
		}
	}

	public void SendHWSpec()
	{
		uiStartGame.Instance.RPC("ShowInfoText", uiStartGame.Instance.IsMasterClient, SystemInfo.processorType, SystemInfo.processorFrequency, SystemInfo.processorCount, SystemInfo.graphicsDeviceName);
	}

	/// <summary>
	/// Switches from the character-creation screens into the overworld. It hides the start UI,
	/// destroys the creation avatars, starts the camera and foliage, and reveals hexes around each
	/// spawn. Only the master client starts GameFlowMC. Whether this is a loaded game decides the
	/// camera entry, the canvas alpha restore and whether per-run statistics are reset.
	/// </summary>
	public void EnterFahrul(bool _isLoadGame)
	{
		Debug.Log("EnterFahrul");
		Debug.Log("Game Params");
		foreach (FTK_gameParams.ID key in GameFlow.Instance.m_Rules.GetParams().Keys)
		{
			Debug.LogFormat("{0} = {1}", key, GameFlow.Instance.m_Rules.GetParams()[key]);
		}
		m_TimeOfDayProperties.UpdateLightingValues(GameLogic.Instance.GetGameDef().m_DayRounds);
		GameLogic.Instance.m_CurrentPlayer = GameFlowMC.Instance.m_PlayerCurrentTurn;
		AudioManager.Instance.AudioEvent("UnMute_All_Exploration_Audio", null);
		FTKInput.Instance.AssignKeyMouseButtons();
		GameLogic.Instance.m_GameAborted = false;
		uiPortraitHolderManager.Instance.gameObject.SetActive(true);
		SendHWSpec();
		GameLogic.Instance.m_FirstTurn = true;
		uiGameTrackerHUD.Instance.m_ConveyorBelt.BeginGame();
		FTKUI.Instance.FadeBlackToClear(null, true);
		uiStartGame.Instance.m_CreateCharacterRoot.gameObject.SetActive(false);
		uiStartGame.Instance.m_StoryIntroCycle.gameObject.SetActive(false);
		uiStartGame.Instance.gameObject.SetActive(false);
		RenderSettings.fog = false;
		OverworldCamera component = HudTextManager.Instance.m_OverWorldCamera.gameObject.GetComponent<OverworldCamera>();
		// Moves the chat box under the in-game HUD target, but only when the chat box exists.
		if ((bool)uiChatBox.Instance)
		{
			uiChatBox.Instance.transform.SetParent(uiHudButtonRoot.Instance.m_ChatBoxTarget, false);
			uiChatBox.Instance.transform.localPosition = Vector3.zero;
			uiChatBox.Instance.transform.localScale = Vector3.one;
		}
		foreach (uiQuickPlayerCreate cUI in uiStartGame.Instance.m_CreateUIs)
		{
			UnityEngine.Object.Destroy(cUI.m_Avatar.gameObject);
		}
		component.EnterGame(_isLoadGame);
		m_VegetationShaderGO.SetActive(true);
		m_FoliageShaderSetup.enabled = true;
		uiHudScroller.Instance.Init2();
		// Reveals tiles within the player reveal radius around each registered character's spawn
		// hex.
		foreach (CharacterOverworld characterOverworld in m_CharacterOverworlds)
		{
			characterOverworld.m_SpawnHex.CheckReveal(GameLogic.Instance.m_PlayerRevealRadius, false);
		}
		if (GameLogic.Instance.IsMasterClient)
		{
			GameFlowMC.Instance.BeginGame(_isLoadGame);
		}
		if (_isLoadGame)
		{
			uiCanvasGroupHideDuringSlot.SetAlpha(1f);
			uiCanvasGroupHideDuringSlot.SetInteractable(true);
		}
		FTKGameStats.Inst.Initialize();
		FTKGameStats.Inst.SendStartSession(null);
		uiEndTurnButton.Instance.gameObject.SetActive(true);
		// From here on, a controller that connects is routed by OnControllerConnected.
		ReInput.ControllerConnectedEvent += OnControllerConnected;
		if (!_isLoadGame)
		{
			StatsAchievements.StatsAchievements.ResetPerRunStatistics();
		}
		// Outside multiplayer the time scale comes from the options menu; in multiplayer it is
		// fixed at 1.
		if (GameLogic.Instance.m_GameMode != GameLogic.GameMode.Multiplayer)
		{
			Time.timeScale = uiOptionsMenu.Instance.InGameTimeScale;
		}
		else
		{
			Time.timeScale = 1f;
		}
		uiStartGame.Instance.m_FahrulEntered = true;
	}

	private void OnControllerConnected(ControllerStatusChangedEventArgs args)
	{
		// During the game, the new controller is added to every character whose controller-ID list
		// contains it. Before the game starts, it is added only while the creation screen is
		// active, and only to creation slots that belong to the local network player and claimed
		// that controller ID.
		if (uiStartGame.Instance.m_GameStarted)
		{
			foreach (CharacterOverworld characterOverworld in m_CharacterOverworlds)
			{
				if (characterOverworld.m_ControllerIDs.Contains(args.controllerId))
				{
					characterOverworld.m_RewiredPlayer.controllers.AddController(args.controllerType, args.controllerId, false);
				}
			}
		}
		else
		{
			if (!uiStartGame.Instance.m_CreateCharacterRoot.gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (uiQuickPlayerCreate cUI in uiStartGame.Instance.m_CreateUIs)
			{
				if (cUI.m_PhotonID == PhotonNetwork.player.ID && cUI.m_ClaimDevice.m_Type == AssignDevice.Type.Controller && cUI.m_ClaimDevice.ControllerID == args.controllerId)
				{
					cUI.m_RewiredPlayer.controllers.AddController(args.controllerType, args.controllerId, false);
				}
			}
		}
	}

	public CharacterOverworld CreatePlayerDeserialize(int _turnIndex, int _photonID, string _playerName, int _classID, int _bigIndex, int _smallIndex, Color _mainColor, Color _skinColor, Color _hairColor, bool _onlyLocalPlayer, FTK_playerGameStart.SkinType _skinType, FTK_customizeHelmet.ID _helmetID, FTK_customizeBackpack.ID _backpackID, FTK_customizeArmor.ID _armorID)
	{
		// Instantiates the player over the network, passing all appearance and turn data as
		// instantiation data. The position of each value in this array must stay matched to the
		// code that reads it on each client. The leading true sits where
		// NetworkInstantisateMiniHex puts false.
		GameObject gameObject = PhotonNetwork.Instantiate(m_PlayerPrefab.name, Vector3.zero, Quaternion.identity, 0, new object[] { true, _turnIndex, _photonID, _playerName, _classID, _bigIndex, _smallIndex, _mainColor, _skinColor, _hairColor, _onlyLocalPlayer, _skinType, _helmetID, _backpackID, _armorID });
		return gameObject.GetComponent<CharacterOverworld>();
	}

	public void RegisterPlayerOverworld(CharacterOverworld _co)
	{
		// The indexer overwrites an existing entry for the same player ID instead of throwing, but
		// the list Add below still appends a second copy.
		m_PlayersOverworldByFID[_co.m_FTKPlayerID] = _co;
		m_CharacterOverworlds.Add(_co);
	}

	public void DeregisterPlayerOverworld(CharacterOverworld _co)
	{
		Debug.Log("Deregistering " + _co.name);
		// Removes the character only from the list, which is what the party loops and turn-index
		// lookups use. The ID dictionary entry stays.
		m_CharacterOverworlds.Remove(_co);
	}

	/// <summary>
	/// Returns null if Initialize has not created the dictionary yet or if the ID is unknown.
	/// </summary>
	public CharacterOverworld GetCharacterOverworldByFID(FTKPlayerID fid)
	{
		if (m_PlayersOverworldByFID != null && m_PlayersOverworldByFID.ContainsKey(fid))
		{
			return m_PlayersOverworldByFID[fid];
		}
		return null;
	}

	/// <summary>
	/// Linear scan that returns the first character with that turn index, or null.
	/// </summary>
	public CharacterOverworld GetCOWByTurnIndex(int _turnIndex)
	{
		foreach (CharacterOverworld characterOverworld in m_CharacterOverworlds)
		{
			if (characterOverworld.m_FTKPlayerID.TurnIndex == _turnIndex)
			{
				return characterOverworld;
			}
		}
		return null;
	}

	public bool AnyPlayersInDungeon()
	{
		foreach (CharacterOverworld characterOverworld in m_CharacterOverworlds)
		{
			if (characterOverworld.IsInDungeon())
			{
				return true;
			}
		}
		return false;
	}

	public bool AnyDeadPlayers()
	{
		foreach (CharacterOverworld characterOverworld in m_CharacterOverworlds)
		{
			if (characterOverworld.m_WaitForRespawn)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True only when every character is waiting to respawn and none has a sanctum. For example,
	/// two dead players where one has a sanctum gives false. An empty list gives true.
	/// </summary>
	public bool IsPartyDead()
	{
		foreach (CharacterOverworld characterOverworld in m_CharacterOverworlds)
		{
			if (!characterOverworld.m_WaitForRespawn || characterOverworld.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
			{
				return false;
			}
		}
		return true;
	}

	public Transform CreateLootDisplayObject(FTK_itembase.ID _item)
	{
		// Uses a cached item prefab when one exists. Otherwise it falls back to the missing-item
		// prefab, which is also moved onto the Overlay layer.
		GameObject gameObject = GameCache.Cache.Items.Get(_item);
		if (gameObject != null)
		{
			GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject);
			FTKUtil.SetLightProbe(gameObject2, false);
			return gameObject2.transform;
		}
		GameObject gameObject3 = UnityEngine.Object.Instantiate(m_MissingItemPrefab);
		SetOverlayLayer(gameObject3);
		return gameObject3.transform;
	}

	public FTK_itembase.ID GetWeightedDropItem(FTK_itembase.ObjectType _cat, int _level, bool _endDungeon)
	{
		// Keeps only items of the category that are droppable, unlocked, allowed at the end of a
		// dungeon when that applies, not excluded by the game definition, and within their level
		// range. For example, with _level 5 an item whose range is 3 to 8 passes and one whose
		// range is 6 to 10 does not.
		List<FTK_itembase> itemsByType = GameCache.Cache.Items.GetItemsByType(_cat);
		List<FTK_itembase> list = new List<FTK_itembase>();
		GameDefinition gameDef = GameLogic.Instance.GetGameDef();
		foreach (FTK_itembase item in itemsByType)
		{
			if (item.m_Dropable)
			{
				FTK_itembase.ID iD = FTK_itembase.GetEnum(item.m_ID);
				if (FTK_itemsDB.GetDB().IsItemUnlocked(iD) && (!_endDungeon || !item.m_FilterEndDungeon) && (gameDef.m_DontDropItems == null || !gameDef.m_DontDropItems.Contains(iD)) && _level >= item.m_MinLevel && _level <= item.m_MaxLevel)
				{
					bool flag = true;
					// Only the artifact that is picked is added to the active set. An artifact
					// already active is skipped, so each can drop at most once.
					if (item.m_ItemRarity == FTK_itemRarityLevel.ID.artifact)
					{
						FTK_itembase.ID item2 = FTK_itembase.GetEnum(item.m_ID);
						if (GameLogic.Instance.m_TownManager.m_ActiveArtifactItems.Contains(item2))
						{
							flag = false;
						}
					}
					if (flag)
					{
						list.Add(item);
					}
				}
			}
		}
		if (list.Count > 0)
		{
			// Picks one item ID string at random, weighted by the array built from the candidates.
			object[] array = GameLogic.BuildItemStringWeightArray(list);
			string text = FTKUtil.RandomStringWeighted(null, array).ToString();
			FTK_itembase.ID picked = FTK_itembase.GetEnum(text);
			if (FTK_itembase.GetItemBase(picked).m_ItemRarity == FTK_itemRarityLevel.ID.artifact)
			{
				GameLogic.Instance.m_TownManager.m_ActiveArtifactItems.Add(picked);
			}
			return picked;
		}
		// Reached when no candidate survives the filters; the caller receives ID.None.
		Debug.Log("Error - not enough items of type " + _cat.ToString().ToUpper());
		return FTK_itembase.ID.None;
	}

	public string GetItemDisplayName(FTK_itembase.ID _itemType)
	{
		if (_itemType == FTK_itembase.ID.None)
		{
			return string.Empty;
		}
		return FTK_itembase.GetItemBase(_itemType).GetLocalizedName();
	}

	public void TallyPartyGoldStatistic()
	{
		int num = 0;
		// Sums the gold of each registered character into one statistic value. For example, gold
		// of 10, 25 and 0 gives 35.
		foreach (CharacterOverworld characterOverworld in m_CharacterOverworlds)
		{
			num += characterOverworld.m_CharacterStats.m_Gold;
		}
		StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_GOLD_WALLET, num);
	}

	public void AddItemsToBackpack(CharacterOverworld cow)
	{
		cow.AddAllItemsToBackpack();
	}

	public void AddItemsOfTypeToBackpack(CharacterOverworld cow, FTK_itembase.ObjectType pType)
	{
		cow.AddAllItemsOfTypeToBackpack(pType);
	}

	public void AddDLCItemsToBackpack(CharacterOverworld cow, FTK_dlc.ID pDLC)
	{
		cow.AddAllDLCItemsToBackpack(pDLC);
	}

	public void AddConsumableItemsToBackpack(CharacterOverworld cow, int pCount)
	{
		cow.AddAllConsumablesToBackpack(pCount);
	}

	public void HudTextManager_SpawnOverlay(Vector3 _wpos, string _string, HudTextManager.HudTextID _type, FTK_proficiencyTable.ID _profID = FTK_proficiencyTable.ID.None)
	{
		HudTextManager.Instance.SpawnOverlay(_wpos, _string, _type, _profID);
	}

	public void SetAnimTrigger(int _index, string _triggerName)
	{
		CharacterTriggerSetter characterTriggerSetter = null;
		// An index of -1 selects the enemy trigger setter that SetEnemyController fetched. Any
		// other value indexes the player setters.
		characterTriggerSetter = ((_index != -1) ? m_PlayerTriggerSetters[_index] : m_EnemyTriggerSetter);
		characterTriggerSetter.SetTrigger(_triggerName);
	}

	public void SetEnemyController()
	{
		// Reads the enemy controller from the PlayMaker global "compEnemyController", so an FSM
		// must have set that global first.
		FsmObject fsmObject = FsmVariables.GlobalVariables.GetFsmObject("compEnemyController");
		m_EnemyTriggerSetter = (CharacterTriggerSetter)fsmObject.Value;
	}

	private static void SetActiveRecursive(GameObject _go, bool _on)
	{
		_go.SetActive(_on);
		for (int i = 0; i < _go.transform.childCount; i++)
		{
			SetActiveRecursive(_go.transform.GetChild(i).gameObject, _on);
		}
	}

	public void DisableAllDummies()
	{
		GameObject[] dummies = m_Dummies;
		foreach (GameObject gameObject in dummies)
		{
			gameObject.SetActive(false);
		}
	}

	public void ResetAllDummiesCombat()
	{
		GameObject[] dummies = m_Dummies;
		foreach (GameObject gameObject in dummies)
		{
			// Ends combat on each dummy's CharacterDummy component before hiding it. Every dummy
			// must carry that component.
			CharacterDummy component = gameObject.GetComponent<CharacterDummy>();
			component.CombatFinished();
			component.gameObject.SetActive(false);
		}
	}

	public int GetTotalPartyItems(FTK_itembase.ID _item)
	{
		int num = 0;
		foreach (CharacterOverworld characterOverworld in m_CharacterOverworlds)
		{
			// Counts only backpack contents, not other inventory containers.
			num += characterOverworld.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, _item);
		}
		return num;
	}

	public Weapon CreateWeapon(Weapon _weaponPrefab)
	{
		Weapon weapon = UnityEngine.Object.Instantiate(_weaponPrefab);
		AudioManager.Instance.AssignWeaponImpactSound(weapon);
		return weapon;
	}

	/// <summary>
	/// Returns the object that holds the Weapon component, not the prefab root. Lookups fall back
	/// from the cached item to the unarmed weapon whose name equals the ID's enum name, and then to
	/// the first unarmed weapon. That last fallback needs m_UnarmedWeapons to be non-empty.
	/// </summary>
	public GameObject CreateWeapon(FTK_itembase.ID _weaponID)
	{
		GameObject gameObject = GameCache.Cache.Items.Get(_weaponID);
		if (gameObject != null)
		{
			Transform transform = UnityEngine.Object.Instantiate(gameObject.transform);
			Weapon componentInChildren = transform.GetComponentInChildren<Weapon>();
			AudioManager.Instance.AssignWeaponImpactSound(componentInChildren, _weaponID);
			// When the Weapon sits on a child, the child is detached and the wrapper root is
			// destroyed, so only the weapon object survives at unit scale.
			if (transform != componentInChildren.transform)
			{
				componentInChildren.transform.parent = null;
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			componentInChildren.transform.localScale = Vector3.one;
			return componentInChildren.gameObject;
		}
		for (int i = 0; i < m_UnarmedWeapons.Count; i++)
		{
			if (m_UnarmedWeapons[i].name == _weaponID.ToString())
			{
				Transform transform2 = UnityEngine.Object.Instantiate(m_UnarmedWeapons[i].transform);
				Weapon componentInChildren2 = m_UnarmedWeapons[i].GetComponentInChildren<Weapon>();
				AudioManager.Instance.AssignWeaponImpactSound(componentInChildren2, _weaponID);
				return transform2.gameObject;
			}
		}
		Debug.Log("Cannot find weapon " + _weaponID.ToString());
		Transform transform3 = UnityEngine.Object.Instantiate(m_UnarmedWeapons[0].transform);
		Weapon componentInChildren3 = m_UnarmedWeapons[0].GetComponentInChildren<Weapon>();
		AudioManager.Instance.AssignWeaponImpactSound(componentInChildren3, _weaponID);
		return transform3.gameObject;
	}

	/// <summary>
	/// Uses the same detach-and-destroy-root approach as CreateWeapon, but returns null when no
	/// cached prefab exists.
	/// </summary>
	public GameObject CreateShield(FTK_itembase.ID _shieldID)
	{
		GameObject gameObject = GameCache.Cache.Items.Get(_shieldID);
		if (gameObject != null)
		{
			Transform transform = UnityEngine.Object.Instantiate(gameObject.transform);
			Shield componentInChildren = transform.GetComponentInChildren<Shield>();
			if (componentInChildren.transform != transform)
			{
				componentInChildren.transform.SetParent(null);
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			componentInChildren.transform.localScale = Vector3.one;
			return componentInChildren.gameObject;
		}
		return null;
	}

	public GameObject CreateHelmet(FTK_itembase.ID _helmetID)
	{
		GameObject gameObject = GameCache.Cache.Items.Get(_helmetID);
		if (gameObject != null)
		{
			Transform transform = UnityEngine.Object.Instantiate(gameObject.transform);
			Helmet componentInChildren = transform.GetComponentInChildren<Helmet>();
			if (componentInChildren.transform != transform)
			{
				componentInChildren.transform.SetParent(null);
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			componentInChildren.transform.localScale = Vector3.one;
			return componentInChildren.gameObject;
		}
		return null;
	}

	public static void SetGreyScaleLayer(GameObject _go)
	{
		_go.layer = LayerMask.NameToLayer("GreyScale");
		for (int i = 0; i < _go.transform.childCount; i++)
		{
			SetGreyScaleLayer(_go.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Assigns the layer recursively to the object and all of its children. A flag of 0 means
	/// Overlay, 1 means OverlayPlayer, and any other value means OverlayEnemy. These are the three
	/// layers in the overlay camera's culling mask.
	/// </summary>
	public static void SetOverlayLayer(GameObject _go, int _flag = 0)
	{
		if (_go == null)
		{
			return;
		}
		if (_go.name == "Enemy Dummy")
		{
			Debug.Log(string.Empty);
		}
		if (_flag == 0)
		{
			_go.layer = LayerMask.NameToLayer("Overlay");
		}
		else if (_flag == 1)
		{
			_go.layer = LayerMask.NameToLayer("OverlayPlayer");
		}
		else
		{
			_go.layer = LayerMask.NameToLayer("OverlayEnemy");
		}
		for (int i = 0; i < _go.transform.childCount; i++)
		{
			SetOverlayLayer(_go.transform.GetChild(i).gameObject, _flag);
		}
	}

	public static void SetOverworldLayer(GameObject _go)
	{
		if (_go == null)
		{
			return;
		}
		_go.layer = LayerMask.NameToLayer("Overworld");
		for (int i = 0; i < _go.transform.childCount; i++)
		{
			SetOverworldLayer(_go.transform.GetChild(i).gameObject);
		}
	}

	public static void SetEncounterLayer(GameObject _go)
	{
		if (_go == null)
		{
			return;
		}
		_go.layer = LayerMask.NameToLayer("Encounter");
		for (int i = 0; i < _go.transform.childCount; i++)
		{
			SetEncounterLayer(_go.transform.GetChild(i).gameObject);
		}
	}

	public void PlayVictoryCameraCut()
	{
		CameraCutManager.Instance.PlayCameraCutSequence("Victory", null, true);
	}

	public GameObject GetDummy(string _dummy)
	{
		GameObject[] dummies = m_Dummies;
		foreach (GameObject gameObject in dummies)
		{
			if (gameObject.name == _dummy)
			{
				return gameObject;
			}
		}
		return null;
	}

	public void StartMovementFSM()
	{
		// Starts the local movement FSM and then tells every other client to do the same through
		// an RPC.
		m_Movement.SendEvent("startTurn");
		GameFlow.Instance.RPCAllButSelf("OnTurnStartMovementRPC", null);
	}

	public void TempCombatCycleEnd()
	{
		EncounterSessionMC.Instance.RPC("CombatCycleEnd", null);
	}

	public void DestroyPlayerMainHud(uiPlayerMainHud _phud)
	{
		UnityEngine.Object.Destroy(_phud.gameObject);
	}

	public uiPlayerMainHud CreatePlayerMainHud(FTKPlayerID _fid)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(m_PlayerHudPrefab);
		gameObject.transform.SetParent(m_PlayerHudTarget, false);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		uiPlayerMainHud component = gameObject.GetComponent<uiPlayerMainHud>();
		component.m_Cow = GetCharacterOverworldByFID(_fid);
		// Passing true also includes inactive children, so hidden buttons are bound to this HUD as
		// well.
		uiFTKHudButton[] componentsInChildren = gameObject.GetComponentsInChildren<uiFTKHudButton>(true);
		foreach (uiFTKHudButton uiFTKHudButton in componentsInChildren)
		{
			uiFTKHudButton.SetHudOwner(component);
		}
		uiHudScroller.Instance.Init(component);
		return component;
	}

	public void NetworkInstantisateMiniHex(GameObject _prefab, GameObject _hexland, object[] _additionalParams = null)
	{
		NetworkInstantisateMiniHex(_prefab.name, _hexland, _additionalParams);
	}

	/// <summary>
	/// Builds instantiation data by putting [false, parent index, hex index] in front of any extra
	/// parameters. For example, two extra values give a five-element array. The object is created
	/// as a room-owned scene object at the hex position, and its state is then deserialized through
	/// an RPC.
	/// </summary>
	public void NetworkInstantisateMiniHex(string _prefabName, GameObject _hexland, params object[] _additionalParams)
	{
		HexLand component = _hexland.GetComponent<HexLand>();
		object[] array = new object[3] { false, component.m_ParentIndex, component.m_Index };
		int num = ((_additionalParams != null) ? _additionalParams.Length : 0);
		object[] array2 = new object[array.Length + num];
		array.CopyTo(array2, 0);
		if (num > 0)
		{
			_additionalParams.CopyTo(array2, array.Length);
		}
		GameObject gameObject = PhotonNetwork.InstantiateSceneObject(_prefabName, _hexland.transform.position, Quaternion.identity, 0, array2);
		gameObject.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
	}

	public void NetworkInstantisateMarker()
	{
		PhotonNetwork.InstantiateSceneObject("HexGenMarker", Vector3.zero, Quaternion.identity, 0, null);
	}

	public void SetLanguageCode()
	{
		// Language order: the saved preference first, then the platform's language when playing
		// and the platform is initialized, then "_en". A stored value that does not parse as a
		// LanguageCode also falls back to _en.
		string @string = PlayerPrefs.GetString("Language");
		if (string.IsNullOrEmpty(@string))
		{
			if (Application.isPlaying && PublishPlatform.Instance.IsInitialized())
			{
				@string = PublishPlatform.Instance.GetFTKLanguageCode().ToString();
			}
			else
			{
				@string = "_en";
			}
		}
		if (!string.IsNullOrEmpty(@string))
		{
			try
			{
				m_Language = (LanguageCode)Enum.Parse(typeof(LanguageCode), @string);
			}
			catch (ArgumentException)
			{
				Debug.Log("Incorrect Language code");
				m_Language = LanguageCode._en;
			}
		}
		_languageCodeString = GetLanguageCodeString(m_Language);
	}

	private string _languageCodeString { get; set; }

	private string GetLanguageCodeString(LanguageCode _code)
	{
		// Drops the leading underscore and turns the remaining underscores into hyphens. For
		// example, _zh_cn becomes "zh-cn" and _en becomes "en". The result is used as the table
		// column name.
		string text = _code.ToString().Substring(1);
		return text.Replace("_", "-");
	}

	public bool IsAsianLanguage()
	{
		return m_Language == LanguageCode._zh_cn || m_Language == LanguageCode._zh_tw || m_Language == LanguageCode._ja || m_Language == LanguageCode._ko;
	}

	public bool IsSimpifiedChinese()
	{
		return m_Language == LanguageCode._zh_cn;
	}

	private static string LocalizeRelease(IGoogle2uRow _irow)
	{
		// Reads the current language column. If that text is empty and the language is not
		// English, it returns the English column instead.
		string text = _irow.GetStringData(Instance._languageCodeString);
		if (string.IsNullOrEmpty(text) && Instance.m_Language != LanguageCode._en)
		{
			return _irow.GetStringData(Instance.GetLanguageCodeString(LanguageCode._en));
		}
		return text;
	}

	/// <summary>
	/// When the key has no row, the key itself is returned.
	/// </summary>
	public static string Localized<T>(string _s) where T : IGoogle2uDB
	{
		IGoogle2uRow genRow = GetTableInstance<T>().GetGenRow(_s);
		if (genRow != null)
		{
			return LocalizeRelease(genRow);
		}
		return _s;
	}

	public static string Localized<T>(Enum _s) where T : IGoogle2uDB
	{
		IGoogle2uRow genRow = GetTableInstance<T>().GetGenRow(_s.ToString());
		if (genRow != null)
		{
			return LocalizeRelease(genRow);
		}
		return _s.ToString();
	}

	/// <summary>
	/// Unlike the generic overloads, these return the table type's name when the key has no row.
	/// </summary>
	public static string Localized(Type _t, string _s)
	{
		IGoogle2uRow genRow = GetTableInstance(_t).GetGenRow(_s);
		if (genRow != null)
		{
			return LocalizeRelease(genRow);
		}
		return _t.Name;
	}

	public static string Localized(Type _t, Enum _s)
	{
		IGoogle2uRow genRow = GetTableInstance(_t).GetGenRow(_s.ToString());
		if (genRow != null)
		{
			return LocalizeRelease(genRow);
		}
		return _t.Name;
	}

	public static string LocalizeString(string _table, string _text)
	{
		// The table type is found by its full name "Google2u.Text" plus _table, so _table must
		// name an existing generated Text table. If no text is found in either the current
		// language or English, the key is returned with "# Not Localized #" appended.
		Type type = Type.GetType("Google2u.Text" + _table);
		IGoogle2uDB tableInstance = GetTableInstance(type);
		IGoogle2uRow genRow = tableInstance.GetGenRow(_text);
		string text = null;
		if (genRow != null)
		{
			text = genRow.GetStringData(Instance._languageCodeString);
			if (string.IsNullOrEmpty(text) && Instance.m_Language != LanguageCode._en)
			{
				text = genRow.GetStringData(Instance.GetLanguageCodeString(LanguageCode._en));
			}
		}
		if (string.IsNullOrEmpty(text))
		{
			return _text.ToString() + "# Not Localized #";
		}
		return text;
	}

	public GameObject GetEnemyPrefab(string _enemyType)
	{
		GameObject gameObject = null;
		FTK_enemyCombatDB fTK_enemyCombatDB = TableManager.Instance.Get<FTK_enemyCombatDB>();
		FTK_enemyCombat entryByStringID = fTK_enemyCombatDB.GetEntryByStringID(_enemyType);
		// Uses the database asset only when both the entry and its asset exist. Otherwise it logs
		// a warning and returns the hub's default enemy.
		if (entryByStringID != null && entryByStringID.m_EnemyAsset != null)
		{
			gameObject = entryByStringID.m_EnemyAsset.gameObject;
			return gameObject;
		}
		Debug.LogWarning("Cannot find enemy '" + _enemyType + "', using default.");
		return Instance.m_DefaultEnemy;
	}

	public void Update()
	{
		// Moves pending actions into a second list under the lock and then runs them after
		// releasing it, so other threads are not blocked while actions run. Actions queued during
		// the run wait in _webserverActions until the next Update.
		lock (_webserverActions)
		{
			_currentWebserverActions.AddRange(_webserverActions);
			_webserverActions.Clear();
		}
		foreach (Action action in _currentWebserverActions)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		_currentWebserverActions.Clear();
	}

	public static void QueueWebserverActionOnMainThread(Action action)
	{
		// Producer side of the queue that Update drains. It locks the same list and is callable
		// from any thread, but it relies on Instance resolving to the hub.
		Monitor.Enter(Instance._webserverActions);
		try
		{
			Instance._webserverActions.Add(action);
		}
		finally
		{
			Monitor.Exit(Instance._webserverActions);
		}
	}

	private void OnApplicationQuit()
	{
		MonoWebServer.Stop();
	}

	public void PlayAKSound()
	{
		AkSoundEngine.PostEvent("Play", base.gameObject);
	}

	public void ReleaseAllPhotonView()
	{
		PhotonNetwork.DestroyAll();
	}

	public void AdvanceRound()
	{
		// The flag is set before ending the turn, so it is already true when the turn-end logic
		// runs.
		m_SkipRound = true;
		EndTurn();
	}

	public void EndTurn()
	{
		Movement.Instance.ClearAllPaths();
		// The signal depends on the movement FSM's state: "forceEndTurn" when Tracking, "Continue"
		// when NoMoreActions, and "EndTurnImmediate" to the OnStopAtHex sub-FSM. In any other
		// state nothing is sent and the state is only logged.
		if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
		{
			Movement.Instance.m_MovementFSM.SendEvent("forceEndTurn");
		}
		else if (Movement.Instance.m_MovementFSM.ActiveStateName == "NoMoreActions")
		{
			Movement.Instance.m_MovementFSM.SendEvent("Continue");
		}
		else
		{
			Fsm currentSubFSM = FTKUtil.GetCurrentSubFSM(Movement.Instance.m_MovementFSM);
			if (currentSubFSM.Name == "OnStopAtHex")
			{
				currentSubFSM.Event("EndTurnImmediate");
			}
			else
			{
				Debug.LogFormat("Movement's current state is {0}, cannot end turn.", Movement.Instance.m_MovementFSM.ActiveStateName);
			}
		}
	}

	public void SpawnDebugMarker(Vector3 _pos)
	{
		if (!m_MarkerSpawned)
		{
			UnityEngine.Object.Instantiate(m_DebugMaker, _pos, Quaternion.identity);
		}
	}

	/// <summary>
	/// True when no registered character uses the mouse, which includes an empty party.
	/// </summary>
	public bool IsAllController()
	{
		foreach (CharacterOverworld characterOverworld in m_CharacterOverworlds)
		{
			if (characterOverworld.m_IsUseMouse)
			{
				return false;
			}
		}
		return true;
	}

	public FTKPlayerID GetNextPlayer(FTKPlayerID _player)
	{
		CharacterOverworld cow = _player.GetCow();
		int i = 0;
		// Finds the index of the given player's character, then steps to the next index and wraps
		// around. For example, with three characters and the player at index 2, (2 + 1) % 3 = 0
		// returns the first character.
		for (i = 0; i < m_CharacterOverworlds.Count && !(cow == m_CharacterOverworlds[i]); i++)
		{
		}
		int index = (i + 1) % m_CharacterOverworlds.Count;
		return m_CharacterOverworlds[index].m_FTKPlayerID;
	}

	private static IGoogle2uDB GetTableInstance<T>() where T : IGoogle2uDB
	{
		// Calls the table type's static Instance getter through reflection, so T must expose a
		// public static Instance property.
		return (IGoogle2uDB)typeof(T).GetMethod("get_Instance").Invoke(null, null);
	}

	private static IGoogle2uDB GetTableInstance(Type _t)
	{
		return (IGoogle2uDB)_t.GetMethod("get_Instance").Invoke(null, null);
	}
}
