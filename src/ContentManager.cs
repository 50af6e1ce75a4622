using System;

namespace GalriVo.Inverse
{
	public class ContentManager
	{
		public static ContentManager Instance { get; set; }
		public int GetIDFromSpineName(string spineName)
		{
			throw new NotImplementedException();
		}
		public string GetSpineResourceName(int resourceID)
		{
			throw new NotImplementedException();
		}
		public bool IsResourceExists(string resourceName)
		{
			throw new NotImplementedException();
		}
		public StoreContent GetStoreContent()
		{
			throw new NotImplementedException();
		}
		public StoreContent.StoreItem GetStoreItem(int storeItemID)
		{
			throw new NotImplementedException();
		}
		public int GetStoreItemIndex(int storeItemID)
		{
			throw new NotImplementedException();
		}
		public StoreContent.SaleArea GetSaleAreaByStoreItemID(int storeItemID)
		{
			throw new NotImplementedException();
		}
	}
}
