/*
 * A dungeon quest def that reports the Dungeon quest type and offers no rooms, enemies or enemy
 * set of its own; its other overrides do nothing.
 */
using GridEditor;

// Quest def for clearing a dungeon; its rooms come from the dungeon itself.
public class DungeonQuestDef : SingleQuestDefBase
{
    public FTK_dungeonEncounter.ID m_DungeonID = FTK_dungeonEncounter.ID.None;

    public DungeonQuestDef() : base()
    {
    }

    public override void ComputeMapInfo()
    {
    }

    public override MiniHexDungeon.RoomInfo GetEncounter(int pIndex, int pDifficulty = 0)
    {
        // Null for every index and difficulty.
        return null;
    }

    public override int GetEnemyEncounterCount()
    {
        // Zero, so callers counting enemy encounters see none.
        return 0;
    }

    public override FTK_enemySet.ID GetEnemySetID()
    {
        return FTK_enemySet.ID.None;
    }

    public override QuestLogicBase.Type GetQuestType()
    {
        return QuestLogicBase.Type.Dungeon;
    }

    public override void OnCompleteQuestDefCustom(QuestLogicBase pLogic, HexLand pDestination)
    {
    }
}
