using UnityEngine;

// Switches a site's effect objects on and off together.
public class PoiEffectToggler : MonoBehaviour
{
	public GameObject[] m_Effects = new GameObject[0];

	public void Toggle(bool _on)
	{
		foreach (GameObject fx in m_Effects)
			fx.SetActive(_on);
	}
}
