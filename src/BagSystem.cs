/*
 * Holds crystal, gold and bag capacity. The singleton is made on first use and registered with
 * PacketActionManager at medium priority, so reply groups reach Process. An engine reset
 * unregisters it and drops it.
 */
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The player's currencies and bag size, as the server's bag packets give them.
	/// </summary>
	public class BagSystem : IPacketProcessable
	{
		private static BagSystem m_Instance;
		public static BagSystem Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new BagSystem();
					PacketActionManager.Instance.Register(m_Instance);
				}
				return m_Instance;
			}
		}

		static BagSystem()
		{
			EngineLoop.OnReset += () =>
			{
				// Unregistering first stops the dropped instance from getting packets once the
				// next Instance registers anew.
				PacketActionManager.Instance.Unregister(m_Instance);
				m_Instance = null;
			};
		}

		public long Crystal { get; private set; }
		public long Gold { get; private set; }
		public int CurrentBagCapacity { get; private set; }
		public BagInfo BagInfoObject { get; private set; }

		public int Priority
		{
			get { return PacketActionManager.Process_Priority_MEDIUM; }
		}

		/// <summary>
		/// Packets apply in order bag info, currency, expansion; later ones win, so bag crystal 100
		/// followed by currency crystal 70 leaves 70.
		/// </summary>
		public void Process(ServerRepliedPacketGroup packetGroup)
		{
			BagInfoPacket bag = packetGroup.ReplyPacket<BagInfoPacket>();
			if (null != bag)
			{
				BagInfoObject = new BagInfo(bag.Data);
				Crystal = bag.Data.Crystal;
				Gold = bag.Data.Gold;
				CurrentBagCapacity = bag.Data.Capacity;
			}
			ReplyBagCurrencyPacket currency = packetGroup.ReplyPacket<ReplyBagCurrencyPacket>();
			if (null != currency)
			{
				Crystal = currency.Data.Crystal;
				Gold = currency.Data.Gold;
			}
			ReplyBagExpand expand = packetGroup.ReplyPacket<ReplyBagExpand>();
			if (null != expand)
			{
				// An expansion's capacity overrides the capacity from bag info in the same group.
				CurrentBagCapacity = expand.Data.Capacity;
			}
		}
	}
}
