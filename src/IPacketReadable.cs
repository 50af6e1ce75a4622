
/*
 * Contract for a reply packet: its ID, decoding its bytes and joining a reply group.
 */
namespace GalriVo.Inverse
{
	public interface IPacketReadable
	{
		uint PacketID();
		bool Deserialize(byte[] data);
		void Collect(ServerRepliedPacketGroup group);
	}
}
