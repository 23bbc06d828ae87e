using System;
using UnityEngine;
using UnityEngine.UI;

// Base of the town sub-menus that slide in over the location menu.
public class GeneralMenuBase : FTKInputFocus, ILocationSubMenu
{
	public Text m_Header;
	public Transform m_ListRoot;

	[NonSerialized]
	public CharacterOverworld m_CurrentCow;
	[NonSerialized]
	public MiniHexInfo m_Hex;

	private ContinueFSM m_ContinueFSM;

	protected virtual void Awake()
	{
		m_InputMode = FTKInput.InputMode.InGameUI;
		m_SelectableParent = m_ListRoot;
		m_Cancel = DisableMenu;
	}

	// With a continuation the location menu is opened on this menu; without one the open location menu switches to it.
	public virtual void EnableMenu(string _header, ContinueFSM _cfsm, MiniHexInfo _hex, FTKPlayerID _fid = null)
	{
		m_Header.text = _header;
		m_Hex = _hex;
		m_CurrentCow = _fid != null ? FTKHub.Instance.GetCharacterOverworldByFID(_fid) : GameLogic.Instance.GetCurrentCOW();
		if (_cfsm != null)
		{
			uiLocationMenuDisplay.Instance.OpenSubMenu(this, _hex, m_CurrentCow, _cfsm);
		}
		else
		{
			uiLocationMenuDisplay.Instance.SwitchToSubMenu(this, m_CurrentCow);
		}
	}

	public Transform GetTransform()
	{
		return transform;
	}

	// Opened by the location menu without EnableMenu, it serves the current hero's place.
	public void Show(ContinueFSM _cfsm)
	{
		if (m_Hex == null)
		{
			m_CurrentCow = GameLogic.Instance.GetCurrentCOW();
			m_Hex = m_CurrentCow.m_HexLand.GetPOI();
		}
		m_ContinueFSM = _cfsm;
		gameObject.SetActive(true);
		Refresh();
		FTKInput.Instance.SetFocus(this);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public virtual void Refresh()
	{
	}

	// Back to whoever opened the menu, or else the location menu shuts down.
	public void DisableMenu()
	{
		Close();
		ContinueFSM cfsm = m_ContinueFSM;
		m_ContinueFSM = null;
		if (cfsm != null)
		{
			cfsm.Continue();
		}
		else
		{
			uiLocationMenuDisplay.Instance.StartShutdown();
		}
	}

	public override void OnClose()
	{
		m_Hex = null;
		Hide();
		base.OnClose();
	}
}
