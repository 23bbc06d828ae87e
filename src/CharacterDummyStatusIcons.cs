using UnityEngine;

// A row of status icons for one combatant, kept in DummyStatusManager's pool.
public class CharacterDummyStatusIcons : MonoBehaviour
{
	public GameObject[] m_Icons;

	public void AllIconsOff()
	{
		foreach (GameObject icon in m_Icons)
		{
			icon.SetActive(false);
		}
	}
}
