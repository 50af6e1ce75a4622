using System;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The time a store item is on sale, from StartTime up to EndTime (server time, UTC).
	/// </summary>
	public class ProductSchedule
	{
		public ProductSchedule(DateTime startTime, DateTime endTime)
		{
			StartTime = startTime;
			EndTime = endTime;
		}

		public DateTime StartTime { get; private set; }
		public DateTime EndTime { get; private set; }

		public bool IsInSchedule(DateTime time)
		{
			return time >= StartTime && time < EndTime;
		}

		/// <summary>
		/// The schedule the item schema gives, or null for an item with no time limit.
		/// </summary>
		public static ProductSchedule FromSchema(StoreItemSchema itemSchema)
		{
			if (itemSchema.StartTime.HasValue && itemSchema.EndTime.HasValue)
			{
				return new ProductSchedule(itemSchema.StartTime.Value, itemSchema.EndTime.Value);
			}
			return null;
		}
	}
}
