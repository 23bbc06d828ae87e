// Stand-in for the engine's RenderSettings: keeps the scene's fog and ambient values.
namespace UnityEngine
{
	public enum FogMode { Linear = 1, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f);
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f);
		public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f);
		public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f);
		public static float ambientIntensity { get; set; } = 1f;
	}
}
