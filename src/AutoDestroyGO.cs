using UnityEngine;

// Destroys its object once m_Time seconds have run out.
public class AutoDestroyGO : MonoBehaviour
{
	public float m_Time = 10f;

	void Update()
	{
		m_Time -= Time.deltaTime;
		if (m_Time <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
