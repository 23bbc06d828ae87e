using GridEditor;

// A fallen adventurer in a dungeon room; looting it gives the loot of a corpse drawn for the
// dungeon.
public class DungeonDeadAdventurer : DungeonEncounterBase
{
	FTK_deadAdventurer.ID m_CorpseID;

	public override void Initialize(DungeonEncounterReceiver _receiver, FTK_dungeonMiniEncounter.ID _id, MiniHexInfo _poi)
	{
		base.Initialize(_receiver, _id, _poi);
		m_CorpseID = GameLogic.Instance.m_MiscManager.GetDeadAdventurer(FTK_deadAdventurer.SpawnOption.Dungeon, EncounterSession.Instance.m_Random);
	}

	public override string GetIDString()
	{
		return m_CorpseID.ToString();
	}
}
