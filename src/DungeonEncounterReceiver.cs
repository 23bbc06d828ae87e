using GridEditor;
using UnityEngine;

// The spot in a dungeon diorama where a room's mini encounter object is placed; it also keeps
// the slot roll made for that encounter.
public class DungeonEncounterReceiver : MonoBehaviour
{
	[System.NonSerialized] public DungeonEncounterBase m_EncounterObject;
	[System.NonSerialized] public uiSlotLegend.SlotOutput m_SlotOutput;

	public void Initialize(Diorama _diorama, FTK_dungeonMiniEncounter.ID _id, MiniHexInfo _poi, MiniHexDungeon.RoomInfo _room, bool _softTransition)
	{
		ResetDungeonEncounter(_softTransition);
		m_EncounterObject = Instantiate(FTK_dungeonMiniEncounterDB.Get(_id).m_EncounterObject, transform.position, transform.rotation);
		m_EncounterObject.transform.SetParent(transform, true);
		m_EncounterObject.Initialize(this, _id, _poi);
	}

	public void ResetDungeonEncounter(bool _softTransition)
	{
		if (m_EncounterObject)
			Destroy(m_EncounterObject.gameObject);
		m_EncounterObject = null;
		m_SlotOutput = null;
	}

	public void HideAsset()
	{
		if (m_EncounterObject)
			m_EncounterObject.gameObject.SetActive(false);
	}
}
