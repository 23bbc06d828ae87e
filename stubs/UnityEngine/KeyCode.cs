// Stand-in for the engine's KeyCode (the keys src names, with the engine's values).
namespace UnityEngine
{
	public enum KeyCode
	{
		Return = 13, Space = 32, F5 = 286, F6 = 287, Mouse0 = 323
	}
}
