// Stand-in for the engine's Rigidbody (unit mass): keeps its values; forces change its velocity, nothing moves it.
namespace UnityEngine
{
	public enum ForceMode { Impulse = 1, VelocityChange = 2 }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool detectCollisions { get; set; } = true;

		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += force; }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode) { }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { }
		public void Sleep() { velocity = Vector3.zero; }
	}
}
