namespace GridEditor
{
	/// <summary>
	/// Finds which realm's hex lists hold a prefab with a given name.
	/// </summary>
	public class FTK_realmDB : GEDataArrayEnum<FTK_realmDB, FTK_realm, FTK_realm.ID>
	{
		public FTK_realm.ID FindWhichRealmHexInfoPrefabBelongsTo(string _prefabName)
		{
			// Realms are searched in table order, and within each realm the land, town and water
			// lists in that order. The first match wins.
			foreach (FTK_realm realm in m_Array)
			{
				foreach (HexInfo[] hexes in new HexInfo[][] { realm.m_LandHexes, realm.m_TownHexes, realm.m_WaterHexes })
				{
					// Null lists and null entries are skipped, and names must match exactly. If
					// nothing matches, the method returns None.
					if (hexes != null && System.Array.Exists(hexes, _h => _h != null && _h.name == _prefabName))
					{
						return FTK_realm.GetEnum(realm.m_ID);
					}
				}
			}
			return FTK_realm.ID.None;
		}
	}
}
