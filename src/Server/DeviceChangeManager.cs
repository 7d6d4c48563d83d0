/*
 * Moves a player's account between devices through backend requests. CreatePassword, on the old
 * device, asks for a transfer password, then uploads the current gem total, and hands the password
 * back only if both requests succeed. ChangeExecute, on the new device, trades the password for
 * the old user id, fetches that user's gem balance and posts a delete, and only then saves the
 * user id and gem count locally. Before Initialize, both methods return without calling back.
 */
namespace Client.Framework.Server
{
	using Analitics;
	using Core;
	using Native;
	using System;
	using UnityEngine;
	using Debug = global::Debug;

	public class DeviceChangeManager : GameSingleton<DeviceChangeManager>
	{
		private bool initialized;
		
		private string bundleId;

		public void Initialize(string bundleId)
		{
			this.bundleId = bundleId;
			initialized = true;
		}
		
		public void CreatePassword(Action<string> onComplete)
		{		
			if(!initialized)
			{
				return;
			}

			var post = new System.Collections.Generic.Dictionary<string,string>();
			post["bundleid"] = this.bundleId;
			post["userid"] = GameSingleton<UserIdManager>.Instance.userId;
			post["device"] = ServerConfig.DeviceType.android.ToString();
			
            Debug.Log("bundleid:" + post["bundleid"] + " / userid:" + post["userid"]);

			var url = string.Format("{0}{1}", "https://backend.example/api/", "common/devicechangegenerate.php");

			GameSingleton<Restful>.Instance.POST(url, post, delegate(WWW www){
				
				// A reply such as value=abc gives "abc" from Split, and any text after a second
				// '=' is dropped. The password reaches onComplete only if the gem upload also
				// reports no error; every other path gives an empty string.
				if(string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text) && www.text.IndexOf("value=") >= 0)
				{
					var textArray = www.text.Split(new char[]{'='});
					var password = textArray[1];
					
					// The same post fields are reused, so the gem upload also carries the bundle
					// id, user id and device type.
					post["value"] = GameSingleton<GemManager>.Instance.Gems.ToString();

					var urlGem = string.Format("{0}{1}", "https://backend.example/api/", "common/gemset.php");
					
					GameSingleton<Restful>.Instance.POST(urlGem, post, delegate(WWW gemwww){
						
						if(string.IsNullOrEmpty(gemwww.error))
						{
							onComplete(password);
						}
						else
						{
							onComplete(string.Empty);
						}
						
					});
				}
				else
				{
					onComplete(string.Empty);
				}
			});
		}

		public void ChangeExecute(string password, Action<bool,string> onComplete)
		{
			if(!initialized)
			{
				return;
			}

			var post = new System.Collections.Generic.Dictionary<string,string>();
			post["bundleid"] = this.bundleId;
			post["password"] = password;
			post["device"] = ServerConfig.DeviceType.android.ToString();
			
            Debug.Log("bundleid:" + post["bundleid"]);

			var url = string.Format("{0}{1}", "https://backend.example/api/", "common/devicechangeexecute.php");
			
			GameSingleton<Restful>.Instance.POST(url, post, delegate(WWW www){
				// Each failure ends the chain with false and a user-facing message; a reply
				// containing invalid_password gets its own message.
				if(!string.IsNullOrEmpty(www.error))
				{
					onComplete(false, "[エラー]"+www.text);
				}
				else if(string.IsNullOrEmpty(www.text))
				{
					onComplete(false, "エラーが発生しました。機種変更を中断します。");
				}
				else if(www.text.IndexOf("invalid_password") >= 0)
				{
					onComplete(false, "パスワードが違います");
				}
				else if(www.text.IndexOf("value=") >= 0)
				{
					var textArray = www.text.Split(new char[]{'='});
					var userid = textArray[1];

					// ========================== 所持ジェムを取得 ========================== //
					post["pw"] = string.Empty;
					// The post dictionary keeps bundleid, password and device from the first
					// request and gains the recovered user id for the next two calls.
					post["userid"] = userid;
					
					var urlGem = string.Format("{0}{1}", "https://backend.example/api/", "common/getgembalance.php");
					GameSingleton<Restful>.Instance.POST(urlGem, post, delegate(WWW gemwww){
						
						int gems;
						// A missing, failed or non-numeric balance reply aborts before anything
						// local changes.
						if(!gemwww.isDone || !string.IsNullOrEmpty(gemwww.error) || gemwww.text.IndexOf("value=") < 0 || !int.TryParse(gemwww.text.Split(new char[]{'='})[1], out gems))
						{
							onComplete(false, "エラーが発生しました。機種変更を中断します。");
							return;
						}
							
						post["pw"] = string.Empty;
						
						var urlDelete = string.Format("{0}{1}", "https://backend.example/api/", "common/devciechangedelete.php");

						GameSingleton<Restful>.Instance.POST(urlDelete, post, delegate(WWW deletewww){
							
							if(string.IsNullOrEmpty(deletewww.error))
							{
								// Local state changes only after the delete succeeds: the saved
								// user id is replaced, and the paid gem count is set to the
								// fetched balance while free gems stay as they were.
								GameSingleton<UserIdManager>.Instance.UpdateUserId(userid);
								GameSingleton<GemManager>.Instance.Set(gems, false, false);
								
								onComplete(true, "機種変更に成功しました。再起動します。");
							}
							else
							{
								onComplete(false, "[エラー]"+deletewww.error);
							}
							
						});
					});
				}
				else
				{
					onComplete(false, "エラーが発生しました。機種変更を中断します。");
				}
			});
		}
	}
}
