
namespace GalriVo.Inverse
{
	/// <summary>
	/// A store item on sale: its content entry and the schedule the server gave it.
	/// </summary>
	public class StoreProduct
	{
		public StoreProduct(StoreContent.StoreItem itemContent, StoreItemSchema itemSchema)
		{
			Content = itemContent;
			StoreItemID = itemSchema.ID;
			Name = SSLocalization.Instance.GetString(itemContent.name);
			ChargeType = (ChargeType)itemContent.costType;
			ChargePrice = itemContent.price;
			UpdateSchedule(itemSchema);
		}

		public StoreContent.StoreItem Content { get; private set; }
		public int StoreItemID { get; private set; }
		public string Name { get; private set; }
		public ChargeType ChargeType { get; private set; }
		public int ChargePrice { get; private set; }
		public ProductSchedule Schedule { get; private set; }

		public void UpdateSchedule(StoreItemSchema itemSchema)
		{
			Schedule = ProductSchedule.FromSchema(itemSchema);
		}
	}

	/// <summary>
	/// A product paid through Google Play under its SKU.
	/// </summary>
	public class StoreIAPProduct : StoreProduct
	{
		public StoreIAPProduct(StoreContent.StoreItem itemContent, StoreItemSchema itemSchema) : base(itemContent, itemSchema)
		{
			ProductID = itemContent.costProduct.android;
		}

		public string ProductID { get; private set; }

		/// <summary>
		/// Google Play's price text once billing has reported it, else the content's price.
		/// </summary>
		public string IAPPrice
		{
			get
			{
				if (null != IAPProductInfo && !string.IsNullOrEmpty(IAPProductInfo.formattedPrice))
				{
					return IAPProductInfo.formattedPrice;
				}
				return ChargePrice.ToString();
			}
		}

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
