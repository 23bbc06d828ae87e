namespace GridEditor
{
	public class FTK_miniEncounterDB : GEDataArrayEnum<FTK_miniEncounterDB, FTK_miniEncounter, FTK_miniEncounter.ID>
	{
		// Same rule as items: a lore entry of the mini encounter category that names it decides.
		public bool IsMiniEncounterUnlocked(FTK_miniEncounter.ID _id)
		{
			foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().m_Array)
			{
				if (item.m_Category == FTK_loreCategory.ID.miniEncounters && item.m_UnlockID == (int)_id)
				{
					return item.IsPurchasedShared();
				}
			}
			return true;
		}
	}
}
