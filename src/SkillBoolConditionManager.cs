using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Named true/false conditions that last until the next wave's set-up clears them.
	/// </summary>
	public static class SkillBoolConditionManager
	{
		private static readonly Dictionary<string, bool> m_Conditions = new Dictionary<string, bool>();

		static SkillBoolConditionManager()
		{
			EngineLoop.OnReset += ClearCondition;
		}

		public static void SetCondition(string name, bool value)
		{
			m_Conditions[name] = value;
		}

		/// <summary>
		/// A condition never set, or cleared since, is false.
		/// </summary>
		public static bool GetCondition(string name)
		{
			bool value;
			return m_Conditions.TryGetValue(name, out value) && value;
		}

		public static void ClearCondition()
		{
			m_Conditions.Clear();
		}
	}
}
