/*
 * Keeps two gem counts, paid and free, in memory and preferences, and exposes their sum as Gems.
 * Every change goes through _Set, which saves both counts and then reports the new sum to
 * onChangeValueFunction. CompensationCheck asks the backend for a pending grant, posts a delete
 * for it, and credits it as free gems only after the delete succeeds.
 */
namespace Client.Framework.Server
{
	using Analitics;
	using Core;
	using Native;
	using System;
    using UnityEngine;
	using Debug = global::Debug;

	public class GemManager : GameSingleton<GemManager>
	{
		private int _gems;
		private int _freeGems;
		
		public int Gems { get { return this._gems + this._freeGems;  } }
		public System.Action<int> onChangeValueFunction = delegate(int a){};
		
		public bool initialized {get; private set;}

		public int compenationValue;

		private string bundleId;

		public void Initialize(string bundleId)
		{
			if(initialized) return;

			this.bundleId = bundleId;
			this._gems = PlayerPrefsEx.GetInt(SaveKey.Gems.ToString(), 0);
			
			this._freeGems = PlayerPrefsEx.GetInt(SaveKey.FreeGems.ToString(), 0);
			
			initialized = true;
		}

		public void Set(int value, bool freeGem, bool updateServer = true)
		{
			// Only the selected count is replaced: with freeGem true the free count becomes value
			// and paid is kept, otherwise paid becomes value and free is kept.
			var freesum = freeGem ? value : this._freeGems;
			var sum = freeGem ? this._gems : value;
			this._Set(sum, freesum, updateServer);
		}

		public void Add(int value, bool freeGems = true, bool updateServer = true)
		{
			var amount = this._gems;
			var freeAmount = this._freeGems;
			// Spending takes free gems first and the rest from paid gems: with 3 free and 10 paid,
			// Add(-5) leaves 0 free and 8 paid.
			if(value < 0)
			{
				if(freeAmount + value >= 0)
				{
					freeAmount += value;
				}
				else
				{
					int diff = -value - freeAmount;
					freeAmount = 0;
					amount -= diff;
				}
			}
			else
			{
				// A positive amount goes wholly to the free or the paid count, chosen by freeGems.
				if(freeGems)
				{
					freeAmount += value;
				}
				else
				{
					amount += value;
				}
			}
			this._Set(amount, freeAmount, updateServer);
		}

		private void _Set(int gemsSum, int freeGemsSum, bool updateServer)
		{
			// Before Initialize has run, this loads the saved counts and sets initialized; the
			// sums passed in still overwrite them.
			this.Initialize(bundleId);
			
			this._freeGems = freeGemsSum;
			PlayerPrefsEx.SetInt(SaveKey.FreeGems.ToString(), this._freeGems, save:true);
			
			this._gems = gemsSum;
			PlayerPrefsEx.SetInt(SaveKey.Gems.ToString(), this._gems, save:true);
			
			if(this.onChangeValueFunction != null)
			{
				this.onChangeValueFunction.Invoke(this.Gems);
			}
		}

		public void CompensationCheck(Action<int> onComplete)
		{
			if(!initialized)
			{
				return;
			}

			var post = new System.Collections.Generic.Dictionary<string,string>();

			post["bundleid"] = this.bundleId;
			post["userid"] = GameSingleton<UserIdManager>.Instance.userId;
			
            Debug.Log("CompensationCheck => bundleid:" + post["bundleid"] +
			" / userid:" + post["userid"]);

			var url = string.Format("{0}{1}", "https://backend.example/api/", "common/operationgemcheck.php");

			GameSingleton<Restful>.Instance.POST(url, post, delegate(WWW www){

				Debug.Log("CompensationCheck Finish...");
				if(!www.isDone)
				{
					Debug.Log("GemController Compensation [TimeOut] ");
					onComplete(0);
					return;
				}

				if(string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text) && www.text.IndexOf("value=") >= 0)
				{
					var textArray = www.text.Split(new char[]{'='});
					// int.Parse throws if the text after '=' is not an integer.
					var value = int.Parse(textArray[1]);
					if(value != 0)
					{
						Debug.Log("GemController Compensation [Exist] " + value);
						
						// The pending amount stays in compenationValue even if the delete later
						// fails.
						this.compenationValue = value;
						
						var urlDelete = string.Format("{0}{1}", "https://backend.example/api/", "common/operationgemdelete.php");
						GameSingleton<Restful>.Instance.POST(urlDelete, post, delegate(WWW wwwdelete){
							Debug.Log("GemController Compesation [Delete]");
							if(!string.IsNullOrEmpty(wwwdelete.error))
							{
								onComplete(0);
								return;
							}
							// Crediting happens only after the delete reports no error; otherwise
							// the callback gets 0 and no gems are added.
							this.Add(value, freeGems:true, updateServer:true);
							onComplete(value);
						});
					}
					else
					{
						Debug.Log("GemController Compensation [None] " + value);
						onComplete(0);
					}
				}
				else
				{
					Debug.Log("GemController Compensation [None or Error] ");
					onComplete(0);
				}
			});
		}

		private enum SaveKey
		{
			Gems,
			FreeGems,
			Time,
			Log,
		}
	}
}
