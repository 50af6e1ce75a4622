using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Searches the wheel's free sectors: hidden ones on slots with no hero. A search runs from
	/// BeginSearchSector to EndSearchSector, which returns the sectors picked.
	/// </summary>
	public class WheelSectorsManager
	{
		public enum SectorRules
		{
			NotAny = 0,
		}

		private static WheelSectorsManager m_Instance;
		public static WheelSectorsManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new WheelSectorsManager();
				}
				return m_Instance;
			}
		}

		static WheelSectorsManager()
		{
			EngineLoop.OnReset += delegate { m_Instance = null; };
		}

		private List<int> m_CandidateList = new List<int>();
		private List<GameObject> m_ResultList;

		public void BeginSearchSector()
		{
			m_CandidateList.Clear();
			m_ResultList = new List<GameObject>();

			WheelComponent wheel = WheelComponent.Current;
			for (int i = 0; i < wheel.Sectors.Length; ++i)
			{
				if (!wheel.Sectors[i].IsShown && null == wheel.GetHeroCellRotateComponentBySlotIndex(i))
				{
					m_CandidateList.Add(i);
				}
			}
		}

		public void ExcludedSectors(List<int> excludeList)
		{
			if (null != excludeList)
			{
				m_CandidateList.RemoveAll(excludeList.Contains);
			}
		}

		/// <summary>
		/// Picks up to count of the candidates at random. NotAny puts no further rule on them.
		/// </summary>
		public void GetAvailableSectors(int count, WheelSectorsManager.SectorRules rules)
		{
			while (count-- > 0 && m_CandidateList.Count > 0)
			{
				int index = Random.Range(0, m_CandidateList.Count);
				m_ResultList.Add(WheelComponent.Current.Sectors[m_CandidateList[index]].gameObject);
				m_CandidateList.RemoveAt(index);
			}
		}

		public List<GameObject> EndSearchSector(bool flag, object arg)
		{
			return m_ResultList;
		}
	}
}
