// Stand-in for the engine's Keyframe.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
	}
}
