using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A buff (positive Value) or debuff (negative) of one stat on a character, for Duration
	/// seconds, or for the battle when Duration is 0. The character gathers it again whenever one
	/// is added or removed.
	/// </summary>
	public class CharacterBuffDebuffComponent : MonoBehaviour
	{
		public string Stat { get; private set; }
		public float Value { get; private set; }
		public float Duration { get; private set; }
		public bool IsRemoved { get; private set; }

		public void Setup(string stat, float value, float duration)
		{
			Stat = stat;
			Value = value;
			Duration = duration;
			SendMessage("OnApplyBuffDebuffDataFields", SendMessageOptions.DontRequireReceiver);
		}

		void Update()
		{
			if (Duration > 0)
			{
				Duration -= Time.deltaTime;
				if (Duration <= 0)
				{
					Remove();
				}
			}
		}

		public void Remove()
		{
			if (!IsRemoved)
			{
				IsRemoved = true;
				GameObject owner = gameObject;
				Destroy(this);
				owner.SendMessage("OnApplyBuffDebuffDataFields", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
