using UnityEngine;

public class DioramaCombatParams : MonoBehaviour
{
	// How far in front of its victim an attacker of scale 1 stops.
	public float m_StandardAttackDistance = 1.5f;
}
