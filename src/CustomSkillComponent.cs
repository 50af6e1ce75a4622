using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// One skill of a character: damage, heal, shield or buff, cast on the targets its rule picks.
	/// A hero's enemies are the living monsters and its allies the hero team; a monster's are the
	/// other way round.
	/// </summary>
	public class CustomSkillComponent : MonoBehaviour
	{
		/// <summary>
		/// 0 is left for the skills that get no type (active, fallback and conditional skills).
		/// </summary>
		public enum SkillType
		{
			NormalAttackSkill = 1,
			LeaderSkill = 2,
			EquipmentSkill = 3,
		}

		private const string m_IndicatorName = "SkillIndicator";

		private CharacterComponent m_Owner;
		private CustomSkillInfo m_SkillInfo;
		private List<CharacterComponent> m_Allies;
		private List<CharacterComponent> m_PreparedTargets = new List<CharacterComponent>();
		private List<GameObject> m_Indicators = new List<GameObject>();

		public CustomSkillComponent.SkillType SkillTypeObject { get; set; }

		/// <summary>
		/// Set while the phase changes; the skill neither triggers nor casts.
		/// </summary>
		public bool PhaseSwitching { get; set; }

		public CustomSkillInfo SkillInfo
		{
			get { return m_SkillInfo; }
		}

		public void SetupSkill(CharacterComponent owner, CustomSkillInfo skillInfo)
		{
			m_Owner = owner;
			m_SkillInfo = skillInfo;
		}

		/// <summary>
		/// Keeps the owner's team as set up now; until then the team is looked up at each cast.
		/// </summary>
		public void LateSetupSkill()
		{
			m_Allies = GetAllies();
		}

		public bool CheckTriggerCondition()
		{
			if (PhaseSwitching)
			{
				return false;
			}

			List<CharacterComponent> targets = GetTargets();
			return (targets.Count > 0)
				&& ((m_SkillInfo.ConditionHPRatio <= 0) || targets.Exists(target => target.CurrentHPRatio < m_SkillInfo.ConditionHPRatio));
		}

		public void PrepareCast()
		{
			m_PreparedTargets = GetTargets();
		}

		/// <summary>
		/// Marks each target prepared by PrepareCast under its effect group.
		/// </summary>
		public void ShowIndicator()
		{
			HideIndicator();
			foreach (CharacterComponent target in m_PreparedTargets)
			{
				GameObject indicator = new GameObject(m_IndicatorName);
				indicator.transform.SetParent(target.GetEffectGroupTransform(), false);
				m_Indicators.Add(indicator);
			}
		}

		public void HideIndicator()
		{
			foreach (GameObject indicator in m_Indicators)
			{
				Destroy(indicator);
			}
			m_Indicators.Clear();
		}

		public void Cast()
		{
			if (PhaseSwitching)
			{
				return;
			}

			List<string> results = new List<string>();
			foreach (CharacterComponent target in GetTargets())
			{
				Formula.FormulaParameter parameter = new Formula.FormulaParameter();
				parameter.SkillRate = m_SkillInfo.Rate;
				bool isCritical;
				m_Owner.FillInCasterFormulaParameter(ref parameter, out isCritical);
				target.FillInTargetFormulaParameter(ref parameter);

				string result = CastOn(target, parameter, isCritical);
				results.Add(string.Format("{0} {1} ({2}/{3})", target.name, result, target.CurrentHP, target.MaxHP));

				if (!string.IsNullOrEmpty(m_SkillInfo.Effect))
				{
					BattleEffectManager.Instance.SpawnAutoRecycledEffect(m_SkillInfo.Effect, Vector3.zero, true, target.transform);
				}

				if (isCritical && (SkillTypeObject == SkillType.NormalAttackSkill) && (m_Owner is HeroComponent))
				{
					((HeroComponent)m_Owner).HandleNormalAttackCritical();
				}
			}

			Debug.Log(string.Format("{0} casts {1}: {2}", m_Owner.name, m_SkillInfo.Name, string.Join(", ", results)));
		}

		private string CastOn(CharacterComponent target, Formula.FormulaParameter parameter, bool isCritical)
		{
			int amount = 0;
			string mark = isCritical ? "!" : string.Empty;
			switch (m_SkillInfo.Kind)
			{
				case CustomSkillInfo.SkillKind.Damage:
					amount = Formula.Damage(parameter);
					target.OnHurt(amount, isCritical, this);
					return "-" + amount + mark;
				case CustomSkillInfo.SkillKind.Heal:
					amount = Formula.Recovery(parameter);
					target.OnHeal(amount, isCritical, this);
					return "+" + amount + mark;
				case CustomSkillInfo.SkillKind.Shield:
					amount = Formula.Recovery(parameter);
					target.ShieldHP += amount;
					target.OnShieldUpdated(amount, isCritical, this);
					return "shield " + amount + mark;
				case CustomSkillInfo.SkillKind.Buff:
					target.gameObject.AddComponent<CharacterBuffDebuffComponent>().Setup(m_SkillInfo.Stat, m_SkillInfo.Value, m_SkillInfo.Duration);
					return m_SkillInfo.Stat + " " + m_SkillInfo.Value;
			}
			return string.Empty;
		}

		/// <summary>
		/// The living targets of the skill's rule.
		/// </summary>
		private List<CharacterComponent> GetTargets()
		{
			List<CharacterComponent> targets = new List<CharacterComponent>();
			List<CharacterComponent> allies = GetAllies().FindAll(ally => (null != ally) && !ally.IsDead);
			switch (m_SkillInfo.Target)
			{
				case CustomSkillInfo.TargetRule.CurrentTarget:
					CharacterComponent target = GetCurrentTarget();
					if ((null != target) && !target.IsDead)
					{
						targets.Add(target);
					}
					break;
				case CustomSkillInfo.TargetRule.AllEnemies:
					targets.AddRange(GetEnemies());
					break;
				case CustomSkillInfo.TargetRule.AllAllies:
					targets.AddRange(allies);
					break;
				case CustomSkillInfo.TargetRule.Self:
					if (!m_Owner.IsDead)
					{
						targets.Add(m_Owner);
					}
					break;
				case CustomSkillInfo.TargetRule.LowestHPAlly:
					allies.Sort((lhs, rhs) => lhs.CurrentHPRatio.CompareTo(rhs.CurrentHPRatio));
					if (allies.Count > 0)
					{
						targets.Add(allies[0]);
					}
					break;
			}
			return targets;
		}

		private List<CharacterComponent> GetAllies()
		{
			if (null != m_Allies)
			{
				return m_Allies;
			}
			return m_Owner is HeroComponent ? HeroTeamComponent.Current.GetAllCharacters() : MonsterTeamComponent.Current.CharacterComponentList;
		}

		private List<CharacterComponent> GetEnemies()
		{
			return m_Owner is HeroComponent ? MonsterTeamComponent.Current.GetAliveCharacters() : HeroTeamComponent.Current.GetAlivedCharacters(true);
		}

		/// <summary>
		/// A hero's current target is the hero team's; a monster's is a random living hero.
		/// </summary>
		private CharacterComponent GetCurrentTarget()
		{
			if (m_Owner is HeroComponent)
			{
				return HeroTeamComponent.Current.GetCurrentTarget();
			}

			List<CharacterComponent> enemies = GetEnemies();
			return (enemies.Count > 0) ? enemies[Random.Range(0, enemies.Count)] : null;
		}
	}
}
