/*
 * Thin layer over PlayerPrefs: getters pass through with optional defaults, and each setter takes
 * a flag that, when true, also writes the values to disk at once.
 */
namespace Client.Framework.Core
{
	using UnityEngine;

	public static class PlayerPrefsEx
	{
		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static float GetFloat(string key, float defaultValue = 0.0f)
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public static void SetInt(string key, int value, bool save)
		{
			PlayerPrefs.SetInt(key, value);
			Save(save);
		}

		public static void SetFloat(string key, float value, bool save)
		{
			PlayerPrefs.SetFloat(key, value);
			Save(save);
		}

		public static void SetString(string key, string value, bool save)
		{
			PlayerPrefs.SetString(key, value);
			Save(save);
		}

		public static void AddInt(string key, int value, bool save)
		{
			// Read-modify-write: an absent key reads as 0, so adding 5 to it stores 5.
			SetInt(key, GetInt(key) + value, save);
		}

		private static void Save(bool save)
		{
			if(save)
			{
				PlayerPrefs.Save();
			}
		}
	}
}
