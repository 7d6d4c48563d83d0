/*
 * Adds nothing to Singleton, so GameSingleton<T>.Instance reaches the same lazily made instance.
 */
namespace Client.Framework.Core
{
	public class GameSingleton<T> : Singleton<T> where T : new()
	{
	}
}
