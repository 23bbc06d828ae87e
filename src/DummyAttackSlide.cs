using UnityEngine;

// On a diorama target point: the distance to each opposing target, by the opponent's queue index,
// which an attacker slides across before it strikes.
public class DummyAttackSlide : MonoBehaviour
{
	public float[] m_Distances = new float[3];

	public void SetMidPoint(Transform _a, Transform _b)
	{
		transform.position = (_a.position + _b.position) * 0.5f;
		transform.rotation = _a.rotation;
	}
}
