// Stand-in for the engine's DynamicGI: no global illumination is computed here.
namespace UnityEngine
{
	public static class DynamicGI
	{
		public static void UpdateEnvironment() { }
	}
}
