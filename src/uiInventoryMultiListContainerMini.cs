using System;
using GridEditor;

// The backpack list, shown one category at a time; m_FilterFunc tells which items belong to a category.
public class uiInventoryMultiListContainerMini : uiInventoryListContainer
{
	[NonSerialized]
	public Func<FTK_itembase.ID, uiPlayerInventory.BackpackCatagory, bool> m_FilterFunc;

	private uiPlayerInventory.BackpackCatagory m_Category = uiPlayerInventory.BackpackCatagory.All;

	// With _filter, only the current category stays shown.
	public void GenerateList(ItemContainer _ic, bool _filter)
	{
		GenerateListChild(_ic, null);
		if (_filter)
		{
			SetActive(m_Category);
		}
	}

	public void SetActive(uiPlayerInventory.BackpackCatagory _category)
	{
		m_Category = _category;
		foreach (uiItemIcon icon in m_Icons)
		{
			icon.gameObject.SetActive(m_FilterFunc(icon.m_ItemName, _category));
		}
	}

	public int GetItemCountInCat(uiPlayerInventory.BackpackCatagory _category)
	{
		int count = 0;
		foreach (uiItemIcon icon in m_Icons)
		{
			if (m_FilterFunc(icon.m_ItemName, _category))
			{
				count++;
			}
		}
		return count;
	}
}
