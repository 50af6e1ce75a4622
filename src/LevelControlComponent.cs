using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class LevelControlComponent : MonoBehaviour
	{
		public static LevelControlComponent Instance { get; set; }
		public bool IsTimeUp { get; set; }
		public void InitLevelData(LevelComponent levelComponent)
		{
			throw new NotImplementedException();
		}
	}
}
