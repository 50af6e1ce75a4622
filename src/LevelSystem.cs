using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The level being played, looked up by LevelID in the level content, and the player's combo
	/// record.
	/// </summary>
	public class LevelSystem
	{
		private static LevelSystem m_Instance;
		public static LevelSystem Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new LevelSystem();
				}
				return m_Instance;
			}
		}

		static LevelSystem()
		{
			EngineLoop.OnReset += delegate { m_Instance = null; };
		}

		private List<LevelInfo> m_LevelList = ContentManager.LoadContent<List<LevelInfo>>("Levels");

		public int LevelID { get; set; }

		/// <summary>
		/// Null when the content has no level of LevelID.
		/// </summary>
		public LevelInfo CurrentLevel
		{
			get { return m_LevelList.Find(each => each.ID == LevelID); }
		}

		/// <summary>
		/// The highest combo count reached.
		/// </summary>
		public int MaxComboCount { get; private set; }

		public void UpdateComboRecords(int comboCount)
		{
			if (comboCount > MaxComboCount)
			{
				MaxComboCount = comboCount;
			}
		}
	}
}
