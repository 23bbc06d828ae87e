using FTKItemName;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// The menu an inventory item opens on a right click: use, equip, sell or show its card. It goes
// away once a choice is made or on cancel.
public class uiItemMenu : FTKInputFocus
{
	public Button m_UseButton;
	public Button m_EquipButton;
	public Button m_InfoButton;
	public Button m_SellButton;

	private CharacterOverworld m_Cow;
	private FTK_itembase.ID m_Item;
	private PlayerInventory.ContainerID m_ContainerID;

	private void Awake()
	{
		m_UseButton.onClick.AddListener(Use);
		m_EquipButton.onClick.AddListener(Equip);
		m_InfoButton.onClick.AddListener(Info);
		m_SellButton.onClick.AddListener(Sell);
	}

	public void Show(uiItemIcon _itemIcon, CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
	{
		m_Cow = _cow;
		m_Item = _itemIcon.m_ItemName;
		m_ContainerID = _containerID;
		transform.SetParent(FTKUI.Instance.m_MainCanvas, false);
		transform.position = _itemIcon.transform.position;
		m_UseButton.interactable = FTKItem.Get(m_Item).CanUse(_cow);
		m_EquipButton.interactable = _containerID == PlayerInventory.ContainerID.Backpack && (_itemIcon.m_ItemInfo.m_Beltable || PlayerInventory.GetEquipSlot(_itemIcon.m_ItemInfo) != PlayerInventory.ContainerID.Backpack);
		m_SellButton.interactable = CanSell(_cow, m_Item, _containerID);
		m_Cancel = Close;
		FTKInput.Instance.SetFocus(this, null, true);
	}

	private void Use()
	{
		Close();
		FTKItem.Get(m_Item).OnUse(m_Cow, m_ContainerID);
	}

	private void Equip()
	{
		Close();
		if (PlayerInventory.CanForceEquip(m_Item))
		{
			m_Cow.ForceEquip(m_Item, false);
		}
		else
		{
			m_Cow.EquipItem(m_Item, false);
		}
	}

	// A backpack item sells where the hero stands in a place that buys, unless the game keeps it.
	private static bool CanSell(CharacterOverworld _cow, FTK_itembase.ID _item, PlayerInventory.ContainerID _containerID)
	{
		MiniHexInfo poi = _cow.GetPOI();
		return _containerID == PlayerInventory.ContainerID.Backpack && poi && poi.CanSellItems() && uiLocationMenuDisplay.Instance.IsShowing() && !uiLocationMenuDisplay.Instance.m_IsPeep && !GameLogic.Instance.m_CantSellOrDiscardItems.Contains(_item);
	}

	// The difficulty's share of the item's price at the current tier.
	private void Sell()
	{
		Close();
		int gold = FTKUtil.Price(FTK_itembase.GetItemBase(m_Item)._goldValue, GameFlow.Instance.GameDif.m_ItemSellValue, true);
		m_Cow.RemoveItemFromBackpack(m_Item);
		m_Cow.m_CharacterStats.ChangeGold(gold, true);
		m_Cow.m_CharacterStats.StatTrack(CharacterStats.StatTrackType.ItemSellGoldTotal, CharacterStats.StatTrackRemember.Total, gold);
	}

	private void Info()
	{
		Close();
		FTKUI.Instance.m_ItemCardDisplay.Show(m_Item, null, m_Cow, uiItemDetail.Mode.Inventory);
	}

	public override void OnClose()
	{
		base.OnClose();
		Destroy(gameObject);
	}
}
