/*
 * Fills one row of the multiplayer room list from a Photon room's custom properties, and pushes
 * that room's settings into the shared lobby panel and the game flow when the row is chosen. Set
 * runs once per row right after it is spawned. It resolves the game definition, difficulty and
 * rules, decides whether the room can be joined, and ends with SetSelected(false). Select later
 * makes the row the lobby's current room, and SetSelected(true) copies its description, difficulty
 * and rules into global state.
 */
using System;
using Google2u;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

public class RoomUI : MonoBehaviour
{
	public Text m_RoomName;
	public Button m_JoinButton;
	public Image m_Locked;
	public Text m_PlayerNumbers;
	public Text m_CreatorName;
	public Text m_Difficulty;
	public Text m_Status;
	/// <summary>
	/// Copied from the room's IsOpen in Set; Select does nothing for a row where it is false, so a
	/// room in progress never becomes the selection.
	/// </summary>
	public bool m_Open;

	[NonSerialized]
	public GameFlow.Rules2 m_Rules;
	public string m_StatusOpen = "STR_Open";
	public string m_StatusInprogress = "STR_InProgress";

	public Transform m_Selected;
	[NonSerialized]
	public GameDifficulty.DifficultyType m_DiffID;
	[NonSerialized]
	public GameDefinitionPreview m_GameDef;

	public Image m_VersionNotCompat;
	public Text m_VersionOutput;

	public StartGameFE.Lobby.RoomInfoEntry m_RoomInfoEntry;

	/// <summary>
	/// Keeps a single selection in the lobby: the previous row's highlight goes off first, then the
	/// join button is enabled and focused and navigation is rebuilt around this row.
	/// </summary>
	public void Select()
	{
		if (m_Open)
		{
			if (uiStartGame.Instance.m_Lobby.m_RoomSelected != null)
			{
				uiStartGame.Instance.m_Lobby.m_RoomSelected.m_UI.SetSelected(false);
			}

			uiStartGame.Instance.m_Lobby.m_RoomSelected = m_RoomInfoEntry;
			SetSelected(true);
			uiStartGame.Instance.m_Lobby.m_JoinGame.m_UnitySelectable.interactable = true;
			FTKInput.SetSelected(uiStartGame.Instance.m_Lobby.m_JoinGame);
			uiStartGame.Instance.m_Lobby.UpdateNav();
		}
	}

	public void SetSelected(bool _en)
	{
		m_Selected.gameObject.SetActive(_en);
		if (_en)
		{
			// grab game description
			if (m_GameDef != null)
			{
				StartGameFE.Lobby lobby = uiStartGame.Instance.m_Lobby;

				lobby.m_GameDefImage.sprite = m_GameDef.m_AttractImage;

				lobby.m_GameDefTitleText.text = m_GameDef.GetDisplayName();
				lobby.m_GameDefInfo1Text.text = m_GameDef.GetDisplayInfoText();
				lobby.m_GameDefInfo2Text.text = string.Empty;

				lobby.m_GameRuleTitle.text = m_GameDef.m_GameDifficulties[m_DiffID].GetDisplayName(m_Rules);
				lobby.m_GameRuleDescription.text = m_GameDef.m_GameDifficulties[m_DiffID].GetDiffDescription(m_DiffID, m_Rules);
				lobby.m_GameRuleDynamicText.text = m_GameDef.m_GameDifficulties[m_DiffID].GetMinDynamicDifficultyText(m_Rules);
			}

			// Selecting a row changes global state: the game flow takes this row's difficulty and
			// a new Rules2 constructed from m_Rules.
			GameFlow.Instance.SetGameModeDifficulty(m_DiffID);
			GameFlow.Instance.m_Rules = new GameFlow.Rules2(m_Rules);
		}
	}

	public void Set(RoomInfo _roomInfo, StartGameFE.Lobby.RoomInfoEntry _roomInfoEntry)
	{
		m_RoomInfoEntry = _roomInfoEntry;

		try
		{
			m_RoomName.text = (string)_roomInfo.CustomProperties["roomid"];
		}
		catch (Exception)
		{
			m_RoomName.text = string.Empty;
		}

		// set creator/game info
		if (_roomInfo.CustomProperties.ContainsKey("gamedef"))
		{
			string gName = _roomInfo.CustomProperties["gamedef"].ToString();
			if (GameCache.Cache.GameDefinitions.GetNames().IndexOf(gName) != -1)
			{
				m_GameDef = GameCache.Cache.GameDefinitions.GetPreview(gName);
				m_CreatorName.text = m_GameDef.GetDisplayName();
			}
			else
			{
				m_CreatorName.text = "UNKNOWN";
			}
		}
		else
		{
			m_CreatorName.text = "UNKNOWN";
		}

		// A missing diff2 key falls back to Easy, so m_DiffID always has a value to index
		// m_GameDifficulties below.
		string diffString = _roomInfo.CustomProperties.ContainsKey("diff2") ? _roomInfo.CustomProperties["diff2"].ToString() : "UNKNOWN";
		if (diffString != "UNKNOWN")
		{
			m_DiffID = GameDifficulty.ConvertDiffType(diffString);
		}
		else
		{
			m_DiffID = GameDifficulty.DifficultyType.Easy;
		}

		Hashtable roomCustomProperties = _roomInfo.CustomProperties;
		GridEditor.FTK_gameParams.ID chaos = GridEditor.FTK_gameParams.ID.chaos;
		// Whether the room published the chaos parameter key decides the rules' source: the full
		// property table if present, otherwise three values from the game definition's defaults
		// for this difficulty.
		if (roomCustomProperties.ContainsKey(chaos.ToString()))
		{
			m_Rules = new GameFlow.Rules2(_roomInfo.CustomProperties);
		}
		else
		{
			m_Rules = new GameFlow.Rules2();
			try
			{
				m_Rules.m_ChaosFrequency = m_GameDef.m_GameDifficulties[m_DiffID].ChaosFrequency;
				m_Rules.m_StartLifePool = m_GameDef.m_GameDifficulties[m_DiffID].StartLifePool;
				m_Rules.m_Inflation = m_GameDef.m_GameDifficulties[m_DiffID].Inflation;
				m_Difficulty.text = m_GameDef.m_GameDifficulties[m_DiffID].GetDisplayName(m_Rules);
			}
			catch (System.Exception)
			{
				// With no game definition or no entry for this difficulty, the rules get -1
				// markers and the text reads UNKNOWN.
				m_Rules.m_ChaosFrequency = -1;
				m_Rules.m_StartLifePool = -1;
				m_Rules.m_Inflation = -1.0f;
				m_Difficulty.text = "UNKNOWN";
			}
		}

		try
		{
			m_Difficulty.text = m_GameDef.m_GameDifficulties[m_DiffID].GetDisplayName(m_Rules);
			// The difficulty name is wrapped in bold rich-text tags when these rules differ from
			// that difficulty's customizable defaults, e.g. Hard becomes <b>Hard</b>.
			if (GameFlow.Rules2.IsDifferent(m_Rules, m_GameDef.m_GameDifficulties[m_DiffID].m_CustomizableRules))
			{
				m_Difficulty.text = string.Format("<b>{0}</b>", m_Difficulty.text);
			}
		}
		catch (Exception)
		{
			m_Difficulty.text = "UNKNOWN";
		}

		m_Open = _roomInfo.IsOpen;

		// Compatible only when the ver property equals the local version string exactly;
		// mismatched version text takes the color of the hidden m_VersionNotCompat image.
		bool isCompatible = (_roomInfo.CustomProperties.ContainsKey("ver") && _roomInfo.CustomProperties["ver"].ToString() == FTKVersion.Instance.GetVersion());

		m_VersionOutput.text = _roomInfo.CustomProperties.ContainsKey("ver") ? _roomInfo.CustomProperties["ver"].ToString() : string.Empty;

		if (!isCompatible)
		{
			m_VersionOutput.color = m_VersionNotCompat.color;
		}
		m_VersionNotCompat.gameObject.SetActive(false);

		// Rooms with no name or not open show the in-progress label and only the player count;
		// open rooms show count/maxplayer, e.g. 2/4, and are joinable only when compatible.
		if (string.IsNullOrEmpty(_roomInfo.Name) || !m_Open)
		{
			m_JoinButton.interactable = false;
			m_Status.text = FTKHub.Localized<TextMenu>(m_StatusInprogress);
			m_PlayerNumbers.text = _roomInfo.PlayerCount + "";
		}
		else
		{
			m_JoinButton.interactable = isCompatible;
			m_Status.text = FTKHub.Localized<TextMenu>(m_StatusOpen);

			int maxPlayers = (int)_roomInfo.CustomProperties["maxplayer"];

			m_PlayerNumbers.text = _roomInfo.PlayerCount + "/" + maxPlayers;
		}
		m_Locked.enabled = _roomInfo.CustomProperties.ContainsKey("pw");

		SetSelected(false);
	}
}
