using System;
using UnityEngine;
using UnityEngine.UI;

// A quest on a town's board; a click opens its detail and closes the others'.
public class QuestListItem : MonoBehaviour
{
	public Text m_Text;
	public Text m_RewardText;
	public Button m_Button;

	[NonSerialized]
	public QuestLogicBase m_Quest;
	[NonSerialized]
	public MiniHexTown m_Town;
	[NonSerialized]
	public uiQuestDetail m_QuestDetail;

	private void Awake()
	{
		m_Button.onClick.AddListener(ShowDetail);
	}

	private void ShowDetail()
	{
		foreach (QuestListItem item in transform.parent.GetComponentsInChildren<QuestListItem>())
		{
			item.m_QuestDetail.gameObject.SetActive(item == this);
		}
	}
}
