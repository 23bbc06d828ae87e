namespace GridEditor
{
	public class FTK_lorePoisDB : GEDataArray<FTK_lorePois>
	{
		public bool IsGrandSanctumTypeUnlocked(FTK_sanctumStats.ID _id)
		{
			return _isUnlocked(_id.ToString());
		}

		public bool IsStoneHeroTypeUnlocked(MiniHexStoneHero.StoneHeroType _type)
		{
			return _isUnlocked(_type.ToString());
		}

		// Locked unless a row names the point of interest and the party owns its lore item.
		private bool _isUnlocked(string _poi)
		{
			FTK_lorePois entry = GetEntryByStringID(_poi);
			return entry != null && FTK_loreItemDB.Get(entry.m_LoreItem).IsPurchasedShared();
		}

		public static FTK_lorePoisDB GetDB()
		{
			return TableManager.Instance.Get<FTK_lorePoisDB>();
		}
	}
}
