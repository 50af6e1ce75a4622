/*
 * On Start, moves this object under the rotating cell handler of the hero on its parent, so the
 * effect turns with that cell.
 */
using UnityEngine;

namespace GalriVo.Inverse
{
    public class HeroRotateEffectComponent : MonoBehaviour
    {
        void Start()
        {
            if (transform.parent != null)
            {
                HeroComponent heroComponent = transform.parent.GetComponent<HeroComponent>();
                if (heroComponent != null)
                {
                    HandleHeroCellRotateComponent handleHeroCellRotateComponent = heroComponent.HandleHeroCellRotateComponentObject;

                    if (handleHeroCellRotateComponent != null)
                    {
                        // Passing false keeps local values, which the next lines reset to the
                        // handler's origin. If any link is missing, the object stays where it is.
                        transform.SetParent(handleHeroCellRotateComponent.transform, false);
                        transform.localRotation = Quaternion.identity;
                        transform.localPosition = Vector3.zero;
                        transform.localScale = Vector3.one;
                    }
                }
            }
        }
    }
}
