using UnityEngine;

// One named camera move of a diorama: the camera travels from m_From to m_To over m_Time seconds.
[System.Serializable]
public class CameraCutSequence
{
	public string m_Name;
	public Transform m_From;
	public Transform m_To;
	public float m_Time = 1f;

	public void Apply(Transform _camera, float _alpha)
	{
		_camera.position = Vector3.Lerp(m_From.position, m_To.position, _alpha);
		_camera.rotation = Quaternion.Lerp(m_From.rotation, m_To.rotation, _alpha);
	}
}
