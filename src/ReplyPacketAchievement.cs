/*
 * Declares the gacha list and achievement reply packets that PacketReader registers through
 * [ServerReply]. Four types implement IPacketReadable by hand: each stores a deserialized schema
 * in Data and adds itself to the group only when that schema is not null. ReplyHeroesUpdatePacket
 * gets the same behavior from PacketDeserializer<T>.
 */
namespace GalriVo.Inverse
{
	/// <summary>
	/// Gacha info packet.
	/// </summary>
	[ServerReply]
	public class GachaInfoPacket : IPacketReadable
	{
		
		public ReplyGachaListSchema Data;
		public uint PacketID ()
		{
			return 268439040;
		}
		
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			Data = GalriVo.Utility.Serializer.Deserialize <ReplyGachaListSchema> (data);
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
	/// Reply heroes update packet.
	/// </summary>
	[ServerReply]
	public class ReplyHeroesUpdatePacket : PacketDeserializer<ReplyBagHeroesUpdateSchema>
	{
		
		/// <summary>
		/// Shares its schema with ReplyResultHeroesUpdatePacket but has a different id, so the two
		/// arrive in a group as distinct types.
		/// </summary>
		public override uint PacketID ()
		{
			return 268436492;
		}
	}
	
	/// <summary>
	/// Reply achievement list.
	/// </summary>
	[ServerReply]
	public class ReplyAchievementList : IPacketReadable
	{
		/// <summary>
		/// PacketReader keeps only the first type registered for an id, so these ids must stay
		/// unique across every [ServerReply] type.
		/// </summary>
		public uint PacketID ()
		{
			return 268439296;
		}
		
		/// <summary>
		/// Null until Deserialize succeeds. A null result makes Deserialize return false, and the
		/// packet is dropped before Collect.
		/// </summary>
		public ReplyAchievementListSchema Data;
		
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			Data = GalriVo.Utility.Serializer.Deserialize <ReplyAchievementListSchema> (data);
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
	/// Reply achievement unlock.
	/// </summary>
	[ServerReply]
	public class ReplyAchievementUnlock : IPacketReadable
	{
		public uint PacketID ()
		{
			return 268439297;
		}
		
		public ReplyAchievementUnlockSchema Data;
		
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			Data = GalriVo.Utility.Serializer.Deserialize <ReplyAchievementUnlockSchema> (data);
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
	/// Reply achievement reward.
	/// </summary>
	[ServerReply]
	public class ReplyAchievementReward : IPacketReadable
	{
		public uint PacketID ()
		{
			return 268439298;
		}
		
		public ReplyAchievementRewardSchema Data;
		
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			Data = GalriVo.Utility.Serializer.Deserialize <ReplyAchievementRewardSchema> (data);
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
