using System;
using System.Collections.Generic;

namespace GalriVo.Inverse.Packet
{
	public class PacketDataSchema
	{
		public uint PacketID;
		public byte[] PacketData;
	}
}

namespace GalriVo.Inverse
{
	public class ConsumptiveItemSchema
	{
		public int Type;
		public int ID;
		public int Qty;
	}

	public class TeamListSchema
	{
		public List<int> HeroItemIDList = new List<int>();
		public List<int> ClassItemIDList = new List<int>();
	}

	/// <summary>
	/// Status 0 adds the item, 1 updates its schedule, 2 removes it. An item sold for a limited
	/// time has both times (UTC); one always on sale has neither.
	/// </summary>
	public class StoreItemSchema
	{
		public int ID;
		public int Status;
		public DateTime? StartTime;
		public DateTime? EndTime;
	}

	public class GachaTicketSchema
	{
		public int ID;
		public int Qty;
	}

	public class ItemSchema
	{
		public int ItemType;
		public int ItemID;
		public uint Count;
	}

	public class ModifyEventLevelStatusSchema
	{
	}

	public class GachaSchema
	{
	}
}
