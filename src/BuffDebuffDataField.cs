using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A total that a character gathers from its buffs and debuffs. Each field gathers the buffs
	/// whose Stat is its type name without "DataField", e.g. "AbilityPoint".
	/// </summary>
	public abstract class BuffDebuffDataField
	{
		public string Stat
		{
			get { return GetType().Name.Replace("DataField", string.Empty); }
		}

		public abstract void Add(float value);
	}

	public class AbilityPointDataField : BuffDebuffDataField
	{
		public AbilityPointDataField(int value)
		{
			Value = value;
		}

		public int Value { get; set; }

		public override void Add(float value)
		{
			Value += Mathf.RoundToInt(value);
		}
	}

	public class CriticalRateDataField : BuffDebuffDataField
	{
		public CriticalRateDataField(float value)
		{
			Value = value;
		}

		public float Value { get; set; }

		public override void Add(float value)
		{
			Value += value;
		}
	}

	public class CriticalDamageTimesDataField : BuffDebuffDataField
	{
		public CriticalDamageTimesDataField(float value)
		{
			Value = value;
		}

		public float Value { get; set; }

		public override void Add(float value)
		{
			Value += value;
		}
	}
}
