/*
 * Plain data of one class: two IDs, a skill point type and an icon image name.
 */
namespace GalriVo.Inverse
{
	public class ClassInfo
	{
		public int ItemID { get; set; }
		public int BasicClassID { get; set; }
		public int SkillPointType { get; set; }
		public string IconImageName { get; set; }
	}
}
