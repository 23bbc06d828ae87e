// Stand-in for the engine's RuntimeAnimatorController: the clips the controller uses.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}
}
