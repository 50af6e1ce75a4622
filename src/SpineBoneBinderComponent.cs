using Spine;
using Spine.Unity;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Keeps this object on the named bone of SpineObject's skeleton, frame by frame.
	/// </summary>
	public class SpineBoneBinderComponent : MonoBehaviour
	{
		public SkeletonRenderer SpineObject;
		public string BindingBoneName;

		private void LateUpdate()
		{
			if (null != SpineObject)
			{
				Bone bone = SpineObject.skeleton.FindBone(BindingBoneName);
				transform.position = SpineObject.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0.0f));
			}
		}
	}
}
