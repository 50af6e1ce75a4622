/*
 * Binds store reply packets to their IDs. Three of them reuse PacketDeserializer with a schema
 * type. ReplyReceiptVerify implements IPacketReadable directly, accepts any body and adds itself
 * to the reply group.
 */
namespace GalriVo.Inverse
{
	[ServerReply]
	public class ReplyStoreList : PacketDeserializer<ReplyStoreListSchema>
	{
		public override uint PacketID()
		{
			return 268437504;
		}
	}

	[ServerReply]
	public class ReplyStoreUpdateItem : PacketDeserializer<ReplyStoreUpdateItemSchema>
	{
		public override uint PacketID()
		{
			return 268437505;
		}
	}

	[ServerReply]
	public class ReplyStoreBuyItem : PacketDeserializer<ReplyStoreBuyItemSchema>
	{
		public override uint PacketID()
		{
			return 268437506;
		}
	}

	/// <summary>
	/// The body is not read; its presence tells that the receipt was accepted.
	/// </summary>
	[ServerReply]
	public class ReplyReceiptVerify : IPacketReadable
	{
		public uint PacketID()
		{
			return 268437760;
		}

		public bool Deserialize(byte[] data)
		{
			return true;
		}

		public void Collect(ServerRepliedPacketGroup group)
		{
			// When the group is null, the packet is not added to any group.
			if (group != null)
			{
				group.Add(this);
			}
		}
	}
}
