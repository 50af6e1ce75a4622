
namespace GalriVo.Inverse
{
	public class BagSystem
	{
		public static BagSystem Instance { get; set; }
		public long Crystal { get; set; }
		public long Gold { get; set; }
		public int CurrentBagCapacity { get; set; }
		public BagInfo BagInfoObject { get; set; }
	}
}
