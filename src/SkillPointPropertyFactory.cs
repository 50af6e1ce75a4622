using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public static class SkillPointPropertyFactory
	{
		public static SkillPointPropertyComponent CreateSkillPointPropertyComponent(GameObject owner, int skillPointType)
		{
			throw new NotImplementedException();
		}
	}
}
