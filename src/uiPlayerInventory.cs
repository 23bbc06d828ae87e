/*
 * Shows one hero's inventory and keeps it current. While open, it subscribes Refresh to the
 * ChangeEvent of the hero's seven containers, so any change redraws the worn slots, trinkets and
 * backpack. Category buttons are wired by their GameObject name and go through
 * SetCategoryInputFocus, which also remembers the choice on the hero. The backpack list calls
 * IsInCategory to filter each item.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// A hero's full inventory: the worn items, the trinkets and the backpack by category. It follows
// the hero's containers while it shows.
public class uiPlayerInventory : FTKInputFocus
{
	/// <summary>
	/// Member names must match the filter buttons' GameObject names. Awake parses button.name into
	/// this enum, and highlighting compares the names by ToString.
	/// </summary>
	public enum BackpackCatagory
	{
		Quick,
		All,
		Armors,
		Weapons,
		Herbs,
		Magics,
		Others
	}

	public Text m_PlayerName;
	public uiInventory1ItemContainer m_RightHandUIContainer;
	public uiInventory1ItemContainer m_LeftHandUIContainer;
	public uiInventory1ItemContainer m_HelmetUIContainer;
	public uiInventory1ItemContainer m_ArmourUIContainer;
	public uiInventory1ItemContainer m_BootUIContainer;
	public uiInventoryListContainer m_TrinketUIContainer;
	public uiInventoryMultiListContainerMini m_BackpackUIContainer;
	public List<uiBackpackCategoryButton> m_FilterButtons;
	public Color m_CatagoryActiveColor = Color.red;
	public Color m_CatagoryInactiveColor = Color.gray;

	[NonSerialized]
	public bool m_IsShowing;
	[NonSerialized]
	public CharacterOverworld m_InventoryOwner;
	[NonSerialized]
	public BackpackCatagory m_CurrentCatageory = BackpackCatagory.All;

	public static uiPlayerInventory Instance
	{
		get { return FTKUI.Instance.m_PlayerInventory; }
	}

	private void Awake()
	{
		m_BackpackUIContainer.m_FilterFunc = IsInCategory;
		foreach (uiBackpackCategoryButton button in m_FilterButtons)
		{
			// Enum.Parse is case-sensitive and throws on a name that isn't a member; "Herbs"
			// parses, but "herbs" does not.
			BackpackCatagory category = (BackpackCatagory)Enum.Parse(typeof(BackpackCatagory), button.name);
			// category is declared inside the loop, so each listener captures its own value rather
			// than the last one.
			button.GetComponent<Button>().onClick.AddListener(() => SetCategoryInputFocus(category));
		}
	}

	// _quick opens on the quick items, otherwise on the category the hero looked at last.
	public void ShowCharacterInventory(CharacterOverworld _cow, bool _quick)
	{
		// When the view reopens for another hero, it first unsubscribes from the previous owner's
		// containers. Follow must run while m_InventoryOwner still names that hero, or the old
		// hero's changes would keep redrawing this view.
		if (m_IsShowing)
		{
			Follow(false);
		}
		m_InventoryOwner = _cow;
		m_IsShowing = true;
		m_Cancel = CloseInventory;
		gameObject.SetActive(true);
		// Subscribes before the first draw. Passing null is fine, because Refresh never reads its
		// argument.
		Follow(true);
		Refresh(null);
		SetCategoryInputFocus(_quick ? BackpackCatagory.Quick : _cow.m_SelectedBackpackCategory);
	}

	public void SetCategoryInputFocus(BackpackCatagory _category)
	{
		m_CurrentCatageory = _category;
		m_InventoryOwner.m_SelectedBackpackCategory = _category;
		m_BackpackUIContainer.SetActive(_category);
		foreach (uiBackpackCategoryButton button in m_FilterButtons)
		{
			button.SetHighlight(button.name == _category.ToString() ? m_CatagoryActiveColor : m_CatagoryInactiveColor);
		}
		UpdateSelectables();
		FTKInput.Instance.SetFocus(this, null, true);
	}

	public void CloseInventory()
	{
		Close();
	}

	public override void OnClose()
	{
		FTKInput.Instance.LostFocus(this);
		// Unsubscribes only while subscribed, and before the flag is cleared, so the subscriptions
		// taken in ShowCharacterInventory are undone exactly once.
		if (m_IsShowing)
		{
			Follow(false);
		}
		m_IsShowing = false;
		gameObject.SetActive(false);
		base.OnClose();
	}

	private void Follow(bool _on)
	{
		PlayerInventory inventory = m_InventoryOwner.m_PlayerInventory;
		// The same seven containers are used for subscribing and unsubscribing, so the two stay
		// paired.
		foreach (ItemContainer ic in new ItemContainer[] { inventory.m_ContainerRightHand, inventory.m_ContainerLeftHand, inventory.m_ContainerHead, inventory.m_ContainerBody, inventory.m_ContainerFoot, inventory.m_ContainerTrinket, inventory.m_ContainerBackpack })
		{
			if (_on)
			{
				ic.ChangeEvent += Refresh;
			}
			else
			{
				ic.ChangeEvent -= Refresh;
			}
		}
	}

	private void Refresh(ItemContainer _changed)
	{
		PlayerInventory inventory = m_InventoryOwner.m_PlayerInventory;
		m_PlayerName.text = m_InventoryOwner.m_CharacterStats.m_CharacterName;
		m_RightHandUIContainer.SetOneItemUI(inventory.m_ContainerRightHand);
		m_LeftHandUIContainer.SetOneItemUI(inventory.m_ContainerLeftHand);
		m_HelmetUIContainer.SetOneItemUI(inventory.m_ContainerHead);
		m_ArmourUIContainer.SetOneItemUI(inventory.m_ContainerBody);
		m_BootUIContainer.SetOneItemUI(inventory.m_ContainerFoot);
		m_TrinketUIContainer.GenerateListChild(inventory.m_ContainerTrinket, m_InventoryOwner);
		m_BackpackUIContainer.GenerateList(inventory.m_ContainerBackpack, true);
	}

	/// <summary>
	/// Quick checks the hero's quick-item list rather than the item type. All, and any value not
	/// listed, fall through to true. For example, an orb shows under Magics and All but not under
	/// Others.
	/// </summary>
	private bool IsInCategory(FTK_itembase.ID _item, BackpackCatagory _category)
	{
		FTK_itembase.ObjectType type = FTK_itembase.GetItemBase(_item).m_ObjectType;
		switch (_category)
		{
		case BackpackCatagory.Quick:
			return m_InventoryOwner.m_QuickItems.Contains(_item);
		case BackpackCatagory.Armors:
			return type == FTK_itembase.ObjectType.armor || type == FTK_itembase.ObjectType.helmet || type == FTK_itembase.ObjectType.boots;
		case BackpackCatagory.Weapons:
			return type == FTK_itembase.ObjectType.weapon || type == FTK_itembase.ObjectType.shield;
		case BackpackCatagory.Herbs:
			return type == FTK_itembase.ObjectType.herb;
		case BackpackCatagory.Magics:
			return type == FTK_itembase.ObjectType.candy || type == FTK_itembase.ObjectType.scroll || type == FTK_itembase.ObjectType.orb;
		case BackpackCatagory.Others:
			return type == FTK_itembase.ObjectType.resource || type == FTK_itembase.ObjectType.story || type == FTK_itembase.ObjectType.tool;
		}
		return true;
	}
}
