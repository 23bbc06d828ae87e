// Stand-in for the engine's SystemInfo: read from this machine.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static int processorCount => Environment.ProcessorCount;
		public static string processorType => CpuInfo("model name") ?? RuntimeInformation.ProcessArchitecture.ToString();
		public static int processorFrequency => (int)double.Parse(CpuInfo("cpu MHz") ?? "0", System.Globalization.CultureInfo.InvariantCulture);
		/// <summary>
		/// This is a fixed name; Unity reports the name of the graphics device in use.
		/// </summary>
		public static string graphicsDeviceName => "Null Device";

		static string CpuInfo(string key)
		{
			try { return File.ReadLines("/proc/cpuinfo").Where(l => l.StartsWith(key)).Select(l => l.Substring(l.IndexOf(':') + 1).Trim()).FirstOrDefault(); }
			catch (Exception) { return null; }
		}
	}
}
