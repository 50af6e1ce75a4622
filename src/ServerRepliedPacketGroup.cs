using System.Collections.Generic;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The packets of one server reply, in the order they were collected.
	/// </summary>
	public class ServerRepliedPacketGroup
	{
		private List<IPacketReadable> m_PacketList = new List<IPacketReadable>();

		public ReplyPacketSchema ReplyPacketSchema { get; set; }

		public List<IPacketReadable> Packets
		{
			get { return m_PacketList; }
		}

		public void Add(IPacketReadable packet)
		{
			m_PacketList.Add(packet);
		}

		public bool Contains<T>()
		{
			return m_PacketList.Exists(each => each is T);
		}

		/// <summary>
		/// The first packet of that type, or default when there is none.
		/// </summary>
		public T ReplyPacket<T>()
		{
			foreach (IPacketReadable each in m_PacketList)
			{
				if (each is T)
				{
					return (T) each;
				}
			}
			return default(T);
		}
	}
}
