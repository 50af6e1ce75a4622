using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class MonsterSkillPoolComponent : MonoBehaviour
	{
		public void InterruptSkills()
		{
			throw new NotImplementedException();
		}
	}
}
