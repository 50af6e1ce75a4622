/*
 * Fills a panel that shows one piece of equipment passing from one hero to another. The
 * equipment's frame and portrait sprites are copied from an EquipmentItem that is already filled
 * in, and its star rank and max marker come from that item's EquipmentInfo. Both heroes' class
 * icons are loaded by image name. The caller sets the message text separately through
 * SetMessageText.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
    public class EquipmentChangeContentView : MonoBehaviour
    {
        [SerializeField]
        private Text MessageText;

        [SerializeField]
        private Image EquipmentFrame;

        [SerializeField]
        private Image EquipmentPotrait;

        [SerializeField] 
        private Image m_StarImage;

        [SerializeField]
        private Text m_StarRankText;

        [SerializeField] 
        private GameObject m_EquipmentIsMaxObject;

        [SerializeField]
        private Image m_HeroPortrait;

        [SerializeField]
        private Image m_NewOwnerHeroPortrait;

        /// <summary>
        /// Each argument is optional. A null item, owner or new owner, or a hero with no class
        /// info, skips its part and leaves whatever that part already showed. The sprites are read
        /// from the item's own Image components, so the item should already have been set up, for
        /// example through InitEquipItem.
        /// </summary>
        public void Init(EquipmentItem equipmentItem, TeamInfo.MemberInfo owner, TeamInfo.MemberInfo newOwner)
        {
            if (equipmentItem != null)
            {
                if (EquipmentFrame != null)
                {
                    EquipmentFrame.sprite = equipmentItem.GetFrameSprite();
                }

                if (EquipmentPotrait != null)
                {
                    EquipmentPotrait.sprite = equipmentItem.GetPotraitSprite();
                }

                if (equipmentItem.EquipmentInfo != null)
                {
                    // The star colour and star number are written together or not at all, so one
                    // is never updated without the other.
                    if (m_StarImage != null && m_StarRankText != null)
                    {
                        m_StarImage.color = SpriteManager.Instance.GetRankColorFromStar(equipmentItem.EquipmentInfo.Star);
                        m_StarRankText.text = equipmentItem.EquipmentInfo.Star.ToString();
                    }
                }

                if (m_EquipmentIsMaxObject != null && equipmentItem.EquipmentInfo != null)
                {
                    m_EquipmentIsMaxObject.SetActive(equipmentItem.EquipmentInfo.IsMax);
                }
            }

            if (owner != null && owner.CurrentClassInfo != null)
            {
                ContentResLoadManager.Instance.LoadImage(owner.CurrentClassInfo.IconImageName, m_HeroPortrait);
            }

            if (newOwner != null && newOwner.CurrentClassInfo != null)
            {
                ContentResLoadManager.Instance.LoadImage(newOwner.CurrentClassInfo.IconImageName, m_NewOwnerHeroPortrait);
            }
        }

        public void SetMessageText(string text)
        {
            if (MessageText != null)
            {
                MessageText.text = text;
            }
        }
    }
}
