/*
 * Captures game-wide state into public fields and restores it. Serialize reads the flow, logic and
 * movement singletons and copies the quest table into two parallel arrays. Deserialize writes the
 * quests back first, then hands the two state strings to their owners.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

public class GameStatesSerialize
{
    public string m_GameLogicStates;

    public string m_GameFlowStates;
    public FTKPlayerID m_PlayerCurrentTurn;
    public bool m_CurrentPlayerInOW;

    public QuestLogicBase[] m_QuestList;
    public int[] m_QuestIDs;

    public List<string> m_AirShipStates;

    public bool m_IsAutoSave;

    public void Serialize(bool _isAutoSave)
    {
        m_GameFlowStates = GameFlow.Instance.StateDataSerialize(true);
        // True only when the movement state machine's active state is named "Tracking".
        m_CurrentPlayerInOW = Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking" ? true : false;
        m_PlayerCurrentTurn = GameFlowMC.Instance.m_PlayerCurrentTurn;
        m_GameLogicStates = GameLogic.Instance.StateDataSerialize(true);

        Dictionary<int, QuestLogicBase> curQuestLogics = GameLogic.Instance.GetQuestTable();

        m_QuestList = new QuestLogicBase[curQuestLogics.Count];
        m_QuestIDs = new int[curQuestLogics.Count];

        m_IsAutoSave = _isAutoSave;

        int i = 0;
        // Enumerating once keeps each ID at the same index as its quest; a table {5: A, 9: B}
        // gives IDs [5, 9] and quests [A, B], in the dictionary's enumeration order.
        foreach (KeyValuePair<int, QuestLogicBase> kvp in curQuestLogics)
        {
            m_QuestIDs[i] = kvp.Key;
            m_QuestList[i++] = kvp.Value;
        }
        
    }

    public void Deserialize()
    {
        for (int i = 0; i < m_QuestIDs.Length; i++)
        {
            // An object whose exact type is QuestLogicBase, not a subclass, goes through the
            // conversion branch.
            if (m_QuestList[i].GetType().IsSubclassOf(typeof(QuestLogicBase)))
            {
                GameLogic.Instance.GetQuestTable()[m_QuestIDs[i]] = m_QuestList[i];
            }
            else
            {
                UnityEngine.Debug.Log("Converting old quest logic into new quest logic: " + m_QuestList[i].m_StoryQuestID + ", " + m_QuestList[i].GetQuestType(true));
                GameLogic.Instance.GetQuestTable()[m_QuestIDs[i]] = QuestLogicBase._getNewQuestLogicTypeInstanceFromOldQuestLogic(m_QuestList[i]);
            }
        }

        // The quest table is rebuilt before the flow and logic state strings are applied.
        GameFlow.Instance.StateDataDeserialize(m_GameFlowStates, true);
        GameLogic.Instance.StateDataDeserialize(m_GameLogicStates, true);
    }
}
