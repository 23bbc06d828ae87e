using System.Collections;
using UnityEngine;

// Shakes a camera by one of the set strengths, for a while or until stopped.
public class CameraShakeManager : MonoBehaviour
{
	public float[] m_ShakeAmounts = { 0.05f, 0.1f, 0.2f, 0.35f, 0.5f, 0.7f, 0.9f, 1.2f };
	public float m_ShakeTime = 0.5f;

	public void CameraShake(int _level, Camera _camera)
	{
		StartCoroutine(_shake(_level, _camera, m_ShakeTime));
	}

	public void CameraShakeIndef(int _level, Camera _camera)
	{
		StartCoroutine(_shake(_level, _camera, float.MaxValue));
	}

	IEnumerator _shake(int _level, Camera _camera, float _time)
	{
		Transform cam = _camera.transform;
		Vector3 rest = cam.localPosition;
		float amount = m_ShakeAmounts[Mathf.Clamp(_level, 0, m_ShakeAmounts.Length - 1)];
		for (float time = 0f; time < _time; time += Time.deltaTime)
		{
			cam.localPosition = rest + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
			yield return null;
			// Other movers may shift the camera meanwhile; the offset is always taken from the rest
			// position.
			cam.localPosition = rest;
		}
	}
}
