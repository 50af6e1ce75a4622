/*
 * Points the inherited bone binder at a given shadow skeleton renderer and at its bone named root.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

namespace GalriVo.Inverse
{
    [AddComponentMenu("Inverse/GamePlay/ShadowComponent")]
    public class ShadowComponent : SpineBoneBinderComponent
    {
        public void Init(SkeletonRenderer shadowRenderer)
        {
            this.SpineObject = shadowRenderer;
            this.BindingBoneName = "root";
        }
    }
}
