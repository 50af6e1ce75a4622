using System;

namespace GalriVo.Inverse
{
	public class WaveInfo
	{
		public class Monster
		{
			public int ID { get; set; }
		}

		public int WaveMonsterCount { get; set; }
		public WaveInfo.Monster GetMonster(int index)
		{
			throw new NotImplementedException();
		}
	}
}
