/*
 * Runs the managers against an HTTP server on the port BACKEND_URL names; each test queues
 * requests, lets PlayerLoop.Run step them until no coroutine is left, then checks callbacks, saved
 * values and server state.
 */
namespace Client.Tests
{
	using Client.Framework.Core;
	using Client.Framework.Server;
	using Client.Server;
	using System.Collections.Generic;
	using UnityEngine;
	using Xunit;

	public class ServerTests : GameTest
	{
		private void Start()
		{
			GameSingleton<UserIdManager>.Instance.Initialize("bundle", delegate(){ });
			GameSingleton<GemManager>.Instance.Initialize("bundle");
			GameSingleton<DeviceChangeManager>.Instance.Initialize("bundle");
			GameSingleton<ForceUpdateManager>.Instance.Initialize("bundle");
			GameSingleton<StageProgressManager>.Instance.Initialize("bundle");
		}

		[Fact]
		public void CompensationIsDeliveredOnce()
		{
			this.Start();
			var userId = GameSingleton<UserIdManager>.Instance.userId;
			this.Server(new StandInServer.State { compensation = new Dictionary<string, int> { { userId, 50 } } });
			GameSingleton<GemManager>.Instance.Add(5);
			var answers = new List<int>();
			// The second check runs inside the first callback and is expected to get 0, the server
			// entry being gone.
			GameSingleton<GemManager>.Instance.CompensationCheck(delegate(int value){
				answers.Add(value);
				GameSingleton<GemManager>.Instance.CompensationCheck(delegate(int again){ answers.Add(again); });
			});
			PlayerLoop.Run();

			Assert.Equal(new[] { 50, 0 }, answers);
			// 5 added locally plus the 50 delivered, all as free gems.
			Assert.Equal(55, PlayerPrefsEx.GetInt("FreeGems"));
			Assert.Empty(this.State().compensation);
		}

		[Fact]
		public void DeviceChangeTakesOverUserIdAndGems()
		{
			this.Server(new StandInServer.State());
			this.Start();
			var userId = GameSingleton<UserIdManager>.Instance.userId;
			// 30 paid plus 12 free: the 42 gems device B must take over.
			GameSingleton<GemManager>.Instance.Set(30, freeGem:false);
			GameSingleton<GemManager>.Instance.Add(12);
			string password = null;
			GameSingleton<DeviceChangeManager>.Instance.CreatePassword(delegate(string value){ password = value; });
			PlayerLoop.Run();
			Assert.False(string.IsNullOrEmpty(password));

			this.Device("B");
			this.Start();
			var answers = new List<string>();
			// Wrong password, then the right one, then the same one again, which is expected to
			// fail once used.
			foreach(var attempt in new[] { "wrong", password, password })
			{
				GameSingleton<DeviceChangeManager>.Instance.ChangeExecute(attempt, delegate(bool result, string message){ answers.Add(result + " " + message); });
				PlayerLoop.Run();
			}

			Assert.Equal(new[] { "False パスワードが違います", "True 機種変更に成功しました。再起動します。", "False パスワードが違います" }, answers);
			// Device B must now hold A's user id and 42 gems, in memory and saved.
			Assert.Equal(userId, PlayerPrefsEx.GetString("UserId"));
			Assert.Equal(42, GameSingleton<GemManager>.Instance.Gems);
			Assert.Equal(42, PlayerPrefsEx.GetInt("Gems"));
		}

		[Fact]
		public void DeviceChangeFailsWhenTheServerFails()
		{
			this.Start();
			// Only devicechangeexecute.php answers; any other path gets 404 from Listen.
			var server = new Dictionary<string, string> { { "/api/common/devicechangeexecute.php", "value=old" } };
			this.Server(server);
			var answers = new List<string>();
			GameSingleton<DeviceChangeManager>.Instance.ChangeExecute("password", delegate(bool result, string message){ answers.Add(result + " " + message); });
			PlayerLoop.Run();
			// With getgembalance.php answered too, the second attempt is expected to fail with a
			// message holding the HTTP error 404 Not Found.
			server["/api/common/getgembalance.php"] = "value=5";
			GameSingleton<DeviceChangeManager>.Instance.ChangeExecute("password", delegate(bool result, string message){ answers.Add(result + " " + message); });
			PlayerLoop.Run();

			Assert.Equal(new[] { "False エラーが発生しました。機種変更を中断します。", "False [エラー]404 Not Found" }, answers);
			Assert.NotEqual("old", PlayerPrefsEx.GetString("UserId"));
			Assert.Equal(0, GameSingleton<GemManager>.Instance.Gems);
		}

		[Theory]
		[InlineData("1.0.1", true)]
		[InlineData("1.0.0", false)]
		public void ForcedUpdateShowsDialogOnlyForNewerVersion(string latestVersion, bool dialog)
		{
			// The server sends the store URL only when latestVersion exceeds the posted version,
			// so with the app at 1.0.0 only 1.0.1 shows the dialog.
			this.Server(new StandInServer.State { latestVersion = latestVersion, storeUrl = "https://store.example/game?id=1" });
			this.Start();
			var completed = false;
			GameSingleton<ForceUpdateManager>.Instance.UpdateCheck(delegate(){ completed = true; });
			PlayerLoop.Run();

			// When the dialog shows, UpdateCheck is expected never to complete and the store URL
			// to be opened twice.
			Assert.Equal(!dialog, completed);
			Assert.Equal(dialog, this.output.ToString().Contains("NativeDialog: The store has the latest version. Please update"));
			Assert.Equal(dialog ? 2 : 0, this.output.ToString().Split("OpenURL: https://store.example/game?id=1").Length - 1);
		}

		[Fact]
		public void StageResultsReachTheServer()
		{
			this.Server(new StandInServer.State());
			this.Start();
			GameSingleton<StageProgressManager>.Instance.AddResult(2, true, 10);
			GameSingleton<StageProgressManager>.Instance.AddResult(2, false, 10);
			GameSingleton<StageProgressManager>.Instance.AddResult(2, true, 10);
			PlayerLoop.Run();

			// The server counts [failures, successes] by the posted result index, so one failure
			// and two successes give [1, 2].
			Assert.Equal(new[] { 1, 2 }, this.State().stages["2"]);
		}

		[Fact]
		public void NoServerStillCompletes()
		{
			// No server is started, so each request fails to connect; both checks must still call
			// back, compensation with 0.
			this.Start();
			var completed = false;
			var compensation = -1;
			GameSingleton<ForceUpdateManager>.Instance.UpdateCheck(delegate(){ completed = true; });
			GameSingleton<GemManager>.Instance.CompensationCheck(delegate(int value){ compensation = value; });
			PlayerLoop.Run();

			Assert.True(completed);
			Assert.Equal(0, compensation);
		}
	}
}
