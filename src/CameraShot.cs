/*
 * Per-shot depth-of-field settings, held as public fields on a component.
 */
using FullInspector;
using UnityEngine;
using UnityEngine.UI;

public class CameraShot : MonoBehaviour
{
	public bool m_SetDOF;

	public bool m_DOFOn = true;

	public float m_FocalLength = 10f;

	public float m_FocalSize = 1.5f;
}
