using UnityEngine;

// A turn or defend marker under a combatant; it pulses while shown and goes out once its combatant
// is dead.
public class DummyMarkerFlasher : MonoBehaviour
{
	public CharacterDummy m_Dummy;
	public float m_FlashSpeed = 4f;
	public float m_FlashScale = 0.1f;

	void Update()
	{
		if (m_Dummy && !m_Dummy.m_IsAlive)
		{
			gameObject.SetActive(false);
			return;
		}
		transform.localScale = Vector3.one * (1f + m_FlashScale * Mathf.PingPong(Time.time * m_FlashSpeed, 1f));
	}
}
