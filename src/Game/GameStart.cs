/*
 * Runs in Start: after recording the install version, it initializes the user id, and only in that
 * call's completion callback the other managers, script variables from the ScriptVarMaster
 * resource, an update check and, after it, a compensation check.
 */
namespace Client.Game
{
	using Client.Framework.Core;
	using Client.Framework.Scripts;
	using Client.Framework.Server;
	using Model.Master;
	using UnityEngine;

	public class GameStart : MonoBehaviour
	{
		private void Start()
		{
			// Written only when absent, so later versions keep the first one.
			if(!PlayerPrefsEx.HasKey(GameConfig.SaveKey.FirstInstallVersion.ToString()))
			{
				PlayerPrefsEx.SetString(GameConfig.SaveKey.FirstInstallVersion.ToString(), Application.version, save:true);
			}

			var bundleId = Application.identifier;
			GameSingleton<UserIdManager>.Instance.Initialize(bundleId, delegate(){
				GameSingleton<CoinManager>.Instance.Initialize(bundleId);
				GameSingleton<GemManager>.Instance.Initialize(bundleId);
				GameSingleton<DeviceChangeManager>.Instance.Initialize(bundleId);
				GameSingleton<ForceUpdateManager>.Instance.Initialize(bundleId);
				GameSingleton<StageProgressManager>.Instance.Initialize(bundleId);
				SceneSingleton<ScriptVar>.Instance.Load(new ScriptVarMaster(Resources.Load<TextAsset>("ScriptVarMaster").text));

				GameSingleton<ForceUpdateManager>.Instance.UpdateCheck(delegate(){
					GameSingleton<GemManager>.Instance.CompensationCheck(delegate(int value){ });
				});
			});
		}
	}
}
