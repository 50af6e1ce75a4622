using GalriVo.Utility;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Reply bag add items packet.
	/// </summary>
	[ServerReply]
	public class ReplyBagAddItemsPacket : PacketDeserializer<ReplyBagAddItemsSchema>
	{
		
		/// <summary>
		/// Auto-registered through [ServerReply]. The ID must stay unique, or the first type
		/// scanned wins.
		/// </summary>
		public override uint PacketID ()
		{
			return 268436482;
		}
		
	}
	
	/// <summary>
	/// Reply bag remove items packet.
	/// </summary>
	[ServerReply]
	public class ReplyBagRemoveItemsPacket : PacketDeserializer<ReplyBagRemoveItemsSchema>
	{
		
		public override uint PacketID ()
		{
			return 268436483;
		}
		
	}
	
	/// <summary>
	/// Reply bag sell result packet.
	/// </summary>
	[ServerReply]
	public class ReplyBagSellResultPacket : PacketDeserializer<ReplyBagSellResultSchema>
	{
		
		public override uint PacketID ()
		{
			return 268436481;
		}
		
	}
	
	/// <summary>
	/// Reply bag currency packet.
	/// </summary>
	[ServerReply]
	public class ReplyBagCurrencyPacket : PacketDeserializer<ReplyBagCurrencySchema>
	{
		
		public override uint PacketID ()
		{
			return 268436484;
		}
		
	}
	
	/// <summary>
	/// Reply bag consumptive item update packet.
	/// </summary>
	[ServerReply]
	public class ReplyBagConsumptiveItemUpdatePacket : IPacketReadable
	{
		/// <summary>
		/// Implements IPacketReadable directly instead of deriving from PacketDeserializer. Data is
		/// null after a failed decode.
		/// </summary>
		public ReplyBagConsumptiveItemUpdateSchema Data;
		
		public ReplyBagConsumptiveItemUpdatePacket()
		{
		}
		
		public uint PacketID()
		{
			return 268439552;
		}
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			// A null result makes Deserialize return false, so the packet is skipped.
			Data = Serializer.Deserialize <ReplyBagConsumptiveItemUpdateSchema> (data);
			return Data != null;
		}

		public void Collect (ServerRepliedPacketGroup group)
		{
			if(group != null)
			{
				group.Add (this);
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Reply level progress update schema packet.
	/// </summary>
	[ServerReply]
	public class ReplyLevelProgressUpdateSchemaPacket : PacketDeserializer<ReplyLevelProgressUpdateSchema>
	{
		
		/// <summary>
		/// Auto-registered through [ServerReply].
		/// </summary>
		public override uint PacketID ()
		{
			return 268436226;
		}
	}
}
