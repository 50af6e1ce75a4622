using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class WheelComponent : MonoBehaviour
	{
		public static WheelComponent Current { get; set; }
		public HandleHeroCellRotateComponent AddHeroCell(TeamInfo.MemberInfo memberInfo, bool isClone, int slotIndex)
		{
			throw new NotImplementedException();
		}
		public void ClearSlotIndex(HandleHeroCellRotateComponent heroCellRotateComponent)
		{
			throw new NotImplementedException();
		}
		public HeroCellComponent GetHeroCellComponentByCellIndex(int index)
		{
			throw new NotImplementedException();
		}
		public HandleHeroCellRotateComponent GetHeroCellRotateComponentBySlotIndex(int slotIndex)
		{
			throw new NotImplementedException();
		}
	}
}
