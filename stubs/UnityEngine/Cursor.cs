// Stand-in for the engine's Cursor: keeps its values.
namespace UnityEngine
{
	public enum CursorLockMode { None, Locked, Confined }
	public enum CursorMode { Auto }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
		public static Texture2D texture { get; private set; }

		public static void SetCursor(Texture2D _texture, Vector2 _hotspot, CursorMode _mode) { texture = _texture; }
	}
}
