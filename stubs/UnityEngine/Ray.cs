// Stand-in for the engine's Ray.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }

		public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
	}
}
