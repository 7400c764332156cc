// Stand-in for Unity's Debug (engine stand-in): log messages go to the console (errors to stderr); DrawLine draws nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
#if DEBUG
		public static bool isDebugBuild { get { return true; } }
#else
		public static bool isDebugBuild { get { return false; } }
#endif

		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
