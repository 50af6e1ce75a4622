using System;

namespace GalriVo.Inverse
{
	public class LevelSystem
	{
		public static LevelSystem Instance { get; set; }
		public LevelInfo CurrentLevel { get; set; }
		public int LevelID { get; set; }
		public void UpdateComboRecords(int comboCount)
		{
			throw new NotImplementedException();
		}
	}
}
