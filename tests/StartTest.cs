/*
 * Checks that starting the game with a saved user id keeps that id, records the first install
 * version, sets default script variables, and credits the server's compensation gems both in
 * memory and in saved prefs.
 */
namespace Client.Tests
{
	using Client.Framework.Core;
	using Client.Framework.Scripts;
	using Client.Framework.Server;
	using Client.Game;
	using Client.Server;
	using System.Collections.Generic;
	using UnityEngine;
	using Xunit;

	public class StartTest : GameTest
	{
		[Fact]
		public void StartKeepsUserAndDeliversCompensation()
		{
			// The id is saved before startup so the userId assertion can show that startup kept
			// it.
			PlayerPrefsEx.SetString("UserId", "260101-0000-001234", save:true);
			// The compensation entry is keyed by the same id, so its 20 gems should reach this
			// user.
			this.Server(new StandInServer.State { compensation = new Dictionary<string, int> { { "260101-0000-001234", 20 } } });
			new GameObject("GameStart").AddComponent<GameStart>();
			// Running the player loop lets the added GameStart component finish its startup work
			// before the assertions read state.
			PlayerLoop.Run();

			Assert.Equal("260101-0000-001234", GameSingleton<UserIdManager>.Instance.userId);
			Assert.Equal(Application.version, PlayerPrefsEx.GetString(GameConfig.SaveKey.FirstInstallVersion.ToString()));
			Assert.Equal("Player", SceneSingleton<ScriptVar>.Instance.GetString("playerName"));
			Assert.Equal(0.8f, SceneSingleton<ScriptVar>.Instance.GetFloat("volume"));
			Assert.Equal(20, GameSingleton<GemManager>.Instance.Gems);
			// The same 20 gems must also be persisted under FreeGems, not only held by the gem
			// manager.
			Assert.Equal(20, PlayerPrefsEx.GetInt("FreeGems"));
		}
	}
}
