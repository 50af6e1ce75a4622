using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The level timer: counts play time while the game is started and not paused, and reports
	/// the time up once the level's duration has run.
	/// </summary>
	public class LevelControlComponent : MonoBehaviour
	{
		public static LevelControlComponent Instance { get; private set; }

		private float m_LevelDuration = 0.0f;
		private float m_PlayTime = 0.0f;

		/// <summary>
		/// False until InitLevelData has given a duration.
		/// </summary>
		public bool IsTimeUp
		{
			get { return m_LevelDuration > 0.0f && m_PlayTime >= m_LevelDuration; }
		}

		void Awake()
		{
			Instance = this;
		}

		public void InitLevelData(LevelComponent levelComponent)
		{
			m_LevelDuration = levelComponent.LevelDuration;
			m_PlayTime = 0.0f;
		}

		void Update()
		{
			if (GamePlaySettings.Instance.IsGameStarted && !GamePlaySettings.Instance.IsGamePaused)
			{
				m_PlayTime += Time.deltaTime;
			}
		}
	}
}
