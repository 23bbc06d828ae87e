// Stand-in for the engine's ScreenCapture: nothing is drawn, so the shot is a blank 1x1 PNG.
using System;
using System.IO;

namespace UnityEngine
{
	public static class ScreenCapture
	{
		const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC";

		public static void CaptureScreenshot(string filename)
		{
			string path = Path.GetFullPath(filename.Replace('\\', Path.DirectorySeparatorChar));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Convert.FromBase64String(BlankPng));
		}
	}
}
