using UnityEngine;

public class Weapon : MonoBehaviour
{
}
