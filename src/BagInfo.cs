
namespace GalriVo.Inverse
{
	/// <summary>
	/// The bag's fixed figures from the server's bag info.
	/// </summary>
	public class BagInfo
	{
		public BagInfo(ReplyBagSchema bag)
		{
			BagSlotSize = bag.SlotSize;
		}

		/// <summary>
		/// How many slots one bag expansion adds.
		/// </summary>
		public int BagSlotSize { get; private set; }
	}
}
