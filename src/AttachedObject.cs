using UnityEngine;

// Sits on a site's art; it knows its site and shows a highlight while a path is chosen through
// it.
public class AttachedObject : MonoBehaviour
{
	public GameObject m_Highlight;
	[System.NonSerialized] public MiniHexInfo m_POI;

	public void AttachTo(MiniHexInfo _poi)
	{
		m_POI = _poi;
		SetHighlight(false);
	}

	public void SetHighlight(bool _on)
	{
		if (m_Highlight)
			m_Highlight.SetActive(_on);
	}
}
