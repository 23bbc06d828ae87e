using GridEditor;
using System.Collections.Generic;
using UnityEngine;

// Base of the quest defs with one destination: where the destination realm comes from and how the
// destination spawns.
public abstract class SingleQuestDefBase : QuestDefBase
{
    public QuestLogicBase.DestinationRealmType m_DestinationRealmType;
    public FTK_realm.ID m_SpecifiedRealm = FTK_realm.ID.None;
    public int m_SpecifiedRealmStageIndex;

    public bool m_SpawnNearPlayers;
    public bool m_HiddenDestination;
    public bool m_RevealIfHidden;

    public override void InitializeAsQuestRunTime(GameStage _stage, bool _isLast, List<StoryEvent.Event> _preQuestEvents, List<StoryEvent.Event> _postQuestEvents)
    {
        m_Stage = _stage;
        _isLastQuestOfStage = _isLast;
        m_PreQuestEvents = _preQuestEvents;
        m_PostQuestEvents = _postQuestEvents;
    }

    public override void AddToMultiQuestRunTime(QuestDefBase pQuest)
    {
        Debug.LogError(m_StoryQuestID + " holds no sub quests");
    }
}
