// Stand-in for the engine's Profiler memory counters, read from the .NET runtime.
using System;

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
		public static long GetTotalReservedMemoryLong() { return GC.GetGCMemoryInfo().TotalCommittedBytes; }
	}
}
