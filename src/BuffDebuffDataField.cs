
namespace GalriVo.Inverse
{
	public abstract class BuffDebuffDataField
	{
	}

	public class AbilityPointDataField : BuffDebuffDataField
	{
		public AbilityPointDataField(int value) { }
		public int Value { get; set; }
	}

	public class CriticalRateDataField : BuffDebuffDataField
	{
		public CriticalRateDataField(float value) { }
		public float Value { get; set; }
	}

	public class CriticalDamageTimesDataField : BuffDebuffDataField
	{
		public CriticalDamageTimesDataField(float value) { }
		public float Value { get; set; }
	}
}
