/*
 * Runs the multiplayer lobby screen: it fetches Photon's room list, orders it, spawns one RoomUI
 * row per shown room and wires gamepad navigation between rows and buttons. Show resets the screen
 * and, one frame later, calls RefreshLobby, which is rate-limited through _refreshStartedTime and
 * starts two coroutines: one destroys old rows, the other orders rooms into FinalRooms and then
 * starts RenderRoomList. The name filter re-renders from the cached PhotonRooms without a new
 * fetch. Update polls for an empty list and forces refreshes, while host, load, region and back
 * send named events to the start-game state machine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Google2u;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
	public class Lobby : uiScreen
	{
		public Transform m_LobbyRoot;
		public RoomUI m_RoomPrefab;

		public FTKTimer m_EmptyCheckTimer;
		public uiFTKButton m_JoinGame;
		public uiFTKButton m_BackButton;
		public uiFTKButton m_LoadGame;
		public uiFTKButton m_CreateGame;
		public uiFTKButton m_RefreshButton;

		/// <summary>
		/// Minimum number of seconds between two accepted RefreshLobby calls.
		/// </summary>
		public int m_RefreshTimeLimit = 3;

		public Dropdown m_RegionDropDown;
		[NonSerialized]
		public bool m_ApplyRegionChange = false;

		public CanvasGroup m_CanvasGroup;

		public uiDiscordPopup m_DiscordPopup;

		public Transform m_GameRuleRoot;
		public Image m_GameDefImage;
		public Text m_GameDefTitleText;
		public Text m_GameDefInfo1Text;
		public Text m_GameDefInfo2Text;
		public Text m_GameRuleTitle;
		public Text m_GameRuleDescription;
		public Text m_GameRuleDynamicText;

		public FTKInputFieldSelectable m_RoomNameFilter;

		[NonSerialized]
		public RoomInfoEntry m_RoomSelected;
		[NonSerialized]
		public RoomInfoEntry m_FirstOpenRoom;
		[NonSerialized]
		public RoomInfoEntry m_LastOpenRoom;
		private List<RoomInfoEntry> m_RoomInfoEntries = new List<RoomInfoEntry>();

		public Scrollbar m_ScrollBar;

		private RoomInfo[] PhotonRooms;
		private List<RoomInfo> FinalRooms = new List<RoomInfo>();
		private string _roomName;
		private RoomInfoEntry _previousRoom;
		private DateTime _refreshStartedTime = DateTime.Now;

		private int _frameCount;
		private int _emptyRoomFrameCountLimit = 15;

		/// <summary>
		/// Pairs a spawned row with the Photon room it shows; m_RoomSelected, m_FirstOpenRoom and
		/// m_LastOpenRoom point at these.
		/// </summary>
		public class RoomInfoEntry
		{
			public RoomUI m_UI;
			public RoomInfo m_RoomInfo;

			public RoomInfoEntry(RoomUI _ui, RoomInfo _ri)
			{
				m_UI = _ui;
				m_RoomInfo = _ri;
			}
		}

		public override void Show()
		{
			Debug.Log("[Lobby.Show] ENTERED");

			m_GameRuleRoot.gameObject.SetActive(false);

			base.Show();

			uiStartGame.IsWaitingForServerBrowser = false;
			m_Cancel = Back;

			m_CanvasGroup.interactable = true;

			m_RegionDropDown.ClearOptions();

			RegionCodeLookup regionLookup = uiStartGame.Instance.m_RegionCodeLookup;

			foreach (CloudRegionCode code in regionLookup.m_RegionListOrder)
			{
				m_RegionDropDown.options.Add(new Dropdown.OptionData(regionLookup.GetPhotonRegionString(code)));
			}
			SetRegionDropDown(regionLookup.GetDisplayIndex(PhotonHandler.BestRegionCodeInPreferences), false);

			m_RoomSelected = null;

			// Backdating by limit+1 seconds lets the next RefreshLobby pass its check: with the
			// default 3, the gap is 4 s, which exceeds 3.
			_refreshStartedTime = DateTime.Now - new TimeSpan(0, 0, m_RefreshTimeLimit + 1);

			if (m_RoomSelected != null)
			{
				FTKInput.SetSelected(m_RoomSelected.m_UI.m_JoinButton.GetComponent<uiFTKButton>());
			}
			else
			{
				FTKInput.SetSelected(m_RegionDropDown.GetComponent<FTKSelectable>());
			}
			m_DiscordPopup.Init();
			StartCoroutine(DestroyRoomListInterface());
			// The first refresh waits one frame so the screen is shown before the room list is
			// built.
			StartCoroutine(_waitForRender());
		}

		private IEnumerator _waitForRender()
		{
			yield return null;
			RefreshLobby();
		}

		/// <summary>
		/// With an open room listed, the refresh button and region dropdown lead down to the first
		/// open row and the last open row leads down to the bottom buttons; otherwise the dropdown
		/// links to them directly. Join sits between Back and Load only while it is interactable.
		/// </summary>
		public void UpdateNav()
		{
			uiItemIcon.SetNavigatePairLeftRight(m_RegionDropDown.transform, m_RefreshButton.transform);

			if (m_FirstOpenRoom != null)
			{
				uiItemIcon.SetNavigatePairUpDown(m_RefreshButton.transform, m_FirstOpenRoom.m_UI.m_JoinButton.transform);
				uiItemIcon.SetNavigatePairUpDown(m_RegionDropDown.transform, m_FirstOpenRoom.m_UI.m_JoinButton.transform);

				uiItemIcon.SetNavigatePairUpDown(m_LastOpenRoom.m_UI.m_JoinButton.transform, m_BackButton.transform);
				uiItemIcon.SetNavigatePairUpDown(m_LastOpenRoom.m_UI.m_JoinButton.transform, m_LoadGame.transform);
				uiItemIcon.SetNavigatePairUpDown(m_LastOpenRoom.m_UI.m_JoinButton.transform, m_CreateGame.transform);
				uiItemIcon.SetNavigatePairUpDown(m_LastOpenRoom.m_UI.m_JoinButton.transform, m_JoinGame.transform);
			}
			else
			{
				uiItemIcon.SetNavigatePairUpDown(m_RegionDropDown.transform, m_LoadGame.transform);
				uiItemIcon.SetNavigatePairUpDown(m_RegionDropDown.transform, m_CreateGame.transform);
				uiItemIcon.SetNavigatePairUpDown(m_RegionDropDown.transform, m_JoinGame.transform);
				uiItemIcon.SetNavigatePairUpDown(m_RefreshButton.transform, m_BackButton.transform);
				uiItemIcon.SetNavigatePairUpDown(m_RegionDropDown.transform, m_BackButton.transform);
			}

			if (m_JoinGame.m_UnitySelectable.interactable)
			{
				uiItemIcon.SetNavigatePairLeftRight(m_BackButton.transform, m_JoinGame.transform);
				uiItemIcon.SetNavigatePairLeftRight(m_JoinGame.transform, m_LoadGame.transform);
			}
			else
			{
				uiItemIcon.SetNavigatePairLeftRight(m_BackButton.transform, m_LoadGame.transform);
			}
			uiItemIcon.SetNavigatePairLeftRight(m_LoadGame.transform, m_CreateGame.transform);
		}

		public void OnRoomNameFilterChange()
		{
		}

		/// <summary>
		/// Applies the filter only when Return was pressed this frame; leaving the field any other
		/// way keeps the list as it is.
		/// </summary>
		public void OnRoomNameFilterInputFinished(string pString)
		{
			if (Input.GetKeyDown(KeyCode.Return))
			{
				ApplyFilter();
			}
		}

		public void ApplyFilter()
		{
			_filterRoomsByFilterName();
		}

		/// <summary>
		/// Clears the selection and hides the rule panel first. A non-empty filter stops running
		/// coroutines and re-renders from cached PhotonRooms, bypassing the rate limit; an empty
		/// one goes through RefreshLobby, which may refuse within the limit.
		/// </summary>
		private void _filterRoomsByFilterName()
		{
			string filterInput = _sanitizeFilterInput();

			if (m_RoomSelected != null)
			{
				m_RoomSelected.m_UI.SetSelected(false);
			}
			m_RoomSelected = null;
			m_GameRuleRoot.gameObject.SetActive(false);

			if (!string.IsNullOrEmpty(filterInput))
			{
				StopAllCoroutines();
				StartCoroutine(DestroyRoomListInterface());
				StartCoroutine(CategorizePhotonRooms());
			}
			else
			{
				RefreshLobby();
			}
		}

		/// <summary>
		/// Collapses whitespace runs to one space and trims, e.g. '  my   room ' becomes 'my room',
		/// writing back into the field only when the text changed.
		/// </summary>
		private string _sanitizeFilterInput()
		{
			string final = string.Empty;
			try
			{
				if (m_RoomNameFilter.m_InputField.text != null)
				{
					final = m_RoomNameFilter.m_InputField.text;
					final = System.Text.RegularExpressions.Regex.Replace(final, @"\s+", " ").Trim();

					if (m_RoomNameFilter.m_InputField.text != final)
					{
						m_RoomNameFilter.m_InputField.text = final;
					}
				}
			}
			catch (Exception)
			{
				// If reading the field throws, the filter is cleared and any error from that is
				// ignored.
				try
				{
					ClearRoomNameFilter();
				}
				catch (Exception)
				{
				}
			}

			return final;
		}

		/// <summary>
		/// Accepted only when more than m_RefreshTimeLimit seconds passed since the last accepted
		/// call; joins the Photon lobby if needed, snapshots GetRoomList into PhotonRooms and
		/// rebuilds the rows.
		/// </summary>
		public void RefreshLobby()
		{
			TimeSpan diff = DateTime.Now.Subtract(_refreshStartedTime);

			if (diff.TotalSeconds > m_RefreshTimeLimit)
			{
				if (!PhotonNetwork.insideLobby)
				{
					PhotonNetwork.JoinLobby();
				}
				_refreshStartedTime = DateTime.Now;

				PhotonRooms = PhotonNetwork.GetRoomList();
				StartCoroutine(DestroyRoomListInterface());
				StartCoroutine(CategorizePhotonRooms());
			}
			else
			{
				Debug.Log("[Lobby.RefreshLobby] Refresh spam denied " + diff);
			}
		}

		private IEnumerator DestroyRoomListInterface()
		{
			// Clearing _previousRoom restarts the navigation chain that RenderRoomList builds.
			_previousRoom = null;

			foreach (RoomInfoEntry rie in m_RoomInfoEntries)
			{
				Destroy(rie.m_UI.gameObject);
			}
			m_RoomInfoEntries.Clear();

			yield return null;
		}

		private IEnumerator CategorizePhotonRooms()
		{
			m_ScrollBar.value = 1;

			_roomName = null;
			if (m_RoomSelected != null)
			{
				_roomName = m_RoomSelected.m_RoomInfo.Name;
			}
			m_RoomSelected = null;
			m_FirstOpenRoom = null;

			FinalRooms.Clear();

			List<RoomInfo> closedCompatibleInfos = new List<RoomInfo>();
			List<RoomInfo> openIncompatibleRoomInfos = new List<RoomInfo>();
			List<RoomInfo> closedIncompatibleRoomInfos = new List<RoomInfo>();

			// Rooms split into four groups by version match and IsOpen; a room without a ver
			// property is left out entirely.
			foreach(RoomInfo roomInfo in PhotonRooms)
			{
				if (roomInfo.CustomProperties.ContainsKey("ver"))
				{
					string version = roomInfo.CustomProperties["ver"].ToString();

					if (version == FTKVersion.Instance.GetVersion())
					{
						if (roomInfo.IsOpen)
						{
							FinalRooms.Add(roomInfo);
						}
						else
						{
							closedCompatibleInfos.Add(roomInfo);
						}
					}
					else if (roomInfo.IsOpen)
					{
						openIncompatibleRoomInfos.Add(roomInfo);
					}
					else
					{
						closedIncompatibleRoomInfos.Add(roomInfo);
					}
				}
				else
				{
					Debug.LogWarning("[Lobby.CategorizePhotonRooms] Found a room info without any version - skipped");
				}
			}

			// Each group is sorted on its own and appended in order: open compatible, closed
			// compatible, open incompatible, closed incompatible.
			SortListByRoomName(FinalRooms);
			SortListByRoomName(closedCompatibleInfos);
			SortListByRoomName(openIncompatibleRoomInfos);
			SortListByRoomName(closedIncompatibleRoomInfos);

			FinalRooms.AddRange(closedCompatibleInfos);
			FinalRooms.AddRange(openIncompatibleRoomInfos);
			FinalRooms.AddRange(closedIncompatibleRoomInfos);

			yield return null;

			StartCoroutine(RenderRoomList());
		}

		private IEnumerator RenderRoomList()
		{
			yield return null;

			bool selected = false;
			m_GameRuleRoot.gameObject.SetActive(false);

			int iterations = 0;
			string filterName = string.Empty;
			try
			{
				filterName = m_RoomNameFilter.m_InputField.text.ToLower();
			}
			catch(System.Exception)
			{
				filterName = string.Empty;
			}

			// Enumerating FinalRooms once detects a change to the list since it was built; if that
			// throws, rendering stops and a refresh is requested, which the rate limit may refuse.
			try
			{
				int count = 0;
				foreach (RoomInfo roomInfo in FinalRooms)
				{
					count++;
				}
			}
			catch (InvalidOperationException)
			{
				// Collection was modified - leaving this function, refreshing Lobby
				Debug.LogWarning("[Lobby.RenderRoomList] Caught exception on list - gonna refresh");
				RefreshLobby();
				yield break;
			}
			foreach (RoomInfo roomInfo in FinalRooms)
			{
				bool passesFilter = true;

				// Case-insensitive substring match on roomid, e.g. filter 'Cat' keeps 'my cat
				// room'; a room whose roomid cannot be read passes.
				if (!string.IsNullOrEmpty(filterName))
				{
					try
					{
						passesFilter = roomInfo.CustomProperties["roomid"].ToString().ToLower().Contains(filterName.ToLower());
					}
					catch (System.Exception)
					{
						passesFilter = true;
					}
				}

				if (passesFilter)
				{
					// Open games (not in progress)
					if (roomInfo.IsOpen)
					{
						// Open rooms are shown only in a development build or when the dev
						// property is false; a room lacking dev is hidden outside development
						// builds.
						if (FTKVersion.Instance.m_IsDevelopment
							|| ((roomInfo.CustomProperties.ContainsKey("dev") && !(bool)roomInfo.CustomProperties["dev"])))
						{
							RoomUI room = Instantiate(m_RoomPrefab);
							room.transform.SetParent(m_LobbyRoot);
							room.transform.localScale = Vector3.one;

							RoomInfoEntry rie = new RoomInfoEntry(room, roomInfo);
							room.Set(roomInfo, rie);
							m_RoomInfoEntries.Add(rie);

							// The first open row shown is selected automatically, which also sets
							// m_RoomSelected through RoomUI.Select.
							if (!selected)
							{
								m_GameRuleRoot.gameObject.SetActive(true);
								rie.m_UI.Select();
								selected = true;
							}

							// Open rows are linked top to bottom for navigation; closed rows are
							// listed but kept out of this chain.
							uiItemIcon.SetNavigatePairUpDown(_previousRoom == null ? null : _previousRoom.m_UI.m_JoinButton.transform, room.m_JoinButton.transform);
							_previousRoom = rie;
						}
					}
					else
					{
						RoomUI room = Instantiate(m_RoomPrefab);
						room.transform.SetParent(m_LobbyRoot);
						room.transform.localScale = Vector3.one;

						RoomInfoEntry rie = new RoomInfoEntry(room, roomInfo);
						room.Set(roomInfo, rie);
						m_RoomInfoEntries.Add(rie);
					}
				}

				iterations++;
				// Every three rooms, shown or filtered out, the coroutine yields a frame; at that
				// point, if still in the Photon lobby and rows exist, it leaves the lobby.
				if (iterations == 3)
				{
					if (PhotonNetwork.insideLobby && m_LobbyRoot.transform.childCount > 0)
					{
						PhotonNetwork.LeaveLobby();
					}

					iterations = 0;
					yield return null;
				}
			}

			// The last chained open row becomes the link target for the bottom buttons, and Join
			// is enabled only when a row got selected.
			m_LastOpenRoom = _previousRoom;
			m_JoinGame.m_UnitySelectable.interactable = m_RoomSelected != null;

			UpdateNav();

			m_EmptyCheckTimer.StartCountdown();
		}

		private void SortListByRoomName(List<RoomInfo> pRooms)
		{
			// Orders by trimmed roomid using culture-sensitive comparison; empty or whitespace ids
			// go after non-empty ones, e.g. 'B' against '' returns -1 so 'B' comes first. Any
			// exception returns 1.
			pRooms.Sort((RoomInfo p, RoomInfo q) => 
			{

				try
				{

					string pRoomID = (string)p.CustomProperties["roomid"];
					string qRoomID = (string)q.CustomProperties["roomid"];

					pRoomID = pRoomID == null ? string.Empty : pRoomID.Trim();
					qRoomID = qRoomID == null ? string.Empty : qRoomID.Trim();

					bool pEmpty = System.Text.RegularExpressions.Regex.Replace(pRoomID, @"\s+", string.Empty) == string.Empty;
					bool qEmpty = System.Text.RegularExpressions.Regex.Replace(qRoomID, @"\s+", string.Empty) == string.Empty;
					if (pEmpty || qEmpty)
					{
						return pEmpty == qEmpty ? 0 : (pEmpty ? 1 : -1);
					}
					return pRoomID.CompareTo(qRoomID);

				}
				catch (System.Exception) // Likely a null reference
				{
					Debug.LogWarning("[Lobby.SortListByRoomName] An error was encountered when sorting rooms - likely invalid characters. The room will be placed at the bottom");
					return 1;
				}
			});
		}

		public void OnCreateRoom(bool _isResume)
		{
			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_FSM.SendEvent("CreateMP");
		}

		public void OnFindServer()
		{
			uiStartGame.Instance.m_FindBestServer = true;
			uiStartGame.Instance.m_ConnectToSpecifcServer = false;

			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_FSM.SendEvent("ChangeRegion");
			PhotonNetwork.Disconnect();
		}

		public void Back()
		{
			ClearRoomNameFilter();
			PhotonNetwork.Disconnect();
			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_FSM.SendEvent("Back");
		}

		protected override void Update()
		{
			base.Update();

			FixScrollbarSize();

			_frameCount++;
			if (_frameCount == _emptyRoomFrameCountLimit)
			{
				_frameCount = 0;

				// An empty list forces an immediate refresh by backdating the rate limit; once
				// rows exist, the check interval grows from 15 to 60 frames.
				if (m_LobbyRoot.transform.childCount == 0)
				{
					Debug.Log("[Lobby] Empty Lobby Root - automatic refresh");
					_refreshStartedTime = DateTime.Now - new TimeSpan(0, 0, m_RefreshTimeLimit + 1);
					RefreshLobby();
				}
				else
				{
					_emptyRoomFrameCountLimit = 60;
				}
			}
		}

		public void FixScrollbarSize()
		{
			if (m_ScrollBar)
			{
				// Keeps the scrollbar handle at least 5% of the bar so it stays visible with long
				// lists.
				m_ScrollBar.size = Mathf.Max(m_ScrollBar.size, 0.05f);
			}
		}

		/// <summary>
		/// Stores the typed text as the next prefill and joins only when it equals the room's pw
		/// property; a mismatch does nothing further.
		/// </summary>
		private void PasswordEntered(string _s)
		{
			PlayerPrefs.SetString("JoinPW", _s);

			string pw = (string)m_RoomSelected.m_RoomInfo.CustomProperties["pw"];

			if (pw == _s)
			{
				JoinGameActual();
			}
		}

		/// <summary>
		/// Makes the lobby canvas non-interactable, joins by room name and applies the room's diff2
		/// difficulty locally.
		/// </summary>
		private void JoinGameActual()
		{
			GameLogic.Instance.m_GameMode = GameLogic.GameMode.Multiplayer;
			m_CanvasGroup.interactable = false;
			PhotonNetwork.JoinRoom(m_RoomSelected.m_RoomInfo.Name);
			GameDifficulty.DifficultyType diffType = GameDifficulty.ConvertDiffType(m_RoomSelected.m_RoomInfo.CustomProperties["diff2"].ToString());
			GameFlow.Instance.SetGameModeDifficulty(diffType);
			PhotonNetwork.LeaveLobby();
		}

		/// <summary>
		/// Expects m_RoomSelected to be set. A room with a pw property prompts for a password
		/// first, prefilled with the last one entered.
		/// </summary>
		public void JoinGame()
		{
			ClearRoomNameFilter();

			if (PhotonNetwork.insideLobby)
			{
				PhotonNetwork.LeaveLobby();
			}

			if (m_RoomSelected.m_RoomInfo.CustomProperties.ContainsKey("pw"))
			{
				string header = FTKHub.Localized<Google2u.TextMenu>("STR_password");
				string description = FTKHub.Localized<Google2u.TextMenu>("STR_onlineRequiresPassword");
				string placeHolder = PlayerPrefs.GetString("JoinPW", string.Empty);

				uiSystemDialog.Instance.ShowInput(header, description, placeHolder,
					FTKHub.Localized<Google2u.TextMenu>("STR_buttonOK"), 
					FTKHub.Localized<Google2u.TextMenu>("STR_buttonCancel"),
					PasswordEntered, new ContinueFSM(ContinueFSM.WaitClients.Self), null);
			}
			else
			{
				JoinGameActual();
			}
		}

		public void OnHostGame()
		{
			ClearRoomNameFilter();

			if (PhotonNetwork.insideLobby)
			{
				PhotonNetwork.LeaveLobby();
			}

			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_GameConfig.m_IsResume = false;
			PlayerPrefs.SetInt("GameType", (int)StartGameUI.GameType.Multiplayer);
			uiStartGame.Instance.m_FSM.SendEvent("HostGame");
		}

		public void OnLoadGame()
		{
			ClearRoomNameFilter();

			if (PhotonNetwork.insideLobby)
			{
				PhotonNetwork.LeaveLobby();
			}

			FTKInput.Instance.Close(this);
			PlayerPrefs.SetInt("GameType", (int)StartGameUI.GameType.Multiplayer);
			uiStartGame.Instance.m_GameConfig.m_IsResume = true;
			uiStartGame.Instance.m_FSM.SendEvent("LoadGame");
		}

		/// <summary>
		/// Stops refreshes and stores the chosen region; the reconnect follows only while
		/// m_ApplyRegionChange is true, which SetRegionDropDown sets to its _update argument around
		/// its own change and Show passes false.
		/// </summary>
		public void OnRegionDropDownChangeValue(int _v)
		{
			_hardStopRefresh();
			RegionCodeLookup regionLookup = uiStartGame.Instance.m_RegionCodeLookup;

			PhotonHandler.BestRegionCodeInPreferences = regionLookup.m_RegionListOrder[_v];

			if (m_ApplyRegionChange)
			{
				StartCoroutine(CloseDropdownNextFrame());
			}
		}

		/// <summary>
		/// Stops every coroutine of this screen, including a render in progress, and backdates the
		/// rate limit so the next refresh is accepted.
		/// </summary>
		private void _hardStopRefresh()
		{
			StopAllCoroutines();

			m_GameRuleRoot.gameObject.SetActive(false);
			_refreshStartedTime = DateTime.Now - new TimeSpan(0, 0, m_RefreshTimeLimit + 1);
		}

		public void SetRegionDropDown(int _value, bool _update)
		{
			m_ApplyRegionChange = _update;
			m_RegionDropDown.value = _value;
			m_RegionDropDown.RefreshShownValue();
			m_ApplyRegionChange = true;
		}

		/// <summary>
		/// Waits until the dropdown's open list, found as a ScrollRect child, is destroyed, then
		/// closes the screen, requests a region change and disconnects.
		/// </summary>
		private IEnumerator CloseDropdownNextFrame()
		{
			ScrollRect sc = m_RegionDropDown.GetComponentInChildren<ScrollRect>();

			while (sc)
			{
				yield return null;
			}

			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_FSM.SendEvent("ChangeRegion");
			PhotonNetwork.Disconnect();
		}

		private void ClearRoomNameFilter()
		{
			m_RoomNameFilter.m_InputField.text = string.Empty;
			m_RoomNameFilter.m_ButtonText.text = string.Empty;
		}
	}
}
