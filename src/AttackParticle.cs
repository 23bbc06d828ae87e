using UnityEngine;

// A weapon's attack effect that can be set off on its own, e.g. when the weapon is dropped.
public class AttackParticle : MonoBehaviour
{
	public void Fire()
	{
		gameObject.SetActive(true);
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
		{
			ParticleSystem.EmissionModule emission = ps.emission;
			emission.enabled = true;
		}
	}
}
