/*
 * Builds an item row from FTKHub's list prefab and holds the item's ID and database entry. A
 * button click is passed to m_OnClick with this icon, so the owner decides what it does. The
 * static helpers link two selectables both ways with explicit navigation for controller use.
 */
using System;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// One item in an inventory list or slot: its icon, name and count. Its container decides what
// a click does. Also links selectables for controller navigation.
public class uiItemIcon : uiFTKButton
{
	public Image m_Image;
	public Text m_CountText;
	public Text m_NameText;
	public Image m_HighLight;

	[NonSerialized]
	public FTK_itembase.ID m_ItemName;
	[NonSerialized]
	public FTK_itembase m_ItemInfo;
	[NonSerialized]
	public Action<uiItemIcon> m_OnClick;

	public override void Awake()
	{
		base.Awake();
		AssignButtonClickAction(OnClick);
		m_HighLight.enabled = false;
	}

	public static uiItemIcon Create(Transform _parent, FTK_itembase.ID _item, int _count)
	{
		// Passing false to SetParent keeps the prefab's local layout under the new parent rather
		// than its world position.
		uiItemIcon icon = Instantiate(FTKHub.Instance.m_ItemListContentPrefab).GetComponent<uiItemIcon>();
		icon.transform.SetParent(_parent, false);
		icon.Set(_item, _count);
		return icon;
	}

	public void Set(FTK_itembase.ID _item, int _count)
	{
		m_ItemName = _item;
		m_ItemInfo = FTK_itembase.GetItemBase(_item);
		m_Image.sprite = GameCache.Cache.Items.GetIcon(_item);
		m_NameText.text = m_ItemInfo.GetLocalizedName();
		// A count of 1 or less shows no number; a count of 3 shows x3.
		m_CountText.text = _count > 1 ? "x" + _count : string.Empty;
	}

	private void OnClick()
	{
		if (m_OnClick != null)
		{
			m_OnClick(this);
		}
	}

	public void SetHighLight(bool _on)
	{
		m_HighLight.enabled = _on;
	}

	public static void SetNavigatePairUpDown(Component _up, Component _down)
	{
		SetNavigatePair(_up, _down, true);
	}

	public static void SetNavigatePairLeftRight(Component _left, Component _right)
	{
		SetNavigatePair(_left, _right, false);
	}

	// Down (or right) from the first goes to the second, and back up (or left) again.
	private static void SetNavigatePair(Component _first, Component _second, bool _vertical)
	{
		// Either side may be null. A null side is skipped, and the other side then gets a null
		// link in that direction.
		Selectable first = _first ? _first.GetComponent<Selectable>() : null;
		Selectable second = _second ? _second.GetComponent<Selectable>() : null;
		if (first)
		{
			// Navigation is a struct, so it is copied, changed and assigned back; editing a copy
			// alone would not change the selectable. Explicit mode turns off automatic neighbours,
			// so only the links stored on the selectable apply.
			Navigation nav = first.navigation;
			nav.mode = Navigation.Mode.Explicit;
			if (_vertical)
			{
				nav.selectOnDown = second;
			}
			else
			{
				nav.selectOnRight = second;
			}
			first.navigation = nav;
		}
		if (second)
		{
			Navigation nav = second.navigation;
			nav.mode = Navigation.Mode.Explicit;
			if (_vertical)
			{
				nav.selectOnUp = first;
			}
			else
			{
				nav.selectOnLeft = first;
			}
			second.navigation = nav;
		}
	}
}
