// Stand-in for the engine's Physics: sphere casts against the enabled sphere colliders of active objects (centre and radius unscaled); nothing else is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (SphereCollider c in Object.FindObjectsOfType<SphereCollider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// A swept sphere meets a sphere where the ray meets a sphere of both radii.
				Vector3 oc = ray.origin - c.transform.TransformPoint(c.center);
				float rr = radius + c.radius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - rr * rr;
				float d = q <= 0f ? 0f : b * b - q >= 0f ? -b - MathF.Sqrt(b * b - q) : -1f;
				if (d >= 0f && d <= maxDistance) hits.Add(new RaycastHit { distance = d, collider = c });
			}
			return hits.ToArray();
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			return SphereCastAll(new Ray(origin, direction), radius, maxDistance, layerMask);
		}
	}
}
