// Stand-in for Unity's UnityEngine.Application (the engine can't be had here).
// Settings: APP_VERSION and APP_IDENTIFIER; the system language is the machine's.
namespace UnityEngine
{
	using System;
	using System.Globalization;

	public static class Application
	{
		public static string version { get { return Environment.GetEnvironmentVariable("APP_VERSION") ?? "1.0.0"; } }

		public static string identifier { get { return Environment.GetEnvironmentVariable("APP_IDENTIFIER") ?? "com.example.game"; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				switch(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ja": return SystemLanguage.Japanese;
					case "en": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public enum SystemLanguage
	{
		English,
		Japanese,
		Unknown,
	}
}
