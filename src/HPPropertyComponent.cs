using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class HPPropertyComponent : MonoBehaviour
	{
		public void Initialize(int value, int min, int max)
		{
			throw new NotImplementedException();
		}
	}
}
