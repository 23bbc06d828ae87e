/*
 * Decides when a camera move toward its target counts as done. CloseEnough is polled repeatedly
 * and returns true once the squared distance is within the constructor's threshold, when spectator
 * following is broken, or when the camera stalls short of the target long enough.
 */
using UnityEngine;



[RequireComponent(typeof(RtsCameraMouse))]
[RequireComponent(typeof(RtsCameraKeys))]
[AddComponentMenu("Camera-Control/RtsCamera")]
public class CheckCameraToTargetDist
{
	private float m_DistSq;

	private float m_LastDistSq = float.MaxValue;

	private float m_Time = VisualParams.Instance.m_CameraToTargetTimeout;



	public CheckCameraToTargetDist(float _distSq)
	{
		this.m_DistSq = _distSq;
		this.m_LastDistSq = _distSq;
	}

	public bool CloseEnough()
	{
		if (GameFlow.Instance.m_SpectatorFollowBroken)
		{
			return true;
		}
		float num = OverworldCamera.Instance.m_RtsCamera.DistanceSqToTarget();
		if (num > this.m_DistSq)
		{
			// Exact float equality means the timeout runs down only on calls where the distance
			// did not change since the last call, and the timer is never reset.
			if (num == this.m_LastDistSq)
			{
				this.m_Time -= Time.deltaTime;
				if (this.m_Time <= 0f)
				{
					return true;
				}
			}
		}
		else
		{
			return true;
		}
		this.m_LastDistSq = num;
		return false;
	}
}
