/*
 * Shows a monster skill icon on a UI Image. A non-empty icon name is loaded through
 * ContentResLoadManager and made opaque. An empty name falls back to the default sprite, or hides
 * the image with zero alpha when there is no default. Start applies the empty case once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
    [AddComponentMenu("Inverse/GamePlay/ShowMonsterSkillIconComponent")]
    public class ShowMonsterSkillIconComponent : MonoBehaviour
    {
        [SerializeField]
        private Image m_SkillIcon;
        [SerializeField]
        private Sprite m_DefaultSkillIcon;

        private void Start()
        {
            this.UpdateSkillIcon(string.Empty);
        }

        public void UpdateSkillIcon(string iconName)
        {
            if (!string.IsNullOrEmpty(iconName))
            {
                // The callback receives the Image and sets its alpha to 1, which undoes the zero
                // alpha set when there is no default sprite.
                ContentResLoadManager.Instance.LoadImage(iconName, m_SkillIcon, (image) =>
                {
                    Color newColor = image.color;
                    newColor.a = 1f;
                    image.color = newColor;
                });
            }
            else if (null != m_SkillIcon)
            {
                if (null != m_DefaultSkillIcon)
                {
                    m_SkillIcon.sprite = m_DefaultSkillIcon;
                }
                else
                {
                    Color newColor = Color.white;
                    newColor.a = 0;
                    m_SkillIcon.color = newColor;
                }
            }
        }
    }
}
