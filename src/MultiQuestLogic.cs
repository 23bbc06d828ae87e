/*
 * Coordinates a quest made of sub-quests, which it looks up by ID through GameLogic using
 * m_SubQuestIDs. GetSubQuestsToRegister builds logic objects for sub-quest defs that do not have
 * one yet. Multi-many quests start and check all their children, while multi-one quests work
 * through GetMultiOneCurrent. A player-pick-one quest becomes PlayerPickOneChosen after
 * OnPlayerChooseQuest keeps only the chosen child; from then on its completion and display follow
 * that child. The multi quest never picks a destination of its own.
 */
using GridEditor;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiQuestLogic : QuestLogicBase
{
    public MultiQuestLogic() : base()
    {

    }

    public MultiQuestLogic(QuestLogicBase.Type pQuestType) : base(pQuestType)
    {

    }

    public MultiQuestLogic(SideQuestProperties _sideQuestProperties) : base(_sideQuestProperties)
    {

    }

    public MultiQuestLogic(QuestDefBase _questDef, HexLandID _start, bool _isCurrent, int _masterQuestID, List<HexLand> _destHexes) : base(_questDef, _start, _isCurrent, _masterQuestID, _destHexes)
    {

    }

    public List<QuestLogicBase> GetSubQuestsToRegister(
        QuestDefBase _questDef,
        bool pIsCurrent,
        HexLandID pStart,
        List<HexLand> pDestinationHexes)
    {
        MultiQuestDef multiQuestDef = _questDef as MultiQuestDef;

        List<QuestLogicBase> subQuests = new List<QuestLogicBase>();
        for (int i = 0; i < multiQuestDef.m_SubQuests.Count; i++)
        {
            QuestDefBase subQuestDef = multiQuestDef.m_SubQuests[i];
            // Defs that already have logic attached are skipped, so a repeated call does not
            // create duplicate children.
            if (subQuestDef.MyQuestLogic != null) continue;

            bool isCurrent = false;
            // In a Many quest every child shares the parent's current flag. In a One quest only
            // index 0 can be current: with pIsCurrent true, child 0 is current and children 1 and
            // 2 are not. Any other type leaves it false.
            if (IsMultiMany())
            {
                isCurrent = pIsCurrent;
            }
            else if (IsMultiOne())
            {
                isCurrent = pIsCurrent && i == 0;
            }

            if (subQuestDef is MultiQuestDef)
            {
                MultiQuestDef subMultiQuestDef = subQuestDef as MultiQuestDef;
                // A random-pick-one child is resolved here to one randomly chosen sub-def, and
                // logic is created for that def instead of the wrapper.
                if (subMultiQuestDef.m_MultiType == MultiQuestDef.MultiType.RandomPickOne
                    || subMultiQuestDef.m_MultiType == MultiQuestDef.MultiType.RandomPickOneSideQuest)
                {
                    subQuestDef = subMultiQuestDef.GetRandomSubQuestDef();
                    Debug.Log(multiQuestDef.m_MultiType + " = " + subQuestDef.GetType());
                }
            }
            // Each child gets the same start hex and destination list, and records this quest's
            // m_QuestID as its master.
            subQuests.Add(
                QuestLogicBase.GetQuestLogicTypeInstanceFromQuestDef(
                    subQuestDef,
                    pStart,
                    isCurrent,
                    m_QuestID,
                    pDestinationHexes
                    )
                );
        }
        return subQuests;

    }

    public void OnPlayerChooseQuest(int _chosenQuestID)
    {
        // Replacing the list drops the options that were not chosen. The chosen quest then works
        // out its destination from the start hex, and this quest is registered with its new type.
        m_SubQuestIDs = new List<int>();
        m_SubQuestIDs.Add(_chosenQuestID);
        SetQuestType(QuestLogicBase.Type.PlayerPickOneChosen);

        List<int> senderQuestIDs = new List<int>();
        List<HexLand> destinationHexes = new List<HexLand>()
        {
            m_StartHex.GetHexLand()
        };

        QuestLogicBase childQuest = GameLogic.Instance.GetQuestByID(_chosenQuestID);
        childQuest.LateDetermineDestinations(senderQuestIDs, destinationHexes);
        GameLogic.Instance.RegisterQuest(this);
    }

    protected override void _internalCommenceQuest()
    {
        if (IsMultiMany())
        {
            // An m_CommenceAtRound of -1 means not started yet. The first commence records the
            // current round and later calls keep that value.
            if (m_CommenceAtRound == -1)
            {
                m_CommenceAtRound = GameFlow.Instance.m_RoundCount;
            }
            foreach (int _subQuestID in m_SubQuestIDs)
            {
                QuestLogicBase subQuest = GameLogic.Instance.GetQuestByID(_subQuestID);
                // Only children that have not started are commenced, so a repeated call does not
                // restart running ones.
                if (subQuest.m_CommenceAtRound == -1)
                {
                    subQuest.Commence();
                }
            }
        }
        else if (IsMultiOne())
        {
            // Only the current child of a One quest starts. The round is recorded only when such a
            // child was found.
            QuestLogicBase subQuest = GetMultiOneCurrent();

            if (subQuest != null)
            {
                subQuest.Commence();
                if (m_CommenceAtRound == -1)
                {
                    m_CommenceAtRound = GameFlow.Instance.m_RoundCount;
                }
            }
            else
            {
                if (HasQuestDefID())
                    Debug.LogError("Failed to commence MultiQuest (MultiOne) " + m_QuestDef.m_StoryQuestID + ", couldn't find a valid subquest");
            }
        }
    }

    protected override void _determineDestinationFromQuestDef(List<HexLand> pDestList = null, bool _forceNewLocation = false)
    {
        // Destinations belong to the children, so there is nothing to determine here.
        return;
    }

    public override bool IsCompleteState(CharacterOverworld pCurrentCOW)
    {
        bool isCompleted = false;
        Type _questType = GetQuestType(false);

        switch (_questType)
        {
            case Type.Multi:
            case Type.MultiMainDungeons:
            case Type.MultiSequential:
                // All-of rule: the result starts true and is ANDed with each child's
                // IsConsiderComplete. One unfinished child keeps it false, and an empty list
                // leaves it true.
                isCompleted = true;
                foreach (int subQuestID in m_SubQuestIDs)
                {
                    QuestLogicBase subQuest = GameLogic.Instance.GetQuestByID(subQuestID);
                    isCompleted &= subQuest.IsConsiderComplete();
                }
                break;

            case Type.RandomPickOne:
            case Type.RandomPickOneSideQuest:
                {
                    // A random-pick quest holds its single resolved child at index 0, and that
                    // child's CheckIsComplete decides.
                    QuestLogicBase subQuest = GameLogic.Instance.GetQuestByID(m_SubQuestIDs[0]);
                    isCompleted = subQuest.CheckIsComplete();
                    break;
                }

            case Type.PlayerPickOne:
                // Until the player has chosen, the quest cannot be complete.
                return false;

            case Type.PlayerPickOneChosen:
                {
                    QuestLogicBase subQuest = GetFirstSubQuest();

                    if (subQuest != null)
                    {
                        return subQuest.IsCompleteState(pCurrentCOW);
                    }
                    return false;
                }
        }

        // Types not listed in the switch keep the initial false.
        return isCompleted;
    }

    public override bool ValidForQuest()
    {
        return true;
    }

    public override bool IsDestinationDetermined()
    {
        if (IsMultiMany())
        {
            // A Many quest counts as determined only when every child is, using the same AND
            // pattern as completion. A One quest asks only its current child.
            bool isDetermined = true;
            foreach (int subQuestID in m_SubQuestIDs)
            {
                QuestLogicBase subQuest = GameLogic.Instance.GetQuestByID(subQuestID);
                isDetermined &= subQuest.IsDestinationDetermined();
            }
            return isDetermined;
        }
        else if (IsMultiOne())
        {
            QuestLogicBase subQuest = GetMultiOneCurrent();
            return subQuest.IsDestinationDetermined();
        }

        Debug.LogError("Not valid Multi Quest?");
        return false;
    }

    public override List<QuestLogicBase> GetActualQuestToDisplay(int pSubQuestIndex)
    {
        MultiQuestDef multiQuestDef = m_QuestDef as MultiQuestDef;

        switch (multiQuestDef.m_MultiType)
        {
            case MultiQuestDef.MultiType.PlayerPickOne:
                // Before the player chooses, nothing is shown. Afterwards the chosen child's own
                // display list is returned.
                if (m_QuestDef.MyQuestLogic.GetQuestType(false) == Type.PlayerPickOneChosen)
                {
                    QuestLogicBase subQuest = GetFirstSubQuest();
                    if (subQuest != null)
                    {
                        return subQuest.GetActualQuestToDisplay(pSubQuestIndex);
                    }
                }
                return new List<QuestLogicBase>();

            case MultiQuestDef.MultiType.Sequential:
                {
                    QuestLogicBase subQuest = GetMultiOneCurrent();
                    if (subQuest != null)
                    {
                        return subQuest.GetActualQuestToDisplay(pSubQuestIndex);
                    }
                    return new List<QuestLogicBase>();
                }

            case MultiQuestDef.MultiType.MainDungeon:
                // A main-dungeon multi quest shows itself as a single entry rather than its
                // children.
                _questsToDisplay = new List<QuestLogicBase>() { this };
                return _questsToDisplay;

            default:
                _questsToDisplay = new List<QuestLogicBase>();
                if (!multiQuestDef.m_IsInvisibleQuest
                    && multiQuestDef.m_DisplaySubQuests)
                {
                    for (int i = 0; i < multiQuestDef.m_SubQuests.Count; i++)
                    {
                        QuestDefBase subQuest = multiQuestDef.m_SubQuests[i];
                        if (subQuest.m_IsInvisibleQuest) continue;

                        // A pSubQuestIndex of -1 includes every visible child; otherwise only
                        // children up to and including that index are included, so 1 takes
                        // children 0 and 1. Each child is expanded with -1, so all of its own
                        // visible descendants appear.
                        if (pSubQuestIndex == -1
                            || i <= pSubQuestIndex)
                        {
                            if (subQuest.MyQuestLogic != null)
                                _questsToDisplay.AddRange(subQuest.MyQuestLogic.GetActualQuestToDisplay(-1));
                        }
                    }
                }
                return _questsToDisplay;
        }
    }
}
