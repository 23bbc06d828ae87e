/*
 * Runs the start screen and the whole pre-game flow. It gets a Steam auth ticket and connects to
 * Photon, creates or joins a room, tracks who is waiting, and lets players claim character slots
 * before handing off into the game. A PlayMaker FSM (m_FSM) sequences the screens: Photon
 * callbacks and coroutines here send it events such as "Continue", "ShowLobby" and
 * "NewGameLoadScene". On the master, ShowCreateCharacter syncs start values and builds or loads
 * the map. Once all are ready, EnterFahrul leads through EnterFahrulRPC and StartGame, then a
 * CreatePlayerFinishedRPC chain, AllCowsCreated and EnterGameRPC. Shared state lives in
 * m_CreateUIs (sorted by turn index), m_PotentialPlayers and m_UniqueClients; static flags carry a
 * direct-join request across a restart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class uiStartGame : FTKNetworkMC, OnOffManager.ISingleton
{
	/// <summary>
	/// One entry per Photon player seen in the room. m_Include marks whether that player gets a
	/// character slot; entries with m_Include false are removed and disconnected by
	/// TrimPotentialPlayers.
	/// </summary>
	public class PotentialPlayers
	{
		public int m_PhotonPlayerID;

		public string m_PlayerName;

		public bool m_Include;
	}

	/// <summary>
	/// LoadGame resumes a run from m_LoadFileName through LoadGame. LoadMap is stored by SetLoadMap
	/// but LoadGame only logs an error for it. NewGame is the default, and ShowCreateCharacter
	/// generates a fresh map for it.
	/// </summary>
	public enum StartMode
	{
		NewGame,
		LoadMap,
		LoadGame
	}

	/// <summary>
	/// Passed to LoadGame and on to GameSerialize.Load; LoadGameFinished is the handler used on the
	/// resume path.
	/// </summary>
	public delegate void OnLoadGameFinishedDelegate(GameSerialize _gs);

	/// <summary>
	/// Per-mode suffixes that GetSaveFileFullName appends to a game definition's save file name;
	/// MigrateSaveFiles2 reads those files and renames them to ".run".
	/// </summary>
	public static string SAVE_NAME_SOLO = "solo.bin";

	public static string SAVE_NAME_LMP = "local.bin";

	public static string SAVE_NAME_OMP = "online.bin";

	public static string SAVE_PATH = "save";

	public static string MOD_PATH = "mod";

	/// <summary>
	/// A relative prefix ("save" plus separator), unlike GetSavePathSlash, which is rooted at
	/// Application.persistentDataPath.
	/// </summary>
	public static string SAVE_PATH_SLASH = SAVE_PATH + FileSystemHelper.DS;

	public StartGameFE.MainScreen m_MainScreen;

	public StartGameFE.GameConfig m_GameConfig;

	public StartGameFE.HouseRule m_HouseRule;

	public StartGameFE.WaitingRoom m_WaitRoom;

	public StartGameFE.uiLoreStore m_LoreStore;

	public StartGameFE.Lobby m_Lobby;

	public StartGameFE.ResumeBrowser m_ResumeBrowser;

	public uiScreen m_BetaDisclamer;

	public uiScreen m_PrepareToDie;

	[SerializeField]
	private Text _prepareToDieTitle;

	[SerializeField]
	private Text _prepareToDieBody;

	public Transform m_ChatBoxTarget;

	public uiChatBox m_ChatBoxPrefab;

	public uiCharacterCreateRoot m_CreateCharacterRoot;

	public Transform m_GeneratingMap;

	public Transform m_EnterFahrulButton;

	public FTKSelectable m_RandomizePartyButton;

	public FTKSelectable m_BackToStartButton;

	public bool m_FindBestServer;

	public bool m_ConnectToSpecifcServer;

	/// <summary>
	/// Used only when m_ConnectToSpecifcServer is set. JoinGameDirect overwrites it with the
	/// invite's region.
	/// </summary>
	public CloudRegionCode m_SpecificServer = CloudRegionCode.us;

	/// <summary>
	/// Passed as the game version to every Photon connect call in this class.
	/// </summary>
	public string m_GameVersion = "1.0";

	public float m_FadeTime = 0.5f;

	/// <summary>
	/// Seconds that WaitingForWebMessage waits for a server warning before sending "ShowLobby"
	/// anyway.
	/// </summary>
	public float m_WebMessageTimeout = 3f;

	public bool m_JoiningDirect;

	public uiStoryIntroCycle m_StoryIntroCycle;

	public RawImage m_AttractorVideoScreen;

	public PlayMakerFSM m_FSM;

	public FTKTimer m_RefreshListTimer;

	public Text m_ConnectingToServerText;

	public RegionCodeLookup m_RegionCodeLookup;

	/// <summary>
	/// Maps each game mode to the localisation key of its button label.
	/// </summary>
	[NonSerialized]
	public Dictionary<GameLogic.GameMode, string> m_GameModeNames = new Dictionary<GameLogic.GameMode, string>
	{
		{
			GameLogic.GameMode.SinglePlayer,
			"STR_buttonSolo"
		},
		{
			GameLogic.GameMode.Multiplayer,
			"STR_buttonOnlineCoop"
		},
		{
			GameLogic.GameMode.LocalMultiplayer,
			"STR_buttonLocalCoop"
		}
	};

	/// <summary>
	/// When true, solo and local co-op still connect to Photon and create a room (see
	/// _OnJoinedLobby). When false, OnResumeGame2 disconnects if needed and creates an offline room
	/// instead.
	/// </summary>
	public bool m_UseOnlineSinglePlayer = true;

	/// <summary>
	/// Lets Update make its one-time scene-entry decision on the first frame and return before any
	/// other per-frame work.
	/// </summary>
	private bool m_FirstFrame = true;

	/// <summary>
	/// Full path picked by GenerateResumeFilename; empty until that runs.
	/// </summary>
	[NonSerialized]
	public string m_ResumeFilename = string.Empty;

	[NonSerialized]
	public uiStartGame.StartMode m_StartMode;

	private string m_LoadFileName;

	[NonSerialized]
	public bool m_GameStarted;

	[NonSerialized]
	public bool m_FahrulEntered;

	private bool m_MapReady;

	[NonSerialized]
	public GameSerialize m_GameSerialize;

	/// <summary>
	/// Number of character slots for this game. The master sends it to everyone through
	/// SyncStartGameValues. It bounds slot claiming, the inclusion of new players in the waiting
	/// room, and the single-player wait in FlashGeneratingMapCoroutine.
	/// </summary>
	[NonSerialized]
	[ExplicitSync]
	public int m_ActualMaxCharCount;

	[NonSerialized]
	public SelectScreenCamera.DioramaType m_DioramaType;

	/// <summary>
	/// Backing field for Instance, set in InitializeSingleton. Static members and RPC handlers
	/// reach the live screen through it.
	/// </summary>
	private static uiStartGame guiStartGame;

	[NonSerialized]
	public uiButtonPromptTag.ControllerModel m_PromptControllerModel;

	[NonSerialized]
	public ControllerType m_PromptControllerType = ControllerType.Mouse;

	/// <summary>
	/// True when a saved run is being loaded. It switches slot handling from creating panels on
	/// claim to reusing panels built from the save, and decides how AllCowsCreated enters the game.
	/// </summary>
	[NonSerialized]
	[ExplicitSync]
	public bool m_IsResuming;

	[NonSerialized]
	public bool m_IsResumingAutoSave;

	[NonSerialized]
	[ExplicitSync]
	public TimeOfDayProperties.TimeOfDay m_ResumeTOD;

	[NonSerialized]
	[ExplicitSync]
	public string m_GameDefName;

	/// <summary>
	/// Character-creation panels kept in ascending m_TurnIndex order by RegisterUI. List positions
	/// act as slot numbers for GetNextUnclaimSlot, SwapCreateUIRPC and the player-creation chain.
	/// </summary>
	[NonSerialized]
	public List<uiQuickPlayerCreate> m_CreateUIs = new List<uiQuickPlayerCreate>();

	[NonSerialized]
	public List<PotentialPlayers> m_PotentialPlayers = new List<PotentialPlayers>();

	/// <summary>
	/// Photon IDs of everyone in the room when character creation began. EnterGameClientCR waits
	/// until this many EnterGameSync ready signals have arrived.
	/// </summary>
	[NonSerialized]
	public List<int> m_UniqueClients = new List<int>();

	[NonSerialized]
	public bool m_JoiningOnlineGame;

	/// <summary>
	/// Static, together with gJoinDirectRegion and gRestartJoinGame, so a join target set by
	/// OnLobbyEnter survives the game restart; Start and Update read and clear the flag on the
	/// fresh screen.
	/// </summary>
	public static string gJoinDirectRoomName;

	[NonSerialized]
	public string m_RoomID = string.Empty;

	private static bool m_requestedDeliveries = false;

	private string m_WebMessage = string.Empty;

	[NonSerialized]
	public bool m_HasCustomSkin;

	[NonSerialized]
	public bool m_HasCustomHelmet;

	[NonSerialized]
	public bool m_HasCustomBackpack;

	/// <summary>
	/// Set in _OnJoinedRoom and cleared in OnLeftRoom. OnPhotonPlayerDisconnected uses it to tell
	/// the host's handling from a client's.
	/// </summary>
	private bool m_ThisIsClient;

	/// <summary>
	/// Master's Photon ID, recorded by clients so they react only when the host leaves.
	/// </summary>
	private int m_MasterClientID;

	[NonSerialized]
	public ulong m_SteamLobbyID;

	[NonSerialized]
	public bool m_HasFocus = true;

	[NonSerialized]
	public GameSerialize.GameInfo m_ResumeGameInfo;

	/// <summary>
	/// Index of the next character to create during the StartGame → CreatePlayerFinishedRPC chain;
	/// StartGame resets it to 0.
	/// </summary>
	private int m_CreatePlayerCount;

	[NonSerialized]
	public AssignDevice m_FirstClaimDevice = new AssignDevice(AssignDevice.Type.None, 0);

	public AssignDevice m_FirstControllerDevice = new AssignDevice(AssignDevice.Type.None, 0);

	private bool attmeptingToJoinSever;

	/// <summary>
	/// How many excluded players are still expected to drop after TrimPotentialPlayers.
	/// OnPhotonPlayerDisconnected counts it down and sends "Continue" when it reaches zero.
	/// </summary>
	private int m_WaitRemovalConfirmCount;

	private DisconnectCause m_DisconnectCause;

	private string m_BugReportGroupReportId;

	/// <summary>
	/// Filled by GetCloudStates_callback. WaitForAuthenticate polls it for non-null, and
	/// ProcessCloudStates reads it.
	/// </summary>
	public static ApiCloudStateResponse m_CloudCallbackResponse = null;

	/// <summary>
	/// Keys for the client-ready counters from the base class (WaitForClientRPCComplete,
	/// ClientsReadyReset, ClientReady, m_ClientsReady).
	/// </summary>
	private static string CreateUIsSync = "CreateUIsSync";

	private static string EnterGameSync = "EnterGameSync";

	/// <summary>
	/// True only until the first Update of the first start screen. Later restarts skip the
	/// prepare-to-die screen and go straight to loading.
	/// </summary>
	public static bool gIsFirstTime = true;

	public static bool gRestartJoinGame = false;

	public static CloudRegionCode gJoinDirectRegion = CloudRegionCode.none;

	/// <summary>
	/// Together with _TimeoutCheckServerBrowser, this guards the 30-second connect timeout; setting
	/// IsWaitingForServerBrowser back to false stops the pending timeout.
	/// </summary>
	private static bool _IsWaitingForServerBrowser = false;

	private static IEnumerator _TimeoutCheckServerBrowser = null;

	public static bool TEMP_Authenticated = false;

	/// <summary>
	/// Steam callback registrations created in Start. They route lobby join requests and lobby
	/// entry to GameLobbyJoinRequested and OnLobbyEnter.
	/// </summary>
	private Steamworks.Callback<Steamworks.GameLobbyJoinRequested_t> Callback_lobbyJoinRequested;

	private Steamworks.Callback<Steamworks.LobbyEnter_t> Call_LobbyEnter;

	public static uiStartGame Instance => guiStartGame;

	public bool IsPhotonServerConnected => PhotonNetwork.connectionState == ConnectionState.Connected;

	/// <summary>
	/// Publishes this object as Instance and keeps the FSM disabled until OnBetaDisclaimer,
	/// WaitForAuthenticate, JoinGameDirect or Update enables it. Development builds unlock all
	/// three custom cosmetics.
	/// </summary>
	public void InitializeSingleton()
	{
		FTKInput.Instance.Initialize();
		guiStartGame = this;
		m_FSM.enabled = false;
		m_AttractorVideoScreen.gameObject.SetActive(value: false);
		m_GameStarted = false;
		if (FTKVersion.Instance.m_IsDevelopment)
		{
			m_HasCustomSkin = true;
			m_HasCustomHelmet = true;
			m_HasCustomBackpack = true;
		}
	}

	public string GetResumeFilename()
	{
		return m_ResumeFilename;
	}

	/// <summary>
	/// Builds "&lt;saveFileID&gt;_&lt;year&gt;_&lt;month&gt;_&lt;day&gt;_&lt;n&gt;.run" in the save
	/// folder from the UTC date, with unpadded month and day. It counts n up from 0 until no file
	/// has that name; if _0 and _1 already exist, the result ends in _2.
	/// </summary>
	public void GenerateResumeFilename()
	{
		DateTime utcNow = DateTime.UtcNow;
		string text = $"_{utcNow.Year}_{utcNow.Month}_{utcNow.Day}";
		int num = 0;
		string savePathSlash = GetSavePathSlash();
		string saveFileID = GameLogic.Instance.GetGameDef().GetSaveFileID();
		while (true)
		{
			string path = saveFileID + text + "_" + num + ".run";
			string text2 = savePathSlash + path;
			if (File.Exists(text2))
			{
				num++;
				continue;
			}
			m_ResumeFilename = text2;
			break;
		}
	}

	/// <summary>
	/// Returns SAVE_PATH_SLASH + the preview's m_SaveFileName + "_" + the mode's suffix, for
	/// example "save/&lt;name&gt;_local.bin" for LocalMultiplayer. A mode outside the three cases
	/// leaves the suffix empty, so the name ends in "_".
	/// </summary>
	public string GetSaveFileFullName(string _gameDefName, GameLogic.GameMode _gamemode)
	{
		string saveFileName = GameCache.Cache.GameDefinitions.GetPreview(_gameDefName).m_SaveFileName;
		string empty = string.Empty;
		switch (_gamemode)
		{
		case GameLogic.GameMode.SinglePlayer:
			empty = SAVE_NAME_SOLO;
			break;
		case GameLogic.GameMode.LocalMultiplayer:
			empty = SAVE_NAME_LMP;
			break;
		default:
			if (_gamemode == GameLogic.GameMode.Multiplayer)
			{
				empty = SAVE_NAME_OMP;
			}
			break;
		}
		string text = SAVE_PATH_SLASH + saveFileName + "_" + empty;
		return text;
	}

	public static string GetSavePath()
	{
		return Application.persistentDataPath + FileSystemHelper.DS + SAVE_PATH;
	}

	public static string GetModPath()
	{
		return GetSavePath() + FileSystemHelper.DS + MOD_PATH;
	}

	public static string GetSavePathSlash()
	{
		return GetSavePath() + FileSystemHelper.DS;
	}

	public void OnBetaDisclaimer()
	{
		FTKInput.Instance.Close(m_BetaDisclamer);
		m_FSM.enabled = true;
		m_FSM.SendEvent("NewGameLoadScene");
	}

	/// <summary>
	/// Starts the cloud-state request and disables the screen's button; WaitForAuthenticate then
	/// finishes the step once the request and sign-in are done.
	/// </summary>
	public void OnPrepareToDie()
	{
		DaltaRiaApi daltaRiaApi = new DaltaRiaApi();
		daltaRiaApi.GetCloudStates(GetCloudStates_callback);
		m_PrepareToDie.GetComponentInChildren<Button>().interactable = false;
		Debug.Log("[uiStartGame.OnPrepareToDie] Is Auth: " + PublishPlatform.Instance.IsAuthenticating);
		StartCoroutine(WaitForAuthenticate());
	}

	private void GetCloudStates_callback(ApiCloudStateResponse pResponse)
	{
		m_CloudCallbackResponse = pResponse;
	}

	/// <summary>
	/// Waits, one frame per check and with no time limit, for three things in order: the migration
	/// check, the end of platform authentication, and any cloud-state response, successful or not.
	/// Only then does it set the title lighting, start the FSM and close the screen.
	/// </summary>
	private IEnumerator WaitForAuthenticate()
	{
		while (!VELRALIA.MigrationAssistant.CheckComplete)
		{
			yield return null;
		}
		while (PublishPlatform.Instance.IsAuthenticating)
		{
			yield return null;
		}
		while (m_CloudCallbackResponse == null)
		{
			yield return null;
		}
		Transform titleSet = SelectScreenCamera.Instance.m_TitleSet;
		Diorama component = titleSet.GetComponent<Diorama>();
		m_ResumeTOD = component.m_PreviewTimeOfDay;
		SetTitleTOD(m_ResumeTOD);
		m_FSM.enabled = true;
		m_FSM.SendEvent("NewGameLoadScene");
		FTKInput.Instance.Close(m_PrepareToDie);
	}

	/// <summary>
	/// Resets the title diorama to Normal and then applies a successful response. A
	/// "MAIN_START_DIO" entry with State 1 selects Xmas. Each "LORE_ITEM" entry is matched,
	/// ignoring case, to a cloud-checked lore item; a non-zero State marks it available and flags
	/// new lore if it is not yet purchased. A null or failed response leaves Normal and lore
	/// availability unchanged.
	/// </summary>
	private void ProcessCloudStates()
	{
		m_DioramaType = SelectScreenCamera.DioramaType.Normal;
		if (m_CloudCallbackResponse != null && m_CloudCallbackResponse.success)
		{
			foreach (ApiCloudState item in m_CloudCallbackResponse.data)
			{
				if (item.Category.ToUpper() == "MAIN_START_DIO")
				{
					if (item.State == 1)
					{
						m_DioramaType = SelectScreenCamera.DioramaType.Xmas;
						Debug.Log("Title Dio = " + m_DioramaType);
					}
					continue;
				}
				if (!(item.Category.ToUpper() == "LORE_ITEM"))
				{
					continue;
				}
				// Stops at the first lore item whose ID matches, so one cloud entry updates at
				// most one item.
				foreach (GridEditor.FTK_loreItem item2 in GridEditor.FTK_loreItemDB.GetDB().m_Array)
				{
					if (item2.m_IsCheckCloud && item2.m_ID.ToLower() == item.StateId.ToLower())
					{
						GridEditor.FTK_loreItem.ID iD = GridEditor.FTK_loreItem.GetEnum(item2.m_ID);
						bool flag = item.State != 0;
						LorePersistence.Instance.m_CloudAvailable[iD] = flag;
						if (flag && !item2.IsPurchased())
						{
							GameLogic.Instance.SetNewLore();
						}
						Debug.LogFormat("Lorestore item {0} available == {1}", item2.m_ID, flag);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// When an old-style save exists, it loads it and stamps the game definition, mode and file's
	/// last-write UTC time into its GameInfo. It then recompresses and overwrites the file before
	/// renaming it to ".run". If compression returns null, the file stays as it was and a
	/// "zipError" stat is sent.
	/// </summary>
	private void MigrateSaveFiles2(string _gameDef, GameLogic.GameMode _gameType)
	{
		string saveFileFullName = GetSaveFileFullName(_gameDef, _gameType);
		if (File.Exists(saveFileFullName))
		{
			GameSerialize gameSerialize = GameSerialize.GetGameSerialize(saveFileFullName);
			gameSerialize.m_GameInfo.m_GameDefinition = _gameDef;
			gameSerialize.m_GameInfo.m_GameType = _gameType;
			gameSerialize.m_GameInfo.m_SaveTime = File.GetLastWriteTimeUtc(saveFileFullName);
			string content = FullInspector.SerializationHelpers.SerializeToContent<GameSerialize, FullInspector.FullSerializerSerializer>(gameSerialize);
			byte[] array = GameSerialize.Compress(content);
			if (array != null)
			{
				File.WriteAllBytes(saveFileFullName, array);
				File.Move(saveFileFullName, Path.ChangeExtension(saveFileFullName, ".run"));
			}
			else
			{
				Debug.Log("Save game compress failed");
				FTKGameStats inst = FTKGameStats.Inst;
				string name = "zipError";
				Dictionary<string, object> parameters = new Dictionary<string, object>
				{
					{
						"Func",
						"SaveGame"
					}
				};
				inst.SendCustomStats(name, parameters);
			}
		}
	}

	/// <summary>
	/// Runs the migration for every game definition in each of the three game modes.
	/// </summary>
	private void MigrateSaveFiles()
	{
		foreach (string name in GameCache.Cache.GameDefinitions.GetNames())
		{
			GameDefinitionPreview preview = GameCache.Cache.GameDefinitions.GetPreview(name);
			MigrateSaveFiles2(preview.m_SaveFileName, GameLogic.GameMode.SinglePlayer);
			MigrateSaveFiles2(preview.m_SaveFileName, GameLogic.GameMode.Multiplayer);
			MigrateSaveFiles2(preview.m_SaveFileName, GameLogic.GameMode.LocalMultiplayer);
		}
	}

	private bool SupportSaveGameVersion(string _saveVersion)
	{
		return true;
	}

	/// <summary>
	/// Resets all per-session state before showing the main screen: slot lists, resume info,
	/// map-ready and join flags. ProcessCloudStates runs first because SetForTitle needs the
	/// diorama type it picks.
	/// </summary>
	public void ShowStartPage()
	{
		ProcessCloudStates();
		SelectScreenCamera.Instance.SetForTitle(m_DioramaType);
		DiscordController.Instance.UpdatePresence(false);
		m_CreateUIs.Clear();
		m_PotentialPlayers.Clear();
		m_UniqueClients.Clear();
		m_MainScreen.Show();
		m_EnterFahrulButton.gameObject.SetActive(value: false);
		m_IsResuming = false;
		m_ResumeGameInfo = null;
		m_MapReady = false;
		AudioManager.Instance.AudioEvent("Stop_main_menu_fire_lp");
		Diorama component = SelectScreenCamera.Instance.m_TitleSet.GetComponent<Diorama>();
		m_ResumeTOD = component.m_PreviewTimeOfDay;
		SetTitleTOD(m_ResumeTOD);
		m_JoiningOnlineGame = false;
		m_JoiningDirect = false;
		SelectScreenCamera.Instance.DisableStoneHeroBases();
	}

	public void ShowGameConfig()
	{
		m_GameConfig.Show();
	}

	public void ShowWaitingRoom()
	{
		m_WaitRoom.Show();
	}

	public void ShowResumeBrowser()
	{
		m_ResumeBrowser.Show();
	}

	public void ShowLobby()
	{
		Debug.Log("[uiStartGame.ShowLobby] ENTERED");
		uiScreen.CloseCurrent();
		m_Lobby.Show();
	}

	public TimeOfDayProperties.TimeOfDay GetStartGameTOD()
	{
		Transform titleSet = SelectScreenCamera.Instance.m_TitleSet;
		return titleSet.GetComponent<Diorama>().m_PreviewTimeOfDay;
	}

	public void SetTitleTOD(TimeOfDayProperties.TimeOfDay _tod)
	{
		Transform titleSet = SelectScreenCamera.Instance.m_TitleSet;
		titleSet.GetComponent<Diorama>().m_PreviewTimeOfDay = _tod;
		titleSet.GetComponent<Diorama>().PreviewLighting();
	}

	/// <summary>
	/// Counts the panels owned by this machine's Photon player.
	/// </summary>
	public int GetNumLocalPlayer()
	{
		int num = 0;
		foreach (uiQuickPlayerCreate item in m_CreateUIs)
		{
			if (item.m_PhotonID == PhotonNetwork.player.ID)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Slots this machine may still own after reserving one per other connected player. With 4
	/// slots and 2 other players, this gives 2.
	/// </summary>
	public int GetMaxLocalSlot()
	{
		return Instance.m_ActualMaxCharCount - PhotonNetwork.otherPlayers.Length;
	}

	/// <summary>
	/// When resuming, returns the index of the first panel with m_PhotonID -1, or
	/// m_ActualMaxCharCount if none. For a new game, returns the first gap in the sorted turn
	/// indices: 0,1,3 gives 2, and 0,1,2 gives 3. A result of at least m_ActualMaxCharCount means
	/// no slot is free, which UpdateClaimController checks.
	/// </summary>
	public int GetNextUnclaimSlot()
	{
		if (m_IsResuming)
		{
			int actualMaxCharCount = Instance.m_ActualMaxCharCount;
			for (int i = 0; i < m_CreateUIs.Count; i++)
			{
				uiQuickPlayerCreate uiQuickPlayerCreate = m_CreateUIs[i];
				if (uiQuickPlayerCreate.m_PhotonID == -1)
				{
					actualMaxCharCount = i;
					break;
				}
			}
			return actualMaxCharCount;
		}
		int num = 0;
		foreach (uiQuickPlayerCreate m_CreateUI in m_CreateUIs)
		{
			if (num < m_CreateUI.m_TurnIndex)
			{
				return num;
			}
			num++;
		}
		return num;
	}

	/// <summary>
	/// Marks the next start as a resume from _gamefile and applies its difficulty and lighting; the
	/// file itself is read later by LoadGame.
	/// </summary>
	public void SetLoadGame(string _gamefile, GameDifficulty.DifficultyType _diff, TimeOfDayProperties.TimeOfDay _tod)
	{
		m_LoadFileName = _gamefile;
		m_StartMode = StartMode.LoadGame;
		m_IsResuming = true;
		GameFlow.Instance.SetGameModeDifficulty(_diff);
		m_ResumeTOD = _tod;
	}

	public void SetLoadMap(string _gamefile)
	{
		m_LoadFileName = _gamefile;
		m_StartMode = StartMode.LoadMap;
	}

	/// <summary>
	/// Activates a fresh instance of the run's game definition and records the file, GameInfo and
	/// lighting. It copies the current GameLogic mode into static gGameMode, where anything other
	/// than solo or local counts as online, and then OnResumeGame2 chooses how to connect.
	/// </summary>
	public void OnResumeGame(StartGameFE.ResumeBrowser.RunInfo _runInfo)
	{
		GameLogic.Instance.SetActiveGameDef(GameCache.Cache.GameDefinitions.GetPreview(_runInfo.m_GameInfo.m_GameDefinition).GetNewGameDefInstance());
		FTKGameStats.Inst.m_ResumeGame++;
		m_IsResuming = true;
		m_StartMode = StartMode.LoadGame;
		m_LoadFileName = _runInfo.m_Filename;
		if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.SinglePlayer)
		{
			GameLogic.gGameMode = GameLogic.GameMode.SinglePlayer;
		}
		else if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.LocalMultiplayer)
		{
			GameLogic.gGameMode = GameLogic.GameMode.LocalMultiplayer;
		}
		else
		{
			GameLogic.gGameMode = GameLogic.GameMode.Multiplayer;
		}
		m_ResumeGameInfo = _runInfo.m_GameInfo;
		m_ResumeTOD = m_ResumeGameInfo.m_TOD;
		OnResumeGame2();
	}

	/// <summary>
	/// Picks the connection path by gGameMode. For online play with a live connection, it creates
	/// the game at once. Every other online case connects first, and _OnJoinedLobby continues from
	/// there.
	/// </summary>
	public void OnResumeGame2()
	{
		if (GameLogic.gGameMode == GameLogic.GameMode.SinglePlayer)
		{
			GameLogic.Instance.m_GameMode = GameLogic.GameMode.SinglePlayer;
			if (m_UseOnlineSinglePlayer)
			{
				ConnectToDefaultServer();
			}
			else
			{
				if (Instance.IsPhotonServerConnected)
				{
					PhotonNetwork.Disconnect();
				}
				GameLogic.Instance.CreateOfflineRoom("OfflineSinglePlayer");
			}
		}
		else if (GameLogic.gGameMode == GameLogic.GameMode.LocalMultiplayer)
		{
			GameLogic.Instance.m_GameMode = GameLogic.GameMode.LocalMultiplayer;
			if (m_UseOnlineSinglePlayer)
			{
				ConnectToDefaultServer();
			}
			else
			{
				if (Instance.IsPhotonServerConnected)
				{
					PhotonNetwork.Disconnect();
				}
				GameLogic.Instance.CreateOfflineRoom("OfflineMultiPlayer");
			}
		}
		else
		{
			GameLogic.Instance.m_GameMode = GameLogic.GameMode.Multiplayer;
			if (Instance.IsPhotonServerConnected)
			{
				m_GameConfig.CreateGame(true);
			}
			else
			{
				ConnectToDefaultServer();
			}
		}
	}

	/// <summary>
	/// Starts merging lore unlock flags across players. The null array tells SyncStatsRPC to build
	/// the flags from local data. Offline, it runs locally without networking. StatsSyncComplete
	/// then sends "Continue" to the FSM.
	/// </summary>
	public void SyncStats()
	{
		UnityEngine.Debug.Log("Sync Stats");
		if (PhotonNetwork.offlineMode)
		{
			SyncStatsRPC(new ContinueFSM(StatsSyncComplete, ContinueFSM.WaitClients.All), null);
			return;
		}
		GameLogic.SharedUnlocks[] nullableData = null;
		RPCAllViaServer("SyncStatsRPC", new ContinueFSM(StatsSyncComplete, ContinueFSM.WaitClients.All), nullableData);
	}

	/// <summary>
	/// Has two roles. Given null, as the sender, it builds one flag set per lore item from local
	/// purchase and reveal state and, if others are present, broadcasts it. It then continues only
	/// once their replies complete. Given an array, as a receiver, it merges into m_SharedPurchases
	/// (AND for items that require all players, OR otherwise). Local Purchased with remote Revealed
	/// gives Purchased|Revealed under OR and 0 under AND.
	/// </summary>
	[PunRPC]
	public void SyncStatsRPC(ContinueFSM _cfsm, GameLogic.SharedUnlocks[] _unlocks)
	{
		bool flag = false;
		if (_unlocks == null)
		{
			Array values = Enum.GetValues(typeof(GridEditor.FTK_loreItem.ID));
			// Sized one less than the number of enum values. The loop writes one entry per
			// database item, so the database must not hold more items than this length.
			GameLogic.Instance.m_SharedPurchases = new GameLogic.SharedUnlocks[values.Length - 1];
			_unlocks = new GameLogic.SharedUnlocks[values.Length - 1];
			int num = 0;
			foreach (GridEditor.FTK_loreItem item in GridEditor.FTK_loreItemDB.GetDB().GetArray())
			{
				GameLogic.SharedUnlocks sharedUnlocks = ((!item.IsPurchased()) ? ((GameLogic.SharedUnlocks)0) : GameLogic.SharedUnlocks.Purchased);
				sharedUnlocks |= ((!item.IsRevealed()) ? ((GameLogic.SharedUnlocks)0) : GameLogic.SharedUnlocks.Revealed);
				_unlocks[num] = sharedUnlocks;
				GameLogic.Instance.m_SharedPurchases[num] = sharedUnlocks;
				num++;
			}
			flag = true;
		}
		else
		{
			GridEditor.FTK_loreItemDB dB = GridEditor.FTK_loreItemDB.GetDB();
			GameLogic.SharedUnlocks[] sharedPurchases = GameLogic.Instance.m_SharedPurchases;
			// A receiver with no local m_SharedPurchases merges nothing. Otherwise only the
			// overlapping length is merged.
			int count = ((sharedPurchases != null) ? Math.Min(_unlocks.Length, sharedPurchases.Length) : 0);
			for (int i = 0; i < count; i++)
			{
				GridEditor.FTK_loreItem fTK_loreItem = dB.m_Array[i];
				// An exception for one item is logged with its ID, and that item keeps its current
				// local value.
				try
				{
					if (fTK_loreItem.GetStatistic().m_ShareStatsRequireAll)
					{
						GameLogic.Instance.m_SharedPurchases[i] &= _unlocks[i];
					}
					else
					{
						GameLogic.Instance.m_SharedPurchases[i] |= _unlocks[i];
					}
				}
				catch (Exception)
				{
					Debug.Log(fTK_loreItem.m_ID);
				}
				_unlocks[i] = GameLogic.Instance.m_SharedPurchases[i];
			}
		}
		// Only the original sender (flag true) broadcasts, so receivers answer without starting
		// another round.
		if (flag && PhotonNetwork.playerList.Length > 1)
		{
			Action act = delegate
			{
				_cfsm.Continue();
			};
			RPCAllButSelf("SyncStatsRPC", new ContinueFSM(act, ContinueFSM.WaitClients.AllButSelf), _unlocks);
		}
		else
		{
			_cfsm.Continue();
		}
	}

	private void StatsSyncComplete()
	{
		Instance.m_FSM.SendEvent("Continue");
	}

	/// <summary>
	/// Outside multiplayer, it initializes the game definition locally before entering character
	/// creation under m_GameDefName.
	/// </summary>
	public void ShowCreateCharacterMC()
	{
		if (!GameLogic.Instance.IsMultiplayer())
		{
			GameDefinition gameDef = GameLogic.Instance.GetGameDef();
			if (gameDef != null)
			{
				gameDef.Initialize();
			}
		}
		ShowCreateCharacter(m_GameDefName);
	}

	/// <summary>
	/// Applied on every machine. The shared seed makes each client's FTKRandom start in the same
	/// state.
	/// </summary>
	[PunRPC]
	public void SyncStartGameValues(bool _isResuming, int _playerCount, GameDifficulty.DifficultyType _dt, GameFlow.Rules2 _rules, int _seed)
	{
		m_IsResuming = _isResuming;
		m_ActualMaxCharCount = _playerCount;
		GameFlow.Instance.SetGameModeDifficulty(_dt);
		GameFlow.Instance.m_Rules = _rules;
		GameFlow.Instance.m_Random = new FTKRandom(_seed);
	}

	/// <summary>
	/// Runs on every machine. It closes the room to new joins but keeps it visible, then snapshots
	/// the players into m_UniqueClients. The master broadcasts start values with a fresh random
	/// seed, then either loads the save or starts map generation. Single-player new games create
	/// every panel at once. The flag given to the flashing coroutine is true only for a master
	/// starting a new game.
	/// </summary>
	[PunRPC]
	public void ShowCreateCharacter(string _gameDefName)
	{
		DiscordController.Instance.UpdatePresence(true);
		m_GameDefName = _gameDefName;
		if (!IsMasterClient)
		{
			GameLogic.Instance.GetGameDef().Initialize();
			Instance.m_FSM.SendEvent("ClientEnd");
		}
		PhotonNetwork.room.visible = true;
		PhotonNetwork.room.open = false;
		uiScreen.CloseCurrent();
		m_UniqueClients.Clear();
		PhotonPlayer[] playerList = PhotonNetwork.playerList;
		foreach (PhotonPlayer photonPlayer in playerList)
		{
			m_UniqueClients.Add(photonPlayer.ID);
		}
		AudioManager.Instance.AudioEvent("Play_main_menu_fire_lp");
		AudioManager.Instance.AudioEvent("Mute_All_Exploration_Audio");
		m_CreateCharacterRoot.Show();
		bool flag = false;
		GameFlowMC.Instance.m_IsMapReady = false;
		if (IsMasterClient)
		{
			// RPCAllSelf also runs on the master, so it applies the same seed as the clients.
			RPCAllSelf("SyncStartGameValues", m_IsResuming, m_ActualMaxCharCount, GameFlow.Instance.m_GameDifficultyType, GameFlow.Instance.m_Rules, UnityEngine.Random.Range(0, int.MaxValue));
			if (m_IsResuming)
			{
				SetTitleTOD(m_ResumeTOD);
				LoadGame(LoadGameFinished);
			}
			else
			{
				StartCoroutine(CreateMap());
				flag = true;
				if (GameLogic.Instance.IsSinglePlayer())
				{
					CreateAllCreatePlayerUIs();
				}
			}
		}
		else
		{
			SetTitleTOD(m_ResumeTOD);
		}
		m_GeneratingMap.gameObject.SetActive(value: true);
		StartCoroutine(FlashGeneratingMapCoroutine(flag));
	}

	/// <summary>
	/// Creates one panel per slot with its default character name and no saved data.
	/// </summary>
	private void CreateAllCreatePlayerUIs()
	{
		for (int i = 0; i < m_ActualMaxCharCount; i++)
		{
			string characterName = uiQuickPlayerCreate.GetCharacterName(i);
			m_CreateCharacterRoot.CreateUI(i, characterName, string.Empty);
		}
	}

	/// <summary>
	/// Load callback. In single player it builds one panel per slot from the saved players, which
	/// needs the save to hold at least m_ActualMaxCharCount players. Setting m_MapReady lets Update
	/// start slot handling.
	/// </summary>
	public void LoadGameFinished(GameSerialize _gs)
	{
		m_GameSerialize = _gs;
		if (GameLogic.Instance.IsSinglePlayer())
		{
			for (int i = 0; i < m_ActualMaxCharCount; i++)
			{
				string content = FullInspector.SerializationHelpers.SerializeToContent<PlayerSerialize, FullInspector.FullSerializerSerializer>(m_GameSerialize.m_PlayerSerialize[i]);
				string characterName = m_GameSerialize.m_PlayerSerialize[i].m_CharacterName;
				uiQuickPlayerCreate uiQuickPlayerCreate = m_CreateCharacterRoot.CreateUI(i, characterName, content);
			}
		}
		m_MapReady = true;
	}

	/// <summary>
	/// Waits until the stop time, then fades the tip panel's alpha linearly over one second before
	/// hiding it; halfway through, alpha is 0.5.
	/// </summary>
	private IEnumerator UpdateDidYouKnow(float _DidYouKnowStopTime)
	{
		while (Time.time < _DidYouKnowStopTime)
		{
			yield return null;
		}
		float fadeDuration = 1f;
		float disappearTime = Time.time + fadeDuration;
		while (Time.time < disappearTime)
		{
			float alpha = Mathf.Clamp01((disappearTime - Time.time) / fadeDuration);
			m_CreateCharacterRoot.m_DidyYouKnow.m_CanvasGroup.alpha = alpha;
			yield return null;
		}
		m_CreateCharacterRoot.m_DidyYouKnow.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Blinks the "generating map" marker (0.75 s on, 0.4 s off) until the map is ready and, in
	/// single player, every panel exists. During both phases the master re-syncs m_IsMapReady every
	/// frame, and once more after the loop, so clients that only wait pick up the flag. It then
	/// triggers the camera pan.
	/// </summary>
	private IEnumerator FlashGeneratingMapCoroutine(bool enableRandomize)
	{
		float onTime = 0.75f;
		float offTime = 0.4f;
		while (!GameFlowMC.Instance.m_IsMapReady || (m_CreateUIs.Count != m_ActualMaxCharCount && GameLogic.Instance.IsSinglePlayer()))
		{
			m_GeneratingMap.gameObject.SetActive(value: true);
			if (IsMasterClient)
			{
				// The master times by real time while syncing; clients use WaitForSeconds, which
				// follows scaled game time.
				float stopTime = Time.realtimeSinceStartup + onTime;
				while (Time.realtimeSinceStartup < stopTime)
				{
					GameFlowMC.Instance.SyncMember("m_IsMapReady");
					yield return null;
				}
			}
			else
			{
				yield return new WaitForSeconds(onTime);
			}
			m_GeneratingMap.gameObject.SetActive(value: false);
			if (IsMasterClient)
			{
				float stopTime = Time.realtimeSinceStartup + offTime;
				while (Time.realtimeSinceStartup < stopTime)
				{
					GameFlowMC.Instance.SyncMember("m_IsMapReady");
					yield return null;
				}
			}
			else
			{
				yield return new WaitForSeconds(offTime);
			}
		}
		if (IsMasterClient)
		{
			GameFlowMC.Instance.SyncMember("m_IsMapReady");
		}
		SelectScreenCamera.Instance.GetComponent<Animator>().SetTrigger("pan");
		m_GeneratingMap.gameObject.SetActive(value: false);
		StartCoroutine(WaitUntilPanningFinished(enableRandomize));
	}

	/// <summary>
	/// Polls animator layer 0 each frame until it reaches the "complete" state, then shows the
	/// creation UI and marks the map ready. Single-player new games give panel i to potential
	/// player i, or to this machine if there is none, then focus the first panel's name input,
	/// which needs at least one panel. Resumed solo games take every panel locally. In multiplayer
	/// it switches input to slot selection and hides the start, back and randomize buttons. A
	/// resuming master builds panels from the save and waits for clients before showing slot
	/// selection.
	/// </summary>
	private IEnumerator WaitUntilPanningFinished(bool _enableRandomize)
	{
		Animator anim = SelectScreenCamera.Instance.GetComponent<Animator>();
		while (true)
		{
			AnimatorStateInfo si = anim.GetCurrentAnimatorStateInfo(0);
			if (si.IsName("complete"))
			{
				break;
			}
			yield return null;
		}
		m_CreateCharacterRoot.m_UIRoot.gameObject.SetActive(value: true);
		foreach (uiQuickPlayerCreate m_CreateUI in m_CreateUIs)
		{
			m_CreateUI.transform.localPosition = Vector3.zero;
		}
		m_MapReady = true;
		if (GameLogic.Instance.IsSinglePlayer())
		{
			if (!m_IsResuming)
			{
				int num = 0;
				foreach (uiQuickPlayerCreate m_CreateUI2 in m_CreateUIs)
				{
					int reqID = PhotonNetwork.player.ID;
					if (num < m_PotentialPlayers.Count)
					{
						reqID = m_PotentialPlayers[num].m_PhotonPlayerID;
					}
					m_CreateUI2.AssignPhotonID(reqID, AssignDevice.Type.None, 0, true);
					num++;
				}
				FTKInput.Instance.SetFocus(m_CreateUIs[0].m_InputFocus, m_CreateUIs[0].m_PlayerNameInput.m_TextButton);
			}
			else
			{
				foreach (uiQuickPlayerCreate m_CreateUI3 in m_CreateUIs)
				{
					m_CreateUI3.AssignPhotonID(PhotonNetwork.player.ID, AssignDevice.Type.None, 0, true);
				}
			}
		}
		else
		{
			foreach (Rewired.Player allPlayer in ReInput.players.AllPlayers)
			{
				FTKInput.Instance.EnableMapping(allPlayer, FTKInput.Instance.m_MapDefault, false);
				FTKInput.Instance.EnableMapping(allPlayer, FTKInput.Instance.m_MapSelectSlot, true);
			}
			m_CreateCharacterRoot.RemoveFromSelectable(m_CreateCharacterRoot.m_StartButton);
			m_CreateCharacterRoot.m_StartButton.gameObject.SetActive(value: false);
			m_CreateCharacterRoot.m_BackButton.gameObject.SetActive(value: false);
			m_CreateCharacterRoot.m_RandomizeButton.gameObject.SetActive(value: false);
			if (m_IsResuming)
			{
				m_CreateCharacterRoot.RemoveFromSelectable(m_CreateCharacterRoot.m_RandomizeButton);
				m_CreateCharacterRoot.m_RandomizeButton.gameObject.SetActive(value: false);
				if (IsMasterClient)
				{
					for (int i = 0; i < m_GameSerialize.m_PlayerSerialize.Length; i++)
					{
						string content = FullInspector.SerializationHelpers.SerializeToContent<PlayerSerialize, FullInspector.FullSerializerSerializer>(m_GameSerialize.m_PlayerSerialize[i]);
						string characterName = m_GameSerialize.m_PlayerSerialize[i].m_CharacterName;
						uiQuickPlayerCreate uiQuickPlayerCreate = m_CreateCharacterRoot.CreateUI(i, characterName, content);
						WaitForClientRPCComplete(CreateUIsSync, CreateUIFinished);
					}
				}
			}
			else
			{
				m_CreateCharacterRoot.ShowSelectSlot();
				uiItemIcon.SetNavigatePairLeftRight(m_CreateCharacterRoot.m_BackButton, m_CreateCharacterRoot.m_RandomizeButton);
			}
		}
	}

	private void CreateUIFinished()
	{
		RPCAllSelf("ShowSelectSlotRPC");
	}

	[PunRPC]
	public void ShowSelectSlotRPC()
	{
		m_CreateCharacterRoot.ShowSelectSlot();
	}

	/// <summary>
	/// Keeps the randomize button usable only while some panel is not ready.
	/// </summary>
	public void OnPlayerReady()
	{
		m_RandomizePartyButton.GetComponent<Button>().interactable = !GetAllPlayersReady();
	}

	/// <summary>
	/// Returns true when every panel is ready, including when there are no panels.
	/// </summary>
	public bool GetAllPlayersReady()
	{
		foreach (uiQuickPlayerCreate m_CreateUI in m_CreateUIs)
		{
			if (!m_CreateUI.m_IsReady)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Does nothing until every panel is ready. In multiplayer, any panel owned by a potential
	/// player and claimed with a controller turns the turnless-dungeon flag off. The master then
	/// broadcasts the start together with the resume and autosave state; m_GameSerialize is only
	/// read when resuming.
	/// </summary>
	public void EnterFahrul()
	{
		if (!GetAllPlayersReady())
		{
			return;
		}
		bool flag = true;
		if (GameLogic.Instance.IsMultiplayer())
		{
			foreach (PotentialPlayers m_PotentialPlayer in m_PotentialPlayers)
			{
				List<string> list = new List<string>();
				foreach (uiQuickPlayerCreate m_CreateUI in m_CreateUIs)
				{
					if (m_CreateUI.m_PhotonID == m_PotentialPlayer.m_PhotonPlayerID && m_CreateUI.m_ClaimDevice.m_Type == AssignDevice.Type.Controller)
					{
						string text = m_CreateUI.m_ClaimDevice.m_Type.ToString();
						text += m_CreateUI.m_ClaimDevice.ControllerID;
						if (!list.Contains(text))
						{
							list.Add(text);
						}
					}
				}
				if (list.Count > 0)
				{
					flag = false;
					break;
				}
			}
		}
		Debug.LogFormat("Can do turnless dungeon: {0}", flag);
		bool flag2 = false;
		if (!flag2)
		{
			m_IsResumingAutoSave = m_IsResuming && m_GameSerialize.m_GameStates.m_IsAutoSave;
			RPCAllSelf("EnterFahrulRPC", m_IsResuming, m_IsResumingAutoSave, flag);
		}
	}

	/// <summary>
	/// Runs on every machine. It clears pending lore points and runs the first stage's start
	/// actions. The master picks prompt icons from the device that triggered entry: the mouse if
	/// the left button was released this frame, otherwise joystick, with the model of the first
	/// joystick that released a button. A master starting a new game with a text intro hands over
	/// to the intro story. Every other case fades to black and calls StartGame.
	/// </summary>
	[PunRPC]
	public void EnterFahrulRPC(bool _isResuming, bool _isResumingAutoSave, bool _isTurnlessDungeon)
	{
		Debug.Log("EnterFahrulRPC " + GameFlow.Instance.m_GameDifficultyType);
		EncounterSession.Instance.m_IsTurnlessDungeon = _isTurnlessDungeon;
		AudioManager.Instance.AudioEvent("Stop_main_menu_fire_lp");
		m_CreateCharacterRoot.m_DidyYouKnow.gameObject.SetActive(value: false);
		m_GameStarted = true;
		LorePersistence.Instance.m_PendingLorePoints = 0;
		GameLogic.Instance.GetGameDef().m_Stages[0].ExecuteStartStatActions();
		m_IsResuming = _isResuming;
		m_IsResumingAutoSave = _isResumingAutoSave;
		if (IsMasterClient)
		{
			m_EnterFahrulButton.GetComponent<Button>().interactable = false;
			if (Input.GetMouseButtonUp(0))
			{
				m_PromptControllerType = ControllerType.Mouse;
			}
			else
			{
				m_PromptControllerType = ControllerType.Joystick;
				for (int i = 0; i < FTKInput.Instance.m_SystemPlayer.controllers.joystickCount; i++)
				{
					Joystick joystick = FTKInput.Instance.m_SystemPlayer.controllers.Joysticks[i];
					if (joystick.GetAnyButtonUp())
					{
						m_PromptControllerModel = uiButtonPromptTag.NameToModel(joystick.name);
						break;
					}
				}
			}
		}
		AudioManager.Instance.MainMenuToGameStartMusic();
		m_CreateCharacterRoot.gameObject.SetActive(value: false);
		if (IsMasterClient)
		{
			if (!m_IsResuming)
			{
				if (GameLogic.Instance.GetGameDef().m_HasTextIntro)
				{
					MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(m_FSM.Fsm, "Continue"), MessageCoordinator.MessageType.IntroStory);
				}
				else
				{
					FTKUI.Instance.FadeToBlack(new ContinueFSM(StartGame));
				}
			}
			else
			{
				FTKUI.Instance.FadeToBlack(new ContinueFSM(StartGame));
			}
		}
		else
		{
			FTKUI.Instance.FadeToBlack(new ContinueFSM(StartGame));
		}
	}

	/// <summary>
	/// Only the master continues. It records player 0 and creates the first character at the game's
	/// start point; later characters follow in CreatePlayerFinishedRPC. It needs at least one
	/// panel.
	/// </summary>
	public void StartGame()
	{
		if (!IsMasterClient)
		{
			return;
		}
		GameDefinition gameDef = GameLogic.Instance.GetGameDef();
		GameLogic.Instance.SyncMember("m_GameMode");
		m_CreatePlayerCount = 0;
		uiQuickPlayerCreate uiQuickPlayerCreate = m_CreateUIs[0];
		GameFlowMC.Instance.m_PlayerInfos.Add(new GameFlowMC.FTKPlayerInfo(0, uiQuickPlayerCreate.m_PhotonID));
		Debug.LogFormat("Creating {0} {1}", m_CreatePlayerCount, uiQuickPlayerCreate.m_PhotonID);
		uiQuickPlayerCreate.CreatePlayer(m_CreatePlayerCount, gameDef.GetStartGamePOI_MCOnly().m_HexLand.GetHexLandID());
	}

	/// <summary>
	/// Skips slot claiming. It initializes the definition, snapshots the players, syncs the start
	/// values, then generates the map and enters the game once it is ready, with the turnless flag
	/// set.
	/// </summary>
	public void TutorialStartGame()
	{
		GameLogic.Instance.GetGameDef().Initialize();
		m_UniqueClients.Clear();
		PhotonPlayer[] playerList = PhotonNetwork.playerList;
		foreach (PhotonPlayer photonPlayer in playerList)
		{
			m_UniqueClients.Add(photonPlayer.ID);
		}
		AudioManager.Instance.AudioEvent("Play_main_menu_fire_lp");
		AudioManager.Instance.AudioEvent("Mute_All_Exploration_Audio");
		RPCAllSelf("SyncStartGameValues", m_IsResuming, m_ActualMaxCharCount, GameFlow.Instance.m_GameDifficultyType, GameFlow.Instance.m_Rules, UnityEngine.Random.Range(0, int.MaxValue));
		StartCoroutine(TutorialStartGame_CR());
		StartCoroutine(CreateMap());
	}

	private IEnumerator TutorialStartGame_CR()
	{
		while (!GameFlowMC.Instance.m_IsMapReady)
		{
			yield return null;
		}
		RPCAllSelf("EnterFahrulRPC", false, false, true);
	}

	/// <summary>
	/// Called after each character is created. While panels remain, it creates the next one on the
	/// same start hex. When the count equals the panel count, it gathers every border hex's
	/// position and Y rotation, syncs the player infos and sends AllCowsCreated to each client.
	/// Counts above the panel count fail the equality check and return.
	/// </summary>
	[PunRPC]
	public void CreatePlayerFinishedRPC(HexLandID _startHexID)
	{
		m_CreatePlayerCount++;
		if (m_CreatePlayerCount < m_CreateUIs.Count)
		{
			uiQuickPlayerCreate uiQuickPlayerCreate = m_CreateUIs[m_CreatePlayerCount];
			GameFlowMC.Instance.m_PlayerInfos.Add(new GameFlowMC.FTKPlayerInfo(m_CreatePlayerCount, uiQuickPlayerCreate.m_PhotonID));
			Debug.LogFormat("Creating {0} {1}", m_CreatePlayerCount, uiQuickPlayerCreate.m_PhotonID);
			uiQuickPlayerCreate.CreatePlayer(m_CreatePlayerCount, _startHexID);
			return;
		}
		if (m_CreatePlayerCount != m_CreateUIs.Count)
		{
			return;
		}
		Vector3[] array = new Vector3[FTKHex.Instance.m_BorderHexInfos.Count];
		float[] array2 = new float[FTKHex.Instance.m_BorderHexInfos.Count];
		int num = 0;
		foreach (HexInfo borderHexInfo in FTKHex.Instance.m_BorderHexInfos)
		{
			array[num] = borderHexInfo.transform.position;
			array2[num] = borderHexInfo.transform.rotation.eulerAngles.y;
			num++;
		}
		int num2 = 0;
		m_CreatePlayerCount = m_UniqueClients.Count;
		GameFlowMC.Instance.SyncMember(GameFlowMC.Instance.m_PlayerInfos);
		foreach (int uniqueClient in m_UniqueClients)
		{
			if (uniqueClient != PhotonNetwork.player.ID)
			{
				// num2 walks the panels in order, giving each client the next panel's turn index.
				// Remote clients come first and the local client is served after all of them.
				RPC_Client("AllCowsCreated", new FTKPlayerID(m_CreateUIs[num2++].m_TurnIndex, uniqueClient), array, array2, m_IsResuming);
			}
		}
		foreach (int uniqueClient2 in m_UniqueClients)
		{
			if (uniqueClient2 == PhotonNetwork.player.ID)
			{
				RPC_Client("AllCowsCreated", new FTKPlayerID(m_CreateUIs[num2++].m_TurnIndex, uniqueClient2), array, array2, m_IsResuming);
			}
		}
	}

	/// <summary>
	/// On the master, it resets the EnterGameSync counter. A resume finishes deserializing and
	/// enters via callback. A new game picks the starting turn (0, or random in [0, panel count)
	/// when the definition asks, so 3 panels give 0 to 2), syncs it and enters. The master then
	/// counts itself ready. Clients rebuild border hexes and map data from the arrays, and only
	/// new-game clients signal ready here.
	/// </summary>
	[PunRPC]
	public void AllCowsCreated(Vector3[] _borderPos, float[] _borderRot, bool _isResuming)
	{
		m_IsResuming = _isResuming;
		FTKHub.Instance.m_GuiMain.gameObject.SetActive(value: true);
		if (IsMasterClient)
		{
			ClientsReadyReset(EnterGameSync);
			if (m_IsResuming)
			{
				m_GameSerialize.DeserializeFinal(EnterGame);
				m_IsResumingAutoSave = m_GameSerialize.m_GameStates.m_IsAutoSave;
			}
			else
			{
				GameFlow.Instance.m_StartTurnIndex = 0;
				if (GameLogic.Instance.GetGameDef().m_RandomStartPlayer)
				{
					GameFlow.Instance.m_StartTurnIndex = UnityEngine.Random.Range(0, m_CreateUIs.Count);
				}
				GameFlow.Instance.SyncMember("m_StartTurnIndex");
				GameFlowMC.Instance.m_PlayerCurrentTurn = GameFlowMC.Instance.m_PlayerInfos[GameFlow.Instance.m_StartTurnIndex].m_FTKPlayerID;
				GameFlowMC.Instance.RPCAllSelf("SetPlayerCurrentTurn", GameFlowMC.Instance.m_PlayerInfos[GameFlow.Instance.m_StartTurnIndex].m_FTKPlayerID);
				EnterGame();
			}
			ClientReady(EnterGameSync);
		}
		else if (_borderPos != null && _borderRot != null)
		{
			FTKHex.Instance.SpawnAllBorderHex(_borderPos, _borderRot);
			FTKHex.Instance.InitializePOIMapData();
			GameLogic.Instance.GetGameDef().ComputeMapInfo();
			if (!m_IsResuming)
			{
				ClientReady(EnterGameSync);
			}
		}
	}

	public void EnterGame()
	{
		StartCoroutine(EnterGameClientCR());
	}

	/// <summary>
	/// Waits until as many EnterGameSync signals as players have arrived, then until every
	/// overworld character has a hex land, checking once per frame, before telling everyone to
	/// enter.
	/// </summary>
	private IEnumerator EnterGameClientCR()
	{
		while (m_ClientsReady[EnterGameSync] < m_UniqueClients.Count)
		{
			yield return null;
		}
		bool allDone = false;
		while (!allDone)
		{
			allDone = true;
			foreach (CharacterOverworld m_CharacterOverworld in FTKHub.Instance.m_CharacterOverworlds)
			{
				if (m_CharacterOverworld.m_HexLand == null)
				{
					allDone = false;
					break;
				}
			}
			yield return null;
		}
		RPCAllSelf("EnterGameRPC");
	}

	[PunRPC]
	public void EnterGameRPC()
	{
		FTKHub.Instance.EnterFahrul(m_IsResuming);
	}

	/// <summary>
	/// Clears the stored best-region preference before asking Photon for the best cloud server.
	/// </summary>
	private void FindBestServer()
	{
		ServerSettings.ResetBestRegionCodeInPreferences();
		Debug.Log("Checking for best server");
		PhotonNetwork.ConnectToBestCloudServer(m_GameVersion);
	}

	/// <summary>
	/// Turning the flag off while it is on stops the pending timeout coroutine.
	/// </summary>
	public static bool IsWaitingForServerBrowser
	{
		get
		{
			return _IsWaitingForServerBrowser;
		}
		set
		{
			if (_IsWaitingForServerBrowser && !value && _TimeoutCheckServerBrowser != null)
			{
				Instance.StopCoroutine(_TimeoutCheckServerBrowser);
			}
			_IsWaitingForServerBrowser = value;
			Debug.Log("[uiStartGame.IsWaitingForServerBrowser] set to: " + _IsWaitingForServerBrowser);
		}
	}

	public void ConnectToDefaultServer()
	{
		m_ConnectToSpecifcServer = false;
		ConnectToServer();
	}

	/// <summary>
	/// After 30 seconds, if the flag is still set, it shows a connect-failure dialog whose OK
	/// restarts the game.
	/// </summary>
	private IEnumerator TimeoutCheckServerBrowser()
	{
		Debug.Log("[uiStartGame.TimeoutCheckServerBrowser] Coroutine started");
		yield return new WaitForSeconds(30f);
		if (IsWaitingForServerBrowser)
		{
			Debug.Log("[uiStartGame.TimeoutCheckServerBrowser] Timed out joining server browser");
			uiSystemDialog.Instance.Show(FTKHub.Localized<Google2u.TextMenu>("STR_error"), string.Empty, FTKHub.Localized<Google2u.TextMenu>("STR_FAIL_TO_CONNECT"), FTKHub.Localized<Google2u.TextMenu>("STR_buttonOK"), new ContinueFSM(delegate()
			{
				GameLogic.Instance.RestartGameRT();
			}));
		}
	}

	/// <summary>
	/// Arms the timeout, then asks for a Steam auth ticket; the connection continues in
	/// AuthTicketCallback. A SteamHelperException with m_code 100 is reported as an auth failure,
	/// and other codes are only logged.
	/// </summary>
	public void ConnectToServer()
	{
		IsWaitingForServerBrowser = true;
		_TimeoutCheckServerBrowser = TimeoutCheckServerBrowser();
		StartCoroutine(_TimeoutCheckServerBrowser);
		attmeptingToJoinSever = true;
		try
		{
			SteamHelper.Instance.RequestSteamAuthSessionTicketString(AuthTicketCallback);
		}
		catch (SteamHelper.SteamHelperException ex)
		{
			Debug.Log("[uiStartGame.ConnectToServer] Encountered SteamHelperException: " + ex.Message);
			if (ex.m_code == 100)
			{
				OnCustomAuthenticationFailed("STR_FailedToAuthenticateMessage");
			}
		}
	}

	/// <summary>
	/// Sends the ticket and platform name as custom auth parameters, then picks a region. It
	/// searches for the best server when flagged or when the stored region is cn. Otherwise it uses
	/// the specific region if set, or the stored region, falling back to a best-server search if
	/// ConnectToRegion returns false. Both flags are cleared afterwards, so each applies to one
	/// attempt.
	/// </summary>
	private void AuthTicketCallback(SteamHelper.AuthSessionTicketStringResponse _authTicketResponse)
	{
		Debug.Log("[uiStartGame.AuthTicketCallback] Entered with ticket");
		string platformName = PublishPlatform.PlatformName;
		PhotonNetwork.AuthValues = new AuthenticationValues();
		PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
		PhotonNetwork.AuthValues.AddAuthParameter("authticket", _authTicketResponse.m_ticket);
		PhotonNetwork.AuthValues.AddAuthParameter("platform", platformName);
		if (PhotonHandler.BestRegionCodeInPreferences == CloudRegionCode.cn)
		{
			m_FindBestServer = true;
		}
		if (m_FindBestServer)
		{
			FindBestServer();
		}
		else if (m_ConnectToSpecifcServer)
		{
			PhotonNetwork.ConnectToRegion(m_SpecificServer, m_GameVersion);
		}
		else if (!PhotonNetwork.ConnectToRegion(PhotonHandler.BestRegionCodeInPreferences, m_GameVersion))
		{
			FindBestServer();
		}
		m_FindBestServer = false;
		m_ConnectToSpecifcServer = false;
		m_ConnectingToServerText.gameObject.SetActive(value: true);
	}

	public override void OnCustomAuthenticationFailed(string _message)
	{
		Debug.Log("[uiStartGame.OnCustomAuthenticationFailed] Authentcation failure: " + _message);
		m_ConnectingToServerText.gameObject.SetActive(value: false);
		// OK restarts the game through CharacterBackToMain.
		uiSystemDialog.Instance.Show(FTKHub.Localized<Google2u.TextMenu>("STR_error"), string.Empty, FTKHub.Localized<Google2u.TextMenu>("STR_FailedToAuthenticateMessage"), FTKHub.Localized<Google2u.TextMenu>("STR_buttonOK"), new ContinueFSM(CharacterBackToMain));
	}

	/// <summary>
	/// Concatenates the response's key/value pairs only for the log, and records that
	/// authentication succeeded.
	/// </summary>
	public override void OnCustomAuthenticationResponse(Dictionary<string, object> _data)
	{
		attmeptingToJoinSever = false;
		string text = string.Empty;
		foreach (string key in _data.Keys)
		{
			text = text + key + ": " + _data[key] + ", ";
		}
		TEMP_Authenticated = true;
		Debug.Log("[uiStartGame.OnCustomAuthenticationResponse] " + text);
	}

	/// <summary>
	/// Inserts before the first panel with a higher turn index, so the list stays sorted and equal
	/// indices go after existing ones; adding 1 to 0,2 gives 0,1,2. The one-character warning is
	/// shown exactly when a single panel exists.
	/// </summary>
	public void RegisterUI(uiQuickPlayerCreate _ui)
	{
		bool flag = false;
		for (int i = 0; i < m_CreateUIs.Count; i++)
		{
			if (_ui.m_TurnIndex < m_CreateUIs[i].m_TurnIndex)
			{
				m_CreateUIs.Insert(i, _ui);
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			m_CreateUIs.Add(_ui);
		}
		m_CreateCharacterRoot.m_OneCharacterWarning.gameObject.SetActive(m_CreateUIs.Count == 1);
	}

	private void SwapCreateUI(int _i, int _j)
	{
		RPCAllSelf("SwapCreateUIRPC", _i, _j);
	}

	/// <summary>
	/// Swaps the two panels' screen anchors and serialized data, while their list positions and
	/// other fields stay put. Out-of-range indices are ignored.
	/// </summary>
	[PunRPC]
	public void SwapCreateUIRPC(int _i, int _j)
	{
		if (_i < 0 || _j < 0 || _i >= m_CreateUIs.Count || _j >= m_CreateUIs.Count)
		{
			return;
		}
		m_CreateUIs[_i].transform.SetParent(m_CreateCharacterRoot.m_CreateUITargets[_j], worldPositionStays: false);
		m_CreateUIs[_i].transform.localPosition = Vector3.zero;
		m_CreateUIs[_j].transform.SetParent(m_CreateCharacterRoot.m_CreateUITargets[_i], worldPositionStays: false);
		m_CreateUIs[_j].transform.localPosition = Vector3.zero;
		PlayerSerialize serializedData = m_CreateUIs[_i].m_SerializedData;
		m_CreateUIs[_i].m_SerializedData = m_CreateUIs[_j].m_SerializedData;
		m_CreateUIs[_j].m_SerializedData = serializedData;
	}

	/// <summary>
	/// Joins the code and message into one text. On the config or resume screen, it shows that text
	/// and re-enables input. In the lobby, it maps the first element to a localized message, uses a
	/// generic message for unknown codes or a failed cast, and the dialog's OK re-enables the lobby
	/// and reselects the room. On any other screen, it returns to the main menu.
	/// </summary>
	public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		base.OnPhotonJoinRoomFailed(codeAndMsg);
		Debug.Log("[uiStartGame.OnPhotonJoinRoomFailed] " + JsonConvert.SerializeObject(codeAndMsg));
		string text = string.Empty;
		foreach (object obj in codeAndMsg)
		{
			text = text + obj + " ";
		}
		if (uiScreen.gCurrent == m_GameConfig)
		{
			m_GameConfig.m_ErrorText.text = text;
			m_GameConfig.m_CanvasGroup.interactable = true;
		}
		else if (uiScreen.gCurrent == m_ResumeBrowser)
		{
			m_ResumeBrowser.m_ErrorText.text = text;
			m_ResumeBrowser.m_CanvasGroup.interactable = true;
		}
		else if (uiScreen.gCurrent == m_Lobby)
		{
			string message = FTKHub.Localized<Google2u.TextMenu>("STR_error");
			string message2 = FTKHub.Localized<Google2u.TextMenu>("STR_error");
			int num = -1;
			try
			{
				num = (int)codeAndMsg[0];
			}
			catch (Exception)
			{
				num = -1;
			}
			switch (num)
			{
			case 32758:
				message2 = FTKHub.Localized<Google2u.TextMenu>("STR_FAIL_TO_CONNECT");
				break;
			case 32764:
				message2 = FTKHub.Localized<Google2u.TextMenu>("STR_errorInProgress");
				break;
			case 32765:
				message2 = FTKHub.Localized<Google2u.TextMenu>("STR_errorLobbyFull");
				break;
			default:
				message2 = FTKHub.Localized<Google2u.TextMisc>("CONNECTION_FAILED");
				break;
			}
			uiSystemDialog.Instance.Show(message, message2, null, FTKHub.Localized<Google2u.TextMenu>("STR_buttonOK"), new ContinueFSM(delegate()
			{
				m_Lobby.m_CanvasGroup.interactable = true;
				if (m_Lobby.m_RoomSelected != null)
				{
					m_Lobby.m_RoomSelected.m_UI.SetSelected(true);
				}
			}));
		}
		else
		{
			CharacterBackToMain();
		}
	}

	/// <summary>
	/// Same error display as a failed join, but only on the config or resume screen; elsewhere
	/// nothing happens.
	/// </summary>
	public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		base.OnPhotonCreateRoomFailed(codeAndMsg);
		Debug.Log("OnPhotonCreateRoomFailed");
		string text = string.Empty;
		foreach (object obj in codeAndMsg)
		{
			text = text + obj + " ";
		}
		if (uiScreen.gCurrent == m_GameConfig)
		{
			m_GameConfig.m_ErrorText.text = text;
			m_GameConfig.m_CanvasGroup.interactable = true;
		}
		else if (uiScreen.gCurrent == m_ResumeBrowser)
		{
			m_ResumeBrowser.m_ErrorText.text = text;
			m_ResumeBrowser.m_CanvasGroup.interactable = true;
		}
	}

	public override void OnLeftRoom()
	{
		base.OnLeftRoom();
		Debug.Log("OnLeftRoom");
		m_ThisIsClient = false;
	}

	public override void OnJoinedLobby()
	{
		Debug.Log("[uiStartGame.OnJoinedLobby] ENTERED");
		base.OnJoinedLobby();
		m_FSM.SendEvent("PHOTON / JOINED LOBBY");
		m_ConnectingToServerText.gameObject.SetActive(value: false);
	}

	public override void OnJoinedRoom()
	{
		base.OnJoinedRoom();
		m_FSM.SendEvent("PHOTON / JOINED ROOM");
	}

	/// <summary>
	/// Reconnects to the default server only when the FSM is in its "ChangingRegion" state.
	/// </summary>
	public override void OnDisconnectedFromPhoton()
	{
		base.OnDisconnectedFromPhoton();
		if (m_FSM.ActiveStateName == "ChangingRegion")
		{
			ConnectToDefaultServer();
		}
	}

	/// <summary>
	/// Decides the next step after the lobby. A direct join enters the stored room, and other joins
	/// show the lobby. A new online game creates the room. Solo and local co-op create a room named
	/// with a random number from 1000 to 9998 after clearing potential players.
	/// </summary>
	public void _OnJoinedLobby()
	{
		Debug.Log("[uiStartGame._OnJoinedLobby] ENTERED");
		if (m_JoiningOnlineGame)
		{
			if (m_JoiningDirect)
			{
				GameLogic.Instance.m_GameMode = GameLogic.GameMode.Multiplayer;
				PhotonNetwork.JoinRoom(gJoinDirectRoomName);
			}
			else
			{
				m_FSM.SendEvent("ShowLobby");
			}
		}
		else if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer)
		{
			m_GameConfig.CreateGame(false);
		}
		else
		{
			m_PotentialPlayers.Clear();
			if (GameLogic.Instance.IsSinglePlayer())
			{
				GameLogic.Instance.CreateOnlineRoom("SinglePlayer" + UnityEngine.Random.Range(1000, 9999), false);
			}
			else if (GameLogic.Instance.IsLocalMultiplayer())
			{
				GameLogic.Instance.CreateOnlineRoom("LocalMPlayer" + UnityEngine.Random.Range(1000, 9999), false);
			}
		}
	}

	private void WebMessage(string _s)
	{
		m_WebMessage = _s;
	}

	/// <summary>
	/// Asks for a server warning for the stored region, then waits until the message arrives or
	/// m_WebMessageTimeout runs out, about 180 frames for 3 s at 60 fps. It sends "ShowLobby"
	/// either way.
	/// </summary>
	private IEnumerator WaitingForWebMessage()
	{
		m_WebMessage = string.Empty;
		DaltaRiaApi api = new DaltaRiaApi();
		api.GetServerWarningMessage(PhotonHandler.BestRegionCodeInPreferences, WebMessage);
		float timer = m_WebMessageTimeout;
		while ((timer -= Time.deltaTime) > 0f && string.IsNullOrEmpty(m_WebMessage))
		{
			yield return null;
		}
		m_FSM.SendEvent("ShowLobby");
	}

	public void _OnCreatedRoom()
	{
	}

	/// <summary>
	/// For online play, it stores the room name and grants host DLC rights for each known entry in
	/// the comma-separated "hostdlc" property, logging and ignoring errors. The master adds itself
	/// as an included player and broadcasts the list. A client records the master's ID. In other
	/// modes, the master adds itself and the FSM continues.
	/// </summary>
	public void _OnJoinedRoom()
	{
		if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer)
		{
			m_RoomID = PhotonNetwork.room.Name;
			try
			{
				string text = (string)PhotonNetwork.room.CustomProperties["hostdlc"];
				Debug.Log("[uiStartGame._OnJoinedRoom] host dlc csv: " + text);
				if (!string.IsNullOrEmpty(text))
				{
					string[] array = text.Split(',');
					for (int i = 0; i < array.Length; i++)
					{
						GridEditor.FTK_dlc fTK_dlc = GridEditor.FTK_dlcDB.Get(array[i]);
						if (fTK_dlc != null)
						{
							GameCache.Cache.DLCRights.SetHostDLCRights(GridEditor.FTK_dlc.GetEnum(array[i]), true);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("[uiStartGame._OnJoinedRoom] Problem deserializing list of DLC. Ignored:\r\n\r\n" + ex.Message);
			}
			if (IsMasterClient)
			{
				m_ThisIsClient = false;
				PotentialPlayers potentialPlayers = new PotentialPlayers();
				potentialPlayers.m_PhotonPlayerID = PhotonNetwork.player.ID;
				potentialPlayers.m_PlayerName = GameStart.Instance.GetUserName();
				potentialPlayers.m_Include = true;
				m_PotentialPlayers.Add(potentialPlayers);
				RefreshPlayerList();
			}
			else
			{
				m_ThisIsClient = true;
				PhotonPlayer[] playerList = PhotonNetwork.playerList;
				foreach (PhotonPlayer photonPlayer in playerList)
				{
					if (photonPlayer.IsMasterClient)
					{
						m_MasterClientID = photonPlayer.ID;
						break;
					}
				}
			}
			GameCache.Cache.Enemies.NeedsRebuild = true;
			m_FSM.SendEvent("ShowWaitingRoom");
		}
		else
		{
			if (IsMasterClient)
			{
				PotentialPlayers potentialPlayers2 = new PotentialPlayers();
				potentialPlayers2.m_PhotonPlayerID = PhotonNetwork.player.ID;
				potentialPlayers2.m_Include = true;
				m_PotentialPlayers.Add(potentialPlayers2);
			}
			GameCache.Cache.Enemies.NeedsRebuild = true;
			m_FSM.SendEvent("Continue");
		}
	}

	/// <summary>
	/// Counts included players before adding the newcomer, who is included only while that count is
	/// below m_ActualMaxCharCount; with 4 slots and 4 included, a fifth joins excluded.
	/// </summary>
	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		base.OnPhotonPlayerConnected(newPlayer);
		int num = 0;
		foreach (PotentialPlayers m_PotentialPlayer in m_PotentialPlayers)
		{
			if (m_PotentialPlayer.m_Include)
			{
				num++;
			}
		}
		PotentialPlayers potentialPlayers = new PotentialPlayers();
		potentialPlayers.m_PhotonPlayerID = newPlayer.ID;
		potentialPlayers.m_PlayerName = newPlayer.NickName;
		potentialPlayers.m_Include = num < m_ActualMaxCharCount;
		m_PotentialPlayers.Add(potentialPlayers);
		RefreshPlayerList();
		Debug.Log("Player Connect");
		DiscordController.Instance.UpdateInvite();
	}

	/// <summary>
	/// Flattens the list into three parallel arrays, where index i describes one player, and sends
	/// them to everyone. Update also calls this on the master on a timer while the waiting room is
	/// shown.
	/// </summary>
	[PunRPC]
	public void RefreshPlayerList()
	{
		int[] array = new int[m_PotentialPlayers.Count];
		string[] array2 = new string[m_PotentialPlayers.Count];
		bool[] array3 = new bool[m_PotentialPlayers.Count];
		int num = 0;
		foreach (PotentialPlayers m_PotentialPlayer in m_PotentialPlayers)
		{
			array[num] = m_PotentialPlayer.m_PhotonPlayerID;
			array3[num] = m_PotentialPlayer.m_Include;
			array2[num] = m_PotentialPlayer.m_PlayerName;
			num++;
		}
		Instance.RPCAllSelf("RefreshPlayerListRPC", array, array2, array3);
	}

	/// <summary>
	/// Before the game starts on the host, an unlisted leaver is one of the trimmed players, so the
	/// pending count goes down and "Continue" is sent at zero. A listed leaver is removed and the
	/// list rebroadcast while the waiting room is open; elsewhere a dialog returns to the menu. A
	/// client reacts only to the host leaving. After the start, any departure shows the dialog.
	/// </summary>
	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		Debug.Log("OnPhotonPlayerDisconnected");
		base.OnPhotonPlayerDisconnected(otherPlayer);
		if (!m_GameStarted)
		{
			if (!m_ThisIsClient)
			{
				bool flag = false;
				for (int i = 0; i < m_PotentialPlayers.Count; i++)
				{
					if (m_PotentialPlayers[i].m_PhotonPlayerID == otherPlayer.ID)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					m_WaitRemovalConfirmCount--;
					if (m_WaitRemovalConfirmCount == 0)
					{
						Instance.m_FSM.SendEvent("Continue");
					}
				}
				else if (uiScreen.gCurrent == m_WaitRoom)
				{
					int num = 0;
					for (num = 0; num < m_PotentialPlayers.Count && m_PotentialPlayers[num].m_PhotonPlayerID != otherPlayer.ID; num++)
					{
					}
					if (num < m_PotentialPlayers.Count)
					{
						m_PotentialPlayers.RemoveAt(num);
					}
					RefreshPlayerList();
				}
				else
				{
					ShowPlayerDisconnectDialog(otherPlayer.NickName);
				}
			}
			else if (m_MasterClientID == otherPlayer.ID)
			{
				ShowPlayerDisconnectDialog(otherPlayer.NickName);
			}
		}
		else
		{
			ShowPlayerDisconnectDialog(otherPlayer.NickName);
		}
	}

	/// <summary>
	/// Formats the player's name into the localized "player left" text; OK restarts the game.
	/// </summary>
	private void ShowPlayerDisconnectDialog(string _playerName)
	{
		string message = FTKHub.Localized<Google2u.TextMisc>("STR_player_left");
		message = string.Format(message, _playerName);
		uiSystemDialog.Instance.Show(message, message, string.Empty, FTKHub.Localized<Google2u.TextMenu>("STR_buttonOK"), new ContinueFSM(CharacterBackToMain));
	}

	/// <summary>
	/// Clears the ready flag and records the start time before generation. It finishes only once
	/// GameFlowMC.m_IsMapReady is set again.
	/// </summary>
	public IEnumerator CreateMap()
	{
		GameFlowMC.Instance.m_IsMapReady = false;
		GameFlowMC.Instance.m_MapGenerationStartTime = Time.realtimeSinceStartup;
		FTKHex.Instance.GenerateNewMapFromGameDefintion(GameLogic.Instance.GetGameDef());
		while (!GameFlowMC.Instance.m_IsMapReady)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Only LoadGame mode reads a file; LoadMap logs an error and NewGame does nothing.
	/// </summary>
	public void LoadGame(OnLoadGameFinishedDelegate _callOnFinished)
	{
		if (m_StartMode == StartMode.LoadMap)
		{
			Debug.LogError("Not supported");
			return;
		}
		if (m_StartMode == StartMode.LoadGame)
		{
			Debug.Log("Resuming game " + m_LoadFileName);
			GameSerialize.Load(m_LoadFileName, _callOnFinished);
		}
	}

	/// <summary>
	/// True if any Rewired player released any button this frame.
	/// </summary>
	private bool AnyControllerInput()
	{
		foreach (Rewired.Player allPlayer in ReInput.players.Players)
		{
			if (allPlayer.GetAnyButtonUp())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Connects to the invite's region only when it differs from the stored best region. The
	/// joining flags make _OnJoinedLobby join gJoinDirectRoomName directly instead of showing the
	/// lobby.
	/// </summary>
	private void JoinGameDirect()
	{
		m_FSM.enabled = true;
		if (gJoinDirectRegion != PhotonHandler.BestRegionCodeInPreferences)
		{
			Instance.m_ConnectToSpecifcServer = true;
			Instance.m_SpecificServer = gJoinDirectRegion;
		}
		Instance.m_JoiningOnlineGame = true;
		Instance.m_JoiningDirect = true;
		m_CreateUIs.Clear();
		m_PotentialPlayers.Clear();
		m_UniqueClients.Clear();
		Transform titleSet = SelectScreenCamera.Instance.m_TitleSet;
		SetTitleTOD(titleSet.GetComponent<Diorama>().m_PreviewTimeOfDay);
		Instance.ConnectToServer();
	}

	/// <summary>
	/// On the first frame, the first screen ever shows the prepare-to-die screen unless a direct
	/// join is pending. Later screens start a direct join, the resume load scene or the new-game
	/// load scene. After that, the master refreshes the waiting-room list on a timer. Until the
	/// game starts, the attractor video runs on an idle timer and stops on mouse X movement or
	/// controller input. Once the map is ready, slot claiming runs, and the master checks readiness
	/// outside single player.
	/// </summary>
	private void Update()
	{
		if (m_FirstFrame)
		{
			m_FirstFrame = false;
			if (gIsFirstTime)
			{
				gIsFirstTime = false;
				if (gRestartJoinGame)
				{
					gRestartJoinGame = false;
					JoinGameDirect();
				}
				else
				{
					FTKInput.Instance.SetFocus(m_PrepareToDie);
				}
			}
			else if (gRestartJoinGame)
			{
				gRestartJoinGame = false;
				JoinGameDirect();
			}
			else if (m_IsResuming)
			{
				m_FSM.enabled = true;
				m_FSM.SendEvent("ResumeLoadScene");
			}
			else
			{
				m_FSM.enabled = true;
				m_FSM.SendEvent("NewGameLoadScene");
			}
			return;
		}
		if (IsMasterClient && m_WaitRoom.gameObject.activeInHierarchy && m_RefreshListTimer.Update())
		{
			RefreshPlayerList();
			m_RefreshListTimer.StartCountdown();
		}
		if (!m_GameStarted)
		{
			bool flag = GameCheat.Instance.AttractorTimer();
			if (flag)
			{
				GameCheat.Instance.AttractorOn(m_AttractorVideoScreen.gameObject);
			}
			if (Input.GetAxis("Mouse X") < 0f || Input.GetAxis("Mouse X") > 0f || AnyControllerInput())
			{
				GameCheat.Instance.AttractorOff(m_AttractorVideoScreen.gameObject);
			}
			if (m_MapReady)
			{
				if (!uiSystemDialog.Instance.gameObject.activeSelf)
				{
					UpdateClaimController();
				}
				if (IsMasterClient && !GameLogic.Instance.IsSinglePlayer())
				{
					UpdateCheckReady();
				}
			}
		}
	}

	public void OnApplicationFocus(bool _f)
	{
		m_HasFocus = _f;
	}

	/// <summary>
	/// Stops once this machine owns its share of slots or none are free. Space claims a slot with
	/// the mouse unless chat or an input field has focus. Otherwise the first Rewired player
	/// pressing "SelectSlot" claims with the ID of a joystick holding a button, the last one found
	/// or 0 if none. At most one claim is made per frame.
	/// </summary>
	private void UpdateClaimController()
	{
		if (GetNumLocalPlayer() >= GetMaxLocalSlot() || GetNextUnclaimSlot() >= m_ActualMaxCharCount)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			if (!uiChatBox.Instance || !uiChatBox.Instance.IsTextInputInFocus())
			{
				FTKSelectable selectable = FTKInput.GetSelectable();
				if (!(selectable is FTKInputFieldSelectable))
				{
					Instance.TryClaimNextSlot(Instance.GetNextUnclaimSlot(), PhotonNetwork.player.ID, AssignDevice.Type.Mouse, 0);
				}
			}
			return;
		}
		foreach (Rewired.Player allPlayer in ReInput.players.AllPlayers)
		{
			if (!allPlayer.GetButtonDown("SelectSlot"))
			{
				continue;
			}
			int deviceID = 0;
			Joystick[] joysticks = allPlayer.controllers.Joysticks;
			foreach (Joystick joystick in joysticks)
			{
				if (joystick.GetAnyButton())
				{
					deviceID = joystick.id;
				}
			}
			Instance.TryClaimNextSlot(GetNextUnclaimSlot(), PhotonNetwork.player.ID, AssignDevice.Type.Controller, deviceID);
			break;
		}
	}

	/// <summary>
	/// Starts automatically when the ready count equals the slot count. If fewer slots are filled
	/// but every panel is ready and each potential player owns a ready panel, it shows a prompt and
	/// starts on Return or any panel's "Ok". With 4 slots and 2 players each holding one ready
	/// panel, the prompt appears.
	/// </summary>
	private void UpdateCheckReady()
	{
		int num = 0;
		List<int> list = new List<int>();
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_CreateCharacterRoot.m_CoopButtons.GetComponent<RectTransform>());
		foreach (uiQuickPlayerCreate m_CreateUI in m_CreateUIs)
		{
			if (m_CreateUI.m_IsReady)
			{
				num++;
				if (!list.Contains(m_CreateUI.m_PhotonID))
				{
					list.Add(m_CreateUI.m_PhotonID);
				}
			}
		}
		bool flag = false;
		if (num == m_ActualMaxCharCount)
		{
			flag = true;
		}
		else if (num == m_CreateUIs.Count && list.Count == m_PotentialPlayers.Count)
		{
			m_CreateCharacterRoot.m_PressSpacePrompt.SetActive(value: true);
			if (Input.GetKeyDown(KeyCode.Return))
			{
				flag = true;
			}
			else
			{
				foreach (uiQuickPlayerCreate m_CreateUI2 in m_CreateUIs)
				{
					if (m_CreateUI2.m_RewiredPlayer.GetButtonDown("Ok"))
					{
						flag = true;
						break;
					}
				}
			}
		}
		else
		{
			m_CreateCharacterRoot.m_PressSpacePrompt.SetActive(value: false);
		}
		if (flag)
		{
			EnterFahrul();
		}
	}

	public void CharacterBackToMain()
	{
		GameLogic.Instance.RestartGame();
	}

	public void CreateChatBox()
	{
		bool flag = true;
		if (flag)
		{
			uiChatBox uiChatBox = UnityEngine.Object.Instantiate(Instance.m_ChatBoxPrefab);
			uiChatBox.transform.SetParent(Instance.m_ChatBoxTarget, worldPositionStays: false);
			uiChatBox.transform.localPosition = Vector3.zero;
			uiChatBox.transform.localScale = Vector3.one;
		}
	}

	[PunRPC]
	public void ShowInfoText(bool _isMasterClient, string _processType, int _processorFreq, int _processorCount, string _gpuName)
	{
		string text = ((!_isMasterClient) ? "Client" : "Host");
		Debug.LogFormat("{0} spec\r\n {1} {2} MHz\r\n CPU count {3}\r\n GPU {4}", text, _processType, _processorFreq, _processorCount, _gpuName);
	}

	[PunRPC]
	public void RefreshPlayerListRPC(int[] _photonIDs, string[] _playerNames, bool[] _included)
	{
		m_WaitRoom.RefreshPlayerList(_photonIDs, _playerNames, _included);
	}

	/// <summary>
	/// Removes excluded entries and closes their connections by building a PhotonPlayer from the ID
	/// alone. The return value is also stored as the count OnPhotonPlayerDisconnected waits on;
	/// zero means nothing to wait for.
	/// </summary>
	public int TrimPotentialPlayers()
	{
		Debug.Log("TrimPotentialPlayers");
		m_WaitRemovalConfirmCount = 0;
		List<PotentialPlayers> list = new List<PotentialPlayers>();
		foreach (PotentialPlayers m_PotentialPlayer in Instance.m_PotentialPlayers)
		{
			if (!m_PotentialPlayer.m_Include)
			{
				list.Add(m_PotentialPlayer);
			}
		}
		foreach (PotentialPlayers item in list)
		{
			Instance.m_PotentialPlayers.Remove(item);
			PhotonPlayer _nwPlayer = new PhotonPlayer(false, item.m_PhotonPlayerID, string.Empty);
			PhotonNetwork.CloseConnection(_nwPlayer);
		}
		m_WaitRemovalConfirmCount = list.Count;
		return list.Count;
	}

	/// <summary>
	/// Keeps the cause for AbortConnectToServer. Yes retries with a best-server search and No
	/// aborts.
	/// </summary>
	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		base.OnFailedToConnectToPhoton(cause);
		m_DisconnectCause = cause;
		m_ConnectingToServerText.gameObject.SetActive(value: false);
		Debug.Log("OnFailedToConnectToPhoton: " + cause);
		string message = FTKHub.Localized<Google2u.TextMenu>("STR_FAIL_TO_CONNECT");
		string message2 = FTKHub.Localized<Google2u.TextMenu>("STR_NETWORK_ERROR_CODE");
		string message3 = FTKHub.Localized<Google2u.TextMenu>("STR_TRY_CONNECT_BEST_SERVER");
		uiSystemDialog.Instance.Show(message, message2 + ": \"" + cause.ToString() + "\"", message3, FTKHub.Localized<Google2u.TextMenu>("STR_buttonYes"), FTKHub.Localized<Google2u.TextMenu>("STR_buttonNo"), new ContinueFSM(RetryConnectBestServer), new ContinueFSM(AbortConnectToServer), true);
	}

	private void RetryConnectBestServer()
	{
		FindBestServer();
	}

	/// <summary>
	/// Clears the waiting flag, which stops the timeout. It shows the stored cause on the config or
	/// resume screen and restarts the game elsewhere.
	/// </summary>
	private void AbortConnectToServer()
	{
		IsWaitingForServerBrowser = false;
		if (uiScreen.gCurrent == m_GameConfig)
		{
			m_GameConfig.m_ErrorText.text = m_DisconnectCause.ToString();
			m_GameConfig.m_CanvasGroup.interactable = true;
		}
		else if (uiScreen.gCurrent == m_ResumeBrowser)
		{
			m_ResumeBrowser.m_ErrorText.text = m_DisconnectCause.ToString();
			m_ResumeBrowser.m_CanvasGroup.interactable = true;
		}
		else
		{
			CharacterBackToMain();
		}
	}

	/// <summary>
	/// Ignored when this component is disabled. A loss in the waiting room, lobby, character
	/// creation or the "Sync Stats" state shows a dialog and then restarts. On the config screen or
	/// with no screen, it offers a best-server retry. Other screens get no handling here.
	/// </summary>
	public override void OnConnectionFail(DisconnectCause cause)
	{
		base.OnConnectionFail(cause);
		Debug.Log("[uiStartGame.OnConnectionFail] " + cause);
		if (!base.enabled)
		{
			return;
		}
		if (uiScreen.gCurrent == m_WaitRoom || uiScreen.gCurrent == m_Lobby || m_CreateCharacterRoot.gameObject.activeSelf || m_FSM.ActiveStateName == "Sync Stats")
		{
			string message = FTKHub.Localized<Google2u.TextMenu>("STR_YOU_HAVE_DISCONNECTED");
			string message2 = FTKHub.Localized<Google2u.TextMenu>("STR_NETWORK_ERROR_CODE");
			string message3 = FTKHub.Localized<Google2u.TextMenu>("STR_YOU_HAVE_DISCONNECTED");
			uiSystemDialog.Instance.Show(message, message2 + ": \"" + cause.ToString() + "\"", message3, FTKHub.Localized<Google2u.TextMenu>("STR_buttonOK"), new ContinueFSM(CharacterBackToMain));
		}
		else if (uiScreen.gCurrent == m_GameConfig || uiScreen.gCurrent == null)
		{
			string message4 = FTKHub.Localized<Google2u.TextMenu>("STR_FAIL_TO_CONNECT");
			string message5 = FTKHub.Localized<Google2u.TextMenu>("STR_NETWORK_ERROR_CODE");
			string message6 = FTKHub.Localized<Google2u.TextMenu>("STR_TRY_CONNECT_BEST_SERVER");
			uiSystemDialog.Instance.Show(message4, message5 + ": \"" + cause.ToString() + "\"", message6, FTKHub.Localized<Google2u.TextMenu>("STR_buttonYes"), FTKHub.Localized<Google2u.TextMenu>("STR_buttonNo"), new ContinueFSM(RetryConnectBestServer), new ContinueFSM(AbortConnectToServer), true);
		}
	}

	/// <summary>
	/// Holds the group report ID until the bug form's callback copies it into the dialog's report,
	/// marks it secondary and clears the field.
	/// </summary>
	[PunRPC]
	public void RequestClientBugReport(string pGroupReportId)
	{
		m_BugReportGroupReportId = pGroupReportId;
		SerializeGO.Instance.ShowBugForm(RequestClientBugReport_callback);
	}

	private void RequestClientBugReport_callback()
	{
		uiSystemDialog.Instance.m_Description.text = FTKHub.Localized<Google2u.TextMenu>("STR_automatedBugDescription");
		uiSystemDialog.Instance.m_RequestClientBugReport = false;
		uiSystemDialog.Instance.m_BugReport.m_GroupReportId = m_BugReportGroupReportId;
		m_BugReportGroupReportId = null;
		uiSystemDialog.Instance.m_BugReport.m_IsSecondaryGroupReport = true;
	}

	/// <summary>
	/// Registers the Steam callbacks. Unless a direct-join restart is pending, it joins the Steam
	/// lobby named by "+connect_lobby &lt;id&gt;" on the command line; ulong.Parse throws if the ID
	/// is not numeric. Experimental builds swap the prepare-to-die texts for experimental keys.
	/// </summary>
	private void Start()
	{
		Callback_lobbyJoinRequested = Steamworks.Callback<Steamworks.GameLobbyJoinRequested_t>.Create(GameLobbyJoinRequested);
		Call_LobbyEnter = Steamworks.Callback<Steamworks.LobbyEnter_t>.Create(OnLobbyEnter);
		if (!gRestartJoinGame)
		{
			string[] commandLineArgs = Environment.GetCommandLineArgs();
			for (int i = 0; i < commandLineArgs.Length; i++)
			{
				if (commandLineArgs[i] == "+connect_lobby")
				{
					if (i + 1 < commandLineArgs.Length)
					{
						ulong result = ulong.Parse(commandLineArgs[i + 1]);
						Steamworks.SteamMatchmaking.JoinLobby((Steamworks.CSteamID)result);
					}
					break;
				}
			}
		}
		if (FTKVersion.Instance.m_BuildType == FTKVersion.BuildType.Experimental)
		{
			_prepareToDieTitle.text = "STR_experimentalBranchFull";
			_prepareToDieBody.text = "STR_gameStartWarningExperimental";
		}
	}

	/// <summary>
	/// Join requests are ignored once the game has started.
	/// </summary>
	private void GameLobbyJoinRequested(Steamworks.GameLobbyJoinRequested_t pCallback)
	{
		if (!Instance.m_GameStarted)
		{
			Steamworks.SteamMatchmaking.JoinLobby(pCallback.m_steamIDLobby);
		}
	}

	/// <summary>
	/// On a non-master, it decodes room, region and version from the lobby's "joininfo" data. Only
	/// on a successful decode with an exact version match does it store the join target in the
	/// statics and restart; the fresh screen's Update then runs JoinGameDirect.
	/// </summary>
	private void OnLobbyEnter(Steamworks.LobbyEnter_t param)
	{
		if (!IsMasterClient)
		{
			string lobbyData = Steamworks.SteamMatchmaking.GetLobbyData((Steamworks.CSteamID)param.m_ulSteamIDLobby, "joininfo");
			bool flag = FTKUtil.DecodeJoinSecret(lobbyData, out var roomName, out var regionCode, out var version);
			if (flag && version == FTKVersion.Instance.GetVersionFull())
			{
				FTKGameStats inst = FTKGameStats.Inst;
				string name = "SteamInviteSuccess";
				Dictionary<string, object> parameters = new Dictionary<string, object>
				{
					{
						"region",
						regionCode.ToString()
					}
				};
				inst.SendCustomStats(name, parameters);
				gRestartJoinGame = true;
				gJoinDirectRoomName = roomName;
				gJoinDirectRegion = regionCode;
				GameLogic.Instance.RestartGame();
			}
		}
	}

	public override void OnConnectedToPhoton()
	{
		Debug.Log("[uiStartGame.OnConnectedToPhoton] ENTERED");
		bool insideLobby = PhotonNetwork.insideLobby;
	}

	public override void OnLobbyStatisticsUpdate()
	{
		Debug.Log("[uiStartGame.OnConnectedToPhoton] ENTERED");
		bool insideLobby = PhotonNetwork.insideLobby;
	}

	/// <summary>
	/// Sends the claim as ClaimSlotRPC, which decides whether it still applies.
	/// </summary>
	public void TryClaimNextSlot(int _slot, int _photonID, AssignDevice.Type _type, int _devID)
	{
		RPC("ClaimSlotRPC", _slot, _photonID, _type, _devID);
	}

	/// <summary>
	/// Drops the claim unless _slot is still the next unclaimed one, so a second claim for the same
	/// slot is ignored. A new game creates the panel with a default name for solo or local co-op,
	/// or the claimer's player name online. A resume reuses the existing panel. It then sets owner
	/// and device and refreshes slot selection everywhere.
	/// </summary>
	[PunRPC]
	public void ClaimSlotRPC(int _slot, int _photonID, AssignDevice.Type _type, int _devID)
	{
		if (GetNextUnclaimSlot() != _slot)
		{
			return;
		}
		uiQuickPlayerCreate uiQuickPlayerCreate = null;
		if (!m_IsResuming)
		{
			string text = string.Empty;
			if (GameLogic.Instance.IsLocalMultiplayer() || GameLogic.Instance.IsSinglePlayer())
			{
				text = uiQuickPlayerCreate.GetCharacterName(_slot);
			}
			else
			{
				foreach (PotentialPlayers m_PotentialPlayer in m_PotentialPlayers)
				{
					if (m_PotentialPlayer.m_PhotonPlayerID == _photonID)
					{
						text = m_PotentialPlayer.m_PlayerName;
						break;
					}
				}
			}
			uiQuickPlayerCreate = m_CreateCharacterRoot.CreateUI(_slot, text, null);
		}
		else
		{
			uiQuickPlayerCreate = m_CreateUIs[_slot];
		}
		uiQuickPlayerCreate.AssignPhotonID(_photonID, _type, _devID, true);
		RPCAllSelf("UpdateClaimButtonRPC");
	}

	[PunRPC]
	public void UpdateClaimButtonRPC()
	{
		m_CreateCharacterRoot.ShowSelectSlot();
	}

	public bool IsAnyMousePlayer()
	{
		foreach (uiQuickPlayerCreate m_CreateUI in m_CreateUIs)
		{
			if (m_CreateUI.m_ClaimDevice.m_Type == AssignDevice.Type.Mouse)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rewired players not bound to any panel.
	/// </summary>
	public List<Rewired.Player> GetUnusedRewiresPlayers()
	{
		List<Rewired.Player> list = new List<Rewired.Player>();
		foreach (Rewired.Player player in ReInput.players.Players)
		{
			bool flag = false;
			foreach (uiQuickPlayerCreate m_CreateUI in m_CreateUIs)
			{
				if (m_CreateUI.m_RewiredPlayer == player)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				list.Add(player);
			}
		}
		return list;
	}

	/// <summary>
	/// When resuming, counts panels whose m_PhotonID is not -1; for a new game, returns the panel
	/// count.
	/// </summary>
	public int GetNumUnassignedSlot()
	{
		int num = 0;
		if (m_IsResuming)
		{
			foreach (uiQuickPlayerCreate m_CreateUI in m_CreateUIs)
			{
				if (m_CreateUI.m_PhotonID != -1)
				{
					num++;
				}
			}
			return num;
		}
		return m_CreateUIs.Count;
	}

	/// <summary>
	/// Adds every joystick to the system player without removing it from other players.
	/// </summary>
	public void AssignAllControllerToSystem()
	{
		foreach (Joystick j in ReInput.controllers.Joysticks)
		{
			FTKInput.Instance.m_SystemPlayer.controllers.AddController(j, removeFromOtherPlayers: false);
		}
	}
}
