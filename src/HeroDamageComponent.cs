/*
 * Carries a target monster and a damage value, 1 by default; Start and Update do nothing.
 */
using UnityEngine;

namespace GalriVo.Inverse
{
    [AddComponentMenu("Inverse/GamePlay/HeroDamageComponent")]
    public class HeroDamageComponent : MonoBehaviour 
    {
		public GameObject TargetMonster = null;
		public int Damage = 1;

        void Start() 
		{

        }

        void Update() 
		{
           
        }
    }
}
