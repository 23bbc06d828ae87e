using System.Collections.Generic;
using GridEditor;

// An inventory list: one icon per kind of item in its ItemContainer, with its count.
public class uiInventoryListContainer : uiInventory1ItemContainer
{
	protected List<uiItemIcon> m_Icons = new List<uiItemIcon>();

	public void GenerateListChild(ItemContainer _ic, CharacterOverworld _cow)
	{
		m_Container = _ic;
		foreach (uiItemIcon icon in m_Icons)
		{
			Destroy(icon.gameObject);
		}
		m_Icons.Clear();
		foreach (KeyValuePair<FTK_itembase.ID, int> item in _ic.m_ItemCounts)
		{
			uiItemIcon icon = uiItemIcon.Create(GetTargetTransform(), item.Key, item.Value);
			SetItemAppearance(icon);
			m_Icons.Add(icon);
		}
	}
}
