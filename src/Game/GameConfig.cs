/*
 * Save keys as enum names; GameStart passes their ToString text to PlayerPrefsEx.
 */
namespace Client.Game
{
	public static class GameConfig
	{
		public enum SaveKey
		{
			FirstInstallVersion,
			NewStageProgress,
		}
	}
}
