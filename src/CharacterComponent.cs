using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A fighter of either side: its HP (the HPPropertyComponent beside it), shield, stats, buffs
	/// and skills. Heroes and monsters derive from it and give the stats.
	/// </summary>
	[RequireComponent(typeof(HPPropertyComponent))]
	public class CharacterComponent : MonoBehaviour
	{
		protected bool m_IsHero;
		protected HPPropertyComponent m_HPComponent;
		protected SkillPointPropertyComponent m_SkillPointComponent;
		protected int? m_CachedBaseMaxHP;
		protected float? m_CachedBaseAttack;
		protected float? m_CachedMaxAttack;
		protected float? m_CachedBaseDefense;
		protected float? m_CachedMaxDefense;
		protected float? m_CachedBaseAbilityPoint;
		protected float? m_CachedMaxAbilityPoint;
		protected int? m_CachedBaseMaxSkillPoint;

		protected GameObject CachedGameObject { get; private set; }
		protected Transform CachedTransform { get; private set; }

		public virtual bool IsValid
		{
			get { return null != m_HPComponent; }
		}

		public bool IsDead
		{
			get { return CurrentHP <= 0; }
		}

		/// <summary>
		/// Set by the wheel on a hero copied into another slot.
		/// </summary>
		public bool IsClone { get; set; }

		public int CurrentHP
		{
			get { return m_HPComponent.Value; }
			set { m_HPComponent.Value = value; }
		}

		public int MaxHP
		{
			get { return m_HPComponent.Max; }
		}

		public float CurrentHPRatio
		{
			get { return (MaxHP > 0) ? (CurrentHP / (float)MaxHP) : 0.0f; }
		}

		/// <summary>
		/// Absorbs damage before HP does.
		/// </summary>
		public int ShieldHP { get; set; }

		protected virtual void Awake()
		{
			CachedGameObject = gameObject;
			CachedTransform = transform;
			m_HPComponent = GetComponent<HPPropertyComponent>();
		}

		protected virtual void Start()
		{
			OnApplyBuffDebuffDataFields();
		}

		public virtual void OnHurt(int amount, bool isCritical, CustomSkillComponent customSkillComponent)
		{
			int absorbed = Mathf.Clamp(amount, 0, ShieldHP);
			ShieldHP -= absorbed;
			CurrentHP -= Mathf.Max(0, amount - absorbed);
		}

		public virtual void OnHeal(int amount, bool isCritical, CustomSkillComponent customSkillComponent)
		{
			CurrentHP += Mathf.Max(0, amount);
		}

		/// <summary>
		/// Called after the shield has grown by amount.
		/// </summary>
		public virtual void OnShieldUpdated(int amount, bool isCritical, CustomSkillComponent customSkillComponent)
		{
		}

		protected void OnDead()
		{
			CurrentHP = 0;
			ShieldHP = 0;
			Debug.Log(name + " is dead");
		}

		public virtual Transform GetEffectGroupTransform()
		{
			return CachedTransform;
		}

		public virtual Transform GetEffectRotationGroupTransform()
		{
			return CachedTransform;
		}

		public virtual CustomSkillComponent[] GetCustomSkillArray()
		{
			return GetComponents<CustomSkillComponent>();
		}

		/// <summary>
		/// Only a hero's attacks get the combo attack rate.
		/// </summary>
		public virtual void FillInCasterFormulaParameter(ref Formula.FormulaParameter parameter, out bool isCritical)
		{
			isCritical = false;
			parameter.CasterAttack = GetMaxAttack();
			parameter.CasterAbilityPoint = GetCurrentAbilityPoint();
			parameter.CasterHealingTimes = GetMaxHealingTimes();
			parameter.CasterCurrentCriticalDamageTimes = 1.0f;
			parameter.ComboAttackRate = m_IsHero ? ComboManager.Instance.GetAttackRate(ComboManager.Instance.CurrentComboCount) : 1.0f;
		}

		public void FillInTargetFormulaParameter(ref Formula.FormulaParameter parameter)
		{
			parameter.TargetDefense = GetMaxDefense();
			parameter.TargetDamageDownRatio = GetMaxDamageDownRatio();
		}

		protected int GetCurrentMaxHP()
		{
			return GetBaseMaxHP() + GetEquippedMaxHP();
		}

		protected int GetCurrentMaxSkillPoint()
		{
			return GetBaseMaxSkillPoint() + GetEquippedMaxSkillPoint();
		}

		// A character without equipment: the base getters are the subclass's, the max ones equal
		// them and the equipped ones add nothing.
		protected virtual int GetBaseMaxHP()
		{
			return 0;
		}

		protected virtual int GetEquippedMaxHP()
		{
			return 0;
		}

		protected virtual float GetBaseAttack()
		{
			return 0.0f;
		}

		protected virtual float GetMaxAttack()
		{
			return GetBaseAttack();
		}

		protected virtual float GetBaseDefense()
		{
			return 0.0f;
		}

		protected virtual float GetMaxDefense()
		{
			return GetBaseDefense();
		}

		protected virtual float GetBaseAbilityPoint()
		{
			return 0.0f;
		}

		protected virtual float GetMaxAbilityPoint()
		{
			return GetBaseAbilityPoint();
		}

		protected virtual float GetCurrentAbilityPoint()
		{
			return GetMaxAbilityPoint();
		}

		protected virtual int GetBaseMaxSkillPoint()
		{
			return 0;
		}

		protected virtual int GetEquippedMaxSkillPoint()
		{
			return 0;
		}

		/// <summary>
		/// A multiplier of heals and shields given.
		/// </summary>
		protected virtual float GetMaxHealingTimes()
		{
			return 1.0f;
		}

		/// <summary>
		/// The share of damage taken that is taken off.
		/// </summary>
		protected virtual float GetMaxDamageDownRatio()
		{
			return 0.0f;
		}

		/// <summary>
		/// Gathers the buff totals again; sent by CharacterBuffDebuffComponent when one is added or
		/// removed.
		/// </summary>
		protected virtual void OnApplyBuffDebuffDataFields()
		{
		}

		protected void TraverseBuffDebuffDataField(BuffDebuffDataField dataField)
		{
			CharacterBuffDebuffComponent[] buffDebuffArray = GetComponents<CharacterBuffDebuffComponent>();
			for (int i = 0; i < buffDebuffArray.Length; ++i)
			{
				if (!buffDebuffArray[i].IsRemoved && (buffDebuffArray[i].Stat == dataField.Stat))
				{
					dataField.Add(buffDebuffArray[i].Value);
				}
			}
		}
	}
}
