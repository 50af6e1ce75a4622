/*
 * Swaps the sprite on a serialized Image; when no Image is assigned, SetHeroImage does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
    public class HeroSkillEffectComponent : MonoBehaviour 
    {
        [SerializeField]
        private Image m_HeroImage = null;

        public void SetHeroImage(Sprite sprite)
        {
            if (null != m_HeroImage)
            {
                m_HeroImage.sprite = sprite;
            }
        }
    }
}
