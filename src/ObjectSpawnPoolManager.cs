using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class ObjectSpawnPoolManager
	{
		public static ObjectSpawnPoolManager Instance { get; set; }
		public GameObject SpawnObject(string path, Vector3 position, Quaternion rotation, bool isLocal, Transform parent)
		{
			throw new NotImplementedException();
		}
	}
}
