/*
 * Maps an id string to an OffscreenCamera, each on its own child object holding a Camera. The size
 * is reapplied on every request.
 */
using System.Collections.Generic;
using UnityEngine;

// Hands out one offscreen camera per use ("Item", "Portrait", "Encounter"...), made on first request.
public class OffscreenCamManager : MonoBehaviour
{
	private static OffscreenCamManager gInstance;

	private Dictionary<string, OffscreenCamera> m_Cameras = new Dictionary<string, OffscreenCamera>();

	public static OffscreenCamManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<OffscreenCamManager>();
			}
			return gInstance;
		}
	}

	public OffscreenCamera GetOSC(string _id, int _width, int _height)
	{
		// A missing entry, or one whose camera Unity has since destroyed (it compares equal to
		// null), gets a new camera object.
		if (!m_Cameras.TryGetValue(_id, out OffscreenCamera osc) || osc == null)
		{
			GameObject go = new GameObject("OffscreenCamera_" + _id, typeof(Camera));
			go.transform.SetParent(transform, false);
			m_Cameras[_id] = osc = go.AddComponent<OffscreenCamera>();
		}
		// Callers sharing an id share one camera, so the last requested size wins.
		osc.SetSize(_width, _height);
		return osc;
	}
}
