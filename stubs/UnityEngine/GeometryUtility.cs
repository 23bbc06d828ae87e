// Stand-in for the engine's GeometryUtility: the six planes of a camera's view, normals pointing inwards.
namespace UnityEngine
{
	public static class GeometryUtility
	{
		// Order as in the engine: left, right, bottom, top, near, far.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position, f = t.rotation * Vector3.forward, u = t.rotation * Vector3.up, r = t.rotation * Vector3.right;
			float th = camera.TanHalfFov, tw = th * camera.aspect;
			return new[]
			{
				new Plane(r + f * tw, p), new Plane(-r + f * tw, p), new Plane(u + f * th, p), new Plane(-u + f * th, p),
				new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane),
			};
		}
	}
}
