// Stand-in for the engine's GUILayout: draws nothing.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void Label(string text) { }
		public static void EndArea() { }
	}
}
