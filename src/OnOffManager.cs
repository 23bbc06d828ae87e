using UnityEngine;

/// <summary>
/// Sits at the root of the scene's screens and managers. Many of them start switched off, so
/// their own Awake has not run when others need them; this registers every ISingleton beneath it,
/// switched off or not, before the game starts.
/// </summary>
public class OnOffManager : MonoBehaviour
{
	public interface ISingleton
	{
		void InitializeSingleton();
	}

	void Awake()
	{
		foreach (ISingleton singleton in GetComponentsInChildren<ISingleton>(true))
		{
			singleton.InitializeSingleton();
		}
	}
}
