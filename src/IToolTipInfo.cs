using UnityEngine;

// What uiToolTipManager asks of anything that shows a tooltip.
public interface IToolTipInfo
{
	bool IsShowToolTip();
	string GetToolTip();
	RectTransform GetRectTransform();
	Vector2 GetToolTipOffset();
	string GetMoreToolTip();
	bool IsFollowHoriz();
	Sprite GetSprite();
	Sprite GetMouseSprite();
	bool IsFocus();
	uiPoiButton GetPoiButton();
	uiBattleButton GetBattleButton();
}
