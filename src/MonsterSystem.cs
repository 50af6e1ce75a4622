using System;

namespace GalriVo.Inverse
{
	public class MonsterSystem
	{
		public static MonsterSystem Instance { get; set; }
		public MonsterInfo GetMonsterByID(int monsterID)
		{
			throw new NotImplementedException();
		}
	}
}
