
namespace GalriVo.Inverse
{
	public class MonsterInfo
	{
		public string SkeletonData { get; set; }
	}
}
