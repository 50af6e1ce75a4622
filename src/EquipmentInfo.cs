using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// One piece of the player's equipment: the player's record (ID, level and flags, as the
	/// team content gives them) over its entry in Content/Equipment.json.
	/// </summary>
	public class EquipmentInfo
	{
		/// <summary>
		/// One entry of Content/Equipment.json: the item at level 1; each level above 1 adds
		/// Growth times the level-1 stats.
		/// </summary>
		private class ContentData
		{
			public int ID;
			public string Name;
			public string Image;
			public int Star;
			public int ItemType;
			public int MaxLevel;
			public int HP;
			public int Attack;
			public int SkillPower;
			public int Defense;
			public float Growth;
			public List<CustomSkillInfo> SubSkills = new List<CustomSkillInfo>();
		}

		private static List<ContentData> m_ContentList;

		public int ID { get; set; }
		public int TotalLevel { get; set; }
		public bool IsLock { get; set; }
		public bool IsNew { get; set; }
		public bool IsUse1 { get; set; }
		public bool IsUse2 { get; set; }
		public bool IsUse3 { get; set; }

		private ContentData Content
		{
			get
			{
				if (null == m_ContentList)
				{
					m_ContentList = ContentManager.LoadContent<List<ContentData>>("Equipment");
				}

				return m_ContentList.Find(each => each.ID == ID);
			}
		}

		public string Name { get { return Content.Name; } }
		public string Image { get { return Content.Image; } }
		public int Star { get { return Content.Star; } }
		public int ItemType { get { return Content.ItemType; } }
		public int MaxLevel { get { return Content.MaxLevel; } }
		public bool IsMax { get { return TotalLevel >= MaxLevel; } }
		public List<CustomSkillInfo> SubSkillList { get { return Content.SubSkills; } }

		public int GetMaxHp()
		{
			return Grow(Content.HP);
		}

		public int GetAttack()
		{
			return Grow(Content.Attack);
		}

		public int GetSkillPower()
		{
			return Grow(Content.SkillPower);
		}

		public int GetDefense()
		{
			return Grow(Content.Defense);
		}

		private int Grow(int baseValue)
		{
			return Mathf.RoundToInt(baseValue * (1 + Content.Growth * (TotalLevel - 1)));
		}
	}
}
