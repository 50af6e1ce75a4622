
/*
 * StoreProduct casts a store item's costType byte straight to ChargeType, so these values must
 * match the content.
 */
namespace GalriVo.Inverse
{
	public enum StoreAreaType
	{
		Stamina = 0,
		BagSlot = 1,
	}

	public enum ChargeType
	{
		IAP = 0,
		Crystal = 1,
		Coin = 2,
	}

	public enum CurrencyDataType
	{
		Crystal = 0,
		Coins = 1,
		GachaTicket = 2,
	}

	public enum ReceiptValidateType
	{
		GooglePlayIAP = 0,
	}
}
