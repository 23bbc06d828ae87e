using UnityEngine;
using UnityEngine.UI;

// Where the party is in a dungeon (level and room) or in a chain of encounters.
public class uiDungeonProgress : MonoBehaviour
{
	public Text m_Title;
	public Text m_Progress;

	public void SetDungeonFloorProgress(MiniHexDungeon _dungeon)
	{
		m_Title.text = _dungeon.GetDungeonLevelDisplayValue();
		m_Progress.text = (_dungeon.m_RoomIndex + 1) + "/" + _dungeon.GetRoomCount(_dungeon.m_Level);
	}

	public void SetMultiEncounterProgress()
	{
		EncounterSession session = EncounterSession.Instance;
		m_Title.text = string.Empty;
		m_Progress.text = (session.m_EncounterIndex + 1) + "/" + session.m_EncounterTypes.Length;
	}
}
