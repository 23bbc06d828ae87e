/*
 * Holds which encounter this object is, where it sits and which receiver placed it, all set by
 * Initialize. It also gives the hooks that subclasses override for attempts, scrolling and
 * interaction; by default these do nothing and allow no selling.
 */
using System;
using GridEditor;
using UnityEngine;

// The object of a dungeon mini encounter (merchant, generator, corpse ...), placed in the room
// by the diorama's encounter receiver.
public class DungeonEncounterBase : MonoBehaviour
{
	/// <summary>
	/// Stays None until Initialize, so GetDBEntry and GetIDString reflect None before then.
	/// </summary>
	[NonSerialized] public FTK_dungeonMiniEncounter.ID m_DungeonMiniEncounterID = FTK_dungeonMiniEncounter.ID.None;
	[NonSerialized] public DungeonEncounterReceiver m_EncounterReceiver;
	[NonSerialized] public MiniHexInfo m_POI;

	public virtual void Initialize(DungeonEncounterReceiver _receiver, FTK_dungeonMiniEncounter.ID _id, MiniHexInfo _poi)
	{
		m_EncounterReceiver = _receiver;
		m_DungeonMiniEncounterID = _id;
		m_POI = _poi;
	}

	public FTK_dungeonMiniEncounter GetDBEntry()
	{
		return FTK_dungeonMiniEncounterDB.Get(m_DungeonMiniEncounterID);
	}

	public virtual string GetIDString()
	{
		return m_DungeonMiniEncounterID.ToString();
	}

	public virtual void AttemptSuccess(CharacterOverworld _cow)
	{
	}

	public virtual void AttemptFail(CharacterOverworld _cow)
	{
	}

	public void EncounterFinished()
	{
		// Ends the encounter through the session controller's RPCAllSelf call, not on this object.
		EncounterSessionMC.Instance.RPCAllSelf("EncounterFinished", true, false);
	}

	public virtual bool CanPlayerSellItems()
	{
		return false;
	}

	public void DisplayStaticName()
	{
		uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<Google2u.TextMenu>(GetDBEntry().m_DisplayName), string.Empty);
	}

	public virtual void OnScrollComplete()
	{
	}

	public virtual void OnPlayerInteract()
	{
	}
}
