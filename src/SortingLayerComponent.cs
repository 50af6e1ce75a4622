using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The sorting layer its object is drawn in ("Top" or "Buttom" for scene objects).
	/// </summary>
	public class SortingLayerComponent : MonoBehaviour
	{
		public string LayerName { get; set; }
	}
}
