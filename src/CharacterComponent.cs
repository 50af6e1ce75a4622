using System;
using UnityEngine;

namespace GalriVo.Inverse
{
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
		protected GameObject CachedGameObject { get; set; }
		protected Transform CachedTransform { get; set; }
		public virtual bool IsValid { get; set; }
		public bool IsDead { get; set; }
		public bool IsClone { get; set; }
		public int CurrentHP { get; set; }
		public int MaxHP { get; set; }
		public float CurrentHPRatio { get; set; }
		protected virtual void Awake()
		{
			throw new NotImplementedException();
		}
		protected virtual void Start()
		{
			throw new NotImplementedException();
		}
		public virtual void OnHurt(int amount, bool isCritical, CustomSkillComponent customSkillComponent)
		{
			throw new NotImplementedException();
		}
		public virtual void OnHeal(int amount, bool isCritical, CustomSkillComponent customSkillComponent)
		{
			throw new NotImplementedException();
		}
		public virtual void OnShieldUpdated(int amount, bool isCritical, CustomSkillComponent customSkillComponent)
		{
			throw new NotImplementedException();
		}
		protected void OnDead()
		{
			throw new NotImplementedException();
		}
		public virtual Transform GetEffectGroupTransform()
		{
			throw new NotImplementedException();
		}
		public virtual Transform GetEffectRotationGroupTransform()
		{
			throw new NotImplementedException();
		}
		public virtual CustomSkillComponent[] GetCustomSkillArray()
		{
			throw new NotImplementedException();
		}
		public virtual void FillInCasterFormulaParameter(ref Formula.FormulaParameter parameter, out bool isCritical)
		{
			throw new NotImplementedException();
		}
		protected int GetCurrentMaxHP()
		{
			throw new NotImplementedException();
		}
		protected int GetCurrentMaxSkillPoint()
		{
			throw new NotImplementedException();
		}
		protected virtual int GetBaseMaxHP()
		{
			throw new NotImplementedException();
		}
		protected virtual int GetEquippedMaxHP()
		{
			throw new NotImplementedException();
		}
		protected virtual float GetBaseAttack()
		{
			throw new NotImplementedException();
		}
		protected virtual float GetMaxAttack()
		{
			throw new NotImplementedException();
		}
		protected virtual float GetBaseDefense()
		{
			throw new NotImplementedException();
		}
		protected virtual float GetMaxDefense()
		{
			throw new NotImplementedException();
		}
		protected virtual float GetBaseAbilityPoint()
		{
			throw new NotImplementedException();
		}
		protected virtual float GetMaxAbilityPoint()
		{
			throw new NotImplementedException();
		}
		protected virtual float GetCurrentAbilityPoint()
		{
			throw new NotImplementedException();
		}
		protected virtual int GetBaseMaxSkillPoint()
		{
			throw new NotImplementedException();
		}
		protected virtual int GetEquippedMaxSkillPoint()
		{
			throw new NotImplementedException();
		}
		protected virtual float GetMaxHealingTimes()
		{
			throw new NotImplementedException();
		}
		protected virtual float GetMaxDamageDownRatio()
		{
			throw new NotImplementedException();
		}
		protected virtual void OnApplyBuffDebuffDataFields()
		{
			throw new NotImplementedException();
		}
		protected void TraverseBuffDebuffDataField(BuffDebuffDataField dataField)
		{
			throw new NotImplementedException();
		}
	}
}
