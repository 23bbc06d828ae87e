// Stand-in for the engine's AnimatorClipInfo.
namespace UnityEngine
{
	public struct AnimatorClipInfo
	{
		internal AnimatorClipInfo(AnimationClip clip) { this.clip = clip; }

		public AnimationClip clip { get; }
	}
}
