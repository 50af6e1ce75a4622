using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The combo counter on screen; hidden while there is no combo.
	/// </summary>
	public class ComboComponent : MonoBehaviour
	{
		[SerializeField]
		private Text m_ComboText = null;

		public void ShowUI(int comboCount)
		{
			ActiveUI(comboCount > 0);
			if (null != m_ComboText)
			{
				m_ComboText.text = comboCount.ToString();
			}
			Debug.Log("Combo " + comboCount);
		}

		public void ActiveUI(bool enable)
		{
			gameObject.SetActive(enable);
		}
	}
}
