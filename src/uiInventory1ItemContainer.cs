/*
 * Keeps one uiItemIcon for its container and wires the icon's click, right-click and select
 * callbacks to this slot. SetOneItemUI removes the icon when the container is empty, updates an
 * existing icon in place, or creates one under the target. A left click uses the item for the
 * input player when allowed. A right click opens the item menu, or otherwise falls back to
 * m_OnRightClickHandler. Selection calls m_PointerHandler.
 */
using System;
using UnityEngine;

// An equipment slot of an inventory screen, showing the one item of its ItemContainer. Hovering
// an item shows its card; a left click uses it, a right click opens the item menu.
public class uiInventory1ItemContainer : MonoBehaviour
{
	public delegate void ItemIconHandler(uiItemIcon _itemIcon);

	public Transform m_Target;

	[NonSerialized]
	public bool m_IsLeftClickToUse = true;
	[NonSerialized]
	public bool m_IsRightClickMenu = true;
	[NonSerialized]
	public ItemIconHandler m_OnRightClickHandler;
	[NonSerialized]
	public ItemIconHandler m_BaseRightClick;
	[NonSerialized]
	public ItemIconHandler m_PointerHandler;
	[NonSerialized]
	public uiItemIcon m_ItemIcon;

	protected ItemContainer m_Container;

	public void Awake()
	{
		// Both handlers start as the item-card display; owners can replace m_PointerHandler to
		// change what selection does.
		m_BaseRightClick = ShowItemCard;
		m_PointerHandler = ShowItemCard;
	}

	public Transform GetTargetTransform()
	{
		return m_Target ? m_Target : transform;
	}

	public uiItemIcon GetItemIcon()
	{
		return m_ItemIcon;
	}

	public void SetOneItemUI(ItemContainer _ic)
	{
		m_Container = _ic;
		if (_ic.IsEmpty())
		{
			if (m_ItemIcon)
			{
				Destroy(m_ItemIcon.gameObject);
				m_ItemIcon = null;
			}
			return;
		}
		if (m_ItemIcon)
		{
			// The count is fixed at 1 because this slot shows a single item.
			m_ItemIcon.Set(_ic.GetOne(), 1);
		}
		else
		{
			SetItemAppearance(uiItemIcon.Create(GetTargetTransform(), _ic.GetOne(), 1));
		}
	}

	public virtual void SetItemAppearance(uiItemIcon _itemIcon)
	{
		m_ItemIcon = _itemIcon;
		_itemIcon.m_OnClick = OnLeftClick;
		_itemIcon.m_OnRightClick = () => OnRightClick(_itemIcon);
		_itemIcon.m_OnSelect = () => OnPointer(_itemIcon);
	}

	private void OnLeftClick(uiItemIcon _itemIcon)
	{
		CharacterOverworld cow = FTKInput.Instance.GetInputPlayer();
		FTKItemName.FTKItem item = FTKItemName.FTKItem.Get(_itemIcon.m_ItemName);
		if (m_IsLeftClickToUse && cow && item.CanUse(cow))
		{
			item.OnUse(cow, m_Container.m_ID);
		}
	}

	private void OnRightClick(uiItemIcon _itemIcon)
	{
		CharacterOverworld cow = FTKInput.Instance.GetInputPlayer();
		// The menu takes priority: m_OnRightClickHandler runs only when the menu is turned off or
		// there is no input player.
		if (m_IsRightClickMenu && cow)
		{
			Instantiate(FTKHub.Instance.m_ItemMenuPrefab).Show(_itemIcon, cow, m_Container.m_ID);
		}
		else if (m_OnRightClickHandler != null)
		{
			m_OnRightClickHandler(_itemIcon);
		}
	}

	private void OnPointer(uiItemIcon _itemIcon)
	{
		if (m_PointerHandler != null)
		{
			m_PointerHandler(_itemIcon);
		}
	}

	private void ShowItemCard(uiItemIcon _itemIcon)
	{
		FTKUI.Instance.m_ItemCardDisplay.Show(_itemIcon.m_ItemName, _itemIcon.transform, FTKInput.Instance.GetInputPlayer(), uiItemDetail.Mode.Inventory);
	}
}
