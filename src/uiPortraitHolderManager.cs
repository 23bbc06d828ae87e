using UnityEngine;

// Parent of the portrait holders over the map's hexes; its CanvasGroup fades them while the world is dimmed.
public class uiPortraitHolderManager : MonoBehaviour, OnOffManager.ISingleton
{
	public uiPortraitHolder m_HolderPrefab;

	private static uiPortraitHolderManager gInstance;

	public static uiPortraitHolderManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiPortraitHolderManager>();
			}
			return gInstance;
		}
	}

	public void InitializeSingleton()
	{
		gInstance = this;
	}

	public uiPortraitHolder Create(HexLand _hexLand)
	{
		uiPortraitHolder holder = Instantiate(m_HolderPrefab);
		holder.transform.SetParent(transform, false);
		holder.transform.localScale = Vector3.one;
		holder.m_HexLand = _hexLand;
		return holder;
	}
}
