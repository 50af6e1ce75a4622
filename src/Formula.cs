using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Turns the caster's and target's stats, the skill's rate and the combo attack rate into the
	/// amount a skill deals or restores.
	/// </summary>
	public class Formula
	{
		public struct FormulaParameter
		{
			public float SkillRate;
			public float ComboAttackRate;
			public float CasterAttack;
			public float CasterAbilityPoint;
			public float CasterHealingTimes;
			public float CasterCurrentCriticalDamageTimes;
			public float TargetDefense;
			public float TargetDamageDownRatio;
		}

		/// <summary>
		/// (attack × rate − defense) × critical × combo × (1 − damage down), at least 1.
		/// </summary>
		public static int Damage(FormulaParameter parameter)
		{
			float damage = (parameter.CasterAttack * parameter.SkillRate - parameter.TargetDefense)
				* parameter.CasterCurrentCriticalDamageTimes * parameter.ComboAttackRate * (1.0f - parameter.TargetDamageDownRatio);
			return Mathf.Max(1, Mathf.RoundToInt(damage));
		}

		/// <summary>
		/// Heals and shields: ability point × rate × critical × healing times.
		/// </summary>
		public static int Recovery(FormulaParameter parameter)
		{
			float amount = parameter.CasterAbilityPoint * parameter.SkillRate * parameter.CasterCurrentCriticalDamageTimes * parameter.CasterHealingTimes;
			return Mathf.Max(0, Mathf.RoundToInt(amount));
		}
	}
}
