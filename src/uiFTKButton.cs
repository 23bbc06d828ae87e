using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A clickable, focusable button: the pointer selects it, a right click goes to m_OnRightClick.
public class uiFTKButton : FTKSelectable, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public AkEventID m_ClickSound;
	public Selectable m_UnitySelectable;

	public virtual void Awake()
	{
		if (m_UnitySelectable == null)
		{
			m_UnitySelectable = GetComponent<Selectable>();
		}
		Button button = m_UnitySelectable as Button;
		if (button)
		{
			button.onClick.AddListener(PlayClickSound);
		}
	}

	private void PlayClickSound()
	{
		if (m_ClickSound != null && m_ClickSound.m_EventID != 0)
		{
			AudioManager.Instance.AudioEvent(m_ClickSound);
		}
	}

	public virtual bool IsShowFocusCursor()
	{
		return false;
	}

	public void OnPointerClick(PointerEventData _eventData)
	{
		if (_eventData.button == PointerEventData.InputButton.Right && m_OnRightClick != null && m_UnitySelectable.IsInteractable())
		{
			m_OnRightClick();
		}
	}

	public void OnPointerEnter(PointerEventData _eventData)
	{
		if (m_UnitySelectable.IsInteractable())
		{
			EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	// The selection stays when the pointer leaves, as with a controller.
	public void OnPointerExit(PointerEventData _eventData)
	{
	}
}
