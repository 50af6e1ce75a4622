/*
 * Drives the Spine skeleton animation on the same GameObject. It fetches the SkeletonAnimation
 * lazily, looks up the named clips, and plays attack, cast, idle, enter and exit clips on track 0,
 * often queueing idle afterwards. Skill clips set by SetSkillAttackAnimation and
 * SetSkillCastAnimation take precedence over the default clips until they are cleared with an
 * empty name. Start subscribes to the skeleton's events and turns them into speed changes, jumps,
 * sounds and the three C# events. Several members read the cached field directly, so
 * SpineAnimation or ResetAnimation must have run first.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;
using Animation = Spine.Animation;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

namespace GalriVo.Inverse
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class SpineAnimationController : MonoBehaviour
    {
        /// <summary>
        /// Raised from the Spine events StartMove, EndMove and ResetBoundingBox by the handler
        /// added in Start.
        /// </summary>
        public event Action MoveStartEventHandler;
        public event Action MoveEndEventHandler;
        public event Action ResetBoundingBoxHandler;

        /// <summary>
        /// FindAnimations fills the default clips, and each one is null when the skeleton has no
        /// clip of that name; the two skill clips are set only by the SetSkill methods.
        /// </summary>
        private Animation m_Attack;
        private Animation m_Idle;
        private Animation m_Cast;
        private Animation m_SkillAttack;
        private Animation m_SkillCast;
        private Animation m_Enter;
        private Animation m_Exit;
        private SkeletonAnimation m_SpineAnimation;
        private const string m_EventPlaySpeed = "PlaySpeed";
        private const string m_EventJumpTo = "JumpTo";
        private const string m_EventMoveStart = "StartMove";
        private const string m_EventMoveEnd = "EndMove";
        private const string m_EventResetBoundingBox = "ResetBoundingBox";
        private const string m_EventPlaySound = "PlaySound";
        private const string m_EnterAnimationName = "Enter";
        private const string m_ExitAnimationName = "Exit";

        /// <summary>
        /// The first read fetches the component and its clips through ResetAnimation. If the
        /// GameObject has no SkeletonAnimation, the field stays null and every read tries again.
        /// </summary>
        public SkeletonAnimation SpineAnimation
        {
            get
            {
                if (null == m_SpineAnimation)
                {
                    ResetAnimation();
                }

                return m_SpineAnimation;
            }
        }

        public bool Loop
        {
            get { return null != SpineAnimation && SpineAnimation.loop; }
            set 
            {
                if (null != SpineAnimation)
                {
                    SpineAnimation.loop = value;
                }
            }
        }

        public Skeleton Skeleton
        {
            get
            {
                if(null != SpineAnimation)
                {
                    return SpineAnimation.skeleton;
                }

                return null;
            }
        }

        /// <summary>
        /// Reads and writes the skeleton's tint channels; without a skeleton, get returns black and
        /// set does nothing.
        /// </summary>
        public Color SkeletonColor
        {
            get
            {
                if(null != Skeleton)
                {
                    return new Color(Skeleton.R, Skeleton.G, Skeleton.B, Skeleton.A);
                }

                return Color.black;
            }

            set
            {
                if(null != Skeleton)
                {
                    Skeleton.R = value.r;
                    Skeleton.G = value.g;
                    Skeleton.B = value.b;
                    Skeleton.A = value.a;
                }
            }
        }

        /// <summary>
        /// Reading SpineAnimation first triggers the lazy lookup, so m_Enter is filled in before it
        /// is checked.
        /// </summary>
        public bool HasEnterAnimation
        {
            get
            {
                return (null != this.SpineAnimation) && (null != m_Enter);
            }
        }

        public bool HasExitAnimation
        {
            get
            {
                return (null != this.SpineAnimation) && (null != m_Exit);
            }
        }

        /// <summary>
        /// True unless track 0's current clip is m_Enter. It reads the cached field, so it also
        /// reports true when the component was never fetched or track 0 is empty.
        /// </summary>
        public bool IsEnterAnimationFinished
        {
            get
            {
                return (null == m_SpineAnimation) 
                    || (null == m_SpineAnimation.state) 
                    || (null == m_SpineAnimation.state.GetCurrent(0)) 
                    || (m_SpineAnimation.state.GetCurrent(0).Animation != m_Enter); 
            }
        }

        public bool IsExitAnimationFinished
        {
            get
            {
                return (null == m_SpineAnimation) 
                    || (null == m_SpineAnimation.state) 
                    || (null == m_SpineAnimation.state.GetCurrent(0)) 
                    || (m_SpineAnimation.state.GetCurrent(0).Animation != m_Exit); 
            }
        }

        /// <summary>
        /// The mix time Spine uses when blending from idle into the skill cast clip, or into the
        /// default cast clip when no skill clip is set; 0 when any of these is missing.
        /// </summary>
        public float CastingAnimationMixDuration
        {
            get
            {
                Animation animation = m_SkillCast != null ? m_SkillCast : m_Cast;
                if(null != m_SpineAnimation && null != m_Idle && null != animation)
                {
                    return m_SpineAnimation.state.Data.GetMix(m_Idle, animation);
                }

                return 0;
            }
        }

        private void Start()
        {
            // Reads the property, so the component and its animations are fetched here when
            // nothing used SpineAnimation before Start.
            if (null != SpineAnimation)
            {
                // Subscribed once here; the handler branches on the event name and reads whichever
                // value field that event carries.
                m_SpineAnimation.state.Event += (AnimationState state, int trackIndex, Event e) =>
                {
                    if (e.Data.Name == m_EventPlaySpeed)
                    {
                        // A speed set by a PlaySpeed event stays in effect until PlayAnimation
                        // resets TimeScale to 1.
                        this.SpineAnimation.state.TimeScale = e.Float;
                    }
                    else if (e.Data.Name == m_EventJumpTo)
                    {
                        // Replaces track 0 with a looping clip whose name comes from the event
                        // string.
                        this.SpineAnimation.state.SetAnimation(0, e.String, true);
                    }
                    else if (e.Data.name == m_EventMoveStart)
                    {
                        if (null != this.MoveStartEventHandler)
                        {
                            this.MoveStartEventHandler();
                        }
                    }
                    else if (e.Data.name == m_EventMoveEnd)
                    {
                        if (null != this.MoveEndEventHandler)
                        {
                            this.MoveEndEventHandler();
                        }
                    }
                    else if (e.Data.name == m_EventPlaySound)
                    {
                        // The event's int value is used as the sound ID.
                        AudioManager.Instance.PlaySoundByID(e.Int);
                    }
                    else if (e.Data.name == m_EventResetBoundingBox)
                    {
                        if (null != this.ResetBoundingBoxHandler)
                        {
                            this.ResetBoundingBoxHandler();
                        }
                    }
                };
            }
        }
        
        #region Methods
        /// <summary>
        /// Looks up clips by fixed names and leaves the skill clips untouched, so those survive
        /// ResetAnimation.
        /// </summary>
        private void FindAnimations()
        {
            if (null != m_SpineAnimation)
            {
                m_Attack = m_SpineAnimation.state.Data.SkeletonData.FindAnimation("PowerAtk");
                m_Idle = m_SpineAnimation.state.Data.SkeletonData.FindAnimation("idle");
                m_Cast = m_SpineAnimation.state.Data.SkeletonData.FindAnimation("Cast");
                m_Enter = m_SpineAnimation.state.Data.SkeletonData.FindAnimation(m_EnterAnimationName);
                m_Exit = m_SpineAnimation.state.Data.SkeletonData.FindAnimation(m_ExitAnimationName);
            }
        }

        /// <summary>
        /// The SpineAnimation getter calls this on first access; calling it again fetches the
        /// component and the default clips anew.
        /// </summary>
        public void ResetAnimation()
        {
            m_SpineAnimation = this.gameObject.GetComponent<SkeletonAnimation>();
            FindAnimations();
        }

        public void ClearAnimationQueue()
        {
            if (null != this.SpineAnimation)
            {
                SpineAnimation.state.ClearTrack(0);
            }
        }

        /// <summary>
        /// Maps names to play methods. atk clears the track and plays attack, idle clears to idle,
        /// idle_add queues idle behind the current clip, and Enter and Exit play those clips. Any
        /// other name plays nothing but still resets TimeScale to 1.
        /// </summary>
        public void PlayAnimation(string animationName)
        {
            if (animationName == "atk")
            {
                this.PlayAttackAnimation(true);
            }
            else if (animationName == "idle")
            {
                this.PlayIdleAnimation(true);
            }
            else if (animationName == "idle_add")
            {
                this.PlayIdleAnimation(false);
            }
            else if (animationName == "Cast")
            {
                this.PlayCastAnimation();
            }
            else if (animationName == m_EnterAnimationName)
            {
                this.PlayEnterAnimation();
            }
            else if (animationName == m_ExitAnimationName)
            {
                this.PlayExitAnimation();
            }

            ResetAnimationScale();
        }

        private void ResetAnimationScale()
        {
            if (null != this.SpineAnimation)
            {
                this.SpineAnimation.state.TimeScale = 1f;
            }
        }

        // for Ability
        public void SetAbilityAttackAnimation(bool clearTrack = true)
        {
            // Chooses the same clip as PlayAttackAnimation but queues no idle and sets no end
            // time, so the attack clip stays last on track 0.
            Animation animation = m_Attack;
            if (m_SkillAttack != null)
            {
                animation = m_SkillAttack;
            }

            if (null != SpineAnimation && null != animation)
            {
                if (clearTrack)
                {
                    SpineAnimation.state.ClearTrack(0);
                }
        
                SpineAnimation.state.SetAnimation(0, animation, false);
            }
        }

        public void PlayCastAnimation()
        {
            if (null != this.SpineAnimation)
            {
                Animation animation = m_Cast;
                if (m_SkillCast != null)
                {
                    animation = m_SkillCast;
                }

                if (animation != null)
                {
                    SpineAnimation.state.SetAnimation(0, animation, false);
                }
                else
                {
                    // With no cast clip at all, falls back to attack, which also queues idle; the
                    // cast path itself queues nothing after the clip.
                    this.PlayAttackAnimation();
                }
            }
        }

        public void PlayEnterAnimation()
        {
            if (m_Enter != null)
            {
                // Uses the cached field, so SpineAnimation must have been read earlier; clearing
                // the track lets Enter start with no previous clip on track 0.
                m_SpineAnimation.state.ClearTrack(0);
                SpineAnimation.state.SetAnimation(0, m_Enter, false);
            }

            // Idle is queued after Enter; with no Enter clip, idle is still queued behind whatever
            // track 0 is playing.
            PlayIdleAnimation(false);
        }

        public void PlayExitAnimation()
        {
            // Nothing is queued after Exit, so Exit stays the current entry on track 0, which is
            // what IsExitAnimationFinished checks.
            if (m_Exit != null)
            {
                SpineAnimation.state.SetAnimation(0, m_Exit, false);
            }
        }

        public void PlayAttackAnimation(bool clearTrack = true, float endTime = 0)
        {
            if (null != this.SpineAnimation)
            {
                Animation animation = m_Attack;
                if (m_SkillAttack != null)
                {
                    animation = m_SkillAttack;
                }

                if (null != animation)
                {
                    TrackEntry trackEntry = null;
                    // When clearTrack is true, track 0 is replaced at once; when false, attack is
                    // queued after the current entry with no delay.
                    if (clearTrack)
                    {
                        SpineAnimation.state.ClearTrack(0);
                        trackEntry = SpineAnimation.state.SetAnimation(0, animation, false);
                    }
                    else
                    {
                        trackEntry = SpineAnimation.state.AddAnimation(0, animation, false, 0);
                    }                    

                    // A positive endTime overrides the entry's EndTime; 0 or a negative value
                    // keeps the default.
                    if(null != trackEntry && endTime > 0)
                    {
                        trackEntry.EndTime = endTime;
                    }

                    PlayIdleAnimation(false);
                }
            }
        }

        public void PlayIdleAnimation(bool clearTrack = true)
        {
            if(null != this.SpineAnimation && m_Idle != null)
            {
                if(clearTrack)
                {
                    SpineAnimation.state.SetAnimation(0, m_Idle, true);
                }
                else
                {
                    SpineAnimation.state.AddAnimation(0, m_Idle, true, 0);
                }

                // for fix the whole team 
                if(clearTrack)
                {
                    // Advancing the new idle by a random 0 to 5 seconds starts each monster at a
                    // different point in the loop, for example one at 1.2 s and another at 3.7 s,
                    // so monsters that call this together do not move in step.
                    SpineAnimation.state.Update(UnityEngine.Random.Range(0.0f, 5.0f));
                }
            }
        }

        /// <summary>
        /// Reads the cached field directly, so SpineAnimation must have been read first. An empty
        /// or null name clears the override, and an unknown name leaves it null, so the default
        /// cast clip is used.
        /// </summary>
        public void SetSkillCastAnimation(string animation)
        {
            if (string.IsNullOrEmpty(animation))
            {
                m_SkillCast = null;
            }
            else
            {
                m_SkillCast = m_SpineAnimation.state.Data.SkeletonData.FindAnimation(animation);
            }
        }

        /// <summary>
        /// Follows the same rules as SetSkillCastAnimation, for the attack clip that
        /// PlayAttackAnimation and SetAbilityAttackAnimation use.
        /// </summary>
        public void SetSkillAttackAnimation(string animation)
        {
            if (string.IsNullOrEmpty(animation))
            {
                m_SkillAttack = null;
            }
            else
            {
                m_SkillAttack = m_SpineAnimation.state.Data.SkeletonData.FindAnimation(animation);
            }
        }
        #endregion
    }
}
