/*
 * Groups sub-quest definitions under one of several multi modes and maps each mode to a quest
 * logic type. For the main-dungeon mode, ComputeMapInfo collects every main dungeon on the map,
 * points the first sub-quest at the first dungeon, and clones that sub-quest through a JSON round
 * trip for each further dungeon. InitializeAsQuestRunTime stores the stage and event lists on the
 * multi itself and passes only the stage down to every sub-quest.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class MultiQuestDef : QuestDefBase
{
    public enum MultiType { Multi, Sequential, RandomPickOne, RandomPickOneSideQuest, MainDungeon, PlayerPickOne }
    public MultiType m_MultiType = MultiType.Multi;
    public string m_ChoiceMenuTitleString;
    public bool m_DisplaySubQuests = true;
    public List<QuestDefBase> m_SubQuests = new List<QuestDefBase>();

    public MultiQuestDef() : base() { }

    public override void ComputeMapInfo()
    {
        if (m_MultiType == MultiType.MainDungeon)
        {
            List<GridEditor.FTK_dungeonEncounter.ID> mainDungeons = new List<GridEditor.FTK_dungeonEncounter.ID>();
            List<MiniHexInfo> dungeonList = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon);
            foreach(MiniHexDungeon dungeonInfo in dungeonList)
            {
                if(dungeonInfo.m_Type == MiniHexDungeon.DungeonType.Main)
                {
                    mainDungeons.Add(dungeonInfo.m_ID);
                }
            }
            // Any exception, such as an empty sub-quest list or a first sub-quest that is not a
            // DungeonQuestDef, is swallowed, and whatever sub-quests were already changed or added
            // before it stay as they are.
            try
            {
                int index = 0;
                // Serialized once before the loop changes its dungeon ID, so every clone starts
                // from the same snapshot.
                string serializedFirstQuest = JsonConvert.SerializeObject(m_SubQuests[0]);
                foreach(GridEditor.FTK_dungeonEncounter.ID mainDungeon in mainDungeons)
                {
                    if(index == 0)
                    {
                        ((DungeonQuestDef)m_SubQuests[0]).m_DungeonID = mainDungeon;
                    }
                    else
                    {
                        DungeonQuestDef newDungeonQuest = JsonConvert.DeserializeObject(serializedFirstQuest, typeof(DungeonQuestDef)) as DungeonQuestDef;
                        // The suffix keeps clone IDs distinct: with three main dungeons, the
                        // clones get "_1" and "_2" while the first sub-quest keeps its ID.
                        newDungeonQuest.m_StoryQuestID += "_" + index.ToString();
                        newDungeonQuest.m_DungeonID = mainDungeon;
                        // Clones are initialized as they are created, using the stage already
                        // stored on this definition, with no events and not marked as last.
                        newDungeonQuest.InitializeAsQuestRunTime(m_Stage, false, null, null);
                        m_SubQuests.Add(newDungeonQuest);
                    }
                    ++index;
                }
            }
            catch { }
        }
    }
    public override void InitializeAsQuestRunTime(GameStage _stage, bool _isLast, List<StoryEvent.Event> _preQuestEvents, List<StoryEvent.Event> _postQuestEvents)
    {
        m_Stage = _stage;
        _isLastQuestOfStage = _isLast;
        m_PreQuestEvents = _preQuestEvents;
        m_PostQuestEvents = _postQuestEvents;

        foreach (QuestDefBase subQuest in m_SubQuests)
        {
            // Sub-quests never receive the last-quest flag or the event lists; those stay on the
            // multi.
            subQuest.InitializeAsQuestRunTime(_stage, false, null, null);
        }
    }
    public override void AddToMultiQuestRunTime(QuestDefBase pQuest)
    {
        m_SubQuests.Add(pQuest);
    }
    public override MiniHexDungeon.RoomInfo GetEncounter(int pIndex, int pDifficulty = 0)
    {
        return null; //You can't run encounter multis from this
    }
    public override int GetEnemyEncounterCount()
    {
        return 0;
    }
    public override GridEditor.FTK_enemySet.ID GetEnemySetID()
    {
        return GridEditor.FTK_enemySet.ID.None;
    }
    public override QuestLogicBase.Type GetQuestType()
    {
        switch(m_MultiType)
        {
            case MultiType.Multi:
                return QuestLogicBase.Type.Multi;
            case MultiType.Sequential:
                return QuestLogicBase.Type.MultiSequential;
            case MultiType.MainDungeon:
                return QuestLogicBase.Type.MultiMainDungeons;
            case MultiType.RandomPickOne:
                return QuestLogicBase.Type.RandomPickOne;
            case MultiType.RandomPickOneSideQuest:
                return QuestLogicBase.Type.RandomPickOneSideQuest;
            case MultiType.PlayerPickOne:
                return QuestLogicBase.Type.PlayerPickOne;
            default:
                // Reached only for a value outside the listed cases, for example an integer cast
                // to the enum; it logs and falls back to Multi.
                Debug.LogError("Multi type not accounted for: " + m_MultiType);
                return QuestLogicBase.Type.Multi;
        }
    }
    public QuestDefBase GetRandomSubQuestDef()
    {
        // The integer overload of Random.Range excludes its maximum, so any index from 0 to
        // Count-1 can be picked; an empty list throws.
        return m_SubQuests[UnityEngine.Random.Range(0, m_SubQuests.Count)];
    }
    public override void OnCompleteQuestDefCustom(QuestLogicBase pLogic, HexLand pDestination)
    {
    }
}
