using UnityEngine;
using Spine.Unity;

namespace GalriVo.Inverse
{
	public class SpineBoneBinderComponent : MonoBehaviour
	{
		public SkeletonRenderer SpineObject;
		public string BindingBoneName;
	}
}
