using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class BattleEffectManager : MonoBehaviour
	{
		public enum HPTextType
		{
			Damage = 0,
			Heal = 1,
			Shield = 2,
		}

		public static string BlueSectorEffectName;
		public static BattleEffectManager Instance { get; set; }
		public GameObject SpawnAutoRecycledEffect(string effectName, Vector3 position, bool isLocal, Transform parent)
		{
			throw new NotImplementedException();
		}
		public Transform GetWheelEffectRoot()
		{
			throw new NotImplementedException();
		}
		public void PlayHPChangedText(BattleEffectManager.HPTextType type, int amount, Vector3 position, bool isCritical, Transform parent, int offset)
		{
			throw new NotImplementedException();
		}
	}
}
