/*
 * Manages a ranking player name entered through an input dialog. IsReady returns false, so
 * ShowRankingPage and UpdateUserName return at once, and they are the only callers of the dialog.
 */
namespace Client.Framework.Server
{
	using System;
	using Native;
	using Core;
	using UI.Dialog;
    using UnityEngine;
	using Debug = global::Debug;

	public class LobiManager : GameSingleton<LobiManager>
	{
		private Action onUpdatedName = delegate() {};

		private string tempName;

		public void Signup()
		{
		}

		public void SendScore(string rankingId, int value)
		{
		}
		
		private void SendedScoreCallback(string result)
		{
		}

		public bool IsReady()
		{
			return false;
		}

		public void ShowRankingPage()
		{
			if(!IsReady()) return;
			
			var userName = PlayerPrefsEx.GetString(SaveKey.LobiUserName.ToString());
			
			if(string.IsNullOrEmpty(userName))
			{
				// With no saved name, the dialog is shown and onUpdatedName is set to reopen
				// ShowRankingPage.
				onUpdatedName = delegate() { ShowRankingPage(); };
				ShowInputDialog();
			}
			else
			{
				onUpdatedName = null;
			}
		}

		public void UpdateUserName()
		{
			if(!IsReady()) return;
		
			onUpdatedName = null;
			ShowInputDialog();
		}

		private void ShowInputDialog()
		{
			SceneSingleton<DialogManager>.Instance.ShowInputDialog("プレイヤー名を入力してください（後からメニュー画面から変更ができます）", PlayerPrefsEx.GetString(SaveKey.LobiUserName.ToString()), delegate(int result, string name){
					// A result of 0 cancels and clears the pending callback; any other result
					// passes the typed name to SetName, which only keeps it in tempName.
					if(result == 0)
					{
						onUpdatedName = null;
					}
					else
					{
						this.SetName(name);
					}
				});
		}

		public void SetName(string name)
		{
			Debug.Log("SetName:" + name);
			this.tempName = name;
		}

		public void UpdateUserNameCallback(string message)
		{
		}
		
		private enum SaveKey
		{
			LobiUserName,
		}
	}
}
