/*
 * Drives one equipment icon in a grid or list. InitEquipItem binds an EquipmentInfo record and
 * sets the frame, star badge, portrait and status markers from it. SetNonEquipment clears that
 * binding and shows a default portrait. The other setters switch single overlays such as the
 * selection, sell and upgrade rings. The getters read the same widgets back, so other views, such
 * as the equipment change panel, can copy this icon's current look. Each setter does nothing when
 * its widget is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
    public class EquipmentItem : MonoBehaviour
    {
        /// <summary>
        /// Null before the first InitEquipItem call and after SetNonEquipment; only those two
        /// methods assign it.
        /// </summary>
        public EquipmentInfo EquipmentInfo
        {
            get;
            private set;
        }

        [SerializeField]
        private Image Frame;

        [SerializeField]
        private Image Potrait;
        
        [SerializeField]
        private GameObject SelectRing;

        #region 純粹圖標, 不受滑鼠影響
        [SerializeField]
        private GameObject IsLock;

        [SerializeField]
        private Image IsUseImg;

        [SerializeField] 
        private GameObject IsNew;

        [SerializeField]
        private GameObject IsMax;

        [SerializeField]
        private GameObject IsSell;

        [SerializeField]
        private GameObject SellSlot;


        [SerializeField]
        private Text ItemText;

        [SerializeField]
        private GameObject ItemTextObj;

        #endregion

        [SerializeField]
        public Button ClickButton;

        [SerializeField] 
        private Image m_StarImage;

        [SerializeField]
        private Text m_StarRankText;

        [SerializeField]
        private Sprite m_DefaultPotrait;

        [SerializeField] 
        private GameObject m_UpgradeRing;

        [SerializeField]
        private Text m_UpgradeIndexText;

        /// <summary>
        /// The use icon's sprite as set up in the scene, captured in Awake so that InitEquipItem
        /// can restore it after SetUseSprite has swapped in another one.
        /// </summary>
        private Sprite m_UseSprite;

        private void Awake()
        {
            if (IsUseImg != null)
            {
                m_UseSprite = IsUseImg.sprite;
            }
        }

        #region 設定方法
        /// <summary>
        /// 裝備初始
        /// </summary>
        public void InitEquipItem(EquipmentInfo equipmentInfo)
        {
            // A null record returns before anything changes, so the icon keeps its previous record
            // and look.
            if (equipmentInfo == null) return;
            EquipmentInfo = equipmentInfo;

            SetIsMaxActve(EquipmentInfo.IsMax);

            // The selection, sell and item-text overlays are reset to hidden so that a reused icon
            // does not carry them over from its last record.
            SetIsChooseActive(false);

            SetSellSlotActive(false);

			SetSelectRingActive(false);

			SetItemTextActive(false);

            SetUseSprite(m_UseSprite);

            if (Frame != null)
            {
                Frame.sprite = SpriteManager.Instance.GetRankFrameFromStar(equipmentInfo.Star);
            }

            if (m_StarImage != null && m_StarRankText != null)
            {
                m_StarImage.gameObject.SetActive(true);
                m_StarImage.color = SpriteManager.Instance.GetRankColorFromStar(equipmentInfo.Star);
                m_StarRankText.text = equipmentInfo.Star.ToString();
            }

            ContentResLoadManager.Instance.LoadImage(EquipmentInfo.Image, Potrait);

            SetIsLockActive(EquipmentInfo.IsLock);

            SetIsNewActve(EquipmentInfo.IsNew);

            // The use marker shows when any one of the three use flags is set.
            SetIsUseActive(equipmentInfo.IsUse1 || equipmentInfo.IsUse2 || equipmentInfo.IsUse3);
        }

        /// <summary>
        /// Clears the record and hides the star badge and the use, lock, sell and max markers. The
        /// frame sprite, new marker, sell slot, selection ring and item text are left as they were.
        /// The default portrait is applied only when one is assigned.
        /// </summary>
        public void SetNonEquipment()
        {
            EquipmentInfo = null;

            if (m_StarImage != null)
            {
                m_StarImage.gameObject.SetActive(false);
            }

            if (Potrait != null && m_DefaultPotrait != null)
            {
                Potrait.sprite = m_DefaultPotrait;
            }

            SetIsUseActive(false);
            SetIsLockActive(false);
            SetIsChooseActive(false);
            SetIsMaxActve(false);
        }

        /// <summary>
        /// 設定選取狀態
        /// </summary>
        public void SetSelectRingActive(bool active)
        {
            if (SelectRing != null)
            {
                SelectRing.SetActive(active);
            }
        }

        /// <summary>
        /// 設定將要等待賣出的卡片
        /// </summary>
        public void SetSellSlotActive(bool active)
        {
            if (SellSlot != null)
            {
                SellSlot.SetActive(active);
            }
        }

        /// <summary>
        /// 實際賣出的效果
        /// </summary>
        public void SetIsChooseActive(bool active)
        {
            if (IsSell != null)
            {
                IsSell.SetActive(active);
            }
        }

        /// <summary>
        /// 設定星級
        /// </summary>
        public void SetStarRankActive(bool active)
        {
            if (m_StarImage != null)
            {
                m_StarImage.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// 上面的文字
        /// </summary>
        public void SetItemTextActive(bool active)
        {
            if (ItemTextObj != null)
            {
                ItemTextObj.SetActive(active);
            }
        }

        /// <summary>
        /// 設定新取得圖示
        /// </summary>
        public void SetIsNewActve (bool active)
        {
            if (IsNew != null)
            {
                IsNew.SetActive(active);
            }
        }

        /// <summary>
        /// 設定滿等框
        /// </summary>
        public void SetIsMaxActve(bool active)
        {
            if (IsMax != null)
            {
                IsMax.SetActive(active);
            }
        }

        /// <summary>
        /// 設定鎖圖示
        /// </summary>
        public void SetIsLockActive(bool active)
        {
            if (IsLock != null)
            {
                IsLock.SetActive(active);
            }
        }

        /// <summary>
        /// 設定自行啟動圖示
        /// </summary>
        public void SetIsUseActive(bool active)
        {
            if (IsUseImg != null)
            {
                IsUseImg.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// 設定自動啟動圖示的圖片
        /// </summary>
        public void SetUseSprite(Sprite sprite)
        {
            if (IsUseImg != null)
            {
                IsUseImg.sprite = sprite;
            }
        }
        #endregion

        #region 獲得狀態方法
        public Sprite GetUseSprite()
        {
            if (IsUseImg != null)
            {
                return IsUseImg.sprite;
            }

            return null;
        }

        public bool GetUseActive()
        {
            // Uses activeSelf, so a marker that is switched on still counts as active even under
            // an inactive parent. An unassigned widget gives false.
            return IsUseImg != null && IsUseImg.gameObject.activeSelf;
        }

        public bool GetMaxActive()
        {
            return IsMax != null && IsMax.activeSelf;
        }

        public void SetItemText(string text)
        {
            if (ItemText != null)
            {
                ItemText.text = text;
            }
        }

        public string GetItemText()
        {
            if (ItemText != null)
            {
                return ItemText.text;
            }

            return string.Empty;
        }

        public bool GetItemTextActive()
        {
            return ItemTextObj != null && ItemTextObj.activeSelf;
        }

        public bool GetStarRankActive()
        {
            return m_StarImage != null && m_StarImage.gameObject.activeSelf;
        }

        /// <summary>
        /// Returns the sprite currently shown, or null when the Image is unassigned;
        /// EquipmentChangeContentView copies it from here.
        /// </summary>
        public Sprite GetFrameSprite()
        {
            if (Frame != null)
            {
                return Frame.sprite;
            }

            return null;
        }

        public Sprite GetPotraitSprite()
        {
            if (Potrait != null)
            {
                return Potrait.sprite;
            }

            return null;
        }

        /// <summary>
        /// The index text is overwritten even when the ring is being hidden, so a call with active
        /// false and no index sets the text to 0.
        /// </summary>
        public void SetUpgradeRingActive(bool active, int index = 0)
        {
            if (m_UpgradeRing != null)
            {
                m_UpgradeRing.SetActive(active);
            }

            if (m_UpgradeIndexText != null)
            {
                m_UpgradeIndexText.text = index.ToString();
            }
        }
        #endregion
    }
}
