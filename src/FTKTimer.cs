using System;
using UnityEngine;

/// <summary>
/// Countdown of m_Duration seconds of real time, polled with Update. It starts out elapsed.
/// </summary>
[Serializable]
public struct FTKTimer
{
	public float m_Duration;

	private float m_EndTime;

	public void StartCountdown()
	{
		m_EndTime = Time.realtimeSinceStartup + m_Duration;
	}

	/// <summary>
	/// True once the countdown has run out.
	/// </summary>
	public bool Update()
	{
		return Time.realtimeSinceStartup >= m_EndTime;
	}
}
