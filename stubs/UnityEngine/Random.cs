// Stand-in for the engine's Random.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random s_Random = new System.Random();

		public static float value => (float)(s_Random.Next(0, 16777217) / 16777216.0);
		public static int Range(int min, int max) => max > min ? s_Random.Next(min, max) : min;
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
