/*
 * Defines reply packet types that PacketReader finds through [ServerReply] and maps by the id each
 * PacketID returns. For each server packet whose id matches, PacketReader creates a new instance
 * of the registered type and calls Deserialize on its bytes. On success, Collect adds that
 * instance to the ServerRepliedPacketGroup that is later passed to the handlers. Most types
 * inherit this behavior from PacketDeserializer<T>, while LevelInfoPacket and ReplyLockItemPacket
 * implement IPacketReadable directly.
 */
using GalriVo.Utility;
using GalriVo;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Reply level info.
	/// </summary>
	[ServerReply]
	public class LevelInfoPacket : IPacketReadable
	{
		/// <summary>
		/// Gets the packet ID.
		/// </summary>
		/// <returns>The packet ID.</returns>
		public uint PacketID()
		{
			return 268436224;
		}
		
		/// <summary>
		/// Null until Deserialize succeeds. A failed deserialize makes Deserialize return false,
		/// and the packet is then left out of the group.
		/// </summary>
		public ReplyEnterLevelSchema Data;
		
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			Data = Serializer.Deserialize <ReplyEnterLevelSchema> (data);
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

	[ServerReply]
	public class ModifyEventLevelStatus : PacketDeserializer<ModifyEventLevelStatusSchema>
	{
		public override uint PacketID ()
		{
			return 268436230;
		}
	}
	
	/// <summary>
	/// Login packet.
	/// </summary>
	[ServerReply]
	public class LoginPacket : PacketDeserializer<ReplyLoginSchema>
	{
		
		public override uint PacketID ()
		{
			return 268435713;
		}
		
        /// <summary>
        /// Reads Data, so Deserialize must have succeeded first. Both parts must be present:
        /// RedirectIP "host" with RedirectPort 8080 passes "host:8080" to
        /// ClientRequester.ChangeServerIP, while an empty address or port 0 leaves the server
        /// unchanged.
        /// </summary>
        public void RedirectServerIP()
        {
            if (!string.IsNullOrEmpty(Data.RedirectIP) && Data.RedirectPort != 0)
            {
                ClientRequester.ChangeServerIP(string.Format("{0}:{1}", Data.RedirectIP, Data.RedirectPort));
            }
        }
	}
	
	/// <summary>
	/// Notify stamina update packet.
	/// </summary>
	[ServerReply]
	public class NotifyStaminaUpdatePacket : PacketDeserializer<ReplyUpdateStaminaSchema>
	{
		
		public override uint PacketID ()
		{
			return 268435968;
		}
	}
	
	/// <summary>
	/// Bag info packet.
	/// </summary>
	[ServerReply]
	public class BagInfoPacket : PacketDeserializer<ReplyBagSchema>
	{
		
		public override uint PacketID ()
		{
			return 268436480;
		}
	}
	
	/// <summary>
	/// Lock item packet.
	/// </summary>
	[ServerReply]
	public class ReplyLockItemPacket : IPacketReadable
	{
		#region IPacketReadable implementation
		/// <summary>
		/// Reads nothing and always succeeds, so whenever this id arrives the packet joins the
		/// group with no payload, and handlers can only react to its presence.
		/// </summary>
		public bool Deserialize (byte[] data)
		{
			return true;
		}

		public void Collect (ServerRepliedPacketGroup group)
		{
			if(group != null)
			{
				group.Add (this);
			}
		}
		
		#endregion

		public uint PacketID ()
		{
			return 268436485;
		}
		
	}
	
	/// <summary>
	/// Reply bonus chest reward packet.
	/// </summary>
	[ServerReply]
	public class ReplyBonusChestRewardPacket : PacketDeserializer<ReplyBonusChestRewardSchema>
	{
		
		public override uint PacketID ()
		{
			return 268436993;
		}
		
	}
	
	/// <summary>
	/// Reply bonus info packet.
	/// </summary>
	[ServerReply]
	public class ReplyBonusInfoPacket : PacketDeserializer<ReplyBonusInfoDataSchema>
	{
		
		public override uint PacketID ()
		{
			return 268436992;
		}
		
	}
	
	[ServerReply]
	public class ReplyDevicePrivateCodePacket : PacketDeserializer<ReplyPrivateCodeSchema>
	{
		public override uint PacketID ()
		{
			return 268435717;
		}
	}
	
	[ServerReply]
	public class ReplyChangeDeviceCodePacket : PacketDeserializer<ReplyInheritCodeSchema>
	{
		public override uint PacketID ()
		{
			return 268435716;
		}
	}
	
	[ServerReply]
	public class ReplyAdvertisementPacket: PacketDeserializer<ReplyAdvertisementSchema>
	{
		public override uint PacketID ()
		{
			return 268455936;
		}
	}
	
	/// <summary>
	/// Shares ReplyBagHeroesUpdateSchema with ReplyHeroesUpdatePacket, so handlers tell the two
	/// apart by packet type, not by the type of Data.
	/// </summary>
	[ServerReply]
	public class ReplyResultHeroesUpdatePacket : PacketDeserializer<ReplyBagHeroesUpdateSchema>
	{
		public override uint PacketID ()
		{
			return 268436494;
		}
	}
	
	[ServerReply]
	public class ReplyEventLevelStatus : PacketDeserializer<ReplyEventLevelStatusSchema>
	{
		public override uint PacketID ()
		{
			return 268436231;
		}
	}
	[ServerReply]
	public class ReplyLevelStatus : PacketDeserializer<ReplyLevelStatusSchema>
	{
		public override uint PacketID ()
		{
			return 268436229;
		}
	}
	/// <summary>
	/// Lacks [ServerReply], so the reflection scan in PacketReader's constructor skips it. It is
	/// reached only if an instance is passed to PacketReader.Register.
	/// </summary>
	public class FriendSearchReply : PacketDeserializer<ReplyBagAddItemsSchema>
	{
		public override uint PacketID ()
		{
			return 1536;
		}
	}
}
