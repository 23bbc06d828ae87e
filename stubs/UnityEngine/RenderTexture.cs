// Stand-in for the engine's RenderTexture: keeps its size; nothing renders into it.
namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			this.width = width; this.height = height;
		}
	}
}
