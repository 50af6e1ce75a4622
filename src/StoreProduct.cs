using System;

namespace GalriVo.Inverse
{
	public class StoreProduct
	{
		public StoreProduct(StoreContent.StoreItem itemContent, StoreItemSchema itemSchema) { }
		public int StoreItemID { get; set; }
		public string Name { get; set; }
		public ChargeType ChargeType { get; set; }
		public int ChargePrice { get; set; }
		public void UpdateSchedule(StoreItemSchema itemSchema)
		{
			throw new NotImplementedException();
		}
	}

	public class StoreIAPProduct : StoreProduct
	{
		public StoreIAPProduct(StoreContent.StoreItem itemContent, StoreItemSchema itemSchema) : base(itemContent, itemSchema) { }
		public string ProductID { get; set; }
		public string IAPPrice { get; set; }
		public ProductInfo IAPProductInfo { get; set; }
	}

	public class StoreStaminaProduct : StoreProduct
	{
		public StoreStaminaProduct(StoreContent.StoreItem itemContent, StoreItemSchema itemSchema) : base(itemContent, itemSchema) { }
	}

	public class StoreBagProduct : StoreProduct
	{
		public StoreBagProduct(StoreContent.StoreItem itemContent, StoreItemSchema itemSchema) : base(itemContent, itemSchema) { }
	}
}
