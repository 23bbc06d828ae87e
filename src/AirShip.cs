using UnityEngine;

public class AirShip : MonoBehaviour
{
}
