using System.Collections.Generic;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A sale area of the store and the products on sale in it.
	/// </summary>
	public class StoreArea
	{
		public int ID;
		public string AreaName;
		public StoreAreaType AreaType;
		public bool IsRemainTimeVisible;
		public List<StoreProduct> Items;
		public bool SortDirty;

		/// <summary>
		/// Takes off sale the products whose schedule has ended and dirties the store views.
		/// </summary>
		public void UpdateScheduledStoreProduct()
		{
			if (Items != null && Items.RemoveAll(each => each.Schedule != null && each.Schedule.EndTime <= ServerTimeSystem.CurrentServerTime) > 0)
			{
				StoreSystem.Instance.IsStoreItemsDirty = true;
			}
		}
	}
}
