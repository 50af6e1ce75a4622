using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The UI sprites by name, loaded once each; the rank frames and colours, one rank for every
	/// five stars.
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

		private static SpriteManager m_Instance;
		public static SpriteManager Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new SpriteManager();
				}

				return m_Instance;
			}
		}

		static SpriteManager()
		{
			EngineLoop.OnReset += () => m_Instance = null;
		}

		private readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();

		public Sprite GetSprite(string spriteName)
		{
			Sprite sprite;
			if (!m_Sprites.TryGetValue(spriteName, out sprite))
			{
				sprite = Resources.Load<Sprite>(Path.Combine(PathConfig.SPRITES_PATH, spriteName));
				m_Sprites[spriteName] = sprite;
			}

			return sprite;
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
