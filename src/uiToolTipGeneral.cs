/*
 * Hands pointer enter and exit to uiToolTipManager and answers its IToolTipInfo queries from the
 * inspector fields. A tooltip shows only while the object is active and enabled and m_Info is not
 * empty; subclasses can change that check, the mouse sprite and the focus flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// A hover tooltip with a fixed text.
public class uiToolTipGeneral : MonoBehaviour, IToolTipInfo, IPointerEnterHandler, IPointerExitHandler
{
	public string m_Info;
	public string m_MoreInfo;
	public Vector2 m_ToolTipOffset;
	public bool m_FollowHoriz;

	public void OnPointerEnter(PointerEventData _eventData)
	{
		uiToolTipManager.Instance.ClientOnPointerEnter(this, _eventData);
	}

	public void OnPointerExit(PointerEventData _eventData)
	{
		uiToolTipManager.Instance.ClientOnPointerExit(this, _eventData);
	}

	public virtual bool IsShowToolTip()
	{
		return isActiveAndEnabled && !string.IsNullOrEmpty(m_Info);
	}

	public string GetToolTip()
	{
		return m_Info;
	}

	public RectTransform GetRectTransform()
	{
		return GetComponent<RectTransform>();
	}

	public Vector2 GetToolTipOffset()
	{
		return m_ToolTipOffset;
	}

	public string GetMoreToolTip()
	{
		return m_MoreInfo;
	}

	public bool IsFollowHoriz()
	{
		return m_FollowHoriz;
	}

	public Sprite GetSprite()
	{
		return null;
	}

	public virtual Sprite GetMouseSprite()
	{
		return null;
	}

	public virtual bool IsFocus()
	{
		return false;
	}

	public uiPoiButton GetPoiButton()
	{
		// Gives null when the object has no such component; GetBattleButton does the same.
		return GetComponent<uiPoiButton>();
	}

	public uiBattleButton GetBattleButton()
	{
		return GetComponent<uiBattleButton>();
	}
}
