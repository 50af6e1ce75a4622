using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A hero's skill point meter. It fills from attacks, hits taken and team attacks (gains from
	/// GameConfig) and allows the active skill when full.
	/// </summary>
	public class SkillPointPropertyComponent : MonoBehaviour
	{
		private int m_Value;
		private int m_Min;
		private int m_Max;

		public int Value
		{
			get { return m_Value; }
		}

		/// <summary>
		/// While paused (a dead hero) the meter gains nothing and cannot cast.
		/// </summary>
		public bool Pause { get; set; }

		public IndicatorBarComponent IndicatorComponent { get; set; }
		public Animator SkillFullEffect { get; set; }
		public ParticleSystem SkillReadyParticle { get; set; }

		public void Initialize(int value, int min, int max)
		{
			m_Min = min;
			m_Max = max;
			SetValue(value);
		}

		public bool CanCast()
		{
			return !Pause && (m_Value >= m_Max);
		}

		public void Cast()
		{
			SetValue(m_Min);
		}

		public void Attack()
		{
			Gain(GameConfig.Instance.Config.SkillPointGainOnAttack);
		}

		/// <summary>
		/// The gain is per 100 damage, rounded up: with a gain of 1, 250 damage gives 3.
		/// </summary>
		public void BeAttacked(int damage)
		{
			Gain(Mathf.CeilToInt(damage * GameConfig.Instance.Config.SkillPointGainOnBeAttacked / 100.0f));
		}

		/// <summary>
		/// The gain is per other hero in the batch; a hero attacking alone gains nothing here.
		/// </summary>
		public void TeamAttackBonus(int count)
		{
			Gain(GameConfig.Instance.Config.SkillPointGainOnTeamAttack * (count - 1));
		}

		private void Gain(int amount)
		{
			if (!Pause && !GamePlaySettings.Instance.IsHeroATBPaused && amount > 0)
			{
				SetValue(m_Value + amount);
			}
		}

		private void SetValue(int value)
		{
			m_Value = Mathf.Clamp(value, m_Min, m_Max);
			bool isFull = (m_Value >= m_Max);

			if (null != IndicatorComponent)
			{
				IndicatorComponent.SetRatio((m_Max > m_Min) ? ((m_Value - m_Min) / (float)(m_Max - m_Min)) : 1.0f);
			}

			if (null != SkillFullEffect)
			{
				SkillFullEffect.gameObject.SetActive(isFull);
			}

			if (null != SkillReadyParticle)
			{
				if (isFull)
				{
					SkillReadyParticle.Play();
				}
				else
				{
					SkillReadyParticle.Stop();
				}
			}
		}
	}
}
