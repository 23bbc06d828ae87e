using UnityEngine;

// Marks part of a site's art that is shown in encounters only, never on the map.
public class HideInOverworld : MonoBehaviour
{
	public Transform m_HideInOverworld;
}
