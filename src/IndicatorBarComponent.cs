using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A bar filled to a ratio by scaling its object's width.
	/// </summary>
	public class IndicatorBarComponent : MonoBehaviour
	{
		public void SetRatio(float ratio)
		{
			transform.localScale = new Vector3(Mathf.Clamp01(ratio), 1.0f, 1.0f);
		}
	}
}
