using System;
using UnityEngine;

// The vote buttons on a hero's HUD card (loot, locked chest, trap, door, ready ...); m_VoteType
// is the vote they answer while they show.
public class uiLootCollectionButtons : MonoBehaviour
{
	[NonSerialized]
	public EncounterSessionMC.VoteType m_VoteType = EncounterSessionMC.VoteType.None;

	public void Show(EncounterSessionMC.VoteType _voteType)
	{
		m_VoteType = _voteType;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		m_VoteType = EncounterSessionMC.VoteType.None;
		gameObject.SetActive(false);
	}
}
