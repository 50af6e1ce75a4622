using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The battle's phase: the hero phase, while the heroes combine attacks, or the enemy phase.
	/// It goes with its scene, and its listeners with it.
	/// </summary>
	public class PhaseManager : MonoBehaviour
	{
		private static PhaseManager m_Instance;
		public static PhaseManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = FindObjectOfType<PhaseManager>();
					if (m_Instance == null)
					{
						m_Instance = new GameObject("PhaseManager").AddComponent<PhaseManager>();
					}
				}
				return m_Instance;
			}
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
