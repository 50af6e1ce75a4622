
namespace GalriVo.Inverse
{
	/// <summary>
	/// Localised names of content entries.
	/// </summary>
	public static class ContentLocaleTable
	{
		public static string GetSaleAreaName(int saleAreaID)
		{
			return SSLocalization.Instance.GetString("id_sale_area_name_" + saleAreaID);
		}
	}
}
