using UnityEngine;

namespace GalriVo.Inverse
{
	public class HandleHeroCellRotateComponent : MonoBehaviour
	{
		public HeroCellComponent HeroCellComponent { get; set; }
		public bool IsInUsed { get; set; }
	}
}
