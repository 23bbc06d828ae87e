using GridEditor;
using UnityEngine;

// Beside an item card, the card of what the hero wears in the slot that item would take.
public class uiEquipedItem : MonoBehaviour
{
	public uiItemDetail m_ItemDetail;

	public bool DoShowEquip(CharacterOverworld _cow, FTK_itembase.ID _itemID, out FTK_itembase.ID _equippedItem)
	{
		_equippedItem = FTK_itembase.ID.None;
		PlayerInventory.ContainerID slot = PlayerInventory.GetEquipSlot(FTK_itembase.GetItemBase(_itemID));
		if (slot == PlayerInventory.ContainerID.Backpack)
		{
			return false;
		}
		_equippedItem = _cow.m_PlayerInventory.Get(slot).GetOne();
		return _equippedItem != FTK_itembase.ID.None && _equippedItem != _itemID;
	}

	public void Show(CharacterOverworld _cow, FTK_itembase.ID _itemID, uiItemDetail.Mode _mode)
	{
		gameObject.SetActive(true);
		m_ItemDetail.Show(_itemID, _mode, _cow, true, false, null);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
