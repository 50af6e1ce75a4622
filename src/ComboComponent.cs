using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class ComboComponent : MonoBehaviour
	{
		public void ShowUI(int comboCount)
		{
			throw new NotImplementedException();
		}
		public void ActiveUI(bool enable)
		{
			throw new NotImplementedException();
		}
	}
}
