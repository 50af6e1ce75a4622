using System;

namespace GalriVo.Inverse
{
	public static class SkillBoolConditionManager
	{
		public static void ClearCondition()
		{
			throw new NotImplementedException();
		}
	}
}
