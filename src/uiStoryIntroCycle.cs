using System.Collections;
using UnityEngine;

// Cycles the pages of the story intro while it is shown.
public class uiStoryIntroCycle : MonoBehaviour
{
	public GameObject[] m_Pages;
	public float m_PageTime = 6f;

	private void OnEnable()
	{
		StartCoroutine(Cycle());
	}

	private IEnumerator Cycle()
	{
		for (int page = 0; m_Pages.Length > 0; page = (page + 1) % m_Pages.Length)
		{
			for (int i = 0; i < m_Pages.Length; i++)
			{
				m_Pages[i].SetActive(i == page);
			}
			yield return new WaitForSeconds(m_PageTime);
		}
	}
}
