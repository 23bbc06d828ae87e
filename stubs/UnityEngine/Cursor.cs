// Stand-in for the engine's Cursor: keeps its values.
namespace UnityEngine
{
	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
}
