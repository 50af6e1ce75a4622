using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The monsters of Content/Monster.json.
	/// </summary>
	public class MonsterSystem
	{
		private static MonsterSystem m_Instance;
		public static MonsterSystem Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new MonsterSystem();
				}
				return m_Instance;
			}
		}

		static MonsterSystem()
		{
			EngineLoop.OnReset += delegate { m_Instance = null; };
		}

		private List<MonsterInfo> m_MonsterList = ContentManager.LoadContent<List<MonsterInfo>>("Monster");

		/// <summary>
		/// Null when the content has no such monster.
		/// </summary>
		public MonsterInfo GetMonsterByID(int monsterID)
		{
			return m_MonsterList.Find(monster => monster.ID == monsterID);
		}
	}
}
