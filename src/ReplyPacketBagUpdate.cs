/*
 * Declares bag-related reply packets registered through [ServerReply]. ReplyBagExpand and
 * ReplyBagCrystal rely on PacketDeserializer<T>, while ReplyBagGachaTicketUpdate writes the same
 * deserialize-then-collect logic by hand.
 */
namespace GalriVo.Inverse
{
	/// <summary>
	/// Reply bag expand.
	/// </summary>
	[ServerReply]
	public class ReplyBagExpand : PacketDeserializer<ReplyBagExpandSchema>
	{
		
		public override uint PacketID ()
		{
			return 268436488;
		}
	}
	
	/// <summary>
	/// Reply bag crystal.
	/// </summary>
	[ServerReply]
	public class ReplyBagCrystal : PacketDeserializer<ReplyBagCrystalSchema>
	{
		
		public override uint PacketID ()
		{
			return 268436489;
		}
	}
	
	/// <summary>
	/// Reply bag gacha ticket update.
	/// </summary>
	[ServerReply]
	public class ReplyBagGachaTicketUpdate : IPacketReadable
	{
		public uint PacketID ()
		{
			return 268436493;
		}
		
		public ReplyBagGachaTicketUpdateSchema Data;
		
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			// A null schema makes this return false, and PacketReader then never collects the
			// packet.
			Data = GalriVo.Utility.Serializer.Deserialize <ReplyBagGachaTicketUpdateSchema> (data);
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
}
