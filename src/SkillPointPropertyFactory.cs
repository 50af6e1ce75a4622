using UnityEngine;

namespace GalriVo.Inverse
{
	public static class SkillPointPropertyFactory
	{
		/// <summary>
		/// Type 0, the meter that fills from fighting, is the only type; any other is logged and
		/// gets that meter.
		/// </summary>
		public static SkillPointPropertyComponent CreateSkillPointPropertyComponent(GameObject owner, int skillPointType)
		{
			if (skillPointType != 0)
			{
				Debug.LogError("Unknown skill point type: " + skillPointType);
			}

			return owner.AddComponent<SkillPointPropertyComponent>();
		}
	}
}
