// Stand-in for the engine's Collider: keeps its switches; only sphere colliders take part in Physics casts.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
}
