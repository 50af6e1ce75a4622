
/*
 * A reward entry as three plain ints: type, id and quantity.
 */
namespace GalriVo.Inverse
{
	public class RewardItem
	{
		public int type;
		public int id;
		public int qty;
	}
}
