using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class CustomSkillComponent : MonoBehaviour
	{
		public enum SkillType
		{
			NormalAttackSkill = 0,
			LeaderSkill = 1,
			EquipmentSkill = 2,
		}

		public CustomSkillComponent.SkillType SkillTypeObject { get; set; }
		public bool PhaseSwitching { get; set; }
		public void SetupSkill(CharacterComponent owner, CustomSkillInfo skillInfo)
		{
			throw new NotImplementedException();
		}
		public void LateSetupSkill()
		{
			throw new NotImplementedException();
		}
		public bool CheckTriggerCondition()
		{
			throw new NotImplementedException();
		}
		public void PrepareCast()
		{
			throw new NotImplementedException();
		}
		public void Cast()
		{
			throw new NotImplementedException();
		}
		public void ShowIndicator()
		{
			throw new NotImplementedException();
		}
		public void HideIndicator()
		{
			throw new NotImplementedException();
		}
	}
}
