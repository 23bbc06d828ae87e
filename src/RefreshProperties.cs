// When a town's market or quest board refreshes: a negative count means no limit.
[System.Serializable]
public class RefreshProperties
{
	public bool m_Enabled = true;
	public int m_MaxRefreshes = -1;
	public int m_MinTaken = 0;

	public bool IsActive(MiniHexInfo _poi, int _refreshHistory, int _taken)
	{
		return m_Enabled && (m_MaxRefreshes < 0 || _refreshHistory < m_MaxRefreshes) && _taken >= m_MinTaken;
	}
}
