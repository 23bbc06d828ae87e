using UnityEngine;

// A diorama placed in the scene for a shared diorama prefab; the prefab finds it through
// m_SceneDiorama.
public class SceneDiorama : MonoBehaviour
{
	public Diorama m_Prefab;

	void Awake()
	{
		m_Prefab.m_SceneDiorama = this;
	}
}
