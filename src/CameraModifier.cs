using UnityEngine;

// Shifts and turns the encounter camera for a diorama that needs a different view.
public class CameraModifier : MonoBehaviour
{
	public Vector3 m_PositionOffset;
	public Vector3 m_RotationOffset;

	public void ModifyCamera(Transform _cam)
	{
		_cam.position += m_PositionOffset;
		_cam.rotation = _cam.rotation * Quaternion.Euler(m_RotationOffset);
	}
}
