/*
 * Runs one hero slot in battle as a Unity component built from a TeamInfo.MemberInfo. SetupHero
 * clears stale skills and cached stats, joins HeroTeamComponent.Current, builds the skill-point
 * component, loads the icons, fills HP and skill points, and adds one CustomSkillComponent per
 * skill. LateSetupSkill then finishes the skills that SetupHero created. Damage, heal and shield
 * callbacks show floating numbers, flash or shake the head icon, feed the skill-point component
 * and keep the low-HP notice current. Stat getters cache member stats on first use and scale them
 * by the handicap fields, while buff and debuff sums are rebuilt on their own and added on every
 * read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;


namespace GalriVo.Inverse
{
    /// <summary>
    /// Hero version of CharacterComponent. Most stat getters below dereference m_MemberInfo without
    /// a null check, so they may only be used after SetupHero has succeeded.
    /// </summary>
    [AddComponentMenu("Inverse/GamePlay/HeroComponent")]
    public class HeroComponent : CharacterComponent
    {
        /// <summary>
        /// Commands passed to TriggerCommand. Only DirectAttack has a case there, so Unknown and
        /// Heal fall through the switch and do nothing.
        /// </summary>
        public enum TriggerableCommand
        {
            Unknown,

            DirectAttack,
            Heal,
        }

        /// <summary>
        /// Seconds waited after each cast in TriggerConditionalAttackInternal, including the last
        /// one.
        /// </summary>
        public const float ConditionalAttackInterval = 0.3f;

        public static string Prefix = "Slot_";

        public float AttackEffectTime = 0.1f;

        /// <summary>
        /// Set only by a successful SetupHero and cleared by a failed one. IsValid, the stat
        /// getters and the skill setup all read it.
        /// </summary>
        protected TeamInfo.MemberInfo m_MemberInfo;
        /// <summary>
        /// Taken from memberInfo.Info. It is assigned after the icon loads have started, and Name
        /// and GUID fall back to empty or 0 while it is null.
        /// </summary>
        protected HeroInfo m_HeroInfo;

        [HideInInspector]
        public ParticleSystem ReviveEffect = null;

        /// <summary>
        /// Its alpha is set to 1 in ShakeStart and faded to 0 over m_ShakeDurationOffset in
        /// ShakeComplete.
        /// </summary>
        [SerializeField]
        private Image m_HitLight;
        [SerializeField]
        private Image m_HeadIcon = null;
        [SerializeField]
        private Sprite m_HeadIconSprite = null;
        /// <summary>
        /// Filled by the first icon load in SetupHero or by ApplyHeroIcons. UpdateHeroUI shows it
        /// while dead, and ChangeHurtIcon shows it briefly after damage.
        /// </summary>
        [SerializeField]
        private Sprite m_HurtSprite = null;

        /// <summary>
        /// These skill-point UI references are handed to the new skill-point component in
        /// SetupSkillPoint.
        /// </summary>
        [SerializeField]
        private Image m_SkillPointImage = null;
        [SerializeField]
        private IndicatorBarComponent m_SkillPointBarComponent = null;
        [SerializeField]
        private Animator m_SkillPointFullEffect = null;
        [SerializeField]
        private ParticleSystem m_SkillPointReadyParticle = null;

        /// <summary>
        /// ShakeUpdate moves this group to the shaking parent's world position every frame, so
        /// effects under it follow the shake.
        /// </summary>
        [SerializeField]
        private GameObject m_EffectGroup = null;
        /// <summary>
        /// Passed as the parent for floating numbers and the blue sector effect, and held at
        /// identity rotation during a shake.
        /// </summary>
        [SerializeField]
        private GameObject m_EffectRotationGroup = null;
        [SerializeField]
        private HandleHeroCellRotateComponent m_HandleHeroCellRotateComponent = null;

        [SerializeField]
        private Image m_LeaderMark = null;

        /// <summary>
        /// Shown and hidden with hysteresis in UpdateHeroHPUI.
        /// </summary>
        [SerializeField]
        private GameObject m_HPLowNotification = null;

        [SerializeField]
        private Image m_ActiveSkillIconImage;

        /// <summary>
        /// Anchored position given to the super-skill effect spawned in TriggerActiveSkill.
        /// </summary>
        [SerializeField]
        private Vector3 m_ActiveSkillEffectPosition = Vector3.zero;

        /// <summary>
        /// Found by GameObject name in Start. If nothing is found it stays null and the cast effect
        /// is spawned with a null parent.
        /// </summary>
        private Transform m_ActiveSkillEffectRoot = null;
        /// <summary>
        /// Set once the active skill image has loaded. TriggerActiveSkill spawns the cast effect
        /// only when this is non-null.
        /// </summary>
        private Sprite m_ActiveSkillIconSprite = null;

        /// <summary>
        /// Each of these skill components is added to this GameObject in SetupHero and destroyed in
        /// RemoveLegacySkill, so one setup owns them until the next one.
        /// </summary>
        private CustomSkillComponent m_NormalSkillComponent = null;
        /// <summary>
        /// Built from the same NormalSkillInfo as the normal skill but left without a
        /// SkillTypeObject. Only the conditional attack coroutine casts it.
        /// </summary>
        private CustomSkillComponent m_ConditionalNormalSkillComponent = null;
        private CustomSkillComponent m_ActiveSkillComponent = null;
        private CustomSkillComponent m_FallbackActiveSkillComponent = null;
        private CustomSkillComponent m_LeaderSkillComponent = null;
        private List<CustomSkillComponent> m_EquipmentSkillList = null;

        /// <summary>
        /// When true, CanTriggerActiveSkill fails whether or not skill points are required.
        /// </summary>
        public bool ActiveSkillBanned;

        /// <summary>
        /// Raised after a main or a fallback active skill is cast.
        /// </summary>
        public event Action<CharacterComponent> TriggerActiveSkillHandler;
        /// <summary>
        /// Raised only from HandleNormalAttackCritical.
        /// </summary>
        public event Action<CharacterComponent> NormalAttackCriticalHandler;

        /// <summary>
        /// Reset to 0 by SetupHero and raised by one for each main or fallback active cast.
        /// </summary>
        private int m_ActiveSkillCounter;
        /// <summary>
        /// Lowest HP ratio seen after damage since the last setup. It starts at 1.0, so the first
        /// hit always lowers it.
        /// </summary>
        private float m_LowestHPPercentage;

        /// <summary>
        /// Shake length in seconds. ChangeHurtIcon keeps the hurt sprite up for this plus the
        /// offset, 0.5 + 0.3 = 0.8 s by default.
        /// </summary>
        private float m_ShakeDuration = 0.5f;
        /// <summary>
        /// Added to the hurt-icon time and used as the hit-light fade time in ShakeComplete.
        /// </summary>
        private float m_ShakeDurationOffset = 0.3f;

        [SerializeField]
        private Vector3 m_ShakeAmount = new Vector3(0.1f, 0.1f, 0.0f);

        /// <summary>
        /// Puts floating numbers 0.6 units above the hero before the random ±0.5 spread on x and y.
        /// </summary>
        private Vector3 m_OffsetDamagePosition = new Vector3(0.0f, 0.6f, 0.0f);

        /// <summary>
        /// A null value in any of these caches means the value is computed from m_MemberInfo on the
        /// next read. SetupHero resets them all to null.
        /// </summary>
        protected int? m_CachedEquippedMaxHP = null;

        protected int? m_CachedEquippedMaxSkillPoint = null;

        protected float? m_CachedCriticalRate = null;

        protected float? m_CachedCriticalDamageTimes = null;

        /// <summary>
        /// Buff and debuff sums rebuilt from zero in OnApplyBuffDebuffDataFields. They are added on
        /// every read and never cached.
        /// </summary>
        private AbilityPointDataField m_BuffDebuffAbilityPoint = new AbilityPointDataField(0);
        private CriticalRateDataField m_BuffDebuffCriticalRate = new CriticalRateDataField(0.0f);
        private CriticalDamageTimesDataField m_BuffDebuffCriticalDamageTimes = new CriticalDamageTimesDataField(0.0f);

        /// <summary>
        /// This and the other handicaps are multiplied in only when a cached value is first
        /// computed. A change made after that has no effect until SetupHero clears the caches.
        /// </summary>
        public float AttackHandicap = 1.0f;

        public float CriticalRateHandicap = 1.0f;

        public float CriticalDamageTimesHandicap = 1.0f;

        public HandleHeroCellRotateComponent HandleHeroCellRotateComponentObject
        {
            get
            {
                return m_HandleHeroCellRotateComponent;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Empty string until a hero has been set up.
        /// </summary>
        public string Name
        {
            get { return m_HeroInfo != null ? m_HeroInfo.Name : string.Empty; }
        }

        /// <summary>
        /// True only after a successful SetupHero, and false again after a failed one.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return (null != m_MemberInfo);
            }
        }

        /// <summary>
        /// Returns whatever member info gives for equipment index 0, or null when no member is set.
        /// </summary>
        public EquipmentInfo EquipmentInfoObject
        {
            get
            {
                return (m_MemberInfo == null) ? null : m_MemberInfo.GetEquipment(0);
            }
        }

        public CustomSkillInfo ActiveSkillInfoObject
        {
            get
            {
                return (m_MemberInfo == null) ? null : m_MemberInfo.ActiveSkillInfo;
            }
        }

        /// <summary>
        /// Returns 0 when there is no member or no current class.
        /// </summary>
        public int ClassTypeID
        {
            get 
            { 
                return ((m_MemberInfo == null) || (m_MemberInfo.CurrentClassInfo == null)) ? 0 : m_MemberInfo.CurrentClassInfo.BasicClassID; 
            }
        }

        /// <summary>
        /// Returns 0 when no hero info is set.
        /// </summary>
        public ulong GUID
        {
            get
            {
                return (m_HeroInfo == null) ? 0u : m_HeroInfo.GUID;
            }
        }

        public TeamInfo.MemberInfo MemberInfo
        {
            get
            {
                return m_MemberInfo;
            }
        }

        /// <summary>
        /// Includes the current buff and debuff ability points, floored at 1.
        /// </summary>
        public float CurrentAbilityPoint
        {
            get
            {
                return GetCurrentAbilityPoint();
            }
        }

        public Sprite HeroIconSprite
        {
            get
            {
                return m_HeadIconSprite;
            }
        }

        public int ActiveSkillCounter
        {
            get
            {
                return m_ActiveSkillCounter;
            }
        }

        public float LowestHPPercentage
        {
            get
            {
                return m_LowestHPPercentage;
            }
        }

        /// <summary>
        /// Marks the component as a hero and looks up the shared active-skill effect root once. The
        /// search is skipped if the root is already set.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            m_IsHero = true;

            if (m_ActiveSkillEffectRoot == null)
            {
                GameObject activeSkillEffectList = GameObject.Find("ActiveSkillEffectList");
                if (activeSkillEffectList != null)
                {
                    m_ActiveSkillEffectRoot = activeSkillEffectList.transform;
                }
            }
        }

        public bool SetupHero(TeamInfo.MemberInfo memberInfo)
        {
            // Skill components and cached stats from an earlier setup are dropped first, so calling
            // this again on a reused slot neither stacks duplicate skills nor keeps the old stats.
            RemoveLegacySkill();
            // Both cache lines must run before any getter below is called, or the new member would
            // be shown with the previous member's numbers.
            m_CachedBaseMaxHP = m_CachedEquippedMaxHP = m_CachedBaseMaxSkillPoint = m_CachedEquippedMaxSkillPoint = null;
            m_CachedBaseAttack = m_CachedMaxAttack = m_CachedBaseDefense = m_CachedMaxDefense = m_CachedBaseAbilityPoint = m_CachedMaxAbilityPoint = m_CachedCriticalRate = m_CachedCriticalDamageTimes = null;

            // Setup succeeds only when both the member and its hero info exist. Otherwise the slot
            // is emptied in the else branch.
            if ((memberInfo != null) && (memberInfo.Info != null))
            {
                HeroTeamComponent.Current.AddTeamMember(this);

                m_MemberInfo = memberInfo;

                HeroInfo heroData = memberInfo.Info;

                // Renames the GameObject to the hero's name.
                CachedGameObject.name = heroData.Name;

                // Must come after m_MemberInfo is assigned, because SetupSkillPoint reads its
                // class info and does nothing without it.
                SetupSkillPoint();

                if (null != m_HeadIcon)
                {
                    // The loads are chained: the hurt image goes into the head icon first and is
                    // recorded as m_HurtSprite, then the normal icon is loaded into the same Image
                    // and recorded as m_HeadIconSprite. The Image therefore ends up showing the
                    // normal icon.
                    ContentResLoadManager.Instance.LoadImage(m_MemberInfo.HurtImageName, m_HeadIcon, (icon) =>
                    {
                        if ((m_HeadIcon != null) && (m_HeadIcon.sprite != null))
                        {
                            // Sizes the icon's RectTransform to a square as wide as the loaded
                            // sprite before switching to native size.
                            float size = m_HeadIcon.sprite.rect.width;
                            RectTransform rectTransform = icon.gameObject.GetComponent<RectTransform>();
                            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
                            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
                            m_HurtSprite = m_HeadIcon.sprite;
                            m_HeadIcon.SetNativeSize();
                        }

                        ContentResLoadManager.Instance.LoadImage(m_MemberInfo.IconImageName, m_HeadIcon, (icon1) =>
                        {
                            m_HeadIconSprite = m_HeadIcon.sprite;
                            m_HeadIcon.SetNativeSize();
                        });
                    });
                }

                if (m_ActiveSkillIconImage != null)
                {
                    ContentResLoadManager.Instance.LoadImage(m_MemberInfo.ActiveSkillImageName, m_ActiveSkillIconImage, (icon) =>
                    {
                        m_ActiveSkillIconSprite = m_ActiveSkillIconImage.sprite;
                    });
                }

                m_HeroInfo = heroData;

                // Passes the maximum HP as the first argument. ResetData does the same, while it
                // passes the current skill-point Value where this call passes 0.
                m_HPComponent.Initialize(GetCurrentMaxHP(), 0, GetCurrentMaxHP());

                if (m_SkillPointComponent != null)
                {
                    m_SkillPointComponent.Initialize(0, 0, GetCurrentMaxSkillPoint());
                }

                // Runs before the icon loads may have finished, so the sprites it assigns can
                // still be null at this point.
                UpdateHeroUI();

                if (m_HeroInfo != null)
                {
                    if (m_HeroInfo.NormalSkillInfo != null)
                    {
                        m_NormalSkillComponent = CachedGameObject.AddComponent<CustomSkillComponent>();
                        if (m_NormalSkillComponent != null)
                        {
                            m_NormalSkillComponent.SetupSkill(this, m_HeroInfo.NormalSkillInfo);
                            m_NormalSkillComponent.SkillTypeObject = CustomSkillComponent.SkillType.NormalAttackSkill;
                        }

                        // A second component for the same normal skill. Conditional attacks cast
                        // this one, so they stay separate from the direct-attack component.
                        m_ConditionalNormalSkillComponent = CachedGameObject.AddComponent<CustomSkillComponent>();
                        if (m_ConditionalNormalSkillComponent != null)
                        {
                            m_ConditionalNormalSkillComponent.SetupSkill(this, m_HeroInfo.NormalSkillInfo);
                        }
                    }
                }
                
                if (m_MemberInfo.LeaderSkillInfo != null)
                {
                    m_LeaderSkillComponent = CachedGameObject.AddComponent<CustomSkillComponent>();
                    if (m_LeaderSkillComponent != null)
                    {
                        m_LeaderSkillComponent.SetupSkill(this, m_MemberInfo.LeaderSkillInfo);
                        m_LeaderSkillComponent.SkillTypeObject = CustomSkillComponent.SkillType.LeaderSkill;
                    }
                }

                if (m_MemberInfo.ActiveSkillInfo != null)
                {
                    m_ActiveSkillComponent = CachedGameObject.AddComponent<CustomSkillComponent>();
                    if (m_ActiveSkillComponent != null)
                    {
                        m_ActiveSkillComponent.SetupSkill(this, m_MemberInfo.ActiveSkillInfo);
                    }
                }

                if (m_MemberInfo.FallbackActiveSkillInfo != null)
                {
                    m_FallbackActiveSkillComponent = CachedGameObject.AddComponent<CustomSkillComponent>();
                    if (m_FallbackActiveSkillComponent != null)
                    {
                        m_FallbackActiveSkillComponent.SetupSkill(this, m_MemberInfo.FallbackActiveSkillInfo);
                    }
                }

                // Adds one component per equipment skill, in list order. CastEquipmentSkillList
                // and LateSetupSkill walk the same list.
                List<CustomSkillInfo> equipmentSkillInfoList = m_MemberInfo.GetAllEquipmentSkillList();

                m_EquipmentSkillList = new List<CustomSkillComponent>();
                for (int index = 0; index < equipmentSkillInfoList.Count; ++index)
                {
                    CustomSkillComponent skillComponent = CachedGameObject.AddComponent<CustomSkillComponent>();
                    if (skillComponent != null)
                    {
                        m_EquipmentSkillList.Add(skillComponent);
                        skillComponent.SkillTypeObject = CustomSkillComponent.SkillType.EquipmentSkill;
                        skillComponent.SetupSkill(this, equipmentSkillInfoList[index]);
                    }
                }

                // These battle statistics start fresh with every successful setup.
                m_ActiveSkillCounter = 0;
                m_LowestHPPercentage = 1.0f;

                return true;
            }
            else
            {
                // On failure the slot is emptied and treated as dead. All buff and debuff
                // components are removed, and the hero leaves the team.
                m_MemberInfo = null;
                m_HeroInfo = null;

                OnDead();

                CharacterBuffDebuffComponent[] buffDebuffComponentArray = GetComponents<CharacterBuffDebuffComponent>();
                for (int index = 0; index < buffDebuffComponentArray.Length; ++index)
                {
                    buffDebuffComponentArray[index].Remove();
                }

                HeroTeamComponent.Current.RemoveTeamMember(this);

                return false;
            }
        }

        /// <summary>
        /// Unity's Destroy removes a component only at the end of the frame. The fields are nulled
        /// at once so that no later call in the same frame reaches an old skill.
        /// </summary>
        protected void RemoveLegacySkill()
        {
            if (m_NormalSkillComponent != null)
            {
                Destroy(m_NormalSkillComponent);
                m_NormalSkillComponent = null;
            }

            if (m_ConditionalNormalSkillComponent != null)
            {
                Destroy(m_ConditionalNormalSkillComponent);
                m_ConditionalNormalSkillComponent = null;
            }

            if (m_LeaderSkillComponent != null)
            {
                Destroy(m_LeaderSkillComponent);
                m_LeaderSkillComponent = null;
            }

            if (m_ActiveSkillComponent != null)
            {
                Destroy(m_ActiveSkillComponent);
                m_ActiveSkillComponent = null;
            }

            if (m_FallbackActiveSkillComponent != null)
            {
                Destroy(m_FallbackActiveSkillComponent);
                m_FallbackActiveSkillComponent = null;
            }

            if (m_EquipmentSkillList != null)
            {
                for (int index = 0; index < m_EquipmentSkillList.Count; ++index)
                {
                    Destroy(m_EquipmentSkillList[index]);
                }

                m_EquipmentSkillList.Clear();
                m_EquipmentSkillList = null;
            }
        }

        /// <summary>
        /// Gives the normal, active, fallback, leader and equipment skills a second setup pass. The
        /// conditional normal skill is not included here.
        /// </summary>
        public void LateSetupSkill()
        {
            if (m_NormalSkillComponent != null)
            {
                m_NormalSkillComponent.LateSetupSkill();
            }

            if (m_ActiveSkillComponent != null)
            {
                m_ActiveSkillComponent.LateSetupSkill();
            }

            if (m_FallbackActiveSkillComponent != null)
            {
                m_FallbackActiveSkillComponent.LateSetupSkill();
            }

            if (m_LeaderSkillComponent != null)
            {
                m_LeaderSkillComponent.LateSetupSkill();
            }

            if (m_EquipmentSkillList != null)
            {
                for (int index = 0; index < m_EquipmentSkillList.Count; ++index)
                {
                    m_EquipmentSkillList[index].LateSetupSkill();
                }
            }
        }

        /// <summary>
        /// Refills HP to the current maximum, keeps the current skill points while re-reading their
        /// maximum, and refreshes the icon and skill-point colours. Stop followed by Play makes the
        /// revive effect start again from the beginning.
        /// </summary>
        public void ResetData()
        {
            m_HPComponent.Initialize(GetCurrentMaxHP(), 0, GetCurrentMaxHP());
            if (m_SkillPointComponent != null)
            {
                m_SkillPointComponent.Initialize(m_SkillPointComponent.Value, 0, GetCurrentMaxSkillPoint());
            }

            UpdateHeroUI();
            if (ReviveEffect != null)
            {
                ReviveEffect.Stop();
                ReviveEffect.Play();
            }
        }

        /// <summary>
        /// iTween onstart callback named in ShakeHeroIcon. Stopping the running tween first keeps
        /// an earlier fade from pulling the alpha back down after it is set to 1.
        /// </summary>
        private void ShakeStart()
        {
            if (m_HitLight != null)
            {
                iTween.Stop(m_HitLight.gameObject);
                Color temp = m_HitLight.color;
                temp.a = 1.0f;
                m_HitLight.color = temp;
            }
        }

        /// <summary>
        /// iTween onupdate callback that runs each frame of the shake on the parent transform.
        /// While the game is paused the parent is held at its local origin.
        /// </summary>
        private void ShakeUpdate()
        {
            if (CachedTransform.parent != null)
            {
                Transform transformToShake = CachedTransform.parent;
                if (transformToShake != null)
                {
                    if (GamePlaySettings.Instance.IsGamePaused)
                    {
                        transformToShake.localPosition = Vector3.zero;
                    }
                    else
                    {
                        // Add a fail safe to make sure it will not go outside the stage.
                        if (transformToShake.localPosition.magnitude > 50.0f)
                        {
                            // For example, a local position of (60, 80, 0) has magnitude 100 and
                            // is scaled to (30, 40, 0).
                            transformToShake.localPosition = Vector3.ClampMagnitude(transformToShake.localPosition, 50.0f);
                        }
                    }
                }

                // Keeps the effect group on the shaking parent and its rotation group level, so
                // effects follow the shake.
                if (m_EffectGroup != null)
                {
                    m_EffectGroup.transform.position = transformToShake.position;

                    if (m_EffectRotationGroup != null)
                    {
                        m_EffectRotationGroup.transform.rotation = Quaternion.identity;
                    }
                }
            }
        }

        /// <summary>
        /// iTween oncomplete callback. It returns the parent to its local origin and fades the hit
        /// light out over m_ShakeDurationOffset.
        /// </summary>
        private void ShakeComplete()
        {
            if (CachedTransform.parent)
            {
                CachedTransform.parent.localPosition = Vector3.zero;
            }

            if (m_HitLight)
            {
                iTween.FadeTo(m_HitLight.gameObject, 0.0f, m_ShakeDurationOffset);
            }
        }

        /// <summary>
        /// Shows the hurt sprite for m_ShakeDuration + m_ShakeDurationOffset seconds. A hero that
        /// died in the meantime keeps the hurt sprite, matching what UpdateHeroUI shows for the
        /// dead.
        /// </summary>
        private IEnumerator ChangeHurtIcon()
        {
            if (m_HurtSprite != null && m_HeadIcon != null)
            {
                m_HeadIcon.sprite = m_HurtSprite;
                yield return new WaitForSeconds(m_ShakeDuration + m_ShakeDurationOffset);

				if (!IsDead)
				{
					m_HeadIcon.sprite = m_HeadIconSprite;
				}
            }
        }

        public void CastLeaderSkill()
        {
            if (m_LeaderSkillComponent != null)
            {
                m_LeaderSkillComponent.Cast();
            }
        }

        /// <summary>
        /// Casts every equipment skill in list order, or none before setup.
        /// </summary>
        public void CastEquipmentSkillList()
        {
            if (m_EquipmentSkillList != null)
            {
                for (int index = 0; index < m_EquipmentSkillList.Count; ++index)
                {
                    m_EquipmentSkillList[index].Cast();
                }
            }
        }

        /// <summary>
        /// Extra feedback runs only for a positive amount. The steps are a floating damage number,
        /// sound 1013, icon flash, a skill-point gain for being attacked, a combo break during the
        /// hero phase, and death handling.
        /// </summary>
        public override void OnHurt(int amount, bool isCritical, CustomSkillComponent customSkillComponent)
        {
            base.OnHurt(amount, isCritical, customSkillComponent);

            if (amount > 0)
            {
                Vector3 randomOffset = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0.0f);
                BattleEffectManager.Instance.PlayHPChangedText(BattleEffectManager.HPTextType.Damage, amount, CachedTransform.position + m_OffsetDamagePosition + randomOffset, isCritical, m_EffectRotationGroup.transform, 0);
                AudioManager.Instance.PlaySoundByID(1013, 1.0f, false, false, null);

                UpdateHeroIcon();
                UpdateHeroHPUI();

                if (m_SkillPointComponent != null)
                {
                    m_SkillPointComponent.BeAttacked(amount);
                }

                if (PhaseManager.Instance.IsHeroPhaseState)
                {
                    // Break combo if it happens when hero combining.
                    ComboManager.Instance.ResetCombo(true);
                }

                // Death is checked after the damage is applied. The icon turns grey before OnDead
                // runs and analytics records the hero's Name.
                if (IsDead)
                {
                    UpdateHeroUI();
                    OnDead();
                    AudioManager.Instance.PlaySoundByID(1016, 1.0f, false, false, null);
                    AnalyticsManager.Instance.OnHeroDead(Name);
                }

                // Tracks the minimum HP ratio. A hero who dies here records 0 if that is the ratio
                // after the hit.
                if(CurrentHPRatio < m_LowestHPPercentage)
                {
                    m_LowestHPPercentage = CurrentHPRatio;
                }
            }
        }

        /// <summary>
        /// A positive heal shows a floating heal number and refreshes the low-HP notice. Unlike
        /// OnHurt, it plays no sound and does not flash the icon.
        /// </summary>
        public override void OnHeal(int amount, bool isCritical, CustomSkillComponent customSkillComponent)
        {
            base.OnHeal(amount, isCritical, customSkillComponent);

            if (amount > 0)
            {
                Vector3 randomOffset = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0.0f);
                BattleEffectManager.Instance.PlayHPChangedText(BattleEffectManager.HPTextType.Heal, amount, CachedTransform.position + m_OffsetDamagePosition + randomOffset, isCritical, m_EffectRotationGroup.transform, 32);

                UpdateHeroHPUI();
            }
        }

        /// <summary>
        /// Does not call the base method. The floating text and sound need a positive amount, but
        /// UpdateHeroIcon runs on every call.
        /// </summary>
        public override void OnShieldUpdated(int amount, bool isCritical, CustomSkillComponent customSkillComponent)
        {
            if (amount > 0)
            {
                Vector3 randomOffset = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0.0f);
                BattleEffectManager.Instance.PlayHPChangedText(BattleEffectManager.HPTextType.Shield, amount, CachedTransform.position + m_OffsetDamagePosition + randomOffset, isCritical, m_EffectRotationGroup.transform, 32);
                AudioManager.Instance.PlaySoundByID(1013, 1.0f, false, false, null);
            }

            UpdateHeroIcon();
        }

        /// <summary>
        /// Falls back to this object's own transform when no effect group is assigned.
        /// </summary>
        public override Transform GetEffectGroupTransform()
        {
            return (m_EffectGroup == null) ? gameObject.transform : m_EffectGroup.transform;
        }

        public override Transform GetEffectRotationGroupTransform()
        {
        	return (m_EffectRotationGroup == null) ? gameObject.transform : m_EffectRotationGroup.transform;
        }
        
        /// <summary>
        /// Splits on commas and parses each piece. For example, "1,2,3" gives [1,2,3], while "1,,3"
        /// logs an error for the empty piece and gives [1,3]. A trailing comma logs the same error.
        /// Null or empty content gives an empty list with no log, and a non-numeric piece throws
        /// from Int32.Parse.
        /// </summary>
        public void ParseIntListString(string content, out List<int> intList)
        {
            intList = new List<int>();

            if (!string.IsNullOrEmpty(content))
            {
                string[] intStringArray = content.Split(',');

                for (int i = 0; i < intStringArray.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(intStringArray[i]))
                    {
                        intList.Add(System.Int32.Parse(intStringArray[i]));
                    }
                    else
                    {
                        Debug.LogError(string.Format("ParseIntListString error! string: {0}", content));
                    }
                }
            }
        }

        /// <summary>
        /// Shakes the parent transform in local space for m_ShakeDuration. iTween finds the three
        /// callbacks by name on this GameObject, so renaming ShakeStart, ShakeUpdate or
        /// ShakeComplete breaks them.
        /// </summary>
        private void ShakeHeroIcon()
        {
            if (CachedTransform.parent != null)
            {
                iTween.ShakePosition(CachedTransform.parent.gameObject, iTween.Hash("amount", m_ShakeAmount, "time", m_ShakeDuration, "islocal", true, "onstarttarget", CachedGameObject,
                "onstart", "ShakeStart", "oncompletetarget", CachedGameObject, "oncomplete", "ShakeComplete", "onupdatetarget", CachedGameObject, "onupdate", "ShakeUpdate"));
            }
        }

        /// <summary>
        /// Starts the flash and the hurt-icon swap as two coroutines that run at the same time.
        /// </summary>
        private void UpdateHeroIcon()
        {
            if (m_HeadIcon != null)
            {
                StartCoroutine(FlashHeroIcon(0.05f, 5, new Color(0.75f, 0, 0, 0.75f)));
                StartCoroutine(ChangeHurtIcon());
            }
        }

        /// <summary>
        /// Alternates the tint and white count times. With the call in UpdateHeroIcon that is 5 ×
        /// (0.05 + 0.05) = 0.5 s, after which UpdateHeroUI resets colour and sprite to match
        /// whether the hero is alive.
        /// </summary>
        private IEnumerator FlashHeroIcon(float inteval, int count, Color color)
        {
            for (int i = 0; i < count; ++i)
            {
                m_HeadIcon.color = color;
                yield return new WaitForSeconds(inteval);
                m_HeadIcon.color = Color.white;
                yield return new WaitForSeconds(inteval);
            }

            UpdateHeroUI();
        }

        /// <summary>
        /// A dead hero gets a grey hurt icon, a grey skill-point image and paused skill-point gain.
        /// The leader mark is shown only while this hero is the current team's leader.
        /// </summary>
        private void UpdateHeroUI()
        {
            if (m_HeadIcon != null)
            {
                m_HeadIcon.color = IsDead ? Color.gray : Color.white;
                m_HeadIcon.sprite = IsDead ? m_HurtSprite : m_HeadIconSprite;
            }

            if (m_SkillPointImage != null)
            {
                m_SkillPointImage.color = IsDead ? Color.gray : Color.white;
            }

            if (m_SkillPointComponent != null)
            {
                m_SkillPointComponent.Pause = IsDead;
            }

            if (m_LeaderMark != null)
            {
                m_LeaderMark.gameObject.SetActive((HeroTeamComponent.Current != null) && (HeroTeamComponent.Current.LeaderHeroComponent == this));
            }

            UpdateHeroHPUI();
        }

        /// <summary>
        /// Hysteresis between two config ratios. With a floor of 0.3 and a ceiling of 0.5, the
        /// notice appears at 0.25, stays during a heal to 0.4 and hides at 0.5. At 0.001 or below
        /// it is hidden as dead.
        /// </summary>
        private void UpdateHeroHPUI()
        {
            if ((m_HPLowNotification != null) && (GameConfig.Instance.Config != null))
            {
                if (CurrentHPRatio <= 0.001f)
                {
                    m_HPLowNotification.SetActive(false);
                }
                else if ((!m_HPLowNotification.activeSelf) && (CurrentHPRatio <= GameConfig.Instance.Config.LowHPCapFloor))
                {
                    m_HPLowNotification.SetActive(true);
                }
                else if (m_HPLowNotification.activeSelf && (CurrentHPRatio >= GameConfig.Instance.Config.LowHPCapCeiling))
                {
                    m_HPLowNotification.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Replaces any existing skill-point component with a new one for the class's skill-point
        /// type. Clones always get type 0. With no member or class the old component is left as it
        /// is.
        /// </summary>
        private void SetupSkillPoint()
        {
            if ((m_MemberInfo != null) && (m_MemberInfo.CurrentClassInfo != null))
            {
                if (m_SkillPointComponent != null)
                {
                    Destroy(m_SkillPointComponent);
                    m_SkillPointComponent = null;
                }

                if (IsClone)
                {
                    m_SkillPointComponent = SkillPointPropertyFactory.CreateSkillPointPropertyComponent(gameObject, 0);
                }
                else
                {
                    m_SkillPointComponent = SkillPointPropertyFactory.CreateSkillPointPropertyComponent(gameObject, m_MemberInfo.CurrentClassInfo.SkillPointType);
                }

                if (m_SkillPointComponent != null)
                {
                    m_SkillPointComponent.IndicatorComponent = m_SkillPointBarComponent;
                    m_SkillPointComponent.SkillFullEffect = m_SkillPointFullEffect;
                    m_SkillPointComponent.SkillReadyParticle = m_SkillPointReadyParticle;
                }
            }
        }

        /// <summary>
        /// With shouldUseSkillPoint false, the skill-point state is ignored entirely. With it true,
        /// a skill-point component must exist and report that it can cast.
        /// </summary>
        public bool CanTriggerActiveSkill(bool shouldUseSkillPoint)
        {
            return (!ActiveSkillBanned)
                && (m_ActiveSkillComponent != null)
                && ((!shouldUseSkillPoint) || ((m_SkillPointComponent != null) && (m_SkillPointComponent.CanCast())));
        }

        /// <summary>
        /// The main active skill is cast if its trigger condition passes, and otherwise the
        /// fallback skill is cast. If neither applies the method returns without spending points or
        /// counting a cast.
        /// </summary>
        public void TriggerActiveSkill(bool shouldUseSkillPoint)
        {
            if (CanTriggerActiveSkill(shouldUseSkillPoint))
            {
                if (m_ActiveSkillComponent.CheckTriggerCondition())
                {
                    m_ActiveSkillComponent.Cast();

                    if (shouldUseSkillPoint)
                    {
                        // Not null here, because CanTriggerActiveSkill required the skill-point
                        // component whenever shouldUseSkillPoint is true.
                        m_SkillPointComponent.Cast();
                    }

                    if (TriggerActiveSkillHandler != null)
                    {
                        TriggerActiveSkillHandler(this);
                    }

                    AnalyticsManager.Instance.OnHeroUseSkill(Name);

                    ++m_ActiveSkillCounter;
                }
                else if (m_FallbackActiveSkillComponent != null)
                {
                    m_FallbackActiveSkillComponent.Cast();

                    if (shouldUseSkillPoint)
                    {
                        m_SkillPointComponent.Cast();
                    }

                    if (TriggerActiveSkillHandler != null)
                    {
                        TriggerActiveSkillHandler(this);
                    }

                    AnalyticsManager.Instance.OnHeroUseSkill(Name);

                    ++m_ActiveSkillCounter;
                }
                else
                {
                    return;
                }

                // This runs only when the main or the fallback skill was cast.
                if (shouldUseSkillPoint 
                    && ShowHeroCastEffect
                    && (m_ActiveSkillIconSprite != null))
                {
                    // play effect
                    GameObject effect = BattleEffectManager.Instance.SpawnAutoRecycledEffect("HS_HeroSuperSkill", Vector3.zero, true, m_ActiveSkillEffectRoot);
                    // The spawned effect is placed at m_ActiveSkillEffectPosition and shows the
                    // loaded active skill icon.
                    if (effect != null)
                    {
                        RectTransform rectTransform = effect.GetComponent<RectTransform>();
                        if (rectTransform != null)
                        {
                            rectTransform.anchoredPosition = m_ActiveSkillEffectPosition;
                        }

                        HeroSkillEffectComponent heroSkillEffectComponent = effect.GetComponent<HeroSkillEffectComponent>();
                        if (heroSkillEffectComponent != null)
                        {
                            heroSkillEffectComponent.SetHeroImage(m_ActiveSkillIconSprite);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a command to its action. Only DirectAttack is handled.
        /// </summary>
        public void TriggerCommand(TriggerableCommand command)
        {
            switch (command)
            {
                case TriggerableCommand.DirectAttack:
                    {
                        TriggerDirectAttack();
                    }
                    break;
            }
        }

        /// <summary>
        /// Ignored for a dead hero or one without a conditional skill. The coroutine belongs to
        /// this component, so Unity stops it if the GameObject is deactivated.
        /// </summary>
        public void TriggerConditionalAttack(int count, bool isAddSkillPoint, float delayTime)
        {
            if (!IsDead && (m_ConditionalNormalSkillComponent != null))
            {
                StartCoroutine(TriggerConditionalAttackInternal(count, isAddSkillPoint, delayTime));
            }
        }

        /// <summary>
        /// The interval wait also runs after the last cast, so the coroutine ends
        /// ConditionalAttackInterval seconds later. Death during the loop stops the casts.
        /// </summary>
        private IEnumerator TriggerConditionalAttackInternal(int count, bool isAddSkillPoint, float delayTime)
        {
            // For example, count 3 with a 0.2 s delay casts at 0.2, 0.5 and 0.8 s. A count of 0 or
            // less casts nothing but still waits out the delay.
            if (delayTime > 0)
            {
                yield return new WaitForSeconds(delayTime);
            }

            for (int i = 0; (i < count) && !IsDead; ++i)
            {
                m_ConditionalNormalSkillComponent.Cast();

                if (isAddSkillPoint && (m_SkillPointComponent != null))
                {
                    // Each conditional cast adds attack skill points only when requested.
                    m_SkillPointComponent.Attack();
                }

                yield return new WaitForSeconds(ConditionalAttackInterval);
            }
        }

        /// <summary>
        /// Casts the normal skill, marks it with the blue sector effect at the hero's position and
        /// adds attack skill points. A dead hero or one without a normal skill does nothing.
        /// </summary>
        protected void TriggerDirectAttack()
        {
            if (!IsDead)
            {
                if (m_NormalSkillComponent != null)
                {
                    m_NormalSkillComponent.Cast();

                    //transform indicator
                    BattleEffectManager.Instance.SpawnAutoRecycledEffect(BattleEffectManager.BlueSectorEffectName, gameObject.transform.position, true, m_EffectRotationGroup.transform);

                    if (m_SkillPointComponent != null)
                    {
                        m_SkillPointComponent.Attack();
                    }
                }
            }    
        }

        /// <summary>
        /// Rolls for a critical hit after the base fill. A rate of 1 or more always crits without a
        /// roll. At 0.25, a crit happens when Random.Range(0, 1) returns 0.25 or less. The critical
        /// damage multiplier is written only when the roll succeeds, and a rate of 0 leaves
        /// isCritical as the base set it.
        /// </summary>
        public override void FillInCasterFormulaParameter(ref Formula.FormulaParameter parameter, out bool isCritical)
        {
            base.FillInCasterFormulaParameter(ref parameter, out isCritical);

            float criticalRate = GetCriticalRate();

            if (criticalRate > 0)
            {
                if ((criticalRate >= 1) || (UnityEngine.Random.Range(0, 1.0f) <= criticalRate))
                {
                    isCritical = true;
                    parameter.CasterCurrentCriticalDamageTimes = GetCriticalDamageTimes();
                }
            }
        }

        /// <summary>
        /// The indicator is shown only when the player setting allows it, it is requested and the
        /// hero is alive. Any other case hides it.
        /// </summary>
        public void ShowActiveSkillIndicator(bool isShow)
        {
            if (m_ActiveSkillComponent != null)
            {
                if ((PlayerSystem.Instance.IsShowHeroIndicator) && (isShow) && (!IsDead))
                {
                    m_ActiveSkillComponent.PrepareCast();
                    m_ActiveSkillComponent.ShowIndicator();
                }
                else
                {
                    m_ActiveSkillComponent.HideIndicator();
                }
            }
        }

        public void HandleNormalAttackCritical()
        {
            if (NormalAttackCriticalHandler != null)
            {
                NormalAttackCriticalHandler(this);
            }
        }

        /// <summary>
        /// Like the getters after it, this reads m_MemberInfo once per setup and serves the cached
        /// value until SetupHero clears it.
        /// </summary>
        protected override int GetBaseMaxHP()
        {

            if (m_CachedBaseMaxHP == null)
            {
                m_CachedBaseMaxHP = (m_MemberInfo.HP);
            }
            return m_CachedBaseMaxHP.Value;
        }

        protected override int GetEquippedMaxHP()
        {
            if (m_CachedEquippedMaxHP == null)
            {
                m_CachedEquippedMaxHP = (m_MemberInfo.EquippedHP);
            }
            return m_CachedEquippedMaxHP.Value;
        }

        /// <summary>
        /// Scaled by AttackHandicap and floored at 1. For example, 120 × 0.5 = 60, but 1 × 0.5 =
        /// 0.5 becomes 1.
        /// </summary>
        protected override float GetBaseAttack()
        {
            if (m_CachedBaseAttack == null)
            {
                m_CachedBaseAttack = Mathf.Max(1.0f, (m_MemberInfo.Attack * AttackHandicap));
            }
            return m_CachedBaseAttack.Value;
        }

        /// <summary>
        /// Equipment attack is added before scaling. For example, (30 + 120) × 0.5 = 75.
        /// </summary>
        protected override float GetMaxAttack()
        {
            if (m_CachedMaxAttack == null)
            {
                m_CachedMaxAttack = Mathf.Max(1.0f, ((m_MemberInfo.EquippedAttack + m_MemberInfo.Attack) * AttackHandicap));
            }
            return m_CachedMaxAttack.Value;
        }

        /// <summary>
        /// Defense takes no handicap and is only floored at 0.
        /// </summary>
        protected override float GetBaseDefense()
        {
            if (m_CachedBaseDefense == null)
            {
                m_CachedBaseDefense = Mathf.Max(0, m_MemberInfo.Defense);
            }
            return m_CachedBaseDefense.Value;
        }

        protected override float GetMaxDefense()
        {
            if (m_CachedMaxDefense == null)
            {
                m_CachedMaxDefense = Mathf.Max(0, m_MemberInfo.EquippedDefense + m_MemberInfo.Defense);
            }
            return m_CachedMaxDefense.Value;
        }
        
        /// <summary>
        /// Ability points are floored at 1, both base and with equipment.
        /// </summary>
        protected override float GetBaseAbilityPoint()
        {
            if (m_CachedBaseAbilityPoint == null)
            {
                m_CachedBaseAbilityPoint = Mathf.Max(1, m_MemberInfo.AbilityPoint);
            }
            return m_CachedBaseAbilityPoint.Value;
        }

        protected override float GetMaxAbilityPoint()
        {
            if (m_CachedMaxAbilityPoint == null)
            {
                m_CachedMaxAbilityPoint = Mathf.Max(1, m_MemberInfo.EquippedAbilityPoint + m_MemberInfo.AbilityPoint);
            }
            return m_CachedMaxAbilityPoint.Value;
        }

        /// <summary>
        /// Not cached, so buff changes apply at once. For example, a maximum of 10 with a debuff of
        /// -15 gives 1.
        /// </summary>
        protected override float GetCurrentAbilityPoint()
        {
            return Mathf.Max(1, (GetMaxAbilityPoint() + m_BuffDebuffAbilityPoint.Value));
        }

        protected override int GetBaseMaxSkillPoint()
        {
            if (m_CachedBaseMaxSkillPoint == null)
            {
                m_CachedBaseMaxSkillPoint = (m_MemberInfo.MaxSkillPoint);
            }
            return m_CachedBaseMaxSkillPoint.Value;
        }

        protected override int GetEquippedMaxSkillPoint()
        {
            if (m_CachedEquippedMaxSkillPoint == null)
            {
                m_CachedEquippedMaxSkillPoint = (m_MemberInfo.EquippedSkillPoint);
            }
            return m_CachedEquippedMaxSkillPoint.Value;
        }

        /// <summary>
        /// Computed on every call. The base value plus the equipment bonus, floored at 0.
        /// </summary>
        protected override float GetMaxHealingTimes()
        {
            return Mathf.Max(0.0f, (base.GetMaxHealingTimes() + m_MemberInfo.EquippedHealingTimes));
        }

        /// <summary>
        /// Kept between 0 and 1. For example, 0.7 + 0.5 gives 1.
        /// </summary>
        protected override float GetMaxDamageDownRatio()
        {
            return Mathf.Clamp01(base.GetMaxDamageDownRatio() + m_MemberInfo.EquippedDamageDownRatio);
        }

        /// <summary>
        /// The member and equipment rate is cached after the handicap. Buffs are added on each call
        /// and the result is floored at 0. For example, (0.1 + 0.05) × 2 = 0.3, and a -0.4 debuff
        /// brings it to 0.
        /// </summary>
        protected float GetCriticalRate()
        {
            if (m_CachedCriticalRate == null)
            {
                m_CachedCriticalRate = ((m_MemberInfo.CriticalRate + m_MemberInfo.EquippedCriticalRate) * CriticalRateHandicap);
            }
            return Mathf.Max(0, (m_CachedCriticalRate.Value + m_BuffDebuffCriticalRate.Value));
        }

        /// <summary>
        /// Same scheme as the critical rate, with CriticalDamageTimesHandicap.
        /// </summary>
        protected float GetCriticalDamageTimes()
        {
            if (m_CachedCriticalDamageTimes == null)
            {
                m_CachedCriticalDamageTimes = ((m_MemberInfo.CriticalDamageTimes + m_MemberInfo.EquippedCriticalDamageTimes) * CriticalDamageTimesHandicap);
            }
            return Mathf.Max(0.0f, (m_CachedCriticalDamageTimes.Value + m_BuffDebuffCriticalDamageTimes.Value));
        }

        /// <summary>
        /// Each sum is zeroed before being collected again, so repeated calls rebuild the values
        /// instead of piling on top of earlier ones.
        /// </summary>
        protected override void OnApplyBuffDebuffDataFields()
        {
            base.OnApplyBuffDebuffDataFields();

            m_BuffDebuffAbilityPoint.Value = 0;
            TraverseBuffDebuffDataField(m_BuffDebuffAbilityPoint);

            m_BuffDebuffCriticalRate.Value = 0.0f;
            TraverseBuffDebuffDataField(m_BuffDebuffCriticalRate);

            m_BuffDebuffCriticalDamageTimes.Value = 0.0f;
            TraverseBuffDebuffDataField(m_BuffDebuffCriticalDamageTimes);
        }

        /// <summary>
        /// Looks each name up in SpriteManager first, then under PathConfig.SPRITES_PATH in
        /// Resources. An empty or unfound name keeps the current sprite, and the head icon ends up
        /// showing the normal sprite.
        /// </summary>
        public void ApplyHeroIcons(string iconName, string hurtIconName)
        {
            Sprite sprite;
            if (!string.IsNullOrEmpty(iconName))
            {
                sprite = SpriteManager.Instance.GetSprite(iconName);

                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>(Path.Combine(PathConfig.SPRITES_PATH, iconName));
                }

                if (sprite != null)
                {
                    m_HeadIconSprite = sprite;
                }
            }

            if (!string.IsNullOrEmpty(hurtIconName))
            {
                sprite = SpriteManager.Instance.GetSprite(hurtIconName);

                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>(Path.Combine(PathConfig.SPRITES_PATH, hurtIconName));
                }

                if (sprite != null)
                {
                    m_HurtSprite = sprite;
                }
            }

            if (m_HeadIcon != null)
            {
                m_HeadIcon.sprite = m_HeadIconSprite;
            }
        }

        /// <summary>
        /// Passes the team attack count to the skill-point component, if there is one.
        /// </summary>
        public void MutualAttack(int count)
        {
            if (m_SkillPointComponent != null)
            {
                m_SkillPointComponent.TeamAttackBonus(count);
            }
        }

        /// <summary>
        /// Uses GetComponentsInChildren with false, so it finds skill components on this object and
        /// on its active children but skips inactive ones.
        /// </summary>
        public override CustomSkillComponent[] GetCustomSkillArray()
        {
            return gameObject.GetComponentsInChildren<CustomSkillComponent>(false);
        }

        /// <summary>
        /// Static, so one switch turns the active-skill cast effect on or off for every hero.
        /// </summary>
        public static bool ShowHeroCastEffect = true;
    }
}
