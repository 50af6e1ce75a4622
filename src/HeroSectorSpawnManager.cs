/*
 * Spawns hero sectors on the wheel. On each change into the hero phase it clears the accumulated
 * spawn-time reduction and, unless sectors are created manually, picks five. A spawn searches
 * sectors through WheelSectorsManager, shows their attack skill and raises OnSectorSpawnedHandler
 * with the chosen objects. Delayed spawns run as coroutines that recheck the phase after waiting,
 * and Interrupt cancels them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GalriVo.Inverse
{
    [AddComponentMenu("Inverse/GamePlay/HeroSectorSpawnManager")]
    public class HeroSectorSpawnManager : MonoBehaviour
    {
        public static HeroSectorSpawnManager Instance { get; private set; }

        // Sector Spawn event
        public delegate void OnSectorSpawnedDelegate(List<GameObject> sectorList);

        public event OnSectorSpawnedDelegate OnSectorSpawnedHandler;

        protected float m_DecreaseSpawnTime = 0.0f;

        void Start()
        {
            // Instance is set in Start, so it is null when read before this component has started.
            Instance = this; 

            PhaseManager.Instance.PostChangePhaseHandler += delegate(bool stateChanged) 
            {
                if (PhaseManager.Instance.IsHeroPhaseState)
                {
                    // reset the decrease time.
                    m_DecreaseSpawnTime = 0.0f;

                    if (!GamePlaySettings.Instance.IsManuallyCreateBlueSector)
                    {
                        RandomSpawnHeroSector(5);
                    }
                }
            };
        }

        public void RandomSpawnHeroSector(int count, List<int> excludeList = null, int atkRate = 80)
        {
            // hard code.
            atkRate = Mathf.Clamp(atkRate, 0, 100);

            // Spawn sector.
            WheelSectorsManager.Instance.BeginSearchSector();
            // The search runs as Begin, exclusions, request, then End, which returns the chosen
            // sector objects.
            WheelSectorsManager.Instance.ExcludedSectors(excludeList);
            WheelSectorsManager.Instance.GetAvailableSectors(count, WheelSectorsManager.SectorRules.NotAny);
            List<GameObject> targetList = WheelSectorsManager.Instance.EndSearchSector(false, null);

            // Show sector.
            for (int i = 0; i < targetList.Count; ++i)
            {
                SectorAttackSkillComponent sectorAttackSkillComponent = targetList[i].GetComponent<SectorAttackSkillComponent>();
                if (sectorAttackSkillComponent != null)
                {
                    sectorAttackSkillComponent.enabled = true;
                    sectorAttackSkillComponent.Show();
                }
            }

            // Spawn sector notify.
            if (null != OnSectorSpawnedHandler)
            {
                // Listeners get the whole list, including sectors that have no
                // SectorAttackSkillComponent.
                OnSectorSpawnedHandler(targetList);
            }
        }

        public void RandomSpawnHeroSectorWithDelayTime(int count, List<int> excludeList = null, int atkRate = 80, float delayTime = 1.0f)
        {
            if (!GamePlaySettings.IsExitingGamePlayScene)
            {
                // The delay is shortened by the accumulated reduction but not below
                // MinSectorSpawnTime. With delay 1.0, reduction 0.3 and minimum 0.5 it waits 0.7;
                // with reduction 0.8 it waits 0.5. Only a minimum of zero or less can reach the
                // immediate branch.
                delayTime = Mathf.Max(delayTime - m_DecreaseSpawnTime, GameConfig.Instance.Config.MinSectorSpawnTime);
                if (delayTime > 0)
                {
                    StartCoroutine(SpawnHeroSector(count, excludeList, atkRate, delayTime));
                }
                else
                {
                    RandomSpawnHeroSector(count, excludeList, atkRate);
                }
            }
        }

        public void Interrupt()
        {
            StopAllCoroutines();
        }

        IEnumerator SpawnHeroSector(int count, List<int> excludeList, int atkRate, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);

            // Rechecked after the wait, so a phase change during the delay drops the spawn.
            if (PhaseManager.Instance.IsHeroPhaseState)
            {
                RandomSpawnHeroSector(count, excludeList, atkRate);
            }
        }

        public void ReduceSpawnTime(float time)
        {
            // Accumulates across calls until the next hero phase resets it.
            m_DecreaseSpawnTime += time;
        }
    }
}
