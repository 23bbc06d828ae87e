// Stand-in for the engine's SkinnedMeshRenderer.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public bool updateWhenOffscreen { get; set; }
	}
}
