// Stand-in for the engine's AudioClip: an asset placeholder.
namespace UnityEngine
{
	public class AudioClip : Object { }
}
