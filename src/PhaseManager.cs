using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The battle's phase: the hero phase, while the heroes combine attacks, or the enemy phase.
	/// </summary>
	public class PhaseManager
	{
		private static PhaseManager m_Instance;
		public static PhaseManager Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new PhaseManager();
				}
				return m_Instance;
			}
		}

		static PhaseManager()
		{
			EngineLoop.OnReset += delegate { m_Instance = null; };
		}

		public bool IsHeroPhaseState { get; private set; }

		/// <summary>
		/// Called after each change; the argument tells whether the phase differs from before.
		/// </summary>
		public event Action<bool> PostChangePhaseHandler;

		public void ChangePhase(bool isHeroPhase)
		{
			bool stateChanged = (IsHeroPhaseState != isHeroPhase);
			IsHeroPhaseState = isHeroPhase;

			Debug.Log(isHeroPhase ? "Hero phase" : "Enemy phase");

			if (null != PostChangePhaseHandler)
			{
				PostChangePhaseHandler(stateChanged);
			}
		}
	}
}
