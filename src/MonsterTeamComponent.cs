/*
 * Keeps a roster of monsters and answers team-wide questions about it. Monsters join through
 * AddMonstersReference, which puts each one into both MonsterList and CharacterComponentList.
 * Queries read one list or the other, so both must change only through the add and remove methods.
 * Kills are stored as wave-based IDs in MonsterKilledList, and ContainsAlivedMonster compares that
 * list's size with the roster. Targeting passes the chosen monster to HeroTeamComponent.Current.
 * The skill methods pause and resume monsters through their custom skills, skill pool and
 * PlayMaker state machines, and Awake publishes the first instance as the static Current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalriVo.Inverse
{
    [AddComponentMenu("Inverse/GamePlay/MonsterTeamComponent")]
    public class MonsterTeamComponent : MonoBehaviour
    {
        #region member fields
        /// <summary>
        /// Supplies the wave data for RecordMonsterGetsKilled; while it is null, kills are not
        /// recorded.
        /// </summary>
        public LevelComponent CurrentLevelComponent;
        /// <summary>
        /// Set by the first instance that runs Awake, and not replaced by later instances.
        /// </summary>
        public static MonsterTeamComponent Current;
        public List<MonsterComponent> MonsterList = new List<MonsterComponent>();
        /// <summary>
        /// Holds the same monsters as MonsterList, typed as CharacterComponent; the HP-based counts
        /// read this list rather than MonsterList.
        /// </summary>
        public List<CharacterComponent> CharacterComponentList = new List<CharacterComponent>();
        /// <summary>
        /// This class never sets this flag, so IsAllMonsterReadyForEnter stays false until
        /// something outside sets it to true.
        /// </summary>
        public bool IsAllMonsterSetup = false;

        // List of unique ID of killed monsters:
        // Wave count * 100 + monster index
        public List<int> MonsterKilledList = new List<int>(8);
        #endregion

        #region Properties
        public bool ContainsAlivedMonster
        {
            get { return this.MonsterKilledList.Count < MonsterList.Count; }
        }
        
        public bool IsAllMonsterReadyForEnter
        {
            get 
            {
                // Reports false until IsAllMonsterSetup is true; after that, null entries are
                // skipped and an empty roster counts as ready.
                if (null != MonsterList && IsAllMonsterSetup) 
                {
                    for (int i = 0; i < MonsterList.Count; i++)
                    {
                        if (null != MonsterList[i] && !MonsterList[i].IsReadyForEnter) { return false; }
                    }
                    return true;
                }

                return false;
            }
        }

        public bool IsAllMonsterEnteredScene
        {
            get
            {
                // A null or empty roster reports true, and null entries are ignored.
                if (null != MonsterList)
                {
                    for (int i = 0; i < MonsterList.Count; i++)
                    {
                        if (null != MonsterList[i] && !MonsterList[i].IsEnteredScene) { return false; }
                    }
                }

                return true;
            }
        }

        public bool IsAllMonsterExitedScene
        {
            get
            {
                if (null != MonsterList)
                {
                    for (int i = 0; i < MonsterList.Count; i++)
                    {
                        // Decides exit by each monster's IsReadyForDrop; a null or empty roster
                        // reports true.
                        if (null != MonsterList[i] && !MonsterList[i].IsReadyForDrop) { return false; }
                    }
                }

                return true;
            }
        }
        #endregion

        #region Methods
        private void Awake()
        {
            if (null == Current) { Current = this; }
        }

        public void AddMonstersReference(MonsterComponent monster)
        {
            // Both lists get the monster so that queries on either list agree; List.Add accepts
            // duplicates, so adding a monster twice makes it count twice.
            CharacterComponentList.Add(monster);
            MonsterList.Add(monster);
        }

        public void RemoveMonsterReference(MonsterComponent monster)
        {
            // Removes only the first occurrence from each list; a monster that is absent leaves
            // both lists unchanged.
            CharacterComponentList.Remove(monster);
            MonsterList.Remove(monster);
        }

        public void RecordMonsterGetsKilled(MonsterComponent monster)
        {
            if (null != CurrentLevelComponent)
            {
                WaveComponent waveComponent = this.CurrentLevelComponent.CurrentWaveComponent;
                if (null != waveComponent)
                {
                    // The ID is wave index minus one, floored at zero, times 100, plus the roster
                    // position. Wave index 3 and position 4 give 204, and wave indexes 0 and 1
                    // both use base 0. A monster missing from MonsterList has position -1, so at
                    // wave index 3 it gives 199.
                    int uniqueID = (Mathf.Max(0, CurrentLevelComponent.CurrentWaveIndex - 1)) * 100 + GetMonsterIndex(monster);
                    // The Contains check keeps each ID only once, so repeated kill reports for the
                    // same position in the same wave add nothing.
                    if (!MonsterKilledList.Contains(uniqueID))
                    {
                        MonsterKilledList.Add(uniqueID);
                    }
                }
            }
        }

        public MonsterComponent GetMonsterByIndex(int index)
        {
            // An out-of-range index returns null instead of throwing.
            if (null != MonsterList && index >= 0 && index < MonsterList.Count)
            {
                return MonsterList[index];
            }

            return null;
        }
        
        public int MonsterCount()
        {
            return this.MonsterList.Count;
        }

        public int GetActiveMonsterCount()
        {
            int activeCount = 0;
            for (int i = 0; i < MonsterList.Count; i++)
            {
                // Counts by activeInHierarchy, so a monster whose parent object is inactive is not
                // counted as active.
                if (null != this.MonsterList[i] && this.MonsterList[i].gameObject.activeInHierarchy)
                {
                    activeCount++;
                }
            }

            return activeCount;
        }

        public int GetAlivedMonsterCount()
        {
            int alived = 0;
            // Reads CurrentHP from CharacterComponentList, unlike GetAlivedMonsters, which checks
            // IsDead on MonsterList; null entries count as neither alive nor dead.
            for (int i = 0; i < CharacterComponentList.Count; i++)
            {
                if (null != CharacterComponentList[i] && CharacterComponentList[i].CurrentHP > 0)
                {
                    alived++;
                }
            }

            return alived;
        }

        public int GetInactiveMonsterCount()
        {
            int inactived = 0;
            for (int i = 0; i < MonsterList.Count; i++)
            {
                if (null != MonsterList[i] && !MonsterList[i].gameObject.activeInHierarchy)
                {
                    inactived++;
                }
            }
            return inactived;
        }

        public int GetDeadMonsterCount()
        {
            int dead = 0;
            for (int i = 0; i < CharacterComponentList.Count; i++)
            {
                if (null != CharacterComponentList[i] && CharacterComponentList[i].CurrentHP <= 0)
                {
                    dead++;
                }
            }

            return dead;
        }

        // A list object from system library has special  ForEach method
        // Prefer to use this method over normal for-each loop
        public void ForEach(Action<MonsterComponent> action)
        {
            if (null != action && null != MonsterList)
            {
                this.MonsterList.ForEach(action);
            }
        }

        public int GetMonsterIndex(MonsterComponent monster)
        {
            if (null != monster)
            {
                // Matches with == and returns the first position, or -1 when the monster is
                // absent. Kill IDs are built from this position, so removing a monster shifts the
                // positions of every monster after it.
                return this.MonsterList.FindIndex((each) => { return (monster == each); });
            }
            return -1;
        }

        /// <summary>
        /// Marks one monster as the target, clears the mark on all others, then updates the hero
        /// team. The hero team gets null when targeting is disabled in GamePlaySettings, when the
        /// chosen monster's MarkAsTarget returns false, or when the target is not in MonsterList.
        /// </summary>
        public void SetTarget(CharacterComponent target)
        {
            bool isForcedTarget = false;
            CharacterComponent finalTarget = GetFinalTargetedMonster(target, out isForcedTarget);
            if (GamePlaySettings.Instance.IsTargetEnabled)
            {
                bool markAsTarget = false;
                foreach (MonsterComponent monster in this.MonsterList)
                {
                    if (null != monster)
                    {
                        if (monster == finalTarget)
                        {
                            // The value MarkAsTarget returns decides whether the hero team
                            // receives this target.
                            markAsTarget = monster.MarkAsTarget(true, isForcedTarget);
                            continue;
                        }

                        monster.MarkAsTarget(false, false);
                    }
                }

                if (markAsTarget)
                {
                    HeroTeamComponent.Current.SetCurrentTarget(finalTarget);
                    return;
                }
            }

            HeroTeamComponent.Current.SetCurrentTarget(null);
        }

        public void UnTarget(GameObject target)
        {
            // Acts only when the object's monster is the hero team's current target; an object
            // without a MonsterComponent changes nothing.
            if (null != target && HeroTeamComponent.Current.GetCurrentTarget() == target.GetComponent<MonsterComponent>())
            {
                MonsterComponent monster = target.GetComponent<MonsterComponent>();
                if (null != monster)
                {
                    monster.MarkAsTarget(false, false);
                    HeroTeamComponent.Current.SetCurrentTarget(null);
                }
            }
        }

        public List<MonsterComponent> GetActiveMonsters()
        {
            return MonsterList.FindAll((monster) => (null != monster && monster.gameObject.activeInHierarchy));
        }

        public List<CharacterComponent> GetActiveCharacters()
        {
            return CharacterComponentList.FindAll((monster) => (null != monster && monster.gameObject.activeInHierarchy));
        }

        public List<MonsterComponent> GetAlivedMonsters()
        {
            return this.MonsterList.FindAll((monster) => (null != monster && !monster.IsDead));
        }

        public List<CharacterComponent> GetAliveCharacters()
        {
            return CharacterComponentList.FindAll((monster) => (null != monster && !monster.IsDead));
        }

        public List<MonsterComponent> GetInactiveMonsters()
        {
            return this.MonsterList.FindAll((monster) => (null != monster && !monster.gameObject.activeInHierarchy));
        }

        public List<CharacterComponent> GetInactiveCharacters()
        {
            return CharacterComponentList.FindAll((monster) => (null != monster && !monster.gameObject.activeInHierarchy));
        }

        public List<MonsterComponent> GetDeadMonsters()
        {
            return this.MonsterList.FindAll((monster) => (null != monster && monster.IsDead));
        }

        public List<CharacterComponent> GetDeadCharacters()
        {
            return CharacterComponentList.FindAll((monster) => (null != monster && monster.IsDead));
        }

        /// <summary>
        /// Returns up to count inactive monsters, in the random order that Comparision gives. Count
        /// is clamped to the number available: with 5 inactive, count 3 gives 3, count 10 gives all
        /// 5, and a negative count gives an empty list. Returns null only when
        /// MonsterTeamComponent.Current is unset.
        /// </summary>
        public List<MonsterComponent> GetInactiveMonstersByCount(int count)
        {
            if (null != MonsterTeamComponent.Current)
            {
                List<MonsterComponent> inactiveMonsters = GetInactiveMonsters();
                count = Mathf.Clamp(count, 0, inactiveMonsters.Count);
                inactiveMonsters.Sort(Comparision);
                if (inactiveMonsters.Count > count)
                {
                    inactiveMonsters.RemoveRange(count, inactiveMonsters.Count - count);
                }
                return inactiveMonsters;
            }

            return null;
        }

        /// <summary>
        /// Ignores both arguments. It returns -1 when a draw from 0 to 98 is even and 1 otherwise,
        /// so the order Sort produces depends on these draws, not on the monsters.
        /// </summary>
        public int Comparision(MonsterComponent lhs, MonsterComponent rhs)
        {
            if (UnityEngine.Random.Range(0, 99) % 2 == 0)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Returns the target unchanged with isForcedTarget false; SetTarget passes both values on
        /// to MarkAsTarget.
        /// </summary>
        protected CharacterComponent GetFinalTargetedMonster(CharacterComponent target, out bool isForcedTarget)
        {
            isForcedTarget = false;

            return target;
        }
        #endregion

        #region Monster Status
        public void KillAllMonsters()
        {
            foreach (MonsterComponent monster in this.MonsterList)
            {
                if (null != monster)
                {
                    // HP is set to zero before TriggerHurt runs, so that call already sees zero
                    // HP.
                    monster.CurrentHP = 0;
                    monster.TriggerHurt();
                }
            }
        }

        public void ModifyMonsterHP(int index, int value)
        {
            if (index >= 0 && index < MonsterList.Count)
            {
                MonsterComponent monster = MonsterList[index];
                if (null != monster)
                {
                    HPPropertyComponent component = monster.GetComponent<HPPropertyComponent>();
                    if (null != component)
                    {
                        // Passes value as the first and third arguments and 0 as the second. An
                        // out-of-range index, or a monster without an HPPropertyComponent, is
                        // skipped.
                        component.Initialize(value, 0, value);
                    }
                }
            }
        }


        //------------強制停止所有忍的攻击-------------
        public void StopAllMonsterCurrentSkill()
        {
            // Works only on the monsters GetAlivedMonsters returns, so dead monsters keep their
            // skill state. AllMonsterGetNextSkill clears the PhaseSwitching flag set here.
            List<MonsterComponent> monsters = GetAlivedMonsters();
            foreach (MonsterComponent monster in monsters)
            {
                CustomSkillComponent[] customSkills = monster.GetCustomSkillArray();
                if (null != customSkills)
                {
                    // Disable all custom skills to prevent a skill continue playing which is created by iTween.
                    for (int i = 0; i < customSkills.Length; i++)
                    {
                        customSkills[i].PhaseSwitching = true;
                    }
                }

                MonsterSkillPoolComponent skillPool = monster.GetComponent<MonsterSkillPoolComponent>();
                if (null != skillPool) 
                { 
                    skillPool.InterruptSkills(); 
                }

                PlayMakerFSM[] playmakerComponents = monster.GetComponents<PlayMakerFSM>();
                if (null != playmakerComponents)
                {
                    for (int i = 0; i < playmakerComponents.Length; i++)
                    {
                        // Only state machines named PlayAnimation receive the Interrupt event;
                        // other PlayMaker machines on the monster are not sent it.
                        if (playmakerComponents[i].FsmName == "PlayAnimation")
                        {
                            playmakerComponents[i].SendEvent("Interrupt");
                        }
                    }
                }
            }
        }

        //------------all monster to get next skill-------------
        public void AllMonsterGetNextSkill(bool isResetSkillPoolFlags = false)
        {
            // Resumes monsters paused by StopAllMonsterCurrentSkill. For each alive monster it
            // clears PhaseSwitching, returns to idle, resets the skill pool flags when asked, and
            // then forces a new skill pick.
            List<MonsterComponent> monsters = GetAlivedMonsters();
            foreach (MonsterComponent monster in monsters)
            {
                CustomSkillComponent[] customSkills = monster.GetCustomSkillArray();
                if (null != customSkills)
                {
                    // Enable all custom skills since skill has been interrupted before.
                    for (int i = 0; i < customSkills.Length; i++)
                    {
                        customSkills[i].PhaseSwitching = false;
                    }
                }


                if (null != monster)
                {
                    monster.RunAnimation("idle");

                    if(isResetSkillPoolFlags)
                    {
                        monster.ResetSkillPoolFlags();
                    }
                }

                // Runs last for each monster, after PhaseSwitching is cleared, so the custom
                // skills are enabled again before the next skill is requested.
                ForceToChangeNextSkill(monster);
            }
        }

        /// <summary>
        /// Sends Interrupt to every PlayAnimation state machine and sets the bool IsGetNextSkill to
        /// true on every machine named Monster; a null monster does nothing.
        /// </summary>
        public void ForceToChangeNextSkill(MonsterComponent monster)
        {
            if (null != monster)
            {
                PlayMakerFSM[] playmakerComponents = monster.GetComponents<PlayMakerFSM>();
                if (null != playmakerComponents)
                {
                    for (int i = 0; i < playmakerComponents.Length; i++)
                    {
                        if (playmakerComponents[i].FsmName == "PlayAnimation")
                        {
                            playmakerComponents[i].SendEvent("Interrupt");
                        }

                        if (playmakerComponents[i].FsmName == "Monster")
                        {
                            HutongGames.PlayMaker.FsmBool isGetNextSkill = playmakerComponents[i].FsmVariables.GetFsmBool("IsGetNextSkill");
                            if (null != isGetNextSkill)
                            {
                                isGetNextSkill.Value = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
