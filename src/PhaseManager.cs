using System;

namespace GalriVo.Inverse
{
	public class PhaseManager
	{
		public static PhaseManager Instance { get; set; }
		public bool IsHeroPhaseState { get; set; }
		public event Action<bool> PostChangePhaseHandler;
	}
}
