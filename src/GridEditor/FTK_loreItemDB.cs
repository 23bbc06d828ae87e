/*
 * Collects the items that purchased lore entries unlock and that fit a given level.
 */
using System.Collections.Generic;

namespace GridEditor
{
	public class FTK_loreItemDB : GEDataArrayEnum<FTK_loreItemDB, FTK_loreItem, FTK_loreItem.ID>
	{
		public List<FTK_itembase.ID> GetAllEquippableLoreStoreItems(int _level)
		{
			List<FTK_itembase.ID> list = new List<FTK_itembase.ID>();
			foreach (FTK_loreItem item in m_Array)
			{
				// Only rows of the items category that the local player has purchased are
				// considered.
				if (item.m_Category == FTK_loreCategory.ID.items && item.IsPurchased())
				{
					// For this category, m_UnlockID holds an FTK_itembase.ID value.
					FTK_itembase.ID id = (FTK_itembase.ID)item.m_UnlockID;
					FTK_itembase itemBase = FTK_itembase.GetItemBase(id);
					// Weapons qualify even when not marked equippable, and both level bounds are
					// inclusive: level 3 passes for min 1 and max 3.
					if ((itemBase.m_Equippable || itemBase.m_IsWeapon) && _level >= itemBase.m_MinLevel && _level <= itemBase.m_MaxLevel)
					{
						list.Add(id);
					}
				}
			}
			return list;
		}
	}
}
