using UnityEngine;

namespace GalriVo.Inverse
{
	public class IndicatorBarComponent : MonoBehaviour
	{
	}
}
