using UnityEngine;

// The cloud cover of one hex; it drifts gently up and down around where it was placed.
public class BigCloud : MonoBehaviour
{
	[System.NonSerialized] public Vector3 m_StartPos;
	public float m_DriftHeight = 0.1f;
	public float m_DriftSpeed = 0.5f;

	void Update()
	{
		transform.position = m_StartPos + Vector3.up * (System.MathF.Sin(Time.time * m_DriftSpeed) * m_DriftHeight);
	}
}
