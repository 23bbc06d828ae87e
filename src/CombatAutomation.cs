using UnityEngine;

public class CombatAutomation : MonoBehaviour
{
}
