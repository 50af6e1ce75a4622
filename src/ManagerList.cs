using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public class ManagerList
	{
		public static ManagerList Instance { get; set; }
		public void AddInToList(GameObject manager)
		{
			throw new NotImplementedException();
		}
	}
}
