using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalriVo.Inverse
{
	/// <summary>
	/// One of the player's teams, as Content/Team.json gives it.
	/// </summary>
	public class TeamInfo
	{
		/// <summary>
		/// A hero in the team: the hero, its class, skills, images, stats and equipment.
		/// </summary>
		public class MemberInfo
		{
			[JsonProperty("Equipment")]
			private List<EquipmentInfo> m_EquipmentList = new List<EquipmentInfo>();

			public HeroInfo Info { get; set; }
			public ClassInfo CurrentClassInfo { get; set; }
			public CustomSkillInfo ActiveSkillInfo { get; set; }
			public CustomSkillInfo FallbackActiveSkillInfo { get; set; }
			public CustomSkillInfo LeaderSkillInfo { get; set; }

			public EquipmentInfo GetEquipment(int index)
			{
				return (index >= 0 && index < m_EquipmentList.Count) ? m_EquipmentList[index] : null;
			}

			/// <summary>
			/// The equipment's sub skills that are cast; the passive ones add to the equipped stats.
			/// </summary>
			public List<CustomSkillInfo> GetAllEquipmentSkillList()
			{
				List<CustomSkillInfo> skillList = new List<CustomSkillInfo>();
				foreach (EquipmentInfo equipment in m_EquipmentList)
				{
					skillList.AddRange(equipment.SubSkillList.FindAll(skill => null != skill.Kind));
				}
				return skillList;
			}

			public string IconImageName { get; set; }
			public string HurtImageName { get; set; }
			public string ActiveSkillImageName { get; set; }
			public int HP { get; set; }
			public int Attack { get; set; }
			public int Defense { get; set; }
			public int AbilityPoint { get; set; }
			public int MaxSkillPoint { get; set; }
			public float CriticalRate { get; set; }
			public float CriticalDamageTimes { get; set; }

			public int EquippedHP
			{
				get { return SumEquipment(equipment => equipment.GetMaxHp()); }
			}

			public int EquippedAttack
			{
				get { return SumEquipment(equipment => equipment.GetAttack()); }
			}

			public int EquippedDefense
			{
				get { return SumEquipment(equipment => equipment.GetDefense()); }
			}

			public int EquippedAbilityPoint
			{
				get { return SumEquipment(equipment => equipment.GetSkillPower()); }
			}

			public int EquippedSkillPoint
			{
				get { return (int)SumPassiveSkills("SkillPoint"); }
			}

			// The passive rates are percentages in the content: 10 gives 0.1.
			public float EquippedHealingTimes
			{
				get { return SumPassiveSkills("HealingTimes") / 100.0f; }
			}

			public float EquippedDamageDownRatio
			{
				get { return SumPassiveSkills("DamageDownRatio") / 100.0f; }
			}

			public float EquippedCriticalRate
			{
				get { return SumPassiveSkills("CriticalRate") / 100.0f; }
			}

			public float EquippedCriticalDamageTimes
			{
				get { return SumPassiveSkills("CriticalDamageTimes") / 100.0f; }
			}

			private int SumEquipment(Func<EquipmentInfo, int> stat)
			{
				int sum = 0;
				foreach (EquipmentInfo equipment in m_EquipmentList)
				{
					sum += stat(equipment);
				}
				return sum;
			}

			private float SumPassiveSkills(string stat)
			{
				float sum = 0.0f;
				foreach (EquipmentInfo equipment in m_EquipmentList)
				{
					foreach (CustomSkillInfo skill in equipment.SubSkillList)
					{
						if ((null == skill.Kind) && (skill.Stat == stat))
						{
							sum += skill.EquipmentValue;
						}
					}
				}
				return sum;
			}
		}

		public TeamInfo.MemberInfo[] TeamMemberArray { get; set; }

		/// <summary>
		/// Null for an index outside the team.
		/// </summary>
		public TeamInfo.MemberInfo GetMemberInfoByMemberIndex(int index)
		{
			return (null != TeamMemberArray && index >= 0 && index < TeamMemberArray.Length) ? TeamMemberArray[index] : null;
		}

		/// <summary>
		/// Writes the team's heroes, in member order, for the server; with their classes when
		/// withClasses.
		/// </summary>
		public void ComposeTeamListSchema(ref TeamListSchema schema, bool withClasses)
		{
			foreach (TeamInfo.MemberInfo member in TeamMemberArray)
			{
				schema.HeroItemIDList.Add(member.Info.ItemID);
				if (withClasses)
				{
					schema.ClassItemIDList.Add(member.CurrentClassInfo.ItemID);
				}
			}
		}
	}
}
