using System.Collections;
using UnityEngine;

// Plays the active diorama's camera cuts on this camera rig. A cut runs once and then calls its
// finish event; a looping cut keeps moving the camera until the next cut or a forced stop.
public class CameraCutManager : MonoBehaviour
{
	public static bool IsCameraCutRunning;
	public static float gCurrentCutAlpha;

	private static CameraCutManager gInstance;
	public static CameraCutManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<CameraCutManager>();
			}
			return gInstance;
		}
	}

	public void PlayCameraCutSequence(string _name, ISessionEvent _finishEvent = null, bool _loop = false)
	{
		ForceStopCameraCut();
		CameraCutSequence sequence = null;
		Diorama diorama = EncounterSession.Instance.m_ActiveDiorama;
		if (diorama && diorama.m_CameraCutSequences != null)
		{
			sequence = System.Array.Find(diorama.m_CameraCutSequences, s => s.m_Name == _name);
		}
		if (sequence == null)
		{
			if (_finishEvent != null)
			{
				_finishEvent.Call();
			}
			return;
		}
		StartCoroutine(_playSequence(sequence, _finishEvent, _loop));
	}

	IEnumerator _playSequence(CameraCutSequence _sequence, ISessionEvent _finishEvent, bool _loop)
	{
		IsCameraCutRunning = true;
		do
		{
			for (float time = 0f; time < _sequence.m_Time; time += Time.deltaTime)
			{
				gCurrentCutAlpha = time / _sequence.m_Time;
				_sequence.Apply(transform, gCurrentCutAlpha);
				yield return null;
			}
			gCurrentCutAlpha = 1f;
			_sequence.Apply(transform, 1f);
			IsCameraCutRunning = false;
			if (_finishEvent != null)
			{
				_finishEvent.Call();
				_finishEvent = null;
			}
		}
		while (_loop);
	}

	public void ForceStopCameraCut()
	{
		StopAllCoroutines();
		IsCameraCutRunning = false;
	}

	public void SetPosition(Vector3 _pos)
	{
		transform.position = _pos;
	}
}
