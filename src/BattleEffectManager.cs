using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Spawns the battle's effects by name: the prefab of that name under the game play prefabs
	/// when there is one, else a blank placeholder. Each is destroyed after EffectLifeTime
	/// seconds, so every spawn is a new effect whose own Start runs.
	/// </summary>
	public class BattleEffectManager : MonoBehaviour
	{
		public static string BlueSectorEffectName = "BlueSector";

		private const string m_HPTextName = "HPText";

		private static BattleEffectManager m_Instance;
		public static BattleEffectManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = FindObjectOfType<BattleEffectManager>();
					if (m_Instance == null)
					{
						m_Instance = new GameObject("BattleEffectManager").AddComponent<BattleEffectManager>();
					}
				}
				return m_Instance;
			}
		}

		public float EffectLifeTime = 1.0f;

		[SerializeField]
		private Transform m_WheelEffectRoot = null;

		public GameObject SpawnAutoRecycledEffect(string effectName, Vector3 position, bool isLocal, Transform parent)
		{
			GameObject prefab = Resources.Load<GameObject>(effectName.StartsWith(PathConfig.GAMEPLAY_PREFABS_PATH) ? effectName : PathConfig.GAMEPLAY_PREFABS_PATH + effectName);
			GameObject effect = (null != prefab) ? Instantiate(prefab) : new GameObject(effectName);

			effect.transform.SetParent(parent, false);
			if (isLocal)
			{
				effect.transform.localPosition = position;
			}
			else
			{
				effect.transform.position = position;
			}

			StartCoroutine(Recycle(effect));
			return effect;
		}

		private IEnumerator Recycle(GameObject effect)
		{
			yield return new WaitForSeconds(EffectLifeTime);

			if (effect != null)
			{
				Destroy(effect);
			}
		}

		/// <summary>
		/// The wheel's effect root when the scene gives one, else this object.
		/// </summary>
		public Transform GetWheelEffectRoot()
		{
			return (m_WheelEffectRoot != null) ? m_WheelEffectRoot : transform;
		}

		/// <summary>
		/// Shows the amount in a Text: red "-" for damage, green "+" for heals, blue "+" for
		/// shields, "!" when critical; offset raises it by that many pixels (100 a unit).
		/// </summary>
		public void PlayHPChangedText(BattleEffectManager.HPTextType type, int amount, Vector3 position, bool isCritical, Transform parent, int offset)
		{
			GameObject textObject = SpawnAutoRecycledEffect(m_HPTextName, position + new Vector3(0.0f, offset * 0.01f, 0.0f), false, parent);
			Text text = textObject.GetComponent<Text>();
			if (text == null)
			{
				text = textObject.AddComponent<Text>();
			}

			text.text = string.Format("{0}{1}{2}", (type == HPTextType.Damage) ? "-" : "+", amount, isCritical ? "!" : string.Empty);
			text.color = (type == HPTextType.Damage) ? Color.red : ((type == HPTextType.Heal) ? Color.green : Color.blue);
		}

		public enum HPTextType
		{
			Damage = 0,
			Heal = 1,
			Shield = 2,
		}
	}
}
