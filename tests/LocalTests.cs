/*
 * Checks managers and script variables with no server listening; Device("A") drops every singleton
 * but keeps the same PlayerPrefs path and its cached values, so a fresh instance must read back
 * what was stored.
 */
namespace Client.Tests
{
	using Client.Framework.Core;
	using Client.Framework.Scripts;
	using Client.Framework.Server;
	using Client.Game;
	using Client.Game.Model.Master;
	using System.Text.RegularExpressions;
	using Xunit;

	public class LocalTests : GameTest
	{
		[Fact]
		public void UserIdIsMadeOnceAndKept()
		{
			GameSingleton<UserIdManager>.Instance.Initialize("bundle", delegate(){ });
			var userId = GameSingleton<UserIdManager>.Instance.userId;
			// Expected id: digit groups of 6, 4 and 18 joined by hyphens; userNumberId is the same
			// 28 digits.
			Assert.Matches(new Regex(@"^\d{6}-\d{4}-\d{18}$"), userId);
			Assert.Equal(userId.Replace("-", ""), GameSingleton<UserIdManager>.Instance.userNumberId);

			// A fresh manager on the same saved values must reuse the id.
			this.Device("A");
			GameSingleton<UserIdManager>.Instance.Initialize("bundle", delegate(){ });
			Assert.Equal(userId, GameSingleton<UserIdManager>.Instance.userId);

			// UpdateUserId must replace the stored id that later Initialize calls read.
			GameSingleton<UserIdManager>.Instance.UpdateUserId("other");
			this.Device("A");
			GameSingleton<UserIdManager>.Instance.Initialize("bundle", delegate(){ });
			Assert.Equal("other", GameSingleton<UserIdManager>.Instance.userId);
		}

		[Fact]
		public void CoinsAreIgnoredBeforeInitializeThenSaved()
		{
			var coins = GameSingleton<CoinManager>.Instance;
			var changed = -1;
			coins.onChangeValueFunction = delegate(int value){ changed = value; };
			// Before Initialize, Add must neither call onChangeValueFunction nor store a Coins
			// key.
			coins.Add(5);
			Assert.Equal(-1, changed);
			Assert.False(PlayerPrefsEx.HasKey("Coins"));

			coins.Initialize("bundle");
			// After Initialize, 5 then -2 leaves 3, also read back by a fresh manager.
			coins.Add(5);
			coins.Add(-2);
			Assert.Equal(3, changed);

			this.Device("A");
			GameSingleton<CoinManager>.Instance.Initialize("bundle");
			Assert.Equal(3, GameSingleton<CoinManager>.Instance.Coins);
		}

		[Fact]
		public void GemsSpendFreeFirstThenPaid()
		{
			var gems = GameSingleton<GemManager>.Instance;
			gems.Initialize("bundle");
			var changed = -1;
			gems.onChangeValueFunction = delegate(int value){ changed = value; };
			gems.Set(10, freeGem:false);
			gems.Add(4);
			Assert.Equal(14, changed);

			// Spending 3 takes free gems first: 10 paid plus 4 free make 14, and free drops from 4
			// to 1 while paid stays 10.
			gems.Add(-3);
			Assert.Equal(1, PlayerPrefsEx.GetInt("FreeGems"));
			Assert.Equal(10, PlayerPrefsEx.GetInt("Gems"));

			// Spending 5 uses the last free gem, then 4 paid ones: free 0, paid 6.
			gems.Add(-5);
			Assert.Equal(0, PlayerPrefsEx.GetInt("FreeGems"));
			Assert.Equal(6, PlayerPrefsEx.GetInt("Gems"));
			Assert.Equal(6, changed);

			this.Device("A");
			GameSingleton<GemManager>.Instance.Initialize("bundle");
			Assert.Equal(6, GameSingleton<GemManager>.Instance.Gems);
		}

		[Fact]
		public void StageResultsAreCountedAndFirstClearLoggedOnce()
		{
			// The stored install version 0.9 is expected in the FirstSuccess category, while the
			// Failed event carries the current version 1.0.0.
			PlayerPrefsEx.SetString(GameConfig.SaveKey.FirstInstallVersion.ToString(), "0.9", save:true);
			var progress = GameSingleton<StageProgressManager>.Instance;
			progress.Initialize("bundle");
			progress.AddResult(0, false, 0);
			progress.AddResult(0, true, 30);
			progress.AddResult(0, true, 20);

			Assert.Equal(2, progress.GetSuccessCount(0));
			Assert.Equal(1, progress.GetFailedCount(0));
			Assert.Contains("Analytics: Progress1.0.0 / Failed / stage0 / 0", this.output.ToString());
			// Two successes but a single FirstSuccess line: only stage 0's first clear is logged.
			Assert.Single(Regex.Matches(this.output.ToString(), "FirstSuccess"));
			Assert.Contains("Analytics: Progress0.9 / FirstSuccess / stage000 / 30", this.output.ToString());

			this.Device("A");
			GameSingleton<StageProgressManager>.Instance.Initialize("bundle");
			GameSingleton<StageProgressManager>.Instance.AddResult(0, true, 10);
			Assert.Single(Regex.Matches(this.output.ToString(), "FirstSuccess"));
			// The instance made before Device is expected to count the later success too, 3 in
			// all.
			Assert.Equal(3, progress.GetSuccessCount(0));
		}

		[Fact]
		public void ScriptVarsLoadWithSavedValuesWinning()
		{
			PlayerPrefsEx.SetString("playerName", "Saved", save:true);
			var vars = SceneSingleton<ScriptVar>.Instance;
			vars.Load(new ScriptVarMaster("count,Int,3\nrate,Float,0.5\nplayerName,String,Player\n"));
			Assert.Equal(3, vars.GetInt("count"));
			Assert.Equal(0.5f, vars.GetFloat("rate"));
			Assert.Equal("Saved", vars.GetString("playerName"));

			// SetInt writes through, and a reloaded master value 3 must not replace the saved 7.
			vars.SetInt("count", 7);
			Assert.Equal(7, PlayerPrefsEx.GetInt("count"));
			this.Device("A");
			SceneSingleton<ScriptVar>.Instance.Load(new ScriptVarMaster("count,Int,3\n"));
			Assert.Equal(7, SceneSingleton<ScriptVar>.Instance.GetInt("count"));
		}

		[Fact]
		public void ScriptVarsFillAndParseArguments()
		{
			var vars = SceneSingleton<ScriptVar>.Instance;
			vars.SetInt("count", 7);
			vars.SetString("name", "Ann");
			// $name$ tokens are expected to become variable values; IntParse fills them first, so
			// "1$count$" reads as 17.
			Assert.Equal("Ann has 7", vars.ReplaceString("$name$ has $count$"));
			Assert.Equal(17, vars.IntParse("1$count$"));
			Assert.Equal(2.5f, vars.FloatParse("2.5"));
			// Empty or unparsable text, including a token whose value is Ann, must give 0.
			Assert.Equal(0, vars.IntParse(""));
			Assert.Equal(0, vars.IntParse("abc"));
			Assert.Equal(0f, vars.FloatParse("$name$"));
		}
	}
}
