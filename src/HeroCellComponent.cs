using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class HeroCellComponent : MonoBehaviour
	{
		public HeroComponent HeroComponent { get; set; }
		public void SetupHeroInfo(TeamInfo.MemberInfo memberInfo)
		{
			throw new NotImplementedException();
		}
	}
}
