/*
 * Moves the overlay camera into an encounter diorama. GetStartPosition records where the camera is
 * and where the diorama wants it, and either starts a zoom or leaves the camera in place. Update
 * then lerps toward the target shot until the zoom ends. ApplyStartPosition jumps there at once.
 */
using System;
using UnityEngine;

// The camera of the encounter dioramas: the diorama's start shot, the move into it and the room's reverb.
public class OverlayCamera : MonoBehaviour
{
	public enum ReverbType
	{
		Exterior,
		Dungeon,
	}

	public enum ZoomMode
	{
		None,
		ZoomIn,
	}

	private static OverlayCamera gInstance;

	public ImageEffectBase m_RadialBlur;
	public FTKBlendImage m_BlendImage;
	public float m_TransitionTime = 1f;

	[NonSerialized]
	public Camera m_Camera;
	[NonSerialized]
	public ZoomMode m_ZoomMode;

	private Vector3 m_FromPos;
	private Quaternion m_FromRot;
	private Vector3 m_StartPos;
	private Quaternion m_StartRot;
	private float m_TransitionStart;

	public static OverlayCamera Instance
	{
		get
		{
			if (gInstance == null)
			{
				// Built lazily from the hub's overlay camera, which also fills m_Camera.
				gInstance = FTKHub.Instance.m_OverlayCamera.GetComponent<OverlayCamera>();
				gInstance.m_Camera = FTKHub.Instance.m_OverlayCamera;
			}
			return gInstance;
		}
	}

	// Finds where the active diorama wants the camera; with _transition the camera moves there from where it is.
	public void GetStartPosition(bool _transition)
	{
		// With no diorama, or one that makes no change, the start shot equals the current one, so
		// a zoom does not move the camera.
		m_FromPos = m_StartPos = transform.position;
		m_FromRot = m_StartRot = transform.rotation;
		Diorama diorama = EncounterSession.Instance.m_ActiveDiorama;
		if (diorama && diorama.ModifyCameraTransform(transform))
		{
			m_StartPos = transform.position;
			m_StartRot = transform.rotation;
			// The diorama moved the transform only so its shot could be read; the transform is
			// moved back so any zoom starts from here.
			transform.position = m_FromPos;
			transform.rotation = m_FromRot;
		}
		m_TransitionStart = Time.time;
		m_ZoomMode = _transition ? ZoomMode.ZoomIn : ZoomMode.None;
	}

	public void ApplyStartPosition()
	{
		transform.position = m_StartPos;
		transform.rotation = m_StartRot;
		// Jumping straight to the shot also ends any zoom in progress.
		m_ZoomMode = ZoomMode.None;
	}

	public bool IsTransitioningFinished()
	{
		return m_ZoomMode == ZoomMode.None;
	}

	public void SetReverb(ReverbType _type)
	{
		AkSoundEngine.SetSwitch("Reverb", _type.ToString(), gameObject);
	}

	private void Update()
	{
		if (m_ZoomMode == ZoomMode.ZoomIn)
		{
			// For example, with m_TransitionTime 1 and 0.5 seconds gone, t is 0.5 and the camera
			// is halfway. A zero or negative time gives t = 1 and finishes in one frame.
			float t = m_TransitionTime > 0f ? (Time.time - m_TransitionStart) / m_TransitionTime : 1f;
			transform.position = Vector3.Lerp(m_FromPos, m_StartPos, t);
			// Vector3.Lerp clamps t itself, and the rotation clamps it here, so a late frame lands
			// exactly on the shot.
			transform.rotation = Quaternion.Lerp(m_FromRot, m_StartRot, Mathf.Clamp01(t));
			if (t >= 1f)
			{
				m_ZoomMode = ZoomMode.None;
			}
		}
	}
}
