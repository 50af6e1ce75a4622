/*
 * A hero's name, ids and normal skill, as plain settable data.
 */
namespace GalriVo.Inverse
{
	public class HeroInfo
	{
		public string Name { get; set; }
		public ulong GUID { get; set; }
		public int ItemID { get; set; }
		public CustomSkillInfo NormalSkillInfo { get; set; }
	}
}
