/*
 * Hands FollowTarget to the main camera's RtsCamera on request, so other scripts can retarget the
 * camera.
 */
using UnityEngine;

public class FollowHelper : MonoBehaviour
{
	public GameObject FollowTarget;

	private RtsCamera _rtsCamera;

	public bool Snap = true;

	void Reset() {
		FollowTarget = null;
		Snap = true;
	}

	void Start() {
		if (Camera.main) {
			_rtsCamera = Camera.main.GetComponent<RtsCamera>();
		}
	}

	public void SetCameraTarget(bool _offTurnOptional = true) {
		// Looks the camera up again in case Start found none; without one the call does nothing.
		if (!_rtsCamera && Camera.main) {
			_rtsCamera = Camera.main.GetComponent<RtsCamera>();
		}
		if (_rtsCamera) {
			_rtsCamera.Follow(FollowTarget, Snap, _offTurnOptional);
		}
	}
}
