// Stand-in for the engine's Graphics: nothing is drawn.
namespace UnityEngine
{
	public static class Graphics
	{
		/// <summary>
		/// Unlike Unity's, dest keeps its old contents.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
	}
}
