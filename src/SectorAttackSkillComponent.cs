using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A sector of the wheel, one under each slot. While shown, a hero docked on its slot attacks.
	/// </summary>
	public class SectorAttackSkillComponent : MonoBehaviour
	{
		public bool IsShown
		{
			get { return gameObject.activeSelf; }
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
