/*
 * Posts string fields as a form, then a coroutine on CoroutineCommon polls each frame until the
 * request finishes or 10 seconds pass and calls back once.
 */
namespace Client.Framework.Server
{
	using Core;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class Restful
	{
		private const float TimeOutSeconds = 10.0f;

		public void POST(string url, Dictionary<string, string> post, Action<WWW> onComplete)
		{
			var form = new WWWForm();
			foreach(var field in post)
			{
				form.AddField(field.Key, field.Value);
			}
			SceneSingleton<CoroutineCommon>.Instance.StartCoroutine(this.Wait(new WWW(url, form), onComplete));
		}

		private IEnumerator Wait(WWW www, Action<WWW> onComplete)
		{
			var timeOut = Time.realtimeSinceStartup + TimeOutSeconds;
			while(!www.isDone && Time.realtimeSinceStartup < timeOut)
			{
				yield return null;
			}
			// After a timeout the WWW passed here is unfinished.
			onComplete(www);
		}
	}
}
