
namespace GalriVo.Inverse
{
	/// <summary>
	/// A skill as the content gives it. An equipment sub skill with no Kind is passive: its
	/// EquipmentValue adds to the equipped stat named by Stat.
	/// </summary>
	public class CustomSkillInfo
	{
		public enum SkillKind
		{
			Damage,
			Heal,
			Shield,
			Buff,
		}

		public enum TargetRule
		{
			CurrentTarget,
			AllEnemies,
			AllAllies,
			Self,
			LowestHPAlly,
		}

		public string Name { get; set; }
		public SkillKind? Kind { get; set; }
		public TargetRule Target { get; set; }

		/// <summary>
		/// Scales the caster's attack (damage) or ability point (heal, shield).
		/// </summary>
		public float Rate { get; set; }

		/// <summary>
		/// A buff's stat and amount, and its seconds (0: the whole battle).
		/// </summary>
		public string Stat { get; set; }
		public float Value { get; set; }
		public float Duration { get; set; }

		/// <summary>
		/// Above 0, the skill triggers only while a target's HP ratio is below it.
		/// </summary>
		public float ConditionHPRatio { get; set; }

		/// <summary>
		/// The effect spawned on each target.
		/// </summary>
		public string Effect { get; set; }

		public float EquipmentValue { get; set; }
		public string Description { get; set; }
	}
}
