/*
 * Shows an equipped weapon in the player HUD as a bare icon. Awake clears the left-click-to-use
 * and right-click-menu flags, SetItemAppearance hides the icon's count and name labels, and the
 * image is moved and sized onto the container's target transform. As a tooltip source it offers
 * only the item's localized name and answers false or null to every other tooltip query.
 */
using UnityEngine;

public class uiPlayerHudWeaponContainer : uiInventory1ItemContainer, IToolTipInfo {
    public RectTransform m_RectTransform;
    public Vector2 m_ToolTipOffset;

    public void Awake() {
        base.Awake();
        m_IsLeftClickToUse = false;
        m_IsRightClickMenu = false;
        m_OnRightClickHandler = m_BaseRightClick;

        m_PointerHandler = null;
    }

    public override void SetItemAppearance(uiItemIcon _itemIcon) {
        base.SetItemAppearance(_itemIcon);

        m_ItemIcon = _itemIcon;
        _itemIcon.m_CountText.enabled = false;
        _itemIcon.m_NameText.enabled = false;

        // Copying the world position and sizeDelta makes the icon cover exactly the slot's target
        // area.
        RectTransform targetTransform = GetTargetTransform().GetComponent<RectTransform>();
        _itemIcon.m_Image.sprite = GameCache.Cache.Items.GetIcon(_itemIcon.m_ItemName);

        _itemIcon.m_Image.rectTransform.position = targetTransform.position;
        _itemIcon.m_Image.rectTransform.sizeDelta = targetTransform.sizeDelta;

    }
    #region IToolTipInfo implementation

    public bool IsShowToolTip() {
        return gameObject.activeSelf;
    }
    public string GetToolTip() {
        // With no icon in the slot, the tooltip text is empty.
        if (GetItemIcon() != null) {
            return GetItemIcon().m_ItemInfo.GetLocalizedName();
        }
        return string.Empty;
    }
    public RectTransform GetRectTransform() {
        return m_RectTransform;
    }
    public Vector2 GetToolTipOffset() {
        return m_ToolTipOffset;
    }
    public string GetMoreToolTip() {
        return null;
    }

    public bool IsFollowHoriz() {
        return false;
    }

    public Sprite GetSprite() {
        return null;
    }

    public Sprite GetMouseSprite() {
        return null;
    }

    public bool IsFocus() {
        return false;
    }

    public uiPoiButton GetPoiButton() {
        return null;
    }
    public uiBattleButton GetBattleButton() {
        return null;
    }
    #endregion
}
