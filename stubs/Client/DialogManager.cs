// Stand-in for the in-game input dialog screen (it needs the renderer): prints the message and reads a line;
// no line answers 0 (cancelled), a line answers 1 with the text.
namespace Client.Framework.UI.Dialog
{
	using System;
	using UnityEngine;

	public class DialogManager : MonoBehaviour
	{
		public void ShowInputDialog(string message, string text, Action<int, string> onComplete)
		{
			Console.WriteLine(message + " [" + text + "]");
			var line = Console.ReadLine();
			onComplete(line == null ? 0 : 1, line);
		}
	}
}
