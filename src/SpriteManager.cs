using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class SpriteManager
	{
		public static string WeaponTypeSprite;
		public static string ArmorTypeSprite;
		public static SpriteManager Instance { get; set; }
		public Sprite GetSprite(string spriteName)
		{
			throw new NotImplementedException();
		}
		public Sprite GetRankFrameFromStar(int star)
		{
			throw new NotImplementedException();
		}
		public Color GetRankColorFromStar(int star)
		{
			throw new NotImplementedException();
		}
	}
}
