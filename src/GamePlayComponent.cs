/*
 * Win holds once no monster is alive; Lose holds once no hero is alive or time is up, including an
 * empty hero team.
 */
using UnityEngine;

namespace GalriVo.Inverse
{
    [AddComponentMenu("Inverse/GamePlay/GamePlayComponent")]
    public class GamePlayComponent : MonoBehaviour
    {
        public bool Win
        {
            get { return MonsterTeamComponent.Current.GetAlivedMonsterCount() <= 0; }
        }

		public bool Lose
		{
			get { return !HeroTeamComponent.Current.IsAnyOneStillAlived || LevelControlComponent.Instance.IsTimeUp; }
		}
    }
}
