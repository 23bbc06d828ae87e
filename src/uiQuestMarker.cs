using System;
using UnityEngine;
using UnityEngine.UI;

// A marker over a hex for a quest, or a hero's ping. Given a holder, it drops from above onto its
// place and then joins the holder.
public class uiQuestMarker : MonoBehaviour
{
	public RawImage m_RawImage;
	public float m_NonEnemyHeight = 1f;
	public float m_DropHeight = 5f;

	[NonSerialized]
	public float m_TopHeadHeight;
	[NonSerialized]
	public bool m_IsPing;
	[NonSerialized]
	public bool m_MarkerLanded;
	[NonSerialized]
	public uiMarkerHolder m_MarkerHolder;
	[NonSerialized]
	public int m_QuestID;

	public Vector3 m_WorldPos
	{
		get { return m_MarkerHolder.GetWorldPos() + new Vector3(0f, m_TopHeadHeight, 0f); }
	}

	public void Setup(int _questID)
	{
		m_QuestID = _questID;
		m_RawImage.color = VisualParams.Instance.m_ColorTints.m_StoryQuestColor;
	}

	public void AddToMarkerHolder(uiMarkerHolder _markerHolder)
	{
		m_MarkerHolder = _markerHolder;
		_markerHolder.m_MarkerCount++;
		m_MarkerLanded = false;
		SerializeGO.Instance.StartCoroutine(SerializeGO.Instance.DropMarkerCoroutine(this, m_WorldPos + new Vector3(0f, m_DropHeight, 0f)));
	}

	public void RemoveFromMarkerHolder(uiMarkerHolder _markerHolder)
	{
		_markerHolder.m_MarkerCount--;
		transform.SetParent(_markerHolder.transform.parent, false);
		m_MarkerHolder = null;
	}

	// A ping moved to another hex drops again there.
	public void SetMarker(uiMarkerHolder _markerHolder)
	{
		if (m_MarkerHolder)
		{
			RemoveFromMarkerHolder(m_MarkerHolder);
		}
		gameObject.SetActive(true);
		AddToMarkerHolder(_markerHolder);
	}
}
