// Stand-in for the engine's AnimationClip: its length and events; sampling poses nothing.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

		public void SampleAnimation(GameObject go, float time) { }
	}
}
