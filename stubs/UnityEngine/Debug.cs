// Stand-in for the Unity engine (not the engine itself): the log, printed to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get; internal set; }

		public static void Log(object message) { Console.WriteLine(message ?? "Null"); }

		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

		public static void LogError(object message) { Console.WriteLine("Error: " + message); }

		// How the engine logs an exception thrown by a script's message: what and where, on one line
		internal static void LogException(Exception e)
		{
			string trace = e.StackTrace ?? "";
			int end = trace.IndexOf('\n');
			Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + (end < 0 ? trace : trace.Substring(0, end)).Trim());
		}
	}
}
