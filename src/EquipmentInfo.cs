using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	public class EquipmentInfo
	{
		public string Name { get; set; }
		public string Image { get; set; }
		public int Star { get; set; }
		public int ItemType { get; set; }
		public int TotalLevel { get; set; }
		public int MaxLevel { get; set; }
		public bool IsMax { get; set; }
		public bool IsLock { get; set; }
		public bool IsNew { get; set; }
		public bool IsUse1 { get; set; }
		public bool IsUse2 { get; set; }
		public bool IsUse3 { get; set; }
		public List<CustomSkillInfo> SubSkillList { get; set; }
		public int GetMaxHp()
		{
			throw new NotImplementedException();
		}
		public int GetAttack()
		{
			throw new NotImplementedException();
		}
		public int GetSkillPower()
		{
			throw new NotImplementedException();
		}
		public int GetDefense()
		{
			throw new NotImplementedException();
		}
	}
}
