// Stand-in for Unity's UnityEngine.Resources and TextAsset: loads a text file from the Resources folder beside the program.
namespace UnityEngine
{
	using System;
	using System.IO;

	public static class Resources
	{
		public static T Load<T>(string path) where T : TextAsset
		{
			var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			var files = Directory.GetFiles(folder, Path.GetFileName(path) + ".*");
			return files.Length == 0 ? null : (T)new TextAsset(File.ReadAllText(files[0]));
		}
	}

	public class TextAsset
	{
		public string text { get; private set; }

		public TextAsset(string text)
		{
			this.text = text;
		}
	}
}
