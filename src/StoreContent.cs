/*
 * These are plain content fields. StoreProduct wraps each StoreItem, localising its name and
 * casting costType to ChargeType; an IAP product takes its SKU from costProduct.android.
 */
using System.Collections.Generic;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The store's content: sale areas, the items sold in them and the default costs.
	/// </summary>
	public class StoreContent
	{
		public class SaleArea
		{
			public int id;
			public int type;
			public bool timeVisible;
		}

		public class CostProduct
		{
			public string android;
		}

		public class ItemContent
		{
			public int type;
			public int id;
			public int qty;
		}

		public class StoreItem
		{
			public int id;
			public int saleAreaId;
			public string name;
			public byte costType;
			public int price;
			public StoreContent.CostProduct costProduct;
			/// <summary>
			/// StoreItemsContentView shows one line per entry and shows none when the list is null.
			/// </summary>
			public List<StoreContent.ItemContent> items;
		}

		public int recoverStaminaCost;
		public int extendBoxCost;
		public int linkToStamina;
		public int linkToGold;
		public int linkToCrystal;
		public List<StoreContent.SaleArea> saleAreaList;
		public List<StoreContent.StoreItem> storeItemList;
	}
}
