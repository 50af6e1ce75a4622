using System;
using System.Collections.Generic;
using System.Reflection;
using GalriVo.Inverse;
using GalriVo.Inverse.Packet;
using GalriVo.Utility.Collections;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Packet deserializer.
	/// </summary>
	public abstract class PacketDeserializer<T>: IPacketReadable
	{
		/// <summary>
		/// This is the key PacketReader uses to map a server packet to this type.
		/// </summary>
		public abstract uint PacketID();
		
		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>The data.</value>
		public T Data;
		protected PacketDeserializer()
		{
		}
		/// <summary>
		/// Deserialize the packet data to the Data
		/// </summary>
		/// <param name="data">Data.</param>
		public bool Deserialize(byte[] data)
		{
			// A failed decode leaves Data null. Returning false then keeps the packet out of the
			// group.
			Data = GalriVo.Utility.Serializer.Deserialize<T>(data, null);
			return Data != null;
		}
		
		/// <summary>
		/// Collect this the specified group.
		/// </summary>
		/// <param name="group">Group.</param>
		public virtual void Collect(ServerRepliedPacketGroup group)
		{
			if (group != null)
			{
				group.Add(this);
			}
		}
	}
	
	/// <summary>
	/// Packet reader is for deserializing the packet data into individual packet.
	/// </summary>
	public class PacketReader
	{
		/// <summary>
		/// Scans the executing assembly for classes in GalriVo.Inverse marked [ServerReply]. Each
		/// one needs a public parameterless constructor. The instance kept here serves only as a
		/// prototype.
		/// </summary>
		private PacketReader()
		{
			m_PacketList = new Dictionary<uint, IPacketReadable>(8);
			Type[] asmTypeList = Assembly.GetExecutingAssembly().GetTypes();
			List<Type> compTypeList = new List<Type>();
			for(int i = 0; i < asmTypeList.Length; ++i)
			{
				if(asmTypeList[i].IsClass && string.Equals(asmTypeList[i].Namespace, "GalriVo.Inverse"))
				{
					compTypeList.Add(asmTypeList[i]);
				}
			}
			
			for(int i = 0; i < compTypeList.Count; ++i)
			{
				object[] attrs = compTypeList[i].GetCustomAttributes(true);
				foreach(Attribute each in attrs)
				{
					if(each is ServerReplyAttribute)
					{
						Register(Activator.CreateInstance(compTypeList[i]) as IPacketReadable);
						break;
					}
				}
			}
		}
		
		private Dictionary<uint, IPacketReadable> m_PacketList;
		private static PacketReader m_Instance;
		
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static PacketReader Instance
		{
			get
			{
				if(m_Instance == null)
				{
					m_Instance = new PacketReader();
				}
				return m_Instance;
			}
		}
		
		
		/// <summary>
		/// Register the specified packet.
		/// </summary>
		/// <param name="newPacketData">New packet.</param>
		public void Register(IPacketReadable newPacketData)
		{
			if(newPacketData != null && m_PacketList!=null)
			{
				IPacketReadable registeredPacket = null;
				// The first type registered for an ID wins. Later types with the same ID are
				// silently ignored.
				if (!m_PacketList.TryGetValue (newPacketData.PacketID (), out registeredPacket)) {
					m_PacketList.Add(newPacketData.PacketID(), newPacketData);
				}
			}
		}
		
		/// <summary>
		/// Gets the packet.
		/// </summary>
		/// <returns>The packet.</returns>
		/// <param name="packetID">Packet ID.</param>
		public IPacketReadable GetPacket(uint packetID)
		{
			IPacketReadable packet = null;
			if(m_PacketList.TryGetValue(packetID, out packet))
			{
				// A fresh instance is made per packet, so two packets with the same ID in one
				// reply do not share Data.
				return Activator.CreateInstance(packet.GetType()) as IPacketReadable;
			}
			return null;
		}
		
		
		/// <summary>
		/// Analysis the specified repliedData.
		/// </summary>
		/// <returns>The analysis.</returns>
		/// <param name="repliedData">Replied data.</param>
		public ServerRepliedPacketGroup Analysis(ReplyPacketSchema repliedData)
		{
			// Returns null when the reply or its packet list is null.
			if(repliedData != null && repliedData.ServerPackets != null)
			{
				ServerRepliedPacketGroup packetGroup = new ServerRepliedPacketGroup();
				packetGroup.ReplyPacketSchema = repliedData;
				
				foreach(PacketDataSchema eachPacketData in repliedData.ServerPackets)
				{
					IPacketReadable newPacketData = GetPacket(eachPacketData.PacketID);
					// Unknown IDs and failed decodes are dropped without notice.
					if(newPacketData != null)
					{
						if(newPacketData.Deserialize (eachPacketData.PacketData))
						{
							newPacketData.Collect (packetGroup);
						}
					}
				}
				
				// Handlers run before the group is returned, so the caller sees the group after
				// they have processed it.
				PacketActionManager.Instance.Process(packetGroup);
				return packetGroup;
			}
			return null;
		}
	}
}
