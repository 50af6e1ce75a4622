using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The text effect that shows the combo count when a combo breaks.
	/// </summary>
	public class ComboBreakComponent : MonoBehaviour
	{
		[SerializeField]
		private Text m_ComboText = null;

		public void SetComboText(string text)
		{
			if (null != m_ComboText)
			{
				m_ComboText.text = text;
			}
			Debug.Log("Combo break: " + text);
		}
	}
}
