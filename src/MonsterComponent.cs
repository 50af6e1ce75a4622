using Spine.Unity;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A monster of the current wave, set up from its MonsterInfo: stats, skeleton and skill pool.
	/// Its enter and exit states are read from its animation.
	/// </summary>
	[RequireComponent(typeof(MonsterSkillPoolComponent))]
	public class MonsterComponent : CharacterComponent
	{
		[SerializeField]
		private GameObject m_TargetMark = null;

		private MonsterInfo m_MonsterInfo;
		private SpineAnimationController m_AnimationController;
		private bool m_HasEntered;
		private bool m_HasExited;

		/// <summary>
		/// Set up, with its skeleton read.
		/// </summary>
		public bool IsReadyForEnter
		{
			get { return (null != m_MonsterInfo) && (null != m_AnimationController.Skeleton); }
		}

		public bool IsEnteredScene
		{
			get { return m_HasEntered && m_AnimationController.IsEnterAnimationFinished; }
		}

		/// <summary>
		/// True once the exit animation, played on death, has ended.
		/// </summary>
		public bool IsReadyForDrop
		{
			get { return m_HasExited && m_AnimationController.IsExitAnimationFinished; }
		}

		protected override void Awake()
		{
			base.Awake();

			m_AnimationController = GetComponent<SpineAnimationController>();
		}

		public void SetupMonster(MonsterInfo monsterInfo)
		{
			m_MonsterInfo = monsterInfo;
			name = monsterInfo.Name;

			string resourceName = ContentManager.Instance.GetSpineResourceName(ContentManager.Instance.GetIDFromSpineName(monsterInfo.SkeletonData));
			SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
			skeletonAnimation.skeletonDataAsset = new SkeletonDataAsset();
			skeletonAnimation.skeletonDataAsset.skeletonJSON = Resources.Load<TextAsset>(resourceName);
			skeletonAnimation.Initialize(true);
			m_AnimationController.ResetAnimation();

			m_HPComponent.Initialize(GetCurrentMaxHP(), 0, GetCurrentMaxHP());
			GetComponent<MonsterSkillPoolComponent>().SetupSkills(this, monsterInfo.Skills, monsterInfo.SkillInterval);
			m_HasEntered = false;
			m_HasExited = false;
		}

		public void Enter()
		{
			m_HasEntered = true;
			RunAnimation("Enter");
		}

		/// <summary>
		/// A dead monster cannot be marked; unmarking always succeeds.
		/// </summary>
		public bool MarkAsTarget(bool isTarget, bool isForcedTarget)
		{
			if (isTarget && IsDead)
			{
				return false;
			}

			if (null != m_TargetMark)
			{
				m_TargetMark.SetActive(isTarget);
			}
			return true;
		}

		public override void OnHurt(int amount, bool isCritical, CustomSkillComponent customSkillComponent)
		{
			base.OnHurt(amount, isCritical, customSkillComponent);
			TriggerHurt();
		}

		/// <summary>
		/// Handles the HP just lowered: at 0 the monster dies once, is recorded as killed, stops
		/// being the target and plays its exit.
		/// </summary>
		public void TriggerHurt()
		{
			if (IsDead && !m_HasExited)
			{
				m_HasExited = true;
				OnDead();
				MonsterTeamComponent.Current.RecordMonsterGetsKilled(this);
				MonsterTeamComponent.Current.UnTarget(gameObject);
				MarkAsTarget(false, false);
				RunAnimation("Exit");
			}
		}

		public void RunAnimation(string animationName)
		{
			m_AnimationController.PlayAnimation(animationName);
		}

		public void ResetSkillPoolFlags()
		{
			GetComponent<MonsterSkillPoolComponent>().ResetFlags();
		}

		protected override int GetBaseMaxHP()
		{
			return m_MonsterInfo.HP;
		}

		protected override float GetBaseAttack()
		{
			return m_MonsterInfo.Attack;
		}

		protected override float GetBaseDefense()
		{
			return m_MonsterInfo.Defense;
		}

		protected override float GetBaseAbilityPoint()
		{
			return m_MonsterInfo.AbilityPoint;
		}
	}
}
