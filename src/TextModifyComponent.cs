using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Shows up to three texts given by the page that holds it.
	/// </summary>
	public class TextModifyComponent : MonoBehaviour
	{
		public Text Text;
		public Text Text2;
		public Text Text3;

		public void SetText(string text, string text2 = null, string text3 = null)
		{
			Show(Text, text);
			Show(Text2, text2);
			Show(Text3, text3);
		}

		private static void Show(Text label, string text)
		{
			if (null != label && null != text)
			{
				label.text = text;
			}
		}
	}
}
