using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A bar filled to a ratio by scaling its object's width.
	/// </summary>
	public class IndicatorBarComponent : MonoBehaviour
	{
		public float Ratio { get; private set; }

		public void SetRatio(float ratio)
		{
			Ratio = Mathf.Clamp01(ratio);
			transform.localScale = new Vector3(Ratio, 1.0f, 1.0f);
		}
	}
}
