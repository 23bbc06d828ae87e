// Stand-in for the engine's Camera: a perspective camera whose point conversions use its transform; renders nothing.
using System;

namespace UnityEngine
{
	public enum RenderingPath { UsePlayerSettings = -1 }

	public class Camera : Behaviour
	{
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }

		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public float aspect => (float)pixelWidth / pixelHeight;

		// Objects carry no tags here: the first enabled camera stands for the one tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled) return c;
				return null;
			}
		}

		public void Render() { }

		internal float TanHalfFov => MathF.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float th = TanHalfFov * l.z;
			return new Vector3(0.5f + 0.5f * l.x / (th * aspect), 0.5f + 0.5f * l.y / th, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float th = TanHalfFov * position.z;
			Vector3 l = new Vector3((position.x - 0.5f) * 2f * th * aspect, (position.y - 0.5f) * 2f * th, position.z);
			return transform.position + transform.rotation * l;
		}

		/// <summary>
		/// Internal here, though Unity's WorldToScreenPoint is public, so only this library's code
		/// can call it.
		/// </summary>
		internal Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
	}
}
