using System;

namespace GalriVo.Inverse
{
	public class ProductSchedule
	{
		public bool IsInSchedule(DateTime time)
		{
			throw new NotImplementedException();
		}
	}
}
