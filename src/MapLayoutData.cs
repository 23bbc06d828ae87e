using System.Collections.Generic;

// A map template: the interior size in hexes and the casters that place each realm.
[System.Serializable]
public class MapLayoutData
{
	public string m_MapLayoutID;
	public int m_Width = 10;
	public int m_Height = 10;
	public List<RealmCasterData> m_RealmCasterData = new List<RealmCasterData>();
}
