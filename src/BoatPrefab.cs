using UnityEngine;

// A boat model; it plays its own sailing loop while the boat moves.
public class BoatPrefab : MonoBehaviour
{
	public AkEventID m_MoveSoundEvent = new AkEventID();

	public void PlayMoveSound()
	{
		AudioManager.Instance.AudioEvent(m_MoveSoundEvent, gameObject);
	}
}
