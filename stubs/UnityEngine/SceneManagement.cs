// Stand-in for the engine's SceneManager: a load at the end of the frame clears the scene and lets the host build the new one.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.s_PendingScene = sceneName; }
	}
}
