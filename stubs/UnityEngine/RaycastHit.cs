// Stand-in for the engine's RaycastHit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public float distance { get; set; }
		public Collider collider { get; set; }
	}
}
