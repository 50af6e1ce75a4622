/*
 * Holds the LevelInfo for the level being played and drives it wave by wave. SetupLevel stores the
 * info, starts at its StartWaveIndex, initialises the level control and spawns background and
 * atmosphere objects. SetupWave then builds the wave at the current index on a child WaveComponent
 * and advances the index. WaveReady runs first-wave skill casting, and IsEnd reports when the
 * index passes the last wave. A short coroutine preloads spine resources, and getters fall back to
 * fixed defaults when no level is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GalriVo.Inverse;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
    [AddComponentMenu("Inverse/GamePlay/LevelComponent")]
    public class LevelComponent : MonoBehaviour
    {
        protected LevelInfo m_LevelInfo = null;

        public GameObject CurrentWave = null;

        protected int m_CurrentWaveIndex = 0;

        private WaveComponent m_WaveComponent = null;

        public int StoryID = 0;

        public int Experience = 0;

        [SerializeField]
        private LevelControlComponent m_LevelControlComponent = null;

        [SerializeField]
        protected Image m_Background = null;

        [SerializeField]
        protected GameObject m_SceneEffectBack = null;

        [SerializeField]
        protected GameObject m_SceneEffectFront = null;

        public string Name
        {
            get
            {
                if (null != m_LevelInfo)
                {
                    return m_LevelInfo.Name;
                }
                return string.Empty;
            }
        }

        public WaveComponent CurrentWaveComponent
        {
            get
            {
                return m_WaveComponent;
            }
        }

        public bool IsBossWave
        {
            get 
            {
                if (null != m_WaveComponent)
                {
                    return m_WaveComponent.IsBossWave;
                }
                return false;
            }
        }

        public bool IsMapBoss
        {
            get
            {
                if (m_LevelInfo != null)
                {
                    return m_LevelInfo.IsMapBossLevel;
                }
                return false;
            }
        }

        public int TotalWaveCount
        {
            get 
            {
                if (null != m_LevelInfo)
                {
                    return m_LevelInfo.WaveCount;
                }
                return 0;
            }
        }

        public int CurrentWaveIndex
        {
            get
            {
                return m_CurrentWaveIndex;
            }

            set
            {
                m_CurrentWaveIndex = value;
            }
        }

        public bool HasDropAnimationInCurrentWave
        {
			get { return null != m_WaveComponent && m_WaveComponent.HasDrop; }
        }

        public float LevelDuration
        {
            get
            {
                if (null != m_LevelInfo)
                {
                    return m_LevelInfo.LevelDuration;
                }
                // Defaults with no level loaded: 300 seconds here, and 5 for each of the phase
                // decrease amounts below.
                return 300.0f;
            }
        }

        public float HeroPhaseDecreaseAmount
        {
            get 
            {
                if (null != m_LevelInfo)
                {
                    return m_LevelInfo.HeroPhaseDecreaseAmount;
                }
                return 5.0f;
            }
        }

        public float EnemyPhaseDecreaseAmount
        {
            get 
            {
                if (null != m_LevelInfo)
                {
                    return m_LevelInfo.EnemyPhaseDecreaseAmount;
                }
                return 5.0f;
            }
        }

        static LevelComponent m_instance;

        public static LevelComponent Current
        {
            get { return m_instance; }
        }

        public string MusicName
        {
            get
            {
                // The music name is empty and the delay is 0 when no level is loaded.
                return null != m_LevelInfo ? m_LevelInfo.BackgroundMusicName : string.Empty;
            }
        }

        public float MusicDelayTime
        {
            get
            {
                return null != m_LevelInfo ? m_LevelInfo.MusicDelayTime : 0.0f;
            }
        }

        void Awake()
        {
            Init();

            // The first LevelComponent to wake becomes Current; later ones still run Init but do
            // not replace it.
            if (null == m_instance)
            {
                m_instance = this;
            }
        }

        void Init()
        {
            // A wave object and WaveComponent are made only when none is assigned. An assigned
            // CurrentWave gives its own WaveComponent, or is given one.
            if (null == CurrentWave)
            {
                // The generated wave object is parented here with its local position and scale
                // reset, so it sits at this object's origin.
                CurrentWave = new GameObject();
                if (null != CurrentWave)
                {
                    CurrentWave.name = "CurrentWave";
                    Transform transform = CurrentWave.transform;
                    transform.SetParent(base.transform);
                    transform.localPosition = Vector3.zero;
                    transform.localScale = Vector3.one;
                    m_WaveComponent = CurrentWave.AddComponent<WaveComponent>();
                }
            }
            else if (null == m_WaveComponent)
            {
                m_WaveComponent = CurrentWave.GetComponent<WaveComponent>();
                if (null == m_WaveComponent)
                {
                    m_WaveComponent = CurrentWave.AddComponent<WaveComponent>();
                }
            }

        }

        public bool SetupLevel(LevelInfo levelInfo)
        {
            // Init is repeated so the wave object exists even if SetupLevel is reached before
            // Awake; when both fields are already set it changes nothing.
            Init();

            // With a null levelInfo the index stays 0, the previous level info is kept, and false
            // is returned.
            m_CurrentWaveIndex = 0;

            if (null != levelInfo)
            {
                m_LevelInfo = levelInfo;

                if (m_LevelInfo != null)
                {
                    m_CurrentWaveIndex = m_LevelInfo.StartWaveIndex;

                    if (null != m_LevelControlComponent)
                    {
                        m_LevelControlComponent.InitLevelData(this);
                    }
                    // setup the background and scene effect.
                    SetupLevelSceneEffect();

                    // The level info, level control and scene effects are already set up when this
                    // returns false for a level with no waves.
                    if (m_LevelInfo.WaveCount > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected void SetupLevelSceneEffect()
        {
            if (m_LevelInfo != null)
            {
                if (m_Background != null && !string.IsNullOrEmpty(m_LevelInfo.BackgroundName))
                {
                    ContentResLoadManager.Instance.LoadImage(m_LevelInfo.BackgroundName, m_Background, null);
                }

                // Scene objects are spawned only when both effect parents are assigned; entries
                // with an empty name are skipped.
                if (m_LevelInfo.SceneObjectList != null && null != m_SceneEffectBack && null != m_SceneEffectFront)
                {
                    for (int i = 0; i < m_LevelInfo.SceneObjectList.Count; ++i)
                    {
                        if (!string.IsNullOrEmpty(m_LevelInfo.SceneObjectList[i].name))
                        {
                            // A nonzero layer puts the object under the back parent with the
                            // "Buttom" sorting name; layer 0 puts it under the front parent with
                            // "Top". The prefab path joins the atmosphere folder and the entry's
                            // name.
                            GameObject gameObject = ObjectSpawnPoolManager.Instance.SpawnObject(Path.Combine(PathConfig.ATMOSPHERE_PREFABS_PATH, m_LevelInfo.SceneObjectList[i].name), Vector3.zero, Quaternion.identity, true, m_LevelInfo.SceneObjectList[i].layer != 0 ? m_SceneEffectBack.transform : m_SceneEffectFront.transform);
                            if (null != gameObject)
                            {
                                SortingLayerComponent sortingLayerComponent = gameObject.GetComponent<SortingLayerComponent>();
                                if (null == sortingLayerComponent)
                                {
                                    sortingLayerComponent = gameObject.AddComponent<SortingLayerComponent>();
                                }
                                if (null != sortingLayerComponent)
                                {
                                    sortingLayerComponent.LayerName = m_LevelInfo.SceneObjectList[i].layer != 0 ? "Buttom" : "Top";
                                }

                                // Local scale and position are reset after spawning so each object
                                // sits at its parent's origin.
                                gameObject.transform.localScale = Vector3.one;
                                gameObject.transform.localPosition = Vector3.zero;
                            }
                        }
                    } 
                }
            }
        }

        public bool SetupWaveByIndex(int waveIndex)
        {
            if (null != CurrentWave && m_LevelInfo != null && m_LevelInfo.WaveCount > 0)
            {
                // The index is stored before the range check, so an out-of-range waveIndex still
                // becomes the current index while the call returns false.
                m_CurrentWaveIndex = waveIndex;

                if (null != m_WaveComponent && waveIndex >= 0 && waveIndex < m_LevelInfo.WaveCount)
                {
                    // The coroutine waits 0.5 s and then reads CurrentWaveIndex, not waveIndex.
                    // When called from SetupWave, the index has been incremented by then, so it
                    // loads the monsters of the following wave.
                    StartCoroutine(PreloadMonsters());

                    return m_WaveComponent.SetupWave(m_LevelInfo.GetWave(waveIndex));
                }
            }

            return false;
        }

        public bool SetupWave()
        {
            GamePlaySettings.Instance.IsSetupWave = true;

            SkillBoolConditionManager.ClearCondition();

            // The index advances whether or not setup succeeded. With StartWaveIndex 0 and three
            // waves, after three SetupWave calls the index is 3 and IsEnd returns true.
            bool isSucceed = SetupWaveByIndex(m_CurrentWaveIndex);

            m_CurrentWaveIndex++;

            return isSucceed;
        }

        public void WaveReady()
        {
            // IsSetupWave is cleared only once the game no longer waits for the player's first
            // input; otherwise it stays true.
            if (GamePlaySettings.Instance.IsSetupWave && !GamePlaySettings.Instance.IsWaitPlayerFirstInput)
            {
                GamePlaySettings.Instance.IsSetupWave = false;
            }

            // An index of 1 means SetupWave has just set up wave 0. Leader and equipment skills
            // are then cast, after LateSetupSkill, at the start of a level that begins from wave
            // 0.
            if (m_CurrentWaveIndex == 1)
            {
                HeroTeamComponent.Current.LateSetupSkill();

                HeroTeamComponent.Current.CastLeaderSkill();

                HeroTeamComponent.Current.CastEquipmentSkillList();
            }
        }

        public bool IsEnd()
        {
            // No level, no waves, or an index at or past WaveCount all count as ended.
            return (m_LevelInfo == null || m_LevelInfo.WaveCount <= 0 || m_CurrentWaveIndex >= m_LevelInfo.WaveCount);
        }

        protected IEnumerator PreloadMonsters()
        {
            yield return new WaitForSeconds(0.5f);

            LoadMonsterSpine();
        }

        public List<int> GetMonsterIDListByWaveIndex(int waveIndex)
        {
            // Returns null for a missing level, an out-of-range index or a wave with no monsters;
            // otherwise a new list of monster IDs that skips null entries.
            if (m_LevelInfo != null && waveIndex >= 0 && waveIndex < m_LevelInfo.WaveCount)
            {
                List<int> result = new List<int>();

                WaveInfo waveInfo = m_LevelInfo.GetWave(waveIndex);

                if (waveInfo.WaveMonsterCount > 0)
                {
                    for (int i = 0; i < waveInfo.WaveMonsterCount; ++i)
                    {
                        WaveInfo.Monster monster = waveInfo.GetMonster(i);

                        if (monster != null)
                        {
                            result.Add(monster.ID);
                        }
                    }

                    return result;
                }
            }

            return null;
        }

        public void LoadMonsterSpine()
        {
            List<int> monsterList = GetMonsterIDListByWaveIndex(CurrentWaveIndex);
            if (monsterList != null)
            {
                foreach (int monsterID in monsterList)
                {
                    MonsterInfo info = MonsterSystem.Instance.GetMonsterByID(monsterID);
                    if (info != null)
                    {
                        int resID = ContentManager.Instance.GetIDFromSpineName(info.SkeletonData);
                        // A resource ID of 0 is treated as no spine resource, and names that do
                        // not exist are not loaded; Load is called with no callback.
                        if (resID != 0)
                        {
                            string resourceName = ContentManager.Instance.GetSpineResourceName(resID);

                            if (ContentManager.Instance.IsResourceExists(resourceName))
                            {
                                ContentResLoadManager.Instance.Load(resourceName, null);
                            }
                        }
                    }
                }
            }
        }
    }
}
