/*
 * Runs an action once after a delay, through a coroutine started on the lazily made
 * CoroutineCommon scene singleton.
 */
namespace Client.Framework.Core
{
	using System;
	using System.Collections;
	using UnityEngine;

	public class CoroutineCommon : SceneSingleton<CoroutineCommon>
	{
		public static void CallWaitForSeconds(float seconds, Action action)
		{
			Instance.StartCoroutine(WaitForSeconds(seconds, action));
		}

		private static IEnumerator WaitForSeconds(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
	}
}
