// Stand-in for the engine's Light: keeps its values; lights nothing.
namespace UnityEngine
{
	public enum LightShadows { None }

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public float bounceIntensity { get; set; } = 1f;
		public LightShadows shadows { get; set; }
	}
}
