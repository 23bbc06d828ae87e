// Stand-in for the engine's Debug log: prints each message with its level.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType { Error, Warning, Log, Exception }

	public enum StackTraceLogType { None, ScriptOnly }

	public static class Debug
	{
		internal static readonly Dictionary<LogType, StackTraceLogType> s_StackTrace = new Dictionary<LogType, StackTraceLogType>();

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

		// Pauses the editor; a player has nothing to pause.
		public static void Break() { }

		static void Write(LogType type, object message)
		{
			string text = "[" + type + "] " + (message == null ? "Null" : message.ToString());
			if (type != LogType.Exception && s_StackTrace.TryGetValue(type, out StackTraceLogType st) && st != StackTraceLogType.None)
				text += Environment.NewLine + Environment.StackTrace;
			Console.WriteLine(text);
		}
	}
}
