/*
 * Shows a compact inventory panel for one overworld character, with stats, five equipment slots,
 * trinkets and a category-filtered backpack. ShowCharacterMiniInventory subscribes to the owner's
 * container change events and draws everything. Equipment events redraw their slot at once, while
 * backpack and trinket events only set flags, which Update turns into one rebuild per frame.
 * CloseMiniInventory hides the panel and removes those handlers. The chosen backpack category is
 * saved on the character, so the next show restores it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiPlayerMiniInventory : MonoBehaviour
{
	[SerializeField] public Text m_playerNameDisplay;
	[SerializeField] public Text m_playerDefenseEvade;
	[SerializeField] public Text m_playerDefenseMagic;
	[SerializeField] public Text m_playerDefensePhysical;

	[SerializeField] public Text m_Fortitude;
	[SerializeField] public Text m_Toughness;
	[SerializeField] public Text m_Quickness;
	[SerializeField] public Text m_Awareness;
	[SerializeField] public Text m_Vitality;
	[SerializeField] public Text m_Talent;

	public CharacterOverworld m_InventoryOwner;
	
	public uiInventory1ItemContainer m_RightHandUIContainer;
	public uiInventory1ItemContainer m_LeftHandUIContainer;
	public uiInventory1ItemContainer m_HelmetUIContainer;
	public uiInventory1ItemContainer m_ArmourUIContainer;
	public uiInventory1ItemContainer m_BootUIContainer;
	public uiInventoryListContainer m_TrinketUIContainer;
	
	public uiInventoryMultiListContainerMini m_BackpackUIContainer;

	public List<uiBackpackCategoryButton> m_FilterButtons;

	public Text m_EmptyListMessage;


	public Color m_CatagoryActiveColor = Color.red;
	public Color m_CatagoryInactiveColor = Color.gray;
	
	/// <summary>
	/// Dirty flag read by Update, so several backpack changes in one frame cause a single rebuild.
	/// </summary>
	[NonSerialized] public bool m_IsUpdateBackpack;
	private bool m_IsUpdateTrinkets;
	/// <summary>
	/// Current filter, also written back to the owner by SetBackpackCatagory.
	/// </summary>
	private uiPlayerInventory.BackpackCatagory m_CurrentCatageory;
	/// <summary>
	/// The one highlighted icon; SelectItemIcon unhighlights it before replacing it.
	/// </summary>
	private uiItemIcon m_CurrentItem;

	private void Awake()
	{
		// The backpack list calls FilterBackpack to decide which items fall in each category, so
		// it is set before any list is generated.
		m_BackpackUIContainer.m_FilterFunc = FilterBackpack;
	}

	public void OpenFullInventory()
	{
		// Only closes this panel and removes its handlers.
		CloseMiniInventory();
	}
	
	public void DeselectItemIcon()
	{
		// Clears the highlight but keeps the reference in m_CurrentItem.
		if (m_CurrentItem)
		{
			m_CurrentItem.SetHighLight(false);
		}
	}

	public void SelectItemIcon(uiItemIcon _itemIcon)
	{
		if (m_CurrentItem)
		{
			m_CurrentItem.SetHighLight(false);
		}
		
		m_CurrentItem = _itemIcon;
		
		_itemIcon.SetHighLight(true);
	}

	/// <summary>
	/// In the Quick category a click uses the item at once from the backpack and returns false. In
	/// any other category it does nothing and returns true.
	/// </summary>
	public bool LeftClick(uiItemIcon _itemIcon)
	{
		// trying to use some item
		if (m_CurrentCatageory == uiPlayerInventory.BackpackCatagory.Quick)
		{
			FTKItemName.FTKItem.Get(_itemIcon.m_ItemName).OnUse(m_InventoryOwner, m_InventoryOwner.m_PlayerInventory.m_ContainerBackpack.m_ID);

			return false;
		}

		return true;

	}

	public void UpdateStatsText()
	{
		m_playerNameDisplay.text = m_InventoryOwner.m_CharacterStats.m_CharacterName;

		// Stats are shown scaled by 100, so 0.5 shows as "50".
		m_Fortitude.text = (m_InventoryOwner.m_CharacterStats.Fortitude*100).ToString();
		m_Toughness.text = (m_InventoryOwner.m_CharacterStats.Toughness*100).ToString();
		m_Quickness.text = (m_InventoryOwner.m_CharacterStats.Quickness*100).ToString();
		m_Awareness.text = (m_InventoryOwner.m_CharacterStats.Awareness*100).ToString();
		m_Vitality.text = (m_InventoryOwner.m_CharacterStats.Vitality*100).ToString();
		m_Talent.text = (m_InventoryOwner.m_CharacterStats.Talent*100).ToString();
	}

	// The panel follows the hero's containers while it shows and opens on the hero's last category.
	public void ShowCharacterMiniInventory(CharacterOverworld _cow)
	{
		// Closing first removes the previous owner's handlers while m_InventoryOwner still points
		// at that character. Without it, the old character's changes would keep updating this
		// panel.
		CloseMiniInventory();
		m_InventoryOwner = _cow;
		PlayerInventory playerInventory = m_InventoryOwner.m_PlayerInventory;
		playerInventory.m_ContainerBackpack.ChangeEvent += BackpackChangeEvent;
		playerInventory.m_ContainerHead.ChangeEvent += HeadChangeEvent;
		playerInventory.m_ContainerBody.ChangeEvent += BodyChangeEvent;
		playerInventory.m_ContainerFoot.ChangeEvent += FootChangeEvent;
		playerInventory.m_ContainerLeftHand.ChangeEvent += LeftHandChangeEvent;
		playerInventory.m_ContainerRightHand.ChangeEvent += RightHandChangeEvent;
		playerInventory.m_ContainerTrinket.ChangeEvent += TrinketChangeEvent;
		// The panel becomes active here, and CloseMiniInventory removes the handlers only while it
		// is active.
		gameObject.SetActive(true);
		UpdateStatsText();
		// Each slot handler is called once directly, so the slots show their current contents
		// without waiting for a change event.
		RightHandChangeEvent(playerInventory.m_ContainerRightHand);
		LeftHandChangeEvent(playerInventory.m_ContainerLeftHand);
		HeadChangeEvent(playerInventory.m_ContainerHead);
		BodyChangeEvent(playerInventory.m_ContainerBody);
		FootChangeEvent(playerInventory.m_ContainerFoot);
		UpdateTrinketsUI();
		UpdateBackpackUI();
		// The saved category goes through ToString because SetBackpackCatagory parses a name.
		SetBackpackCatagory(_cow.m_SelectedBackpackCategory.ToString());
	}


	private void RightHandChangeEvent( ItemContainer _ic)
	{
		m_RightHandUIContainer.SetOneItemUI(_ic);
	}

	private void LeftHandChangeEvent( ItemContainer _ic)
	{
		m_LeftHandUIContainer.SetOneItemUI(_ic);
	}

	private void BodyChangeEvent( ItemContainer _ic)
	{
		m_ArmourUIContainer.SetOneItemUI(_ic);
	}

	private void FootChangeEvent( ItemContainer _ic)
	{
		m_BootUIContainer.SetOneItemUI(_ic);
	}

	private void HeadChangeEvent( ItemContainer _ic)
	{
		m_HelmetUIContainer.SetOneItemUI(_ic);
	}

	private void BackpackChangeEvent(ItemContainer _ic)
	{
		// Only flags the change; Update then rebuilds once.
		m_IsUpdateBackpack = true;
	}

	private void TrinketChangeEvent(ItemContainer _ic)
	{
		m_IsUpdateTrinkets = true;
	}

	public void CloseMiniInventory()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
			// m_InventoryOwner must still be the character whose handlers were added. Each removal
			// mirrors an addition in ShowCharacterMiniInventory, so a new subscription there needs
			// its pair here.
			PlayerInventory playerInventory = m_InventoryOwner.m_PlayerInventory;
			playerInventory.m_ContainerBackpack.ChangeEvent -= BackpackChangeEvent;
			playerInventory.m_ContainerHead.ChangeEvent -= HeadChangeEvent;
			playerInventory.m_ContainerBody.ChangeEvent -= BodyChangeEvent;
			playerInventory.m_ContainerFoot.ChangeEvent -= FootChangeEvent;
			playerInventory.m_ContainerLeftHand.ChangeEvent -= LeftHandChangeEvent;
			playerInventory.m_ContainerRightHand.ChangeEvent -= RightHandChangeEvent;
			playerInventory.m_ContainerTrinket.ChangeEvent -= TrinketChangeEvent;

		}
	}

	public bool CanHandsHoldWeapon(GridEditor.FTK_itembase.ID _itemID)
	{
		// Weapon and shield checks delegate to CanAdd on the right and left hand containers.
		return m_InventoryOwner.m_PlayerInventory.m_ContainerRightHand.CanAdd(_itemID);
	}
	public bool CanHoldShield(GridEditor.FTK_itembase.ID _itemID)
	{
		return m_InventoryOwner.m_PlayerInventory.m_ContainerLeftHand.CanAdd(_itemID);
	}
	
	public void DisplayItem(GridEditor.FTK_itembase.ID _item)
	{
	}
	public void DisplayNoItem()
	{
	}
	
	private void OnEnable()
	{
		
	}

	private void Update()
	{
		// Flags are cleared before rebuilding. Update runs only while the panel is active, so
		// flags set while hidden wait until it shows again.
		if (m_IsUpdateBackpack)
		{
			m_IsUpdateBackpack = false;
			UpdateBackpackUI();
		}
		if (m_IsUpdateTrinkets)
		{
			m_IsUpdateTrinkets = false;
			UpdateTrinketsUI();
		}
	}
	
	private bool FilterBackpack(GridEditor.FTK_itembase.ID _itemID, uiPlayerInventory.BackpackCatagory _param)
	{
		// Decides whether an item belongs to a category. Quick accepts items in the owner's quick
		// list and otherwise falls through to false. All accepts everything, and any category or
		// object type not listed returns false.
		GridEditor.FTK_itembase itemBase = GridEditor.FTK_itembase.GetItemBase(_itemID);
		switch (_param)
		{
			case uiPlayerInventory.BackpackCatagory.Quick:
				if (m_InventoryOwner.m_QuickItems.Contains(GridEditor.FTK_itembase.GetEnum(itemBase.m_ID)))
				{
					return true;
				}
				break;
			case uiPlayerInventory.BackpackCatagory.All:
				return true;
			case uiPlayerInventory.BackpackCatagory.Armors:
				return (itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.armor || itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.helmet || itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.boots);
			case uiPlayerInventory.BackpackCatagory.Weapons:
				return (itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.weapon || itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.shield);
			case uiPlayerInventory.BackpackCatagory.Herbs:
				return (itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.herb);
			case uiPlayerInventory.BackpackCatagory.Magics:
				return (itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.candy || itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.scroll || itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.orb);
			case uiPlayerInventory.BackpackCatagory.Others:
				return (itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.resource || itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.story || itemBase.m_ObjectType == GridEditor.FTK_itembase.ObjectType.tool);
		}
		return false;
	}
	
	private void UpdateBackpackUI()
	{
		PlayerInventory playerInventory = m_InventoryOwner.m_PlayerInventory;
		// The empty message is checked again after the rebuild, because the count in the current
		// category may have changed.
		m_BackpackUIContainer.GenerateList(playerInventory.m_ContainerBackpack, true);
		CheckEmptyMessage();
	}

	public void SetBackpackCatagory( string _cat)
	{
		// Enum.Parse here is case-sensitive and throws on a name that is not a category. The
		// result is stored on the owner, so the next ShowCharacterMiniInventory reopens it.
		m_CurrentCatageory = (uiPlayerInventory.BackpackCatagory) Enum.Parse(typeof(uiPlayerInventory.BackpackCatagory), _cat);
		m_InventoryOwner.m_SelectedBackpackCategory = m_CurrentCatageory;
		SwitchBackpackCatagory();
	}

	private void CheckEmptyMessage()
	{
		// When the current category is empty, Quick shows a hint on how to add quick items and
		// every other category shows "<Empty>".
		bool isEmptyCat = m_BackpackUIContainer.GetItemCountInCat(m_CurrentCatageory) == 0;
		if (isEmptyCat)
		{
			m_EmptyListMessage.gameObject.SetActive(true);
			if (m_CurrentCatageory == uiPlayerInventory.BackpackCatagory.Quick )
			{
				m_EmptyListMessage.text = "Select an item \r\nand choose\r\n'Add To QuickItems'\r\n to add items here";
			}
			else
			{
				m_EmptyListMessage.text = "<Empty>";
			}
		}
		else
		{
			m_EmptyListMessage.gameObject.SetActive(false);
		}
	}

	private void SwitchBackpackCatagory()
	{
		m_BackpackUIContainer.SetActive(m_CurrentCatageory);
		CheckEmptyMessage();

		foreach (uiBackpackCategoryButton button in m_FilterButtons)
		{
			// Buttons are matched by GameObject name, so each must be named exactly as its
			// category enum value.
			if (button.name == m_CurrentCatageory.ToString())
			{
				button.SetHighlight(m_CatagoryActiveColor);
			}
			else
			{
				button.SetHighlight(m_CatagoryInactiveColor);
			}
		}
		
	}


	private void UpdateTrinketsUI()
	{
		PlayerInventory playerInventory = m_InventoryOwner.m_PlayerInventory;
		m_TrinketUIContainer.GenerateListChild(playerInventory.m_ContainerTrinket, m_InventoryOwner);
	}

	public void OnClose()
	{
		// Hides the panel directly, without going through CloseMiniInventory.
		gameObject.SetActive(false);
	}

	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData _ped)
	{
		Debug.Log(_ped.button);
	}
}
