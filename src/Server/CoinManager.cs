/*
 * Tracks the player's coin count in memory and preferences, loading it once in Initialize and
 * notifying onChangeValueFunction on every assignment through the Coins setter.
 */
namespace Client.Framework.Server
{
	using Analitics;
	using Core;
	using Native;
	using System;
    using UnityEngine;

	public class CoinManager : GameSingleton<CoinManager>
	{
		private int _coins;
		public int Coins { get { return _coins;  } private set { _coins = value; if(onChangeValueFunction != null){onChangeValueFunction.Invoke(this._coins);} } }
		public System.Action<int> onChangeValueFunction = delegate(int a){};
		
		public bool initialized {get; private set;}
		
		public int compenationValue;

		private string bundleId;

		public void Initialize(string bundleId)
		{
			if(initialized) return;

			this.bundleId = bundleId;
			this.Coins = PlayerPrefsEx.GetInt(SaveKey.Coins.ToString(), 0);

			initialized = true;
		}

		public void Set(int value, bool updateServer = false)
		{
			// Calls made before Initialize are dropped silently; Add goes through here, so it is
			// ignored too.
			if(!this.initialized) return;
			this.Coins = value;
			PlayerPrefsEx.SetInt(SaveKey.Coins.ToString(), this.Coins, save:true);
		}

		public void Add(int value, bool updateServer = false)
		{
			this.Set(this._coins + value, updateServer);
		}
		
		public void CompensationCheck(Action<int> onComplete)
		{
			if(!initialized)
			{
				return;
			}
			
			// Once initialized this always reports zero; before that, the callback is never
			// invoked.
			onComplete.Invoke(0);
		}

		private enum SaveKey
		{
			Coins,
			Time,
		}
	}
}
