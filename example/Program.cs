// The host's part, which Unity plays in the game: the first scene's start script on a GameObject, then frames until nothing is left to run.
namespace Client.Example
{
	using Client.Game;
	using UnityEngine;

	public static class Program
	{
		public static void Main()
		{
			new GameObject("GameStart").AddComponent<GameStart>();
			PlayerLoop.Run();
		}
	}
}
