// Stand-in for the engine's Time: a fixed step per frame, so runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Engine.s_Time; } }
		public static float deltaTime { get { return Engine.FixedStep * timeScale; } }
		public static float realtimeSinceStartup { get { return (float)Engine.s_RealTime; } }
		public static float timeScale { get; set; } = 1f;
	}
}
