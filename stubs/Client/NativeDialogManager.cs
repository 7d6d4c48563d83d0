// Stand-in for the device's native dialog (a plug-in of the phone's OS): prints the title, and its one button is pressed.
namespace Client.Framework.Native
{
	using System;

	public class NativeDialogManager
	{
		public void ShowSubmitDialog(string title, Action<bool> onSubmit)
		{
			Console.WriteLine("NativeDialog: " + title);
			onSubmit(true);
		}
	}
}
