using System.IO;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The UI sprites by name; the rank frames and colours, one rank for every five stars.
	/// </summary>
	public class SpriteManager
	{
		public static string WeaponTypeSprite = "icon_type_weapon";
		public static string ArmorTypeSprite = "icon_type_armor";

		private const string m_RankFramePrefix = "frame_rank_";

		private static readonly Color[] m_RankColors =
		{
			new Color32(188, 188, 188, 255),
			new Color32(163, 154, 136, 255),
			new Color32(199, 104, 88, 255),
			new Color32(176, 147, 206, 255),
			new Color32(229, 151, 67, 255),
		};

		private static readonly SpriteManager m_Instance = new SpriteManager();
		public static SpriteManager Instance
		{
			get { return m_Instance; }
		}

		public Sprite GetSprite(string spriteName)
		{
			return Resources.Load<Sprite>(Path.Combine(PathConfig.SPRITES_PATH, spriteName));
		}

		public Sprite GetRankFrameFromStar(int star)
		{
			return GetSprite(m_RankFramePrefix + GetRank(star));
		}

		public Color GetRankColorFromStar(int star)
		{
			return m_RankColors[GetRank(star)];
		}

		/// <summary>
		/// Stars 1-5 are rank 0 and 21-25 rank 4; stars outside 1..25 take the nearest rank.
		/// </summary>
		private static int GetRank(int star)
		{
			return Mathf.Clamp((star - 1) / 5, 0, m_RankColors.Length - 1);
		}
	}
}
