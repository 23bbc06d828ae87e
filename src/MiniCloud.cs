using System.Collections.Generic;
using UnityEngine;

// One fog-of-war cloud over a hex. A cloud that goes down or up makes its nearby land tiles
// recheck whether enough of their clouds are down to count as revealed.
public class MiniCloud : MonoBehaviour
{
	public bool m_IsUp = true;
	public bool m_IsDarkCloud;
	[System.NonSerialized] public List<HexLand> m_RelatedHL;

	Vector3 m_UpScale;

	void Awake()
	{
		m_UpScale = transform.localScale;
	}

	public void Reveal()
	{
		m_IsDarkCloud = false;
		ScaleCloudDown();
	}

	public void SetDarkCloud()
	{
		m_IsDarkCloud = true;
		Renderer r = GetComponent<Renderer>();
		if (r)
			r.sharedMaterial = FTKHex.Instance.m_ScourgeCloudMat;
		ScaleCloudUp();
	}

	public void ScaleCloudDown()
	{
		_setUp(false);
	}

	public void ScaleCloudUp()
	{
		_setUp(true);
	}

	void _setUp(bool _up)
	{
		m_IsUp = _up;
		transform.localScale = _up ? m_UpScale : Vector3.zero;
		if (m_RelatedHL != null)
		{
			foreach (HexLand hl in m_RelatedHL)
				hl.CheckCloud();
		}
	}
}
