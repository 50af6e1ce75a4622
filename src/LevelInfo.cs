using System;
using System.Collections.Generic;

namespace GalriVo.Inverse
{
	public class LevelInfo
	{
		public class SceneObject
		{
			public string name;
			public int layer;
		}

		public string Name { get; set; }
		public bool IsMapBossLevel { get; set; }
		public int WaveCount { get; set; }
		public int StartWaveIndex { get; set; }
		public float LevelDuration { get; set; }
		public float HeroPhaseDecreaseAmount { get; set; }
		public float EnemyPhaseDecreaseAmount { get; set; }
		public string BackgroundMusicName { get; set; }
		public float MusicDelayTime { get; set; }
		public string BackgroundName { get; set; }
		public List<LevelInfo.SceneObject> SceneObjectList { get; set; }
		public WaveInfo GetWave(int waveIndex)
		{
			throw new NotImplementedException();
		}
	}
}
