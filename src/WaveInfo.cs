using System.Collections.Generic;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A wave of a level: its monsters by ID, whether it is the boss wave and whether it drops.
	/// </summary>
	public class WaveInfo
	{
		public class Monster
		{
			public int ID { get; set; }
		}

		public bool IsBossWave { get; set; }
		public bool HasDrop { get; set; }
		public List<WaveInfo.Monster> Monsters { get; set; } = new List<WaveInfo.Monster>();

		public int WaveMonsterCount
		{
			get { return Monsters.Count; }
		}

		public WaveInfo.Monster GetMonster(int index)
		{
			return Monsters[index];
		}
	}
}
