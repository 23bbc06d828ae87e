/*
 * Holds a hero's eight item containers: the backpack and seven equipment slots. Get maps a
 * ContainerID to its container. The static helpers decide from an item's base data which slot it
 * belongs in and whether it may replace what that slot holds.
 */
using GridEditor;

// A hero's backpack and equipment slots.
public class PlayerInventory
{
	public enum ContainerID
	{
		LeftHand,
		RightHand,
		Head,
		Body,
		Foot,
		Trinket,
		Neck,
		Backpack,
	}

	public ItemContainer m_ContainerBackpack = new ItemContainer(ContainerID.Backpack, 0);
	public ItemContainer m_ContainerLeftHand = new ItemContainer(ContainerID.LeftHand, 1);
	public ItemContainer m_ContainerRightHand = new ItemContainer(ContainerID.RightHand, 1);
	public ItemContainer m_ContainerHead = new ItemContainer(ContainerID.Head, 1);
	public ItemContainer m_ContainerBody = new ItemContainer(ContainerID.Body, 1);
	public ItemContainer m_ContainerFoot = new ItemContainer(ContainerID.Foot, 1);
	public ItemContainer m_ContainerTrinket = new ItemContainer(ContainerID.Trinket, 1);
	public ItemContainer m_ContainerNeck = new ItemContainer(ContainerID.Neck, 1);

	public ItemContainer Get(ContainerID _id)
	{
		switch (_id)
		{
			case ContainerID.LeftHand:
				return m_ContainerLeftHand;
			case ContainerID.RightHand:
				return m_ContainerRightHand;
			case ContainerID.Head:
				return m_ContainerHead;
			case ContainerID.Body:
				return m_ContainerBody;
			case ContainerID.Foot:
				return m_ContainerFoot;
			case ContainerID.Trinket:
				return m_ContainerTrinket;
			case ContainerID.Neck:
				return m_ContainerNeck;
			// Backpack and any other value not listed return the backpack.
			default:
				return m_ContainerBackpack;
		}
	}

	public int GetItemCount(ContainerID _id, FTK_itembase.ID _item)
	{
		// Counts are per container, so an item counted in the backpack is not counted in a slot.
		return Get(_id).GetItemCount(_item);
	}

	// The slot an item is worn in; items that are worn nowhere stay in the backpack.
	public static ContainerID GetEquipSlot(FTK_itembase _itemBase)
	{
		// For example, a weapon goes to RightHand and a shield to LeftHand.
		switch (_itemBase.m_ObjectType)
		{
			case FTK_itembase.ObjectType.weapon:
				return ContainerID.RightHand;
			case FTK_itembase.ObjectType.shield:
				return ContainerID.LeftHand;
			case FTK_itembase.ObjectType.helmet:
				return ContainerID.Head;
			case FTK_itembase.ObjectType.armor:
				return ContainerID.Body;
			case FTK_itembase.ObjectType.boots:
				return ContainerID.Foot;
			default:
				// Any other equippable item goes to Trinket, so this method never returns Neck.
				return _itemBase.m_Equippable ? ContainerID.Trinket : ContainerID.Backpack;
		}
	}

	// Items worn in a slot can replace whatever the slot holds.
	public static bool CanForceEquip(FTK_itembase.ID _item)
	{
		FTK_itembase itemBase = FTK_itembase.GetItemBase(_item);
		// Beltable items never qualify. For example, a helmet that is not beltable maps to Head
		// and returns true, while a non-equippable item maps to Backpack and returns false.
		return !itemBase.m_Beltable && GetEquipSlot(itemBase) != ContainerID.Backpack;
	}
}
