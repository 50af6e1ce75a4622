using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class CharacterBuffDebuffComponent : MonoBehaviour
	{
		public void Remove()
		{
			throw new NotImplementedException();
		}
	}
}
