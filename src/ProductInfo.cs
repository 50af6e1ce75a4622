
/*
 * Plain fields describing a store product: title, identifier, price and descriptions.
 */
namespace GalriVo.Inverse
{
	public class ProductInfo
	{
		public string title;
		public string productIdentifier;
		public float price;
		public string formattedPrice;
		public string description;
		public string localizedDescription;
	}
}
