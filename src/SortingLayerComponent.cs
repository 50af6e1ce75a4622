using UnityEngine;

namespace GalriVo.Inverse
{
	public class SortingLayerComponent : MonoBehaviour
	{
		public string LayerName { get; set; }
	}
}
