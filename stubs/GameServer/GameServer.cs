// Stand-in for the game's server: not the real server, only what the client's requests need.
// HTTP on 127.0.0.1; the client POSTs a request's bytes to /Request and gets a ReplyPacketSchema.
// An empty body opens a session; every other body is a RequestSchema, answered by its PacketID.
// It reads the store and level content from the game's own content files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GalriVo.Inverse.Packet;
using GalriVo.Utility;

namespace GalriVo.Inverse.Server
{
	public class GameServer : IDisposable
	{
		public const int ERR_CANNOT_BUY = 20;
		public const int ERR_RECEIPT_REFUSED = 21;
		public const long START_CRYSTAL = 100;
		public const long START_GOLD = 1000;
		public const int START_CAPACITY = 50;
		public const int SLOT_SIZE = 10;
		public const int MAX_STAMINA = 60;

		private class Player
		{
			public long Crystal = START_CRYSTAL;
			public long Gold = START_GOLD;
			public int Capacity = START_CAPACITY;
		}

		private class Level
		{
#pragma warning disable CS0649 // filled from the level content's JSON
			public int ID;
#pragma warning restore CS0649
		}

		private readonly HttpListener m_Listener = new HttpListener();
		private readonly StoreContent m_Store = ContentManager.LoadContent<StoreContent>("Store");
		private readonly List<Level> m_Levels = ContentManager.LoadContent<List<Level>>("Levels");
		private readonly Dictionary<ulong, Player> m_Players = new Dictionary<ulong, Player>();

		/// <summary>
		/// Every request received, in order: its RequestSchema, or null for an empty body (a
		/// session opened).
		/// </summary>
		public readonly List<RequestSchema> Received = new List<RequestSchema>();

		/// <summary>
		/// Each answer waits this long first (for the client's time-out).
		/// </summary>
		public int DelayMilliseconds;

		/// <summary>
		/// "host:port" that the sessions opened here are sent on to, in their LoginPacket.
		/// </summary>
		public string RedirectAddress;

		/// <param name="port">0 for any free port.</param>
		public GameServer(int port)
		{
			if (0 == port)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint) probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Address = "127.0.0.1:" + port;
			m_Listener.Prefixes.Add("http://" + Address + "/");
			m_Listener.Start();
			Task.Run(Listen);
		}

		public string Address { get; private set; }

		public void Dispose()
		{
			m_Listener.Close();
		}

		private async Task Listen()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await m_Listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Answer(context));
			}
		}

		private async Task Answer(HttpListenerContext context)
		{
			try
			{
				MemoryStream body = new MemoryStream();
				await context.Request.InputStream.CopyToAsync(body);
				await Task.Delay(DelayMilliseconds);
				if ("/Request" != context.Request.Url.AbsolutePath)
				{
					context.Response.StatusCode = 404;
				}
				else
				{
					byte[] reply;
					lock (m_Players)
					{
						reply = Serializer.Serialize(Reply(body.ToArray()));
					}
					await context.Response.OutputStream.WriteAsync(reply, 0, reply.Length);
				}
				context.Response.Close();
			}
			catch (Exception)
			{
				// The client stopped waiting, or sent a body that is not a request.
				context.Response.Abort();
			}
		}

		private ReplyPacketSchema Reply(byte[] body)
		{
			ReplyPacketSchema reply = new ReplyPacketSchema();
			RequestSchema request = 0 == body.Length ? null : Serializer.Deserialize<RequestSchema>(body);
			Received.Add(request);
			if (null == request)
			{
				OpenSession(reply);
				return reply;
			}
			Player player;
			if (!m_Players.TryGetValue(request.PlayerID, out player))
			{
				player = new Player();
				m_Players.Add(request.PlayerID, player);
			}
			switch (request.PacketID)
			{
			case 2050:
				StoreContent.StoreItem item = m_Store.storeItemList.Find(each => each.id == Serializer.Deserialize<RequestStoreBuySchema>(request.PacketData).ItemID);
				if (null == item || !Charge(player, (ChargeType) item.costType, item.price))
				{
					return Error(reply, ERR_CANNOT_BUY, "cannot buy this item");
				}
				ReplyStoreBuyItemSchema bought = new ReplyStoreBuyItemSchema { ItemID = item.id };
				foreach (StoreContent.ItemContent each in item.items)
				{
					Grant(player, bought, each);
				}
				AddCurrency(reply, player);
				Add(reply, new ReplyStoreBuyItem().PacketID(), bought);
				break;
			case 259:
				int quantity = Serializer.Deserialize<RequestStaminaRecoverSchema>(request.PacketData).Qty;
				if (!Charge(player, ChargeType.Crystal, quantity * m_Store.recoverStaminaCost))
				{
					return Error(reply, ERR_CANNOT_BUY, "not enough crystal");
				}
				AddCurrency(reply, player);
				Add(reply, new NotifyStaminaUpdatePacket().PacketID(), new ReplyUpdateStaminaSchema { MaxStamina = MAX_STAMINA });
				break;
			case 1032:
				if (!Charge(player, ChargeType.Crystal, m_Store.extendBoxCost))
				{
					return Error(reply, ERR_CANNOT_BUY, "not enough crystal");
				}
				player.Capacity += SLOT_SIZE;
				AddCurrency(reply, player);
				Add(reply, new ReplyBagExpand().PacketID(), new ReplyBagExpandSchema { Capacity = player.Capacity });
				break;
			case 2304:
				return Error(reply, ERR_RECEIPT_REFUSED, "receipt refused");
			case 514:
				string levelID = Serializer.Deserialize<RequestRetryLevelSchema>(request.PacketData).ID;
				if (!m_Levels.Exists(each => each.ID.ToString() == levelID))
				{
					return Error(reply, ServerConnection.ERR_CONTENT_VERSION_OLD, "content version old");
				}
				Add(reply, new LevelInfoPacket().PacketID(), new ReplyEnterLevelSchema());
				break;
			}
			return reply;
		}

		private void OpenSession(ReplyPacketSchema reply)
		{
			ReplyLoginSchema login = new ReplyLoginSchema { PlayerID = (ulong) m_Players.Count + 1, PrivateID = Guid.NewGuid().ToString("N"), SessionID = Guid.NewGuid().ToString("N") };
			if (null != RedirectAddress)
			{
				string[] hostAndPort = RedirectAddress.Split(':');
				login.RedirectIP = hostAndPort[0];
				login.RedirectPort = int.Parse(hostAndPort[1]);
			}
			Player player = new Player();
			m_Players.Add(login.PlayerID, player);
			Add(reply, new LoginPacket().PacketID(), login);
			Add(reply, new BagInfoPacket().PacketID(), new ReplyBagSchema { Crystal = player.Crystal, Gold = player.Gold, Capacity = player.Capacity, SlotSize = SLOT_SIZE });
			Add(reply, new NotifyStaminaUpdatePacket().PacketID(), new ReplyUpdateStaminaSchema { MaxStamina = MAX_STAMINA });
			ReplyStoreListSchema list = new ReplyStoreListSchema();
			foreach (StoreContent.StoreItem each in m_Store.storeItemList)
			{
				list.StoreItemList.Add(new StoreItemSchema { ID = each.id, Status = 0 });
			}
			Add(reply, new ReplyStoreList().PacketID(), list);
		}

		/// <summary>
		/// Takes the price in crystal or gold when the player has enough; IAP items are not sold
		/// for currency.
		/// </summary>
		private static bool Charge(Player player, ChargeType chargeType, long price)
		{
			if (ChargeType.IAP == chargeType || (ChargeType.Coin == chargeType ? player.Gold : player.Crystal) < price)
			{
				return false;
			}
			if (ChargeType.Coin == chargeType)
			{
				player.Gold -= price;
			}
			else
			{
				player.Crystal -= price;
			}
			return true;
		}

		/// <summary>
		/// Store content item types: 0 hero, 1 equipment, 2 material (items of content type 28, 26
		/// and 25), 3 crystal, 4 coin, 5 gacha ticket, any other a consumptive item of that type.
		/// </summary>
		private static void Grant(Player player, ReplyStoreBuyItemSchema bought, StoreContent.ItemContent item)
		{
			switch (item.type)
			{
			case (int) GameCultivationDataManager.TYPE.CULTIVATION_NEW_HERO:
			case (int) GameCultivationDataManager.TYPE.CULTIVATION_EQUIPMENT:
			case (int) GameCultivationDataManager.TYPE.CULTIVATION_MATERIAL:
				bought.ItemList.Add(new ItemSchema { ItemType = new[] { 28, 26, 25 }[item.type], ItemID = item.id, Count = (uint) item.qty });
				break;
			case 3:
				bought.Crystal += item.qty;
				player.Crystal += item.qty;
				break;
			case 4:
				bought.Coin += item.qty;
				player.Gold += item.qty;
				break;
			case 5:
				bought.GachaTickets.Add(new GachaTicketSchema { ID = item.id, Qty = item.qty });
				break;
			default:
				bought.ConsumptiveItems.Add(new ConsumptiveItemSchema { Type = item.type, ID = item.id, Qty = item.qty });
				break;
			}
		}

		private static void AddCurrency(ReplyPacketSchema reply, Player player)
		{
			Add(reply, new ReplyBagCurrencyPacket().PacketID(), new ReplyBagCurrencySchema { Crystal = player.Crystal, Gold = player.Gold });
		}

		private static void Add<T>(ReplyPacketSchema reply, uint packetID, T data)
		{
			reply.ServerPackets.Add(new PacketDataSchema { PacketID = packetID, PacketData = Serializer.Serialize(data) });
		}

		private static ReplyPacketSchema Error(ReplyPacketSchema reply, int errorID, string errorMessage)
		{
			reply.ErrorID = errorID;
			reply.ErrorMessage = errorMessage;
			return reply;
		}
	}
}
