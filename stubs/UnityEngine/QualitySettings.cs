// Stand-in for the engine's QualitySettings: the engine's default level names.
namespace UnityEngine
{
	public enum ColorSpace { Linear = 1 }

	public static class QualitySettings
	{
		public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		public static ColorSpace activeColorSpace => ColorSpace.Linear;
	}
}
