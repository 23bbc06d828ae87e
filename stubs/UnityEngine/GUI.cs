// Stand-in for the engine's immediate-mode GUI: keeps its tint; draws nothing.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
	}
}
