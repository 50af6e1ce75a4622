/*
 * Stores a character's HP and clamps every write of Value into the range Initialize set.
 */
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A character's HP, kept within min..max.
	/// </summary>
	public class HPPropertyComponent : MonoBehaviour
	{
		private int m_Value;
		private int m_Min;
		private int m_Max;

		public int Value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp(value, m_Min, m_Max); }
		}

		public int Max
		{
			get { return m_Max; }
		}

		public void Initialize(int value, int min, int max)
		{
			m_Min = min;
			m_Max = max;
			// The bounds are set first so this value is clamped to them; before Initialize both
			// are 0, so any write gives 0.
			Value = value;
		}
	}
}
