using System.Collections.Generic;
using GridEditor;

// A named market setup: the shops it draws from and items it always stocks.
[System.Serializable]
public class MarketProperties
{
	public Dictionary<TownManager.ShopType, int> m_ShopTypes;
	public List<FTK_itembase.ID> m_MustHaveItems;
	public Dictionary<FTK_itembase.ID, int> m_ItemQuantityOverride;
	public bool m_SimpleArmor;
	public bool m_PipeUpgrade;
}
