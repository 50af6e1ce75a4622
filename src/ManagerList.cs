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

		public void AddInToList(GameObject manager)
		{
			Object.DontDestroyOnLoad(manager);
		}
	}
}
