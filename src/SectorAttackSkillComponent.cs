using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class SectorAttackSkillComponent : MonoBehaviour
	{
		public void Show()
		{
			throw new NotImplementedException();
		}
	}
}
