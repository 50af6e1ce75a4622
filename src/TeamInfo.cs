using System;
using System.Collections.Generic;

namespace GalriVo.Inverse
{
	public class TeamInfo
	{
		public class MemberInfo
		{
			public HeroInfo Info { get; set; }
			public ClassInfo CurrentClassInfo { get; set; }
			public CustomSkillInfo ActiveSkillInfo { get; set; }
			public CustomSkillInfo FallbackActiveSkillInfo { get; set; }
			public CustomSkillInfo LeaderSkillInfo { get; set; }
			public EquipmentInfo GetEquipment(int index)
			{
				throw new NotImplementedException();
			}
			public List<CustomSkillInfo> GetAllEquipmentSkillList()
			{
				throw new NotImplementedException();
			}
			public string IconImageName { get; set; }
			public string HurtImageName { get; set; }
			public string ActiveSkillImageName { get; set; }
			public int HP { get; set; }
			public int EquippedHP { get; set; }
			public int Attack { get; set; }
			public int EquippedAttack { get; set; }
			public int Defense { get; set; }
			public int EquippedDefense { get; set; }
			public int AbilityPoint { get; set; }
			public int EquippedAbilityPoint { get; set; }
			public int MaxSkillPoint { get; set; }
			public int EquippedSkillPoint { get; set; }
			public float EquippedHealingTimes { get; set; }
			public float EquippedDamageDownRatio { get; set; }
			public float CriticalRate { get; set; }
			public float EquippedCriticalRate { get; set; }
			public float CriticalDamageTimes { get; set; }
			public float EquippedCriticalDamageTimes { get; set; }
		}

		public TeamInfo.MemberInfo[] TeamMemberArray { get; set; }
		public TeamInfo.MemberInfo GetMemberInfoByMemberIndex(int index)
		{
			throw new NotImplementedException();
		}
		public void ComposeTeamListSchema(ref TeamListSchema schema, bool flag)
		{
			throw new NotImplementedException();
		}
	}
}
