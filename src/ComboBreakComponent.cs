using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class ComboBreakComponent : MonoBehaviour
	{
		public void SetComboText(string text)
		{
			throw new NotImplementedException();
		}
	}
}
