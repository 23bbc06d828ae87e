using UnityEngine;

// The root of the in-game HUD buttons; the chat box moves under m_ChatBoxTarget once the game starts.
public class uiHudButtonRoot : MonoBehaviour, OnOffManager.ISingleton
{
	public Transform m_ChatBoxTarget;

	private static uiHudButtonRoot gInstance;

	public static uiHudButtonRoot Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiHudButtonRoot>();
			}
			return gInstance;
		}
	}

	public void InitializeSingleton()
	{
		gInstance = this;
	}
}
