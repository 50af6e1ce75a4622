using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class WheelSectorsManager
	{
		public enum SectorRules
		{
			NotAny = 0,
		}

		public static WheelSectorsManager Instance { get; set; }
		public void BeginSearchSector()
		{
			throw new NotImplementedException();
		}
		public void ExcludedSectors(List<int> excludeList)
		{
			throw new NotImplementedException();
		}
		public void GetAvailableSectors(int count, WheelSectorsManager.SectorRules rules)
		{
			throw new NotImplementedException();
		}
		public List<GameObject> EndSearchSector(bool flag, object arg)
		{
			throw new NotImplementedException();
		}
	}
}
