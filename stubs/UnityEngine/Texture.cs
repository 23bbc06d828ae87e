// Stand-in for the engine's Texture: size and wrap mode.
namespace UnityEngine
{
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
	}
}
