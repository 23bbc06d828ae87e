// Stand-in for the engine's Mesh: an asset placeholder.
namespace UnityEngine
{
	public class Mesh : Object { }
}
