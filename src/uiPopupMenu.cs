using System;
using UnityEngine;

// A small menu beside a clicked entry; its button runs the action it was shown with.
public class uiPopupMenu : MonoBehaviour
{
	public enum MenuType
	{
		None,
		Shop,
	}

	public uiFTKButton m_Button;

	private MenuType m_Type;
	private Action m_Action;

	private void Awake()
	{
		m_Button.AssignButtonClickAction(OnButton);
	}

	public void Show(MenuType _type, Transform _at, Action _action)
	{
		m_Type = _type;
		m_Action = _action;
		transform.position = _at.position;
		gameObject.SetActive(true);
		FTKInput.SetSelected(m_Button);
	}

	public bool IsShowing(MenuType _type)
	{
		return gameObject.activeSelf && m_Type == _type;
	}

	public void Hide()
	{
		m_Type = MenuType.None;
		gameObject.SetActive(false);
	}

	private void OnButton()
	{
		Action action = m_Action;
		Hide();
		action();
	}
}
