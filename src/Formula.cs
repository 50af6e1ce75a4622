
namespace GalriVo.Inverse
{
	public class Formula
	{
		public struct FormulaParameter
		{
			public float CasterCurrentCriticalDamageTimes;
		}
	}
}
