/*
 * Holds a hardware quality level's rendering path, applies it to cameras, and maps quality level
 * names to ids.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_hwSetting : GEDataBase
	{
		public enum ID
		{
			None = -1,
			VeryLow,
			Low,
			Medium,
			High,
			VeryHigh,
			Ultra
		}

		public RenderingPath m_RenderPath;

		public void ApplyRenderPath()
		{
			// Sets the path on each active camera found at call time. Cameras created later keep
			// their own path until this runs again.
			foreach (Camera cam in UnityEngine.Object.FindObjectsOfType<Camera>())
			{
				cam.renderingPath = m_RenderPath;
			}
		}

		// Quality level names may hold spaces, "Very High" being VeryHigh.
		public static ID GetEnum(string _id)
		{
			try
			{
				// Case is ignored as well, so "very high" also gives VeryHigh. Unknown names log a
				// warning and return None.
				return (ID)Enum.Parse(typeof(ID), _id.Replace(" ", ""), true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_hwSetting");
				return ID.None;
			}
		}
	}
}
