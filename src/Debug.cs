/// <summary>
/// Forwards the debug-build flag, logging and assertions to UnityEngine.Debug unchanged, from the
/// global namespace.
/// </summary>
public static class Debug
{
	public static bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }

	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void Assert(bool condition, string message)
	{
		UnityEngine.Debug.Assert(condition, message);
	}
}
