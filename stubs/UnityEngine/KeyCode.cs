// Stand-in for the engine's KeyCode (the keys src names, with the engine's values).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Return = 13, Space = 32, F5 = 286, F6 = 287, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
}
