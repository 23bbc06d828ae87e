// Stand-in for the engine's Application: paths under the program's folders, platform, URL opening and quitting.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }

		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}

		public static string dataPath { get { return Engine.DataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(Engine.DataPath, "StreamingAssets"); } }
		public static string persistentDataPath { get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; } }

		// Nothing is opened; the address is kept for the host to see.
		public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); }

		public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { Debug.s_StackTrace[logType] = stackTraceType; }

		// The engine quits at the end of the frame.
		public static void Quit() { Engine.s_QuitRequested = true; }
	}
}
