/*
 * Opens the encounter screen for the point of interest on the current hero's hex and hands it to
 * one sub-panel. GenerateMenu fills the shared title and texts, hides the optional areas, opens
 * the panel picked by GetSubPanel (or the revival panel) and starts the world-space zoom.
 * OpenPanel passes this menu to the panel's GenerateMenu but does not set m_ActiveSubPanel itself.
 * ZoomInFinished, MenuRefresh, DisplayLeaveOrEndTurnMessage and CloseMenu all act on
 * m_ActiveSubPanel. LeaveOrEndTurn resumes the flow through m_ContinueFSM.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// Hosts the encounter sub-panels; its FSM calls GenerateMenu on "initialize" and CloseMenu when finished.
public class uiEncounterMenu : MonoBehaviour, uiWorldSpaceZoom.IWorldSpaceZoom
{
	public PlayMakerFSM m_MenuFSM;
	public uiWorldSpaceZoom m_WorldSpaceZoom;
	public uiEncounterSlots m_SlotPanel;
	public RectTransform m_SlotAndPanelRoot;
	public SubPanelBaseBase.ButtonInfo[] m_DefaultButtons = new SubPanelBaseBase.ButtonInfo[0];

	public Text m_PoiName;
	public Text m_LoreDescription;
	public Text m_FlavorPopup;
	public Text m_Cost;
	public RectTransform m_CostRoot;
	public Text m_EnemyLevel;
	public RectTransform m_EnemyLevelRoot;
	public GameObject m_MultipleEnemies;
	public GameObject m_NoFocus;

	public Transform m_EnemyPortraitRoot;
	public Transform m_PlayerPortraitRoot;
	public uiEnemyEncounterPortrait m_PortraitPrefab;

	public uiEnemyPoiMenu m_EnemyPanel;
	public uiRevivalMenu m_RevivalPanel;
	public uiDeadAdventurerPoiMenu m_DeadAdventurerPanel;
	public uiSkillTestMenu m_SkillTestPanel;
	public uiWishingWellMenu m_WishingWellPanel;
	public uiGambleDenMenu m_GambleDenPanel;
	public uiServiceMenu m_ServicePanel;

	[NonSerialized]
	public ContinueFSM m_ContinueFSM;
	[NonSerialized]
	public SubPanelBaseBase m_ActiveSubPanel;
	[NonSerialized]
	public MiniHexInfo m_ThisMiniHex;
	[NonSerialized]
	public bool m_MenuOn;

	/// <summary>
	/// _poi must be a MiniHexEnemy, a MiniHexDeadAdventurer or a MiniEncounter, because anything
	/// else is cast to MiniEncounter. Wishing wells and gambling dens are matched by ID. An
	/// encounter with a slot roll that is not a collect encounter gets the skill test. A collect
	/// encounter, or one whose slot roll is None, gets the service panel.
	/// </summary>
	private SubPanelBaseBase GetSubPanel(MiniHexInfo _poi)
	{
		if (_poi is MiniHexEnemy)
		{
			return m_EnemyPanel;
		}
		if (_poi is MiniHexDeadAdventurer)
		{
			return m_DeadAdventurerPanel;
		}
		MiniEncounter encounter = (MiniEncounter)_poi;
		if (encounter.m_Type == FTK_miniEncounter.ID.WishingWell)
		{
			return m_WishingWellPanel;
		}
		if (encounter.m_Type == FTK_miniEncounter.ID.GamblingDen)
		{
			return m_GambleDenPanel;
		}
		FTK_miniEncounter entry = encounter.GetDBEntry();
		return entry.m_SlotRoll != FTK_slotOutput.ID.None && !entry.m_Collect ? (SubPanelBaseBase)m_SkillTestPanel : m_ServicePanel;
	}

	public void GenerateMenu(bool _isRevival)
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		m_ThisMiniHex = cow.m_HexLand.GetPOI();
		m_MenuOn = true;
		gameObject.SetActive(true);
		// A hex without a POI skips the texts. Such a hex only works on the revival path, since
		// GetSubPanel reads the POI's type.
		if (m_ThisMiniHex)
		{
			MiniHexInfo.MenuPOIDisplayValues values = m_ThisMiniHex.GetMenuDisplayValues();
			m_PoiName.text = values.m_Title;
			m_FlavorPopup.text = values.m_Top;
			m_LoreDescription.text = values.m_Bottom;
		}
		// These areas start hidden. The portrait roots come back on through FillEnemyPortraits or
		// FillPlayerPortraits.
		m_EnemyLevelRoot.gameObject.SetActive(false);
		m_CostRoot.gameObject.SetActive(false);
		m_EnemyPortraitRoot.gameObject.SetActive(false);
		m_PlayerPortraitRoot.gameObject.SetActive(false);
		OpenPanel(_isRevival ? m_RevivalPanel : GetSubPanel(m_ThisMiniHex));
		m_WorldSpaceZoom.StartZoom(m_ThisMiniHex ? m_ThisMiniHex.gameObject : null);
	}

	private void OpenPanel(SubPanelBaseBase _panel)
	{
		// The previous panel is hidden only when a different one opens. Reopening the same panel
		// keeps it active and just regenerates it. m_ZoomFinished is reset before GenerateMenu so
		// the panel starts as not zoomed.
		if (m_ActiveSubPanel && m_ActiveSubPanel != _panel)
		{
			m_ActiveSubPanel.gameObject.SetActive(false);
		}
		_panel.m_ZoomFinished = false;
		_panel.gameObject.SetActive(true);
		_panel.GenerateMenu(this);
	}

	public void ZoomInFinished()
	{
		m_ActiveSubPanel.ZoomInFinished();
	}

	public void MenuRefresh(bool _isRevival = false)
	{
		// No new zoom is started here, so the panel is told at once that the zoom is finished.
		OpenPanel(_isRevival ? m_RevivalPanel : GetSubPanel(m_ThisMiniHex));
		m_ActiveSubPanel.ZoomInFinished();
	}

	public void CloseMenu()
	{
		if (m_ActiveSubPanel)
		{
			m_ActiveSubPanel.Close();
		}
		m_MenuOn = false;
		gameObject.SetActive(false);
	}

	// A hero who can move on goes on moving; otherwise the stop at this place is over.
	public void LeaveOrEndTurn()
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		// Example: a hero waiting to respawn, or one with 0 action points while auto end turn is
		// on, has planned paths cleared and finishes the POI. With 2 points left, the FSM
		// continues the move instead.
		if (cow.m_WaitForRespawn || (cow.m_CharacterStats.m_ActionPoints == 0 && GameFlow.Instance.GetIsAutoEndTurnOverworld()))
		{
			Movement.Instance.ClearAllPaths();
			m_ContinueFSM.Continue("finishedPOI");
		}
		else
		{
			m_ContinueFSM.Continue("continueMove");
		}
	}

	// Only the way out stays usable under the message.
	public void DisplayLeaveOrEndTurnMessage(string _message)
	{
		m_FlavorPopup.text = _message;
		// Locking every button and then unlocking the two keeps any other button from staying
		// usable.
		m_ActiveSubPanel.SetAllButtonLock(true);
		m_ActiveSubPanel.m_Buttons[SubPanelBaseBase.ButtonID.Leave].SetButtonLock(false);
		m_ActiveSubPanel.m_Buttons[SubPanelBaseBase.ButtonID.EndTurn].SetButtonLock(false);
	}

	public void ShowMoreInfo(string _title, string _text)
	{
		uiMoreInfoMenu.Instance.InitializeMessage(_title, true, _text, null, 0f);
	}

	public void OpenOverworldTreasureChest(MiniEncounter _chest, FTKPlayerID _fid, SubPanelBaseBase _panel)
	{
		// The RPC names the player and the chest's hex ID. The panel then reports that it is
		// finished.
		EncounterSession.Instance.RPCAllSelf("OpenOverworldTreasureChest", _fid, _chest.m_HexLand.GetHexLandID());
		_panel.SendSubPanelFinishedEvent();
	}

	public void FillEnemyPortraits(List<string> _enemies)
	{
		List<uiEnemyEncounterPortrait> portraits = GetPortraits(m_EnemyPortraitRoot, _enemies.Count);
		for (int i = 0; i < _enemies.Count; i++)
		{
			portraits[i].Initialize(_enemies[i]);
		}
	}

	public void FillPlayerPortraits(List<FTKPlayerID> _players)
	{
		List<uiEnemyEncounterPortrait> portraits = GetPortraits(m_PlayerPortraitRoot, _players.Count);
		for (int i = 0; i < _players.Count; i++)
		{
			portraits[i].Initialize(_players[i]);
		}
	}

	// Portraits from earlier encounters are hidden and reused; more are made when needed.
	private List<uiEnemyEncounterPortrait> GetPortraits(Transform _root, int _count)
	{
		_root.gameObject.SetActive(true);
		// Passing true also finds inactive portraits, so those hidden last time are reused.
		// Example: 3 existing and 5 enemies makes 2 new ones; 5 existing and 2 enemies leaves 3
		// hidden. The list can be longer than _count, so callers index only up to their own count.
		List<uiEnemyEncounterPortrait> portraits = new List<uiEnemyEncounterPortrait>(_root.GetComponentsInChildren<uiEnemyEncounterPortrait>(true));
		foreach (uiEnemyEncounterPortrait p in portraits)
		{
			p.gameObject.SetActive(false);
		}
		while (portraits.Count < _count)
		{
			uiEnemyEncounterPortrait p = Instantiate(m_PortraitPrefab);
			p.transform.SetParent(_root, false);
			portraits.Add(p);
		}
		return portraits;
	}
}
