// Stand-in for Unity's UnityEngine.Debug: prints to the console, as a release player (not a debug build).
namespace UnityEngine
{
	using System;

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void Assert(bool condition, string message)
		{
			if(!condition)
			{
				Console.WriteLine("Assertion failed: " + message);
			}
		}
	}
}
