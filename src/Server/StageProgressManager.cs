/*
 * Counts wins and losses per stage index, keeps the counts both in two dictionaries and in
 * preferences, logs analytics events through GoogleAnaliticsManager and posts each result to the
 * backend. Initialize caches counts for stages below the forward stage; AddResult then routes a
 * result to _AddSuccess or _AddFailed and sends it with _Send. Debug builds record nothing.
 */
namespace Client.Framework.Server
{
	using Analitics;
	using Core;
	using Game.Controller.Infection;
	using Native;
	using System;
	using UnityEngine;
	using Debug = global::Debug;

	public class StageProgressManager : GameSingleton<StageProgressManager>
	{
		private string bundleId;
		private bool initialized;
		private System.Collections.Generic.Dictionary<int, int> successDict = new System.Collections.Generic.Dictionary<int, int>();
		private System.Collections.Generic.Dictionary<int, int> failedDict = new System.Collections.Generic.Dictionary<int, int>();

		public void Initialize(string bundleId)
		{
			if(this.initialized) 
			{
				return;
			}

			this.bundleId = bundleId;

			// Only stages 0 to forwardIndex-1 are preloaded; later ones are read from preferences
			// on first use in _AddSuccess or _AddFailed.
			var forwardIndex = Singleton<StageInfo>.Instance.GetForwordStage();
			for (int i = 0; i < forwardIndex; i++)
			{
				successDict[i] = GetSuccessCount(i);
				failedDict[i] = GetFailedCount(i);
			}

			this.initialized = true;
		}

		public void AddResult(int stageIndex, bool result, int time)
		{
			if(Debug.isDebugBuild)
			{
				return;
			}
			
			// The event category joins the Progress name with the app version, so results are
			// grouped per build.
			string stage = AnaliticsConfig.EventCategory.Progress.ToString() + Application.version;
			string action = result ? AnaliticsConfig.EventAction.Success.ToString() : AnaliticsConfig.EventAction.Failed.ToString();
			GameSingleton<GoogleAnaliticsManager>.Instance.LogEvent(stage, action, "stage" + stageIndex, stageIndex); 

			if(result)
			{
				this._AddSuccess(stageIndex, time);
			}
			else
			{
				this._AddFailed(stageIndex);
			}
			this._Send(stageIndex, result);
		}

		private void _AddSuccess(int stageIndex, int time)
		{
			// The first-success event fires only for a stage not yet cached whose saved success
			// count is zero; stages preloaded by Initialize skip this check. Its label pads the
			// index to three digits, so stage 7 becomes stage007, and the play time is the event
			// value.
			if(!this.successDict.ContainsKey(stageIndex))
			{
				this.successDict[stageIndex] = GetSuccessCount(stageIndex);
				if(this.successDict[stageIndex] == 0)
				{
					string firstPlayVersion = AnaliticsConfig.EventCategory.Progress.ToString() + PlayerPrefsEx.GetString( Game.GameConfig.SaveKey.FirstInstallVersion.ToString() );
					string stage = string.Format("stage{0:D3}", stageIndex);
					GameSingleton<GoogleAnaliticsManager>.Instance.LogEvent(firstPlayVersion, AnaliticsConfig.EventAction.FirstSuccess.ToString(), stage, time);
				}
			}

			// The dictionary and the saved value each go up by one, keeping memory and preferences
			// in step.
			this.successDict[stageIndex]++;
			this._SetSuccessCount(stageIndex);
		}

		private void _AddFailed(int stageIndex)
		{
			if(!this.failedDict.ContainsKey(stageIndex))
			{
				this.failedDict[stageIndex] = GetFailedCount(stageIndex);
			}

			this.failedDict[stageIndex]++;
			this._SetFailedCount(stageIndex);
		}

		public int GetSuccessCount(int stageIndex)
		{
			return PlayerPrefsEx.GetInt(SaveKey.StageProgressSuccess.ToString() + stageIndex.ToString(), 0);
		}

		public int GetFailedCount(int stageIndex)
		{
			return PlayerPrefsEx.GetInt(SaveKey.StageProgressFailed.ToString() + stageIndex.ToString(), 0);
		}

		private void _SetSuccessCount(int stageIndex)
		{
			// AddInt adds 1 to the stored value rather than writing the dictionary count.
			PlayerPrefsEx.AddInt(SaveKey.StageProgressSuccess.ToString() + stageIndex.ToString(), 1, save:true);
		}

		private void _SetFailedCount(int stageIndex)
		{
			PlayerPrefsEx.AddInt(SaveKey.StageProgressFailed.ToString() + stageIndex.ToString(), 1, save:true);
		}

		private void _Send(int stageIndex, bool success)
		{
			// Nothing is sent without a bundle id, and an empty user id is sent as none.
			if(!string.IsNullOrEmpty(this.bundleId))
			{
				System.Collections.Generic.Dictionary<string,string> data = new System.Collections.Generic.Dictionary<string,string>();
				data["bundleid"] = this.bundleId;
				data["userid"] = GameSingleton<UserIdManager>.Instance.userId;
				data["device"] = ServerConfig.DeviceType.android.ToString();
				data["stage"] = stageIndex.ToString();
				data["result"] = success ? "1" : "0";
				
				if(string.IsNullOrEmpty(data["userid"]))
				{
					data["userid"] = "none";
				}
				
				Debug.Log("bundleid:" + data["bundleid"] +
					" / userid:" + data["userid"] +
					" / device:" + data["device"] + 
					" / stage:" + data["stage"] + 
					" / result:" + data["result"]);

				var url = "infection/stageprogress.php";
				// The saved NewStageProgress value plus one picks the endpoint: a saved 0 gives
				// version 1 and the plain endpoint, and a saved 1 gives version 2, the versioned
				// endpoint and a version field of 2.
				var version = PlayerPrefsEx.GetInt( Game.GameConfig.SaveKey.NewStageProgress.ToString(), 0) + 1;
				if(version >= 2)
				{
					url = "infection/stageprogress_version.php";
					
					data["version"] = version.ToString();
				}

				var urlAPI = string.Format("{0}{1}", "https://backend.example/api/", url);
				
				Debug.Log("url:" + urlAPI);
				
				// The reply is ignored, and a failed send is not retried.
				GameSingleton<Restful>.Instance.POST(urlAPI, data, delegate(WWW www){
				});
			}
		}
		
		private enum SaveKey
		{
			StageProgressSuccess,
			StageProgressFailed,
		}
	}
}
