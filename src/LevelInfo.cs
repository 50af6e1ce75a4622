/*
 * Describes one level as loaded content: its timing and phase settings, music, background, scene
 * objects and ordered waves.
 */
using System.Collections.Generic;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A level of the level content (Resources/Content/Levels.json).
	/// </summary>
	public class LevelInfo
	{
		public class SceneObject
		{
			public string name;
			public int layer;
		}

		public int ID { get; set; }
		public string Name { get; set; }
		public bool IsMapBossLevel { get; set; }
		public int StartWaveIndex { get; set; }
		public float LevelDuration { get; set; }
		public float HeroPhaseDecreaseAmount { get; set; }
		public float EnemyPhaseDecreaseAmount { get; set; }
		public string BackgroundMusicName { get; set; }
		public float MusicDelayTime { get; set; }
		public string BackgroundName { get; set; }
		public List<LevelInfo.SceneObject> SceneObjectList { get; set; }
		/// <summary>
		/// Starts empty, so a level whose content gives no waves has a WaveCount of 0.
		/// </summary>
		public List<WaveInfo> Waves { get; set; } = new List<WaveInfo>();

		public int WaveCount
		{
			get { return Waves.Count; }
		}

		/// <summary>
		/// Indexes Waves directly, so an index outside 0..WaveCount-1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public WaveInfo GetWave(int waveIndex)
		{
			return Waves[waveIndex];
		}
	}
}
