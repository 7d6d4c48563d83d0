/*
 * Gives the player a persistent id. Initialize reads it from preferences or, on first run, builds
 * one from the current local time and 16 random digits and saves it, and it calls onComplete
 * synchronously on every path.
 */
namespace Client.Framework.Server
{
	using Analitics;
	using Core;
	using Game;
	using Native;
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using UI.Dialog;
    using UnityEngine;
	using Debug = global::Debug;

	public class UserIdManager : GameSingleton<UserIdManager>
	{
		public string userId {get; private set;}
		/// <summary>
		/// The id format yyMMdd-HHmm-ss plus 16 digits gives 30 characters, and removing the two
		/// hyphens leaves 28 digits.
		/// </summary>
		public string userNumberId { get{ return this.userId.Replace("-", string.Empty); } }
		
		private bool initalized;

		public void Initialize(string bundleId, Action onComplete)
		{
			if(this.initalized)
			{
				onComplete();
				return;
			}

			this.userId = PlayerPrefsEx.GetString(SaveKey.UserId.ToString());

			if(string.IsNullOrEmpty(this.userId ))
			{
				this.userId = this.CreateUserId();
				
				this.UpdateUserId( this.userId );				
				this.initalized = true;
				onComplete();
			}
			else
			{
				Debug.Log("UserIdController : [CurrentUserId] = " + this.userId);
				
				this.initalized = true;
				onComplete();
			}
		}
		
		/// <summary>
		/// ユーザーIDを更新します
		/// </summary>
		public void UpdateUserId(string userId)
		{
			// Only the saved value changes; the userId property is not updated here.
			PlayerPrefsEx.SetString(SaveKey.UserId.ToString(), userId, save:true);
		}

		private string CreateUserId()
		{
			var dt = DateTime.Now;
			var randNum = RandomDigits(16);
			return string.Format("{0}{1}", dt.ToString("yyMMdd-HHmm-ss"), randNum);
		}

		private static string RandomDigits(int count)
		{
			var rng = new RNGCryptoServiceProvider();
			var sb = new StringBuilder(count);
			var buffer = new byte[1];
			while (sb.Length < count)
			{
				rng.GetBytes(buffer);
				// Bytes 250 to 255 are rejected, so each digit comes from exactly 25 byte values
				// and all ten digits are equally likely.
				if (buffer[0] < 250)
				{
					sb.Append((char)('0' + (buffer[0] % 10)));
				}
			}
			return sb.ToString();
		}
		
		private enum SaveKey
		{
			UserId,
		}
	}
}
