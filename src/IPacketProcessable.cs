
/*
 * Contract for a system that handles a group of server replies, with a priority.
 */
namespace GalriVo.Inverse
{
	public interface IPacketProcessable
	{
		int Priority { get; }
		void Process(ServerRepliedPacketGroup packetGroup);
	}
}
