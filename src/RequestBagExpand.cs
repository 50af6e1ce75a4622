
namespace GalriVo.Inverse
{
	public class RequestBagExpand : RequestPacket
	{
	}
}
