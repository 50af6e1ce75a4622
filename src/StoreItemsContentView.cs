using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class StoreItemsContentView : MonoBehaviour
	{
		public void Init(StoreProduct product)
		{
			throw new NotImplementedException();
		}
		public void Init(List<RewardItem> rewards, bool flag)
		{
			throw new NotImplementedException();
		}
	}
}
