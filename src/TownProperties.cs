// Per-town overrides a realm stage can set on a town of the town table.
[System.Serializable]
public class TownProperties
{
	public string m_DisplayName;
	public int m_SideQuestsAvailable = 3;
}
