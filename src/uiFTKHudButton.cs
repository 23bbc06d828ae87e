/*
 * Adds a highlight image to a HUD button that shows while the button is selected and hides on
 * deselect, also closing the item card display when the button's HUD card ID is non-zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class uiFTKHudButton : uiFTKButton, IPointerEnterHandler, IPointerExitHandler, IEventSystemHandler
{
	public Image m_HighLight;

	public uiInventoryItemDisplay.PlayerHudCard m_HudCardID;

	private uiPlayerMainHud m_HudOwner;

	public override void Awake()
	{
		base.Awake();
		m_OnSelect = OnSelect;
		m_OnDeselect = OnDeselect;
		m_HighLight.enabled = false;
	}

	public void SetHudOwner(uiPlayerMainHud _hud)
	{
		m_HudOwner = _hud;
	}

	public void OnSelect()
	{
		m_HighLight.enabled = true;
	}

	public void OnDeselect()
	{
		m_HighLight.enabled = false;
		if (m_HudCardID != 0)
		{
			FTKUI.Instance.m_ItemCardDisplay.CloseImmediately(false);
		}
	}
}
