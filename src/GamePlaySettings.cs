using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The state flags of the battle being played.
	/// </summary>
	public class GamePlaySettings
	{
		private static GamePlaySettings m_Instance;
		public static GamePlaySettings Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new GamePlaySettings();
				}
				return m_Instance;
			}
		}

		static GamePlaySettings()
		{
			EngineLoop.OnReset += delegate
			{
				m_Instance = null;
				IsExitingGamePlayScene = false;
			};
		}

		/// <summary>
		/// Two taps closer than this, in seconds, make a double click.
		/// </summary>
		public static float DoubleClickedTime = 0.3f;

		public static bool IsExitingGamePlayScene;

		private bool m_IsSetupWave;

		public bool IsGameStarted { get; set; }
		public bool IsGamePaused { get; set; }

		/// <summary>
		/// Setting up a wave pauses the sector (gem) cooldown and the heroes' skill point gains;
		/// the player's first tap resumes them, or the wave's end of set-up does.
		/// </summary>
		public bool IsSetupWave
		{
			get { return m_IsSetupWave; }
			set
			{
				m_IsSetupWave = value;
				IsGemCDPaused = value;
				IsHeroATBPaused = value;
			}
		}

		public bool IsWaitPlayerFirstInput { get; set; }
		public bool IsManuallyCreateBlueSector { get; set; }
		public bool IsTargetEnabled { get; set; }

		public bool IsGemCDPaused { get; set; }
		public bool IsHeroATBPaused { get; set; }

		public GamePlaySettings()
		{
			IsTargetEnabled = true;
		}

		public void ResumeGemCD()
		{
			IsGemCDPaused = false;
		}

		public void ResumeHeroATB()
		{
			IsHeroATBPaused = false;
		}
	}
}
