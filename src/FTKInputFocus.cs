/*
 * Holds one focus scope's selectables and links each back to the scope, so that a selection
 * updates m_LastSelected here. UpdateSelectables rebuilds the list from the children and keeps
 * m_FirstSelected inside it. FixNavigation then chains the list vertically. GetButtonDown returns
 * false while the scope lacks the focus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// An input-focus scope: the selectables navigated while it has the focus, its cancel and close.
public class FTKInputFocus : MonoBehaviour
{
	public delegate void OnCancel();

	public FTKInput.InputMode m_InputMode = FTKInput.InputMode.SystemUI;
	public List<FTKSelectable> m_Selectables = new List<FTKSelectable>();
	public FTKSelectable m_FirstSelected;
	public Transform m_SelectableParent;
	public List<CanvasGroupID> m_SetNonInteract = new List<CanvasGroupID>();
	public bool m_ResetNavigationHistory;
	public bool m_IsOptionSubMenu;

	[NonSerialized]
	public OnCancel m_Cancel;
	[NonSerialized]
	public Action m_CloseCallback;
	[NonSerialized]
	public bool m_HasInputFocus;
	[NonSerialized]
	public FTKSelectable m_LastSelected;
	[NonSerialized]
	public Rewired.Player m_RewiredPlayer;

	public void AddSelectables(FTKSelectable _selectable)
	{
		// A selectable already in the list is not added twice, but its back-link is still set.
		if (!m_Selectables.Contains(_selectable))
		{
			m_Selectables.Add(_selectable);
		}
		_selectable.m_InputFocus = this;
	}

	public void UpdateSelectables()
	{
		m_Selectables.Clear();
		foreach (FTKSelectable s in (m_SelectableParent ? m_SelectableParent : transform).GetComponentsInChildren<FTKSelectable>())
		{
			AddSelectables(s);
		}
		if (!m_Selectables.Contains(m_FirstSelected))
		{
			// When the first selection is not among the children, it falls back to the first one
			// found, or to null when there are none.
			m_FirstSelected = m_Selectables.Count > 0 ? m_Selectables[0] : null;
		}
	}

	// Up and down walk the selectables in their order.
	public void FixNavigation()
	{
		// Starting at 1 links each selectable to the one before it: A, B, C give A-B and B-C, and
		// fewer than two link nothing.
		for (int i = 1; i < m_Selectables.Count; i++)
		{
			uiItemIcon.SetNavigatePairUpDown(m_Selectables[i - 1].transform, m_Selectables[i].transform);
		}
	}

	public bool GetButtonDown(string _action)
	{
		return m_HasInputFocus && FTKInput.Instance.GetButtonDown(_action, m_RewiredPlayer);
	}

	// While the create screens navigate side by side, a dialog listens to the one player who opened it.
	public void SetSimulNavFocus(uiQuickPlayerCreate _owner, Rewired.Player _player)
	{
		m_RewiredPlayer = _player;
		FTKInput.Instance.SetFocus(this, m_FirstSelected, true);
	}

	public void Close()
	{
		FTKInput.Instance.Close(this);
	}

	public virtual void OnPreSetFocus()
	{
	}

	public virtual void OnSetFocus()
	{
	}

	public virtual void OnLostFocus()
	{
	}

	public virtual void OnClose()
	{
		m_RewiredPlayer = null;
		// The callback is taken and cleared before it runs, so it fires once. A callback it sets
		// anew waits for the next close.
		Action callback = m_CloseCallback;
		m_CloseCallback = null;
		if (callback != null)
		{
			callback();
		}
	}
}
