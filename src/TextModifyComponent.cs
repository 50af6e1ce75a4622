using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class TextModifyComponent : MonoBehaviour
	{
		public void SetText(string text, string text2 = null, string text3 = null)
		{
			throw new NotImplementedException();
		}
	}
}
