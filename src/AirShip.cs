using UnityEngine;

// The airship model carried by an airship site.
public class AirShip : MonoBehaviour
{
}
