using System;
using System.Collections.Generic;

namespace GalriVo.Inverse
{
	public class StoreArea
	{
		public int ID;
		public string AreaName;
		public StoreAreaType AreaType;
		public bool IsRemainTimeVisible;
		public List<StoreProduct> Items;
		public bool SortDirty;
		public void UpdateScheduledStoreProduct()
		{
			throw new NotImplementedException();
		}
	}
}
