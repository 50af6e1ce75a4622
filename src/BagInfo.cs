
namespace GalriVo.Inverse
{
	public class BagInfo
	{
		public int BagSlotSize { get; set; }
	}
}
