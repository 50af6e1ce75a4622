using System.Collections.Generic;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A monster as Content/Monster.json gives it.
	/// </summary>
	public class MonsterInfo
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public string SkeletonData { get; set; }
		public int HP { get; set; }
		public int Attack { get; set; }
		public int Defense { get; set; }
		public int AbilityPoint { get; set; }

		/// <summary>
		/// Seconds between the monster's casts; its skills are cast in turn.
		/// </summary>
		public float SkillInterval { get; set; }
		public List<CustomSkillInfo> Skills { get; set; }
	}
}
