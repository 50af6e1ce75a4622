using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class WaveComponent : MonoBehaviour
	{
		public bool IsBossWave { get; set; }
		public bool HasDrop { get; set; }
		public bool SetupWave(WaveInfo waveInfo)
		{
			throw new NotImplementedException();
		}
	}
}
