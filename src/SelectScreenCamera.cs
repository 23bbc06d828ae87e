using UnityEngine;

// The title screen's camera over the title diorama; at the end of a game it frames the stone heroes.
public class SelectScreenCamera : MonoBehaviour
{
	public enum DioramaType
	{
		Normal,
		Xmas
	}

	public Transform m_TitleSet;

	// One decoration set under the title set per DioramaType, in the enum's order.
	public GameObject[] m_DioramaSets;

	public GameObject[] m_StoneHeroBases;

	public Transform[] m_StoneHeroesTargets;

	private static SelectScreenCamera gInstance;

	public static SelectScreenCamera Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<SelectScreenCamera>();
			}
			return gInstance;
		}
	}

	public void SetForTitle(DioramaType _type)
	{
		m_TitleSet.gameObject.SetActive(true);
		for (int i = 0; i < m_DioramaSets.Length; i++)
		{
			m_DioramaSets[i].SetActive(i == (int)_type);
		}
	}

	public void DisableStoneHeroBases()
	{
		foreach (GameObject stoneHeroBase in m_StoneHeroBases)
		{
			stoneHeroBase.SetActive(false);
		}
	}

	// Shows the title set again with one stone hero base per player.
	public void SetForEndGame(int _playerCount)
	{
		gameObject.SetActive(true);
		m_TitleSet.gameObject.SetActive(true);
		for (int i = 0; i < m_StoneHeroBases.Length; i++)
		{
			m_StoneHeroBases[i].SetActive(i < _playerCount);
		}
	}
}
