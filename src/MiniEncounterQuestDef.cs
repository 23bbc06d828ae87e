/*
 * Holds the data for a mini-encounter quest: which encounter hex to spawn and which enemies fight
 * there. GetEncounter and GetEnemyEncounterCount apply the same priority order: enemy set first,
 * then the explicit enemy list, then the encounter room list.
 */
using GridEditor;
using QuestMaker.Attributes;
using System.Collections.Generic;
using UnityEngine;

public class MiniEncounterQuestDef : SingleQuestDefBase
{
    public FTK_miniEncounter.ID m_MiniEncounterID;

    [Label("Enemy Set", "The enemy set has priority over the enemy list.")]
    public FTK_enemySet.ID m_EnemySet;

    [Label("Enemy List", "If the Enemy Set is none, this list will be returned instead.")]
    public List<FTK_enemyCombat.ID> m_Enemies = new List<FTK_enemyCombat.ID>();

    [Label("Encounter List", "")]
    public List<RoomDef.Base> m_EncounterList = new List<RoomDef.Base>();

    public MiniEncounterQuestDef() : base()
    {
    }

    public override void ComputeMapInfo()
    {
    }

    public override MiniHexDungeon.RoomInfo GetEncounter(int pIndex, int pDifficulty = 0)
    {
        // Both the enemy set and the enemy list produce a single room and ignore pIndex.
        if (m_EnemySet != FTK_enemySet.ID.None)
            return new MiniHexDungeon.RoomInfo(m_EngageEvents, m_EnemySet);

        if (m_Enemies != null && m_Enemies.Count > 0)
            return new MiniHexDungeon.RoomInfo(m_EngageEvents, m_Enemies);

        if (m_EncounterList != null && m_EncounterList.Count > 0)
            return m_EncounterList[pIndex].AddRoom(m_Stage.m_MyGameDef, null, null, pDifficulty, 0, new FTKRandom());

        return null;
    }

    public override int GetEnemyEncounterCount()
    {
        // A set or a list counts as exactly one encounter, which matches GetEncounter ignoring
        // pIndex. Otherwise there is one per room entry, so three rooms give 3.
        if (m_EnemySet != FTK_enemySet.ID.None
            || (m_Enemies != null && m_Enemies.Count > 0))
            return 1;

        if (m_EncounterList != null)
            return m_EncounterList.Count;

        return 0;
    }

    public override FTK_enemySet.ID GetEnemySetID()
    {
        return m_EnemySet;
    }

    public override QuestLogicBase.Type GetQuestType()
    {
        return QuestLogicBase.Type.MiniEncounter;
    }

    public override void OnCompleteQuestDefCustom(QuestLogicBase pLogic, HexLand pDestination)
    {

    }
}
