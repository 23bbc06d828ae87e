// Stand-in for the engine's Font: an asset placeholder.
namespace UnityEngine
{
	public class Font : Object { }
}
