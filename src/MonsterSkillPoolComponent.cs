using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A monster's skills, cast in turn at the heroes, one every MonsterInfo.SkillInterval seconds
	/// of play once the monster has entered the scene.
	/// </summary>
	public class MonsterSkillPoolComponent : MonoBehaviour
	{
		private MonsterComponent m_Owner;
		private List<CustomSkillComponent> m_SkillList = new List<CustomSkillComponent>();
		private int m_NextSkillIndex;
		private float m_ChargeTime;
		private float m_SkillInterval;

		public void SetupSkills(MonsterComponent owner, List<CustomSkillInfo> skillInfoList, float skillInterval)
		{
			foreach (CustomSkillComponent skill in m_SkillList)
			{
				Destroy(skill);
			}
			m_SkillList.Clear();

			m_Owner = owner;
			m_SkillInterval = skillInterval;
			foreach (CustomSkillInfo skillInfo in skillInfoList)
			{
				CustomSkillComponent skill = gameObject.AddComponent<CustomSkillComponent>();
				skill.SetupSkill(owner, skillInfo);
				m_SkillList.Add(skill);
			}
			ResetFlags();
		}

		void Update()
		{
			if ((m_SkillList.Count == 0) || m_Owner.IsDead || !m_Owner.IsEnteredScene
				|| !GamePlaySettings.Instance.IsGameStarted || GamePlaySettings.Instance.IsGamePaused
				|| m_SkillList[m_NextSkillIndex].PhaseSwitching)
			{
				return;
			}

			m_ChargeTime += Time.deltaTime;
			if (m_ChargeTime >= m_SkillInterval)
			{
				m_ChargeTime = 0.0f;
				m_Owner.RunAnimation("Cast");
				m_Owner.RunAnimation("idle_add");
				m_SkillList[m_NextSkillIndex].Cast();
				m_NextSkillIndex = (m_NextSkillIndex + 1) % m_SkillList.Count;
			}
		}

		/// <summary>
		/// Drops the charge of the skill about to be cast; it starts charging again.
		/// </summary>
		public void InterruptSkills()
		{
			m_ChargeTime = 0.0f;
		}

		/// <summary>
		/// Starts the pool again from its first skill.
		/// </summary>
		public void ResetFlags()
		{
			m_NextSkillIndex = 0;
			m_ChargeTime = 0.0f;
		}
	}
}
