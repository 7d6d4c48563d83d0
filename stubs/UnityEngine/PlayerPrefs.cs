// Stand-in for Unity's UnityEngine.PlayerPrefs: the saved values of one device, kept in a JSON file
// (setting PLAYERPREFS_PATH, default PlayerPrefs.json), read when the path changes and written on Save.
namespace UnityEngine
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text.Json;

	public static class PlayerPrefs
	{
		private static string loadedPath;
		private static Dictionary<string, string> values;

		private static string Path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.json"; } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if(loadedPath != Path)
				{
					loadedPath = Path;
					values = File.Exists(loadedPath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedPath)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Values.ContainsKey(key) && int.TryParse(Values[key], out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return Values.ContainsKey(key) && float.TryParse(Values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			return Values.ContainsKey(key) ? Values[key] : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		/// <summary>
		/// Unity also writes changed values to disk when the application quits; this stub writes
		/// only here, so values set without Save are lost when the process ends.
		/// </summary>
		public static void Save()
		{
			File.WriteAllText(Path, JsonSerializer.Serialize(Values));
		}
	}
}
