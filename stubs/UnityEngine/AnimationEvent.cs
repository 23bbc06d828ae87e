// Stand-in for the engine's AnimationEvent.
namespace UnityEngine
{
	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
	}
}
