using UnityEngine;

public class DioramaCombatParams : MonoBehaviour
{
}
