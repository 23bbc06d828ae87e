using System.Collections;
using UnityEngine;

// A lightning strike on a hex: it plays for a moment, then the object goes, which lets the
// weather roll its next strike.
public class LightningEffect : MonoBehaviour
{
	public float m_Duration = 1f;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(m_Duration);
		Destroy(gameObject);
	}
}
