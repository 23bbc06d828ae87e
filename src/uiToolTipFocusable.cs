using UnityEngine;

// Tooltip of a slot button that a right click can spend focus on; gCanFocus says whether it can now.
public class uiToolTipFocusable : uiToolTipGeneral
{
	public static bool gCanFocus;

	public override bool IsShowToolTip()
	{
		return isActiveAndEnabled;
	}

	public override Sprite GetMouseSprite()
	{
		return gCanFocus ? FTKUI.Instance.m_MouseIconMap.m_Focus : null;
	}

	public override bool IsFocus()
	{
		return true;
	}
}
