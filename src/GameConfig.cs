/*
 * Holds the game's tuning as a lazily built singleton. The first read of Instance loads the
 * Resources text asset Config/GameConfig and deserializes it with Json.NET into ConfigData. Every
 * later read returns that same object, and the class has no way to reload it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The game's tuning, read once from Resources/Config/GameConfig.json.
	/// </summary>
	public class GameConfig
	{
		/// <summary>
		/// One row of the combo lookup table: a range of combo counts from Min to Max, with its
		/// effect and attack rate.
		/// </summary>
		public class ComboDataInfo
		{
			public int Min;
			public int Max;
			public string Effect;
			public float AtkRate;
		}

		public class TeamAttackBonusInfo
		{
			public int Combos;
			public string Effect;
			public string Effect2;
		}

		public class ConfigData
		{
			public float TriggerThreshold;
			public List<GameConfig.TeamAttackBonusInfo> TeamAttackBonus;
			public List<GameConfig.ComboDataInfo> ComboLookupTable;
			public float LowHPCapFloor;
			public float LowHPCapCeiling;
			public float MinSectorSpawnTime;
			public string ServerAddress;
			public int SkillPointGainOnAttack;
			public int SkillPointGainOnBeAttacked;
			public int SkillPointGainOnTeamAttack;
		}

		private static GameConfig m_Instance;
		public static GameConfig Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new GameConfig();
					// m_Instance is assigned before the load, so if reading or deserializing
					// throws, later reads return this instance with Config still null.
					m_Instance.Config = JsonConvert.DeserializeObject<ConfigData>(Resources.Load<TextAsset>("Config/GameConfig").text);
				}
				return m_Instance;
			}
		}

		public GameConfig.ConfigData Config { get; private set; }
	}
}
