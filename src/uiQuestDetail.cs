using System;
using UnityEngine;
using UnityEngine.UI;

// The detail of a quest on a town's board. Accepting it empties the board and adds it to the
// party's side quests; the quest starts while its message shows, then the board closes.
public class uiQuestDetail : MonoBehaviour
{
	public Text m_Text;
	public Button m_AcceptButton;

	[NonSerialized]
	public QuestListItem m_QuestListItem;

	private void Awake()
	{
		m_AcceptButton.onClick.AddListener(Accept);
	}

	private void Accept()
	{
		int questID = m_QuestListItem.m_Quest.m_QuestID;
		m_QuestListItem.m_Town.RemoveQuest(questID);
		GameEventManager.Instance.AcceptSideQuest(questID);
		MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(uiGetQuestMenu.Instance.DisableMenu), MessageCoordinator.MessageType.SideQuestMessage, questID);
	}
}
