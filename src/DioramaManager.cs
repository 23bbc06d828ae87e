/*
 * Indexes the scene's encounter dioramas by object name and hides them all. For every
 * DioramaDungeon it makes a hidden clone under the same parent and links the original and the
 * clone both ways. Initialize must run before LoadDiorama, which shows or hides the diorama named
 * in m_LoadDioramaName, and before GetDungeonPair, which returns the other half of a linked pair.
 */
using System.Collections.Generic;
using UnityEngine;

// The encounter dioramas by name, the weather effects they share, and for each dungeon diorama a
// twin copy to scroll into.
public class DioramaManager : MonoBehaviour
{
	private static DioramaManager gInstance;
	public static DioramaManager Instance
	{
		get
		{
			// Found once in the scene and then cached.
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<DioramaManager>();
			}
			return gInstance;
		}
	}

	public Diorama[] m_Dioramas;
	public Diorama m_MountainTop;

	public GameObject m_DioramaRainFX;
	public GameObject m_DioramaSnowFX;
	public GameObject m_DioramaAmbientSnowFX;
	public GameObject m_DioramaSandFX;
	public GameObject m_DioramaChaosRainFX;
	public GameObject m_DioramaPlanetaryRainFX;

	[System.NonSerialized] public string m_LoadDioramaName;
	[System.NonSerialized] public string m_DioramaExtras;
	[System.NonSerialized] public Dictionary<string, Diorama> m_DioramaTable = new Dictionary<string, Diorama>();
	Dictionary<Diorama, Diorama> m_DungeonPairs = new Dictionary<Diorama, Diorama>();

	public void Initialize()
	{
		m_DioramaTable.Clear();
		m_DungeonPairs.Clear();
		foreach (Diorama diorama in m_Dioramas)
		{
			// When two dioramas share a name, the later one replaces the earlier in the table.
			m_DioramaTable[diorama.name] = diorama;
			diorama.gameObject.SetActive(false);
			if (diorama is DioramaDungeon)
			{
				Diorama pair = Instantiate(diorama, diorama.transform.parent);
				pair.gameObject.SetActive(false);
				m_DungeonPairs[diorama] = pair;
				m_DungeonPairs[pair] = diorama;
			}
		}
	}

	public Diorama LoadDiorama(bool _activate)
	{
		// The dictionary indexer throws when m_LoadDioramaName was never registered.
		Diorama diorama = m_DioramaTable[m_LoadDioramaName];
		diorama.gameObject.SetActive(_activate);
		return diorama;
	}

	public Diorama GetDungeonPair(Diorama _diorama)
	{
		Diorama pair;
		// Gives null for any diorama that is not a dungeon or its clone.
		m_DungeonPairs.TryGetValue(_diorama, out pair);
		return pair;
	}

	public Diorama GetMountainTop()
	{
		return m_MountainTop;
	}
}
