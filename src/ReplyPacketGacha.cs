/*
 * Declares the gacha reply packets, each implementing IPacketReadable directly. Deserialize stores
 * the parsed schema in Data and reports whether it is non-null, and Collect adds the instance to
 * the group. PacketReader finds these types through [ServerReply] and creates a fresh instance for
 * each incoming packet. Only instances that deserialized successfully are collected.
 */
namespace GalriVo.Inverse
{
	/// <summary>
	/// Reply gacha packet.
	/// </summary>
	[ServerReply]
	public class ReplyGacha : IPacketReadable
	{
		public uint PacketID ()
		{
			return 268439043;
		}
		
		/// <summary>
		/// ReplyGacha and ReplyGachaChest both carry GachaSchema, so a handler must check the
		/// packet type, not the schema type, to know which reply it received.
		/// </summary>
		public GachaSchema Data;
		#region IPacketReadable implementation
		/// <summary>
		/// Replaces Data on every call. The instance PacketReader keeps at registration is never
		/// deserialized, because GetPacket returns a new instance each time.
		/// </summary>
		public bool Deserialize (byte[] data)
		{
			Data = GalriVo.Utility.Serializer.Deserialize <GachaSchema> (data);
			return Data != null;
		}

		/// <summary>
		/// Collect does no duplicate check, and PacketReader.Analysis builds a separate instance
		/// for each occurrence of this id in a reply.
		/// </summary>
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
	/// Reply gacha chest.
	/// </summary>
	[ServerReply]
	public class ReplyGachaChest : IPacketReadable
	{
		public uint PacketID ()
		{
			return 268439044;
		}
		
		public GachaSchema Data;
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			Data = GalriVo.Utility.Serializer.Deserialize <GachaSchema> (data);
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
	/// Reply gacha chest info list.
	/// </summary>
	[ServerReply]
	public class ReplyGachaChestInfoList : IPacketReadable
	{
		public uint PacketID ()
		{
			return 268439045;
		}
		
		/// <summary>
		/// The schema is ReplyRequestGachaListSchema, not the ReplyGachaListSchema used by
		/// GachaInfoPacket.
		/// </summary>
		public ReplyRequestGachaListSchema Data;
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			Data = GalriVo.Utility.Serializer.Deserialize <ReplyRequestGachaListSchema> (data);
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
	/// Reply gacha give up.
	/// </summary>
	[ServerReply]
	public class ReplyGachaGiveUp : IPacketReadable
	{
		public uint PacketID ()
		{
			return 268439042;
		}
		
		public ReplyGachaGiveUpSchema Data;
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			Data = GalriVo.Utility.Serializer.Deserialize <ReplyGachaGiveUpSchema> (data);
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
	/// Reply gacha open packet.
	/// </summary>
	[ServerReply]
	public class ReplyGachaOpenPacket : IPacketReadable
	{
		public uint PacketID ()
		{
			return 268439041;
		}
		
		public ReplyGachaOpenSchema Data;
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			Data = GalriVo.Utility.Serializer.Deserialize <ReplyGachaOpenSchema> (data);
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
	/// Reply gacha OpenAll packet.
	/// </summary>
	[ServerReply]
	public class ReplyGachaOpenAllPacket : IPacketReadable
	{
		public uint PacketID ()
		{
			return 268439046;
		}
		
		public ReplyGachaOpenAllSchema Data;
		#region IPacketReadable implementation
		public bool Deserialize (byte[] data)
		{
			Data = GalriVo.Utility.Serializer.Deserialize <ReplyGachaOpenAllSchema> (data);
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
