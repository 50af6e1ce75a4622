/*
 * Declares the data shapes of server replies. ReplyPacketSchema wraps each reply with an error ID
 * and message and the list of server packets it carries. The other classes are the bodies of
 * single packets, and many of them have no fields. List fields start out empty rather than null.
 */
using System.Collections.Generic;
using GalriVo.Inverse.Packet;

namespace GalriVo.Inverse
{
	public class ReplyPacketSchema
	{
		public int ErrorID;
		public string ErrorMessage;
		public List<PacketDataSchema> ServerPackets = new List<PacketDataSchema>();
	}

	/// <summary>
	/// PlayerInfo is built from PlayerID, PrivateID and SessionID, the same three identity fields
	/// that head every RequestSchema.
	/// </summary>
	public class ReplyLoginSchema
	{
		public ulong PlayerID;
		public string PrivateID;
		public string SessionID;
		public string RedirectIP;
		public int RedirectPort;
	}

	public class ReplyEnterLevelSchema
	{
	}

	public class ReplyUpdateStaminaSchema
	{
		public int MaxStamina;
	}

	public class ReplyBagSchema
	{
		public long Crystal;
		public long Gold;
		public int Capacity;
		public int SlotSize;
	}

	public class ReplyBonusChestRewardSchema
	{
	}

	public class ReplyBonusInfoDataSchema
	{
	}

	public class ReplyPrivateCodeSchema
	{
	}

	public class ReplyInheritCodeSchema
	{
	}

	public class ReplyAdvertisementSchema
	{
	}

	public class ReplyBagHeroesUpdateSchema
	{
	}

	public class ReplyEventLevelStatusSchema
	{
	}

	public class ReplyLevelStatusSchema
	{
	}

	public class ReplyBagAddItemsSchema
	{
	}

	public class ReplyBagRemoveItemsSchema
	{
	}

	public class ReplyBagSellResultSchema
	{
	}

	/// <summary>
	/// The currencies are long here, while ReplyStoreBuyItemSchema carries Crystal and Coin as int.
	/// </summary>
	public class ReplyBagCurrencySchema
	{
		public long Crystal;
		public long Gold;
	}

	public class ReplyBagConsumptiveItemUpdateSchema
	{
	}

	public class ReplyLevelProgressUpdateSchema
	{
	}

	public class ReplyGachaListSchema
	{
	}

	public class ReplyAchievementListSchema
	{
	}

	public class ReplyAchievementUnlockSchema
	{
	}

	public class ReplyAchievementRewardSchema
	{
	}

	public class ReplyBagExpandSchema
	{
		public int Capacity;
	}

	public class ReplyBagCrystalSchema
	{
	}

	public class ReplyBagGachaTicketUpdateSchema
	{
	}

	public class ReplyRequestGachaListSchema
	{
	}

	public class ReplyGachaGiveUpSchema
	{
	}

	public class ReplyGachaOpenSchema
	{
	}

	public class ReplyGachaOpenAllSchema
	{
	}

	public class ReplyStoreListSchema
	{
		/// <summary>
		/// Read by ReplyStoreList. Each StoreItemSchema may carry a start time and an end time,
		/// which ProductSchedule.FromSchema turns into a sale window only when both are present.
		/// </summary>
		public List<StoreItemSchema> StoreItemList = new List<StoreItemSchema>();
	}

	public class ReplyStoreUpdateItemSchema
	{
		/// <summary>
		/// Read by ReplyStoreUpdateItem.
		/// </summary>
		public List<StoreItemSchema> UpdateStoreItemList = new List<StoreItemSchema>();
	}

	public class ReplyStoreBuyItemSchema
	{
		public int ItemID;
		public int Crystal;
		public int Coin;
		public List<GachaTicketSchema> GachaTickets = new List<GachaTicketSchema>();
		public List<ConsumptiveItemSchema> ConsumptiveItems = new List<ConsumptiveItemSchema>();
		public List<ItemSchema> ItemList = new List<ItemSchema>();
	}
}
