/*
 * Asks the backend whether this app version must be updated and, if so, sends the player to the
 * store. UpdateCheck calls onComplete in every case except when an update URL comes back; then
 * ShowDialog takes over and onComplete is never called.
 */
namespace Client.Framework.Server
{
	using Core;
	using Native;
	using System;
    using UnityEngine;
	using Debug = global::Debug;

	public class ForceUpdateManager : GameSingleton<ForceUpdateManager>
	{
		private bool initialized;
		
		private string bundleId;

		public void Initialize(string bundleId)
		{
			this.bundleId = bundleId;
			initialized = true;
		}
		
		public void UpdateCheck(System.Action onComplete)
		{
			if(!initialized)
			{
				return;
			}
			
			var postData = new System.Collections.Generic.Dictionary<string,string>();
			postData["bundleid"] = bundleId;
			postData["device"] = ServerConfig.DeviceType.android.ToString();
			postData["current_version"] = GameSingleton<NativeManager>.Instance.GetVersion();
			
			Debug.Log("bundleid:" + postData["bundleid"] +
			" / device:" + postData["device"] + " / version:" + postData["current_version"]);
			
			var url = string.Format("{0}{1}", "https://backend.example/api/", "common/forceupdate.php");

			GameSingleton<Restful>.Instance.POST(url, postData, delegate(WWW www){
				
				// An unfinished request is treated as a timeout and the game continues.
				if(!www.isDone)
				{
					Debug.Log("タイムアウトしました");
					onComplete();
					return;
				}

				if(string.IsNullOrEmpty(www.error))
				{
					if(string.IsNullOrEmpty(www.text))
					{
						Debug.Log("ForceUpdate : [None]");
						onComplete();
						return;
					}
					else if(www.text.IndexOf("url=") >= 0)
					{
						// The limit of 2 keeps any '=' inside the update URL, so "url=a?b=c"
						// yields "a?b=c".
						var textArray = www.text.Split(new char[]{'='}, 2);
						var updateUrl = textArray[1];
						
						this.ShowDialog(updateUrl);
						return;
					}
					else
					{
						Debug.Log("ForceUpdate : [Unknown Error] : " + www.text);
						onComplete();
						return;
					}
				}
				
				if(www != null)
				{
					Debug.Log("ForceUpdate : [Error] " + www.error);
				}
				
				onComplete();

			});
		}
		
		private void ShowDialog(string url)
		{
			if(!initialized)
			{
				return;
			}
			
			var title = "The store has the latest version. Please update";
			// A Japanese system language gets a Japanese title; every other language gets the
			// English one.
			if(Application.systemLanguage == SystemLanguage.Japanese)
			{
				title = "ストアに最新バージョンがあります。アップデートをしてください";
			}

			Debug.Log("ForceUpdate : ShowDialog : " + url);

			GameSingleton<NativeDialogManager>.Instance.ShowSubmitDialog(title, delegate(bool result){
				Application.OpenURL(url);
			});

			// The store page opens after five seconds whether or not the dialog button was
			// pressed.
			CoroutineCommon.CallWaitForSeconds(5.0f, delegate(){
				Application.OpenURL(url);
			});
		}
	}
}
