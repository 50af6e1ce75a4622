using System.Collections.Generic;

namespace GalriVo.Inverse
{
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
		}

		public class StoreItem
		{
			public byte costType;
			public StoreContent.CostProduct costProduct;
			public List<StoreContent.ItemContent> items;
		}

		public int recoverStaminaCost;
		public int extendBoxCost;
		public int linkToStamina;
		public int linkToGold;
		public int linkToCrystal;
		public List<StoreContent.SaleArea> saleAreaList;
	}
}
