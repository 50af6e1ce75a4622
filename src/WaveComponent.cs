using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The wave being played: spawns its monsters under this object, in a row, and registers them
	/// with the monster team in place of the last wave's.
	/// </summary>
	public class WaveComponent : MonoBehaviour
	{
		private const string m_MonsterPrefabPath = "Prefabs/Monster";

		private const float m_MonsterSpacing = 2.0f;

		private WaveInfo m_WaveInfo = null;

		private List<MonsterComponent> m_MonsterList = new List<MonsterComponent>();

		public bool IsBossWave
		{
			get { return null != m_WaveInfo && m_WaveInfo.IsBossWave; }
		}

		public bool HasDrop
		{
			get { return null != m_WaveInfo && m_WaveInfo.HasDrop; }
		}

		/// <summary>
		/// False when the wave has no monster that the monster content holds.
		/// </summary>
		public bool SetupWave(WaveInfo waveInfo)
		{
			MonsterTeamComponent monsterTeam = MonsterTeamComponent.Current;
			monsterTeam.IsAllMonsterSetup = false;
			foreach (MonsterComponent monster in m_MonsterList)
			{
				monsterTeam.RemoveMonsterReference(monster);
				Destroy(monster.gameObject);
			}
			m_MonsterList.Clear();

			m_WaveInfo = waveInfo;
			for (int i = 0; null != waveInfo && i < waveInfo.WaveMonsterCount; ++i)
			{
				MonsterInfo monsterInfo = MonsterSystem.Instance.GetMonsterByID(waveInfo.GetMonster(i).ID);
				if (null != monsterInfo)
				{
					Vector3 position = new Vector3((i - (waveInfo.WaveMonsterCount - 1) * 0.5f) * m_MonsterSpacing, 0.0f, 0.0f);
					GameObject monsterObject = ObjectSpawnPoolManager.Instance.SpawnObject(m_MonsterPrefabPath, position, Quaternion.identity, true, transform);
					MonsterComponent monster = monsterObject.GetComponent<MonsterComponent>();
					monster.SetupMonster(monsterInfo);
					monsterTeam.AddMonstersReference(monster);
					m_MonsterList.Add(monster);
				}
			}
			monsterTeam.IsAllMonsterSetup = true;

			return m_MonsterList.Count > 0;
		}
	}
}
