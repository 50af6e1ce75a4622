using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The game's manager objects (StoreSystem and the like), kept alive across scene loads.
	/// </summary>
	public class ManagerList
	{
		private static ManagerList m_Instance;
		public static ManagerList Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new ManagerList();
				}
				return m_Instance;
			}
		}

		static ManagerList()
		{
			EngineLoop.OnReset += () => m_Instance = null;
		}

		private readonly List<GameObject> m_Managers = new List<GameObject>();

		public void AddInToList(GameObject manager)
		{
			m_Managers.RemoveAll(each => each == null);
			if (!m_Managers.Contains(manager))
			{
				Object.DontDestroyOnLoad(manager);
				m_Managers.Add(manager);
			}
		}
	}
}
