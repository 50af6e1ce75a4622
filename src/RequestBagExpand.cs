
namespace GalriVo.Inverse
{
	/// <summary>
	/// Asks the server to add one slot size to the bag, for the store's default bag cost. It has
	/// no body.
	/// </summary>
	public class RequestBagExpand : RequestPacket
	{
		protected override uint GetPacketID()
		{
			return 1032;
		}
	}
}
