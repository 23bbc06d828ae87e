using UnityEngine;

public class BoatPrefab : MonoBehaviour
{
}
