/*
 * Declares the data sent to the server. RequestSchema is the envelope: it holds the session
 * identity, with fields that match PlayerInfo, the packet ID, a request code and the packet body
 * as raw bytes. The other classes are the bodies of single requests. List fields start out empty
 * rather than null.
 */
using System.Collections.Generic;

namespace GalriVo.Inverse
{
	public class RequestSchema
	{
		public ulong PlayerID;
		public string PrivateID;
		public string SessionID;
		public uint PacketID;
		public int RequestCode;
		public byte[] PacketData;
	}

	public class RequestStoreBuySchema
	{
		public int ItemID;
	}

	public class RequestPlayerCollectionRewardSchema
	{
		public int ID;
	}

	public class RequestSellItemSchema
	{
		/// <summary>
		/// Items to sell are named by ulong ids, the same type as HeroInfo.GUID.
		/// </summary>
		public List<ulong> ItemList = new List<ulong>();
	}

	public class RequestStaminaRecoverSchema
	{
		public int Qty;
	}

	public class RequestReceiptVerifySchema
	{
		public int Platform;
		public string ReceiptData;
	}

	public class RequestUseStaminaPackageSchema
	{
		public List<ConsumptiveItemSchema> ItemList = new List<ConsumptiveItemSchema>();
	}

	public class RequestUseExpPackageSchema
	{
		/// <summary>
		/// The hero is named here by an int item ID, while equipment elsewhere goes by ulong GUID.
		/// </summary>
		public int HeroItemID;
		public List<ConsumptiveItemSchema> ItemList = new List<ConsumptiveItemSchema>();
	}

	public class RequestTeamCollectionSchema
	{
		public List<int> ModifiedIndexList = new List<int>();
		public List<TeamListSchema> TeamList = new List<TeamListSchema>();
	}

	public class RequestTeamHeroStateSchema
	{
		public int TeamID;
		public int ClassItemID;
		public int HeroItemID;
		public List<ulong> EquipmentGUIDList = new List<ulong>();
	}

	public class RequestTeamHeroUpgradeSchema
	{
		public int HeroItemID;
	}

	public class RequestTeamSellExtraHeroSchema
	{
		public int HeroItemID;
	}

	public class RequestUnequipSchema
	{
		public int TeamID;
		public ulong EquipmentGUID;
		public int HeroItemID;
	}

	public class RequestUpgradeEquipmentSchema
	{
		public ulong BaseEquipmentGUID;
		public List<ulong> UpgradeMaterialList = new List<ulong>();
	}

	public class RequestRetryLevelSchema
	{
		public string ID;
	}
}
