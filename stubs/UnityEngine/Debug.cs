// Stand-in for Unity's Debug: the log goes to the console's error stream, the screen to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		/// <summary>Set POCHA_LOG=0 to silence the log.</summary>
		static bool On { get { return Environment.GetEnvironmentVariable("POCHA_LOG") != "0"; } }

		public static void Log(object message) { if (On) Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { if (On) Console.Error.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { if (On) Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { if (On) Console.Error.WriteLine("Exception: " + exception); }
	}
}
