/*
 * Keeps a stack of focus scopes, routes Rewired buttons to the one on top, and drives Unity UI
 * selection and submit for it. SetFocus pushes or moves a scope to the top, and the old top either
 * waits below it or drops out. LostFocus and Close pop a scope and, if it was on top, hand the
 * input back to the next one. Each change of top sets the input mode, toggles the named canvas
 * groups and picks the selected control. Update reads Cancel and Ok for the top scope every frame.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;

// Owns input focus: a stack of FTKInputFocus scopes, the top one takes the buttons.
public class FTKInput : MonoBehaviour
{
	/// <summary>
	/// Order matters: modes from InGameUI onward count as in-game, and GetInputPlayers compares
	/// them with &gt;=.
	/// </summary>
	public enum InputMode
	{
		SystemUI,
		SystemDialogMouse,
		SimulNav,
		InGameUI,
		InGameVoteUI,
		InGameMovement,
		InCombatUI,
	}

	private static FTKInput gInstance;

	public RewiredStandaloneInputModule m_StandaloneInputModule;
	public string m_MapDefault = "Default";
	public string m_MapSelectSlot = "SelectSlot";

	[NonSerialized]
	public InputMode m_InputMode;
	[NonSerialized]
	public Player m_SystemPlayer;
	[NonSerialized]
	public bool m_ControllerCursorMode;
	[NonSerialized]
	public bool m_WaitingForPopup;
	[NonSerialized]
	public CharacterOverworld m_CurrentVoteCOW;

	private List<FTKInputFocus> m_FocusStack = new List<FTKInputFocus>();
	/// <summary>
	/// Names of the maps each player has switched on, as recorded by EnableMapping.
	/// </summary>
	private Dictionary<Player, HashSet<string>> m_EnabledMaps = new Dictionary<Player, HashSet<string>>();
	private bool m_LeftClickHeld;

	public static FTKInput Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<FTKInput>();
			}
			return gInstance;
		}
	}

	public void Initialize()
	{
		gInstance = this;
		m_SystemPlayer = ReInput.players.GetSystemPlayer();
		m_InputMode = InputMode.SystemUI;
		// Clearing the stack drops every scope without calling its close or lost-focus hooks.
		m_FocusStack.Clear();
		AssignKeyMouseButtons();
	}

	// The keyboard and mouse go back to the default map of every player once the game starts.
	public void AssignKeyMouseButtons()
	{
		foreach (Player p in ReInput.players.AllPlayers)
		{
			EnableMapping(p, m_MapDefault, true);
			EnableMapping(p, m_MapSelectSlot, false);
		}
	}

	public void EnableMapping(Player _player, string _map, bool _enable)
	{
		// A player's set is made on first use; enabling a map twice or disabling an absent map
		// changes nothing.
		if (!m_EnabledMaps.TryGetValue(_player, out HashSet<string> maps))
		{
			m_EnabledMaps[_player] = maps = new HashSet<string>();
		}
		if (_enable)
		{
			maps.Add(_map);
		}
		else
		{
			maps.Remove(_map);
		}
	}

	public FTKInputFocus GetFocus()
	{
		return m_FocusStack.Count > 0 ? m_FocusStack[m_FocusStack.Count - 1] : null;
	}

	// A kept focus stays below the new one and gets the input back when the new one closes.
	public void SetFocus(FTKInputFocus _focus, FTKSelectable _select = null, bool _keepPrevious = false, Action _closeCallback = null, bool _autoSelect = true)
	{
		FTKInputFocus prev = GetFocus();
		if (prev && prev != _focus)
		{
			prev.m_HasInputFocus = false;
			if (!_keepPrevious)
			{
				m_FocusStack.Remove(prev);
				SetNonInteract(prev, true);
			}
			prev.OnLostFocus();
		}
		// Removing before adding keeps each scope in the stack only once and moves an existing one
		// to the top.
		m_FocusStack.Remove(_focus);
		m_FocusStack.Add(_focus);
		if (_closeCallback != null)
		{
			_focus.m_CloseCallback = _closeCallback;
		}
		_focus.OnPreSetFocus();
		GiveFocus(_focus, _select, _autoSelect);
	}

	private void GiveFocus(FTKInputFocus _focus, FTKSelectable _select, bool _autoSelect)
	{
		m_InputMode = _focus.m_InputMode;
		_focus.m_HasInputFocus = true;
		SetNonInteract(_focus, false);
		if (_focus.m_SelectableParent || _focus.m_Selectables.Count == 0)
		{
			_focus.UpdateSelectables();
		}
		_focus.OnSetFocus();
		if (_select == null)
		{
			// Without an explicit pick, the last selected control is restored. If the scope resets
			// its history or has no last selection, its first control is used instead.
			_select = _focus.m_ResetNavigationHistory || _focus.m_LastSelected == null ? _focus.m_FirstSelected : _focus.m_LastSelected;
		}
		// With _autoSelect off and nothing to select, the current selection is left as it is.
		if (_select || _autoSelect)
		{
			SetSelected(_select);
		}
	}

	public void LostFocus(FTKInputFocus _focus, bool _restorePrevious = true)
	{
		bool wasTop = _focus == GetFocus();
		// A scope not in the stack is left alone here; Close still calls its OnClose.
		if (!m_FocusStack.Remove(_focus))
		{
			return;
		}
		_focus.m_HasInputFocus = false;
		SetNonInteract(_focus, true);
		_focus.OnLostFocus();
		// Only removing the top scope hands the input on; removing one lower down leaves the top
		// as it is.
		if (wasTop && _restorePrevious && GetFocus())
		{
			GiveFocus(GetFocus(), null, true);
		}
	}

	public void Close(FTKInputFocus _focus)
	{
		LostFocus(_focus);
		_focus.OnClose();
	}

	// The canvas groups a focus names are switched off while it holds the input.
	private void SetNonInteract(FTKInputFocus _focus, bool _interactable)
	{
		foreach (CanvasGroupID id in _focus.m_SetNonInteract)
		{
			// Looked up by object name on each call; a name with no object or no CanvasGroup is
			// skipped.
			GameObject go = GameObject.Find(id.m_CanvasName);
			CanvasGroup cg = go ? go.GetComponent<CanvasGroup>() : null;
			if (cg)
			{
				cg.interactable = _interactable;
			}
		}
	}

	public static GameObject GetSelected()
	{
		return EventSystem.current.currentSelectedGameObject;
	}

	public static FTKSelectable GetSelectable()
	{
		GameObject go = GetSelected();
		return go ? go.GetComponent<FTKSelectable>() : null;
	}

	public static void SetSelected(FTKSelectable _selectable)
	{
		EventSystem.current.SetSelectedGameObject(_selectable ? _selectable.gameObject : null);
	}

	// In game the buttons come from the local hero whose input it is; in the menus from every player.
	public CharacterOverworld GetInputPlayer()
	{
		if (m_InputMode == InputMode.InGameVoteUI && m_CurrentVoteCOW)
		{
			return m_CurrentVoteCOW;
		}
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		// Null when the current hero is not owned here, which makes GetInputPlayers fall back to
		// every player.
		return cow && cow.IsOwner ? cow : null;
	}

	private IList<Player> GetInputPlayers()
	{
		CharacterOverworld cow = m_InputMode >= InputMode.InGameUI ? GetInputPlayer() : null;
		return cow && cow.m_RewiredPlayer != null ? new Player[] { cow.m_RewiredPlayer } : ReInput.players.AllPlayers;
	}

	public bool GetButtonDown(string _action, Player _player = null)
	{
		if (_player != null)
		{
			return _player.GetButtonDown(_action);
		}
		foreach (Player p in GetInputPlayers())
		{
			if (p.GetButtonDown(_action))
			{
				return true;
			}
		}
		return false;
	}

	public bool GetAnyButtonDown()
	{
		foreach (Player p in GetInputPlayers())
		{
			if (p.GetAnyButtonDown())
			{
				return true;
			}
		}
		return false;
	}

	// A left button already held when a skippable animation starts must be let go before it skips.
	public void ResetLeftClick()
	{
		m_LeftClickHeld = Input.GetMouseButton(0);
	}

	public bool CheckSkipClick()
	{
		bool held = Input.GetMouseButton(0);
		// Only a press that starts since the last call counts, so holding the button across calls
		// skips once.
		bool skip = (held && !m_LeftClickHeld) || GetButtonDown("Ok");
		m_LeftClickHeld = held;
		return skip;
	}

	private void Update()
	{
		FTKInputFocus focus = GetFocus();
		if (focus == null)
		{
			return;
		}
		// Cancel wins over Ok when both are pressed in one frame; Ok sends a submit to the
		// selected object.
		if (focus.m_Cancel != null && focus.GetButtonDown("Cancel"))
		{
			focus.m_Cancel();
		}
		else if (focus.GetButtonDown("Ok"))
		{
			ExecuteEvents.Execute(GetSelected(), new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
		}
	}
}
