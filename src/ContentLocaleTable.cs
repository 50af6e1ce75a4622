using System;

namespace GalriVo.Inverse
{
	public static class ContentLocaleTable
	{
		public static string GetSaleAreaName(int saleAreaID)
		{
			throw new NotImplementedException();
		}
	}
}
