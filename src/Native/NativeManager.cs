/*
 * Reports the app's version string as given by Application.version.
 */
namespace Client.Framework.Native
{
	using UnityEngine;

	public class NativeManager
	{
		public string GetVersion()
		{
			return Application.version;
		}
	}
}
