using System.IO;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Spawns objects by prefab path; a path with no prefab gives a blank placeholder object
	/// named after it (art is not shipped).
	/// </summary>
	public class ObjectSpawnPoolManager
	{
		private static ObjectSpawnPoolManager m_Instance;
		public static ObjectSpawnPoolManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new ObjectSpawnPoolManager();
				}
				return m_Instance;
			}
		}

		public GameObject SpawnObject(string path, Vector3 position, Quaternion rotation, bool isLocal, Transform parent)
		{
			GameObject prefab = Resources.Load<GameObject>(path);
			GameObject spawned = (null != prefab) ? Object.Instantiate(prefab) : new GameObject(Path.GetFileName(path));
			spawned.transform.SetParent(parent, false);
			if (isLocal)
			{
				spawned.transform.localPosition = position;
				spawned.transform.localRotation = rotation;
			}
			else
			{
				spawned.transform.position = position;
				spawned.transform.rotation = rotation;
			}
			return spawned;
		}
	}
}
