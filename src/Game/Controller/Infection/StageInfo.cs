/*
 * Returns the lowest stage index whose success count is 0; with stages 0 and 1 cleared, 2.
 */
namespace Client.Game.Controller.Infection
{
	using Client.Framework.Core;
	using Client.Framework.Server;

	public class StageInfo
	{
		public int GetForwordStage()
		{
			var stageIndex = 0;
			while(GameSingleton<StageProgressManager>.Instance.GetSuccessCount(stageIndex) > 0)
			{
				stageIndex++;
			}
			return stageIndex;
		}
	}
}
