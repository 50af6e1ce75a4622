using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class SkillPointPropertyComponent : MonoBehaviour
	{
		public int Value { get; set; }
		public bool Pause { get; set; }
		public IndicatorBarComponent IndicatorComponent { get; set; }
		public Animator SkillFullEffect { get; set; }
		public ParticleSystem SkillReadyParticle { get; set; }
		public void Initialize(int value, int min, int max)
		{
			throw new NotImplementedException();
		}
		public bool CanCast()
		{
			throw new NotImplementedException();
		}
		public void Cast()
		{
			throw new NotImplementedException();
		}
		public void Attack()
		{
			throw new NotImplementedException();
		}
		public void BeAttacked(int damage)
		{
			throw new NotImplementedException();
		}
		public void TeamAttackBonus(int count)
		{
			throw new NotImplementedException();
		}
	}
}
