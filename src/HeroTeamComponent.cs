/*
 * Keeps the hero side of a battle: two parallel lists holding the same heroes, one typed as heroes
 * and one as characters, plus the active TeamInfo and a cached current target. Members are added
 * and removed by other code, and the getters filter or total those lists for alive, dead, cloned
 * or randomly chosen heroes. Slot and cell lookups go to WheelComponent.Current, and skill casting
 * is forwarded to each hero. The scene's instance is found by object name on first use of Current
 * and cached.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalriVo.Inverse
{
    [AddComponentMenu("Inverse/GamePlay/HeroTeamComponent")]
    public class HeroTeamComponent : MonoBehaviour
    {
        static protected HeroTeamComponent m_Current = null;
        static protected readonly float m_DefaultActionPoint = 100.0f;

        static public HeroTeamComponent Current
        {
            get
            {
                // The search by object name runs only while nothing is cached; a missing HeroTeam
                // object leaves Current null, so callers can receive null.
                if (m_Current == null)
                {
                    GameObject gameObject = GameObject.Find("HeroTeam");
                    if (gameObject != null)
                    {
                        m_Current = gameObject.GetComponent<HeroTeamComponent>();
                    }
                }
                return m_Current;
            }
        }

        // Command Interface
		// 设置所有角色的技能施放标记
		public void SetAllHeroCurrentSkillPhaseFlag(bool isPhaseSwitching)
		{
			// Only alive heroes that are not clones get the flag.
			List<HeroComponent> heroComponentList =	GetAlivedHeroes(false);

			foreach (HeroComponent component in heroComponentList)
			{
				CustomSkillComponent[] customSkillComponentArray = component.GetCustomSkillArray();
                if (customSkillComponentArray != null)
                {
                    for (int i = 0; i < customSkillComponentArray.Length; ++i)
                    {
                        customSkillComponentArray[i].PhaseSwitching = isPhaseSwitching;
                    }
                }
            }
        }

        public void LateSetupSkill()
		{
			// Every hero in the list gets the call, dead or cloned ones included.
			foreach(HeroComponent component in HeroComponentList)
			{
				component.LateSetupSkill();
			}
		}

		public void CastLeaderSkill()
		{
			// The leader is resolved lazily; when no hero matches, nothing is cast.
			if (null != LeaderHeroComponent)
			{
				LeaderHeroComponent.CastLeaderSkill();
			}
        }

        public void CastEquipmentSkillList()
        {
            if (HeroComponentList != null)
            {
                for (int i = 0; i < HeroComponentList.Count; ++i)
                {
                    HeroComponentList[i].CastEquipmentSkillList();
                }
            }
        }

        // Getter/Setter
        public int GetHeroCountByAboveHPRatio(float ratio)
        {
            // The bound is inclusive, and dead heroes count if their ratio qualifies: for ratio
            // 0.5 with heroes at 0.5 and 0.3, the result is 1.
            int count = 0;
            for (int i = 0; i < HeroComponentList.Count; ++i)
            {
                if (HeroComponentList[i] != null && HeroComponentList[i].CurrentHPRatio >= ratio)
                {
                    count++;
                }
            }
            return count;
        }

        public void GetHeroClassTypeCount(out int attacker, out int tank, out int healer, out int support)
        {
            // All four counts start at zero; a hero whose class ID matches none of the four cases
            // is not counted.
            attacker = 0;
            tank = 0;
            healer = 0;
            support = 0;

            for (int i = 0; i < HeroComponentList.Count; ++i)
            {
                if (HeroComponentList[i] != null)
                {
                    switch (HeroComponentList[i].ClassTypeID)
                    {
                        case (int)CharacterClassType.Attack:    attacker++; break;
                        case (int)CharacterClassType.Defense:   tank++; break;
                        case (int)CharacterClassType.Heal:      healer++; break;
                        case (int)CharacterClassType.Support:   support++; break;
                    }
                }
            }
        }

        //-------------------
        // Init

        protected List<HeroComponent> HeroComponentList = new List<HeroComponent>();

        /// <summary>
        /// Holds the same objects as HeroComponentList; AddTeamMember and RemoveTeamMember change
        /// both together. Neither checks for duplicates, so adding a hero twice stores it twice and
        /// one remove takes out one copy.
        /// </summary>
        protected List<CharacterComponent> CharacterComponentList = new List<CharacterComponent>();

        protected CharacterComponent m_CurrentTarget = null;

		public void Initialized()
		{
            // With no active team the previous TeamInfo is kept; CloneTeamMember and the member
            // lookups depend on it being set.
            TeamInfo teamInfo = TeamSystem.Instance.GetActiveTeam();

            if (teamInfo != null)
            {
                m_TeamInfo = teamInfo;
            }
        }

        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            ResetData();
        }

        public void ResetData()
        {
            m_CurrentTarget = null;

            if (HeroComponentList != null)
            {
                foreach (HeroComponent component in HeroComponentList)
                {
                    // DontRequireReceiver lets heroes without a ResetData method pass silently.
                    component.SendMessage("ResetData", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        public HandleHeroCellRotateComponent CloneTeamMember(HeroComponent heroComponent, int slotIndex)
        {
            HandleHeroCellRotateComponent clonedHeroCellComponent = null;

            // Cloning needs a hero, a TeamInfo from Initialized and a current wheel, or null is
            // returned. The new cell is added to the wheel from the hero's MemberInfo at the given
            // slot.
            if (null != heroComponent && m_TeamInfo != null && null != WheelComponent.Current)
            {
                clonedHeroCellComponent = WheelComponent.Current.AddHeroCell(heroComponent.MemberInfo, true, slotIndex);
            }

            return clonedHeroCellComponent;
        }

        public void RemoveTeamMember(HandleHeroCellRotateComponent heroCellRotateComponent)
        {
            if (null != heroCellRotateComponent && null != WheelComponent.Current)
            {
                // The slot is cleared first; the cell is then marked unused and emptied only if it
                // has a HeroCellComponent.
                WheelComponent.Current.ClearSlotIndex(heroCellRotateComponent);

                if (heroCellRotateComponent.HeroCellComponent != null)
                {
                    heroCellRotateComponent.IsInUsed = false;

                    heroCellRotateComponent.HeroCellComponent.SetupHeroInfo(null);
                }
            }
        }

        public void AddTeamMember(HeroComponent teamMember)
        {
            if (null != teamMember)
            {
                CharacterComponentList.Add(teamMember);

                HeroComponentList.Add(teamMember);
            }
        }

        public void RemoveTeamMember(HeroComponent teamMember)
        {
            if (null != teamMember)
            {
                CharacterComponentList.Remove(teamMember);

                HeroComponentList.Remove(teamMember);
            }
        }

        public HeroCellComponent GetHeroCellComponentByCellIndex(int index)
        {
            if (null != WheelComponent.Current)
            {
                // Without a current wheel, cell and slot lookups return null.
                return WheelComponent.Current.GetHeroCellComponentByCellIndex(index);
            }

            return null;
        }

        public HeroComponent GetHeroComponentBySlotIndex(int slotIndex)
        {
            if (null != WheelComponent.Current)
            {
                // A slot maps to a rotating cell handler whose cell holds the hero; any missing
                // link gives null.
                HandleHeroCellRotateComponent handleHeroCellRotateComponent = WheelComponent.Current.GetHeroCellRotateComponentBySlotIndex(slotIndex);

                if (handleHeroCellRotateComponent != null && handleHeroCellRotateComponent.HeroCellComponent != null)
                {
                    return handleHeroCellRotateComponent.HeroCellComponent.HeroComponent;
                }
            }

            return null;
        }

        public TeamInfo.MemberInfo GetMemberInfoByMemberIndex(int index)
        {
            if (null != m_TeamInfo)
            {
                return m_TeamInfo.GetMemberInfoByMemberIndex(index);
            }

            return null;
        }

		public void SetCurrentTarget(CharacterComponent target)
		{
			m_CurrentTarget = target;
		}

		public CharacterComponent GetCurrentTarget()
		{
			// A target is picked only when none is cached: a random alive monster, since the int
			// form of Random.Range excludes its upper bound and gives 0 to Count - 1. The pick
			// stays until SetCurrentTarget or ResetData replaces it.
			if (null == m_CurrentTarget)
			{
				List<MonsterComponent> monsterList = MonsterTeamComponent.Current.GetAlivedMonsters();

				if (null != monsterList && monsterList.Count > 0)
				{
					int index = Random.Range(0, monsterList.Count);
					m_CurrentTarget = monsterList[index];
				}
				else
				{
					m_CurrentTarget = null;
				}
			}

			return m_CurrentTarget;
		}

        public int Comparision(CharacterComponent lhs, CharacterComponent rhs)
        {
            // Ignores both arguments and returns -1 or 1 at random, so a Sort with it shuffles the
            // list. Random.Range(0, 99) yields 0 to 98, 50 of which are even, so -1 comes up 50
            // times in 99.
            if (Random.Range(0, 99) % 2 == 0)
            {
                return -1;
            }
            return 1;
        }

        public int Comparision(HeroComponent lhs, HeroComponent rhs)
        {
            if (Random.Range(0, 99) % 2 == 0)
            {
                return -1;
            }
            return 1;
        }

        public List<HeroComponent> GetAllHeroes()
        {
            // Returns a copy, so callers can change the result without touching the team lists.
            return new List<HeroComponent>(HeroComponentList);
        }

        public List<CharacterComponent> GetAllCharacters()
        {
            return new List<CharacterComponent>(CharacterComponentList);
        }

        public List<HeroComponent> GetAlivedHeroes(bool includingClone)
        {
            // A hero counts as alive when it is non-null and not dead; clones are kept only when
            // includingClone is true.
            return HeroComponentList.FindAll(delegate(HeroComponent hero) { return (null != hero && !hero.IsDead && (includingClone || !hero.IsClone)); } );
        }

        public List<CharacterComponent> GetAlivedCharacters(bool includingClone)
        {
            return CharacterComponentList.FindAll(delegate(CharacterComponent hero) { return (null != hero && !hero.IsDead && (includingClone || !hero.IsClone)); } );
        }

        public List<HeroComponent> GetDeadHeroes()
        {
            return HeroComponentList.FindAll(delegate(HeroComponent hero) { return (null != hero && hero.IsDead); } );
        }

        public List<CharacterComponent> GetDeadCharacters()
        {
            return CharacterComponentList.FindAll(delegate(CharacterComponent hero) { return (null != hero && hero.IsDead); } );
        }

        public List<HeroComponent> GetRandomHeroes(int count)
        {
            // The check is on the static Current, not on this instance; null is returned when no
            // HeroTeam object is found.
            if (null != Current)
            {
                // Clamping keeps RemoveRange in bounds. With five heroes, a count of 3 keeps the
                // first three after shuffling, 7 keeps all five, and -1 returns an empty list.
                count = Mathf.Clamp(count, 0, HeroComponentList.Count);

                List<HeroComponent> currentHeroList = new List<HeroComponent>(HeroComponentList);

                currentHeroList.Sort(Comparision);

                if (currentHeroList.Count > count)
                {
                    currentHeroList.RemoveRange(count, currentHeroList.Count - count);
                }

                return currentHeroList;
            }

            return null;
        }

        public List<CharacterComponent> GetRandomCharacters(int count)
        {
            if (null != Current)
            {
                // Works like GetRandomHeroes, over the character list.
                count = Mathf.Clamp(count, 0, CharacterComponentList.Count);

                List<CharacterComponent> currentHeroList = new List<CharacterComponent>(CharacterComponentList);

                currentHeroList.Sort(Comparision);

                if (currentHeroList.Count > count)
                {
                    currentHeroList.RemoveRange(count, currentHeroList.Count - count);
                }

                return currentHeroList;
            }

            return null;
        }

        public HeroComponent GetHeroComponentByIndex(int index)
        {
            // Out-of-range indexes give null instead of throwing.
            if (null != HeroComponentList && index >= 0 && index < HeroComponentList.Count)
            {
                return HeroComponentList[index];
            }

            return null;
        }
                
        /// <summary>
        /// Both handlers have empty bodies, so calls to them change nothing.
        /// </summary>
        void OnHurt(float damageAmount)
        {
        }

        public void OnHeal(float amount)
        {
        }

        // leader member
        [SerializeField]
        private GameObject m_DamageEffect = null;

        [SerializeField]
        public GameObject HPObject = null;

        public bool IsInvicible = false;

        private GameObject m_CachedGameObject = null;

        public GameObject CachedGameObject
        {
            get
            {
                if (null == m_CachedGameObject)
                {
                    // base.gameObject is looked up once and then reused.
                    m_CachedGameObject = base.gameObject;
                }
                return m_CachedGameObject;
            }
        }

        public int CurrentHP
        {
            get
            {
                int totalCurrentHP = 0;

                for (int i = 0; i < HeroComponentList.Count; ++i)
                {
                    if (!HeroComponentList[i].IsDead)
                    {
                        // Dead heroes are left out of the total.
                        totalCurrentHP += HeroComponentList[i].CurrentHP;
                    }
                }

                return totalCurrentHP;
            }

            set 
            {
                // Each alive hero is set to the full value, not a share of it: setting 100 on
                // three alive heroes gives each of them 100.
                for (int i = 0; i < HeroComponentList.Count; ++i)
                {
                    if (!HeroComponentList[i].IsDead)
                    {
                        HeroComponentList[i].CurrentHP = value;
                    }
                }
            }
        }

        public float CurrentHPRatio
        {
            get 
            {
                int totalCurrentHP = 0;
                int totalCurrentMaxHP = 0;

                for (int i = 0; i < HeroComponentList.Count; ++i)
                {
                    if (null != HeroComponentList[i])
                    {
                        // Unlike CurrentHP, dead heroes count here: heroes at 50 of 100 and 0 of
                        // 100 give 50 / 200 = 0.25. An empty team or a zero total max HP returns
                        // 0.
                        totalCurrentHP += HeroComponentList[i].CurrentHP;
                        totalCurrentMaxHP += HeroComponentList[i].MaxHP;
                    }
                }

                if (totalCurrentMaxHP > 0)
                {
                    return (totalCurrentHP / (float)totalCurrentMaxHP);
                }
                else
                {
                    return 0;
                }
            }
        }

        public bool IsTeamHPFull
        {
            get
            {
                for (int i = 0; i < HeroComponentList.Count; ++i)
                {
                    // A dead hero, or any hero below 0.999 of its HP, makes the team not full; an
                    // empty list counts as full.
                    if (HeroComponentList[i].IsDead || HeroComponentList[i].CurrentHPRatio < 0.999f)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public int DeadHeroCount
        {
            get
            {
                int count = 0;

                for (int i = 0; i < HeroComponentList.Count; ++i)
                {
                    if (HeroComponentList[i].IsDead)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

		public bool IsAnyOneStillAlived //lose
		{
			// With no heroes the test is 0 < 0, which is false, so an empty team counts as having
			// no one alive.
			get { return DeadHeroCount < HeroComponentList.Count; }
		}

        protected TeamInfo m_TeamInfo = null;
        public TeamInfo TeamInfoObject
        {
            get { return m_TeamInfo; }
        }

        // current, the hero component whose MemberInfo is the first of the team member array is assumed as the leader
        protected HeroComponent m_LeaderHeroComponent = null;
        public HeroComponent LeaderHeroComponent
        {
            get 
            {
                // A match is cached for later reads; while none matches, the list is scanned again
                // on each read.
                if (null == m_LeaderHeroComponent && TeamInfoObject != null && TeamInfoObject.TeamMemberArray != null && TeamInfoObject.TeamMemberArray.Length > 0) 
                {
                    TeamInfo.MemberInfo leaderMemberInfo = TeamInfoObject.TeamMemberArray[0];
                    for (int i  = 0; i < HeroComponentList.Count; i++)
                    {
                        if (HeroComponentList[i].MemberInfo == leaderMemberInfo)
                        {
                            m_LeaderHeroComponent = HeroComponentList[i];
                            break;
                        }
                    }
                }
                return m_LeaderHeroComponent;
            }
        }
    }
}
