using System;

namespace GalriVo.Inverse
{
	public class GamePlaySettings
	{
		public static GamePlaySettings Instance { get; set; }
		public static float DoubleClickedTime;
		public static bool IsExitingGamePlayScene;
		public bool IsGameStarted { get; set; }
		public bool IsGamePaused { get; set; }
		public bool IsSetupWave { get; set; }
		public bool IsWaitPlayerFirstInput { get; set; }
		public bool IsManuallyCreateBlueSector { get; set; }
		public bool IsTargetEnabled { get; set; }
		public void ResumeGemCD()
		{
			throw new NotImplementedException();
		}
		public void ResumeHeroATB()
		{
			throw new NotImplementedException();
		}
	}
}
