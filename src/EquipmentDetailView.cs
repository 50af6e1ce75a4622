/*
 * Shows the full detail card for one equipment record, or an empty placeholder when none is
 * chosen. InitEquipInfo stores the record and shows or hides the lock button, then calls
 * SetUpInfo. SetUpInfo writes the stats, name, level, up to three sub-skill descriptions and star
 * rank, and tweens the colours by rank tier. SetNonEquip writes defaults and zeros instead. Both
 * methods spin the frame once about its vertical axis. The lock button flips its two icons locally
 * and then raises LockButtonHandler, which SetLockButtonHandler replaces rather than adds to.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
    public class EquipmentDetailView : MonoBehaviour
    {
        [SerializeField]
        private Text EquipName;

        [SerializeField]
        private Text m_EquipmentItemLevelText;

        [SerializeField]
        private Text EquipMainHP;

        [SerializeField]
        private Text EquipMainAtk;

        [SerializeField]
        private Text EquipMainSP;

        [SerializeField]
        private Text EquipMainDef;

        /// <summary>
        /// Slots for up to three sub-skill descriptions. SetUpInfo and
        /// ClearEquipmentSecondaryEffect index it at 0 to 2, so it needs at least three entries.
        /// </summary>
        [SerializeField]
        private Text[] EquipSecondaryEffect = new Text[3];

        [SerializeField]
        private Image EquipFrame;

        [SerializeField]
        private Image EquipPotrait;

        [SerializeField]
        private Sprite DefaultFrame;

        [SerializeField]
        private Sprite DefaultPotrait;

        [SerializeField]
        private Image EquipType;

        [SerializeField]
        private Sprite DefaultType;

        [SerializeField]
        private Image EquipBackGround;

        [SerializeField]
        private Image EquipBackGroundFrame;

        /// <summary>
        /// Every image in this list is tweened to the same colour as EquipBackGroundFrame, in both
        /// the filled state and the empty state.
        /// </summary>
        [SerializeField]
        private List<Image> EquipQualityBG = new List<Image>();

        [SerializeField] 
        private Image m_StarImage;

        [SerializeField]
        private Text m_StarRankText;

        [SerializeField]
        private GameObject m_EquipmentIsMaxObject;

        [SerializeField]
        private GameObject m_LockButtonObj;

        [SerializeField]
        private GameObject Lock;
        [SerializeField]
        private GameObject UnLock;

        public event Action LockButtonHandler;

        protected EquipmentInfo m_EquipmentInfo;

        /// <summary>
        /// Keeps the record for later SetUpInfo calls. A null record still shows or hides the lock
        /// button, but every other element stays as it was, because SetUpInfo returns at once.
        /// </summary>
        public void InitEquipInfo(EquipmentInfo equipInfo, bool activeLockButton)
        {
            m_EquipmentInfo = equipInfo;

            if (m_LockButtonObj != null)
            {
                m_LockButtonObj.SetActive(activeLockButton);
            }

            SetUpInfo();
        }

        public virtual void SetUpInfo()
        {
            if (m_EquipmentInfo == null)
            {
                return;
            }

            // All six Text fields must be assigned before any of them is written, so one missing
            // reference leaves all six unchanged.
            if (EquipMainHP != null && EquipMainAtk != null && EquipMainSP != null && EquipMainDef != null && 
                EquipName != null && m_EquipmentItemLevelText != null)
            {
                EquipMainHP.text = this.m_EquipmentInfo.GetMaxHp().ToString();
                EquipMainAtk.text = this.m_EquipmentInfo.GetAttack().ToString();
                EquipMainSP.text = this.m_EquipmentInfo.GetSkillPower().ToString();
                EquipMainDef.text = this.m_EquipmentInfo.GetDefense().ToString();

                EquipName.text = this.m_EquipmentInfo.Name;

                // Rich-text size tags draw the level larger than the maximum: TotalLevel 12 and
                // MaxLevel 30 render as 12/30 with sizes 25, 20 and 22.
                m_EquipmentItemLevelText.text = string.Format("<size=25>{0}</size><size=20>/</size><size=22>{1}</size>", this.m_EquipmentInfo.TotalLevel, this.m_EquipmentInfo.MaxLevel);
            }

            // An empty list shows the localized no-effects line. Otherwise only the first three
            // sub-skills are shown, and slots past the end of the list are blanked, so a record
            // with one sub-skill clears slots 1 and 2.
            if (this.m_EquipmentInfo.SubSkillList.Count == 0)
            {
                ClearEquipmentSecondaryEffect();
            }
            else
            {
                for (int i = 0; i < 3; ++i)
                {
                    if (i < this.m_EquipmentInfo.SubSkillList.Count)
                    {
                        if (EquipSecondaryEffect[i] != null && this.m_EquipmentInfo.SubSkillList[i] != null)
                        {
                            // Clearing first means only this sub-skill's $N value reaches the
                            // parser, which substitutes it into the description.
                            m_FormulaParameters.Clear();
                            m_FormulaParameters.Add("$N", this.m_EquipmentInfo.SubSkillList[i].EquipmentValue);
                            EquipSecondaryEffect[i].text = DescriptionParser.ParseDescription(this.m_EquipmentInfo.SubSkillList[i].Description, m_FormulaParameters);
                        }
                    }
                    else
                    {
                        if (EquipSecondaryEffect[i] != null)
                        {
                            EquipSecondaryEffect[i].text = string.Empty;
                        }
                    }
                }
            }

            Color mainDescriptionColor = new Color32(201, 201, 201, 255);
            Color bgColor = new Color32(201, 201, 201, 255);
            Color selfBGColor = new Color32(201, 201, 201, 255);
            // Five stars make one tier: Star 1 to 5 gives 0, 6 to 10 gives 1, and so on up to 21
            // to 25, which gives 4. Star 0 also gives 0, because integer division truncates toward
            // zero. Star 26 or more gives 5, which matches no case and keeps the initial colours
            // set above.
            int rank = (this.m_EquipmentInfo.Star - 1) / 5;
            switch (rank)
            {
                case 0:
                    mainDescriptionColor = new Color32(204, 204, 204, 255);
                    bgColor = new Color32(129, 129, 129, 255);
                    selfBGColor = new Color32(188, 188, 188, 255);
                    break;
                case 1:
                    mainDescriptionColor = new Color32(173, 165, 151, 255);
                    bgColor = new Color32(141, 129, 98, 255);
                    selfBGColor = new Color32(163, 154, 136, 255);
                    break;
                case 2:
                    mainDescriptionColor = new Color32(186, 114, 101, 255);
                    bgColor = new Color32(156, 83, 74, 255);
                    selfBGColor = new Color32(199, 104, 88, 255);
                    break;
                case 3:
                    mainDescriptionColor = new Color32(190, 149, 233, 255);
                    bgColor = new Color32(167, 96, 242, 165);
                    selfBGColor = new Color32(176, 147, 206, 255);
                    break;
                case 4:
                    mainDescriptionColor = new Color32(234, 153, 90, 255);
                    bgColor = new Color32(148, 103, 46, 165);
                    selfBGColor = new Color32(229, 151, 67, 255);
                    break;
            }

            if (EquipName != null && EquipBackGround != null && EquipBackGroundFrame != null)
            {
                // Colours tween over half a second without touching child objects, so text or
                // icons under these objects keep their own colours.
                iTween.ColorTo(EquipName.gameObject, iTween.Hash("color", mainDescriptionColor, "time", 0.5f, "includechildren", false));
                iTween.ColorTo(EquipBackGround.gameObject, iTween.Hash("color", bgColor, "time", 0.5f, "includechildren", false));
                iTween.ColorTo(EquipBackGroundFrame.gameObject, iTween.Hash("color", selfBGColor, "time", 0.5f, "includechildren", false));
            }

            for (int i = 0; i < EquipQualityBG.Count; ++i)
            {
                if (EquipQualityBG[i] != null)
                {
                    iTween.ColorTo(EquipQualityBG[i].gameObject, iTween.Hash("color", selfBGColor, "time", 0.5f, "includechildren", false));
                }
            }

            if (EquipType != null)
            {
                // ItemType 1 picks the weapon sprite; every other value, 0 included, picks the
                // armor sprite.
                if (this.m_EquipmentInfo.ItemType == 1)
                {
                    EquipType.sprite = SpriteManager.Instance.GetSprite(SpriteManager.WeaponTypeSprite);
                }
                else
                {
                    EquipType.sprite = SpriteManager.Instance.GetSprite(SpriteManager.ArmorTypeSprite);
                }
            }

            if (Lock != null && UnLock != null)
            {
                Lock.SetActive(this.m_EquipmentInfo.IsLock);
                UnLock.SetActive(!this.m_EquipmentInfo.IsLock);
            }

            if (EquipFrame != null && EquipPotrait != null)
            {
                // Stopping running tweens and resetting the rotation first makes each call start a
                // fresh 360-degree spin from upright. Without this, a spin still in progress would
                // be added to, and the frame could stop at an angle.
                iTween.Stop(EquipFrame.gameObject);
                EquipFrame.transform.rotation = Quaternion.identity;
                iTween.RotateAdd(EquipFrame.gameObject, new Vector3(0.0f, 360.0f, 0.0f), 0.5f);

                EquipFrame.sprite = SpriteManager.Instance.GetRankFrameFromStar(m_EquipmentInfo.Star);

                ContentResLoadManager.Instance.LoadImage(this.m_EquipmentInfo.Image, EquipPotrait);
            }

            if (m_StarImage != null && m_StarRankText != null)
            {
                // The star badge is reactivated here because SetNonEquip hides it.
                m_StarImage.gameObject.SetActive(true);
                m_StarImage.color = SpriteManager.Instance.GetRankColorFromStar(m_EquipmentInfo.Star);
                m_StarRankText.text = m_EquipmentInfo.Star.ToString();
            }

            if (m_EquipmentIsMaxObject != null)
            {
                m_EquipmentIsMaxObject.SetActive(m_EquipmentInfo.IsMax);
            }
        }

        /// <summary>
        /// Resets the card to an empty slot. The defaults and zeroed stats are written only when
        /// all eight of those references are assigned, while the level text has its own check.
        /// m_EquipmentInfo is left unchanged, so a later SetUpInfo call draws the previous record
        /// again.
        /// </summary>
        public void SetNonEquip()
        {
            if (m_StarImage != null)
            {
                m_StarImage.gameObject.SetActive(false);
            }

            if (m_EquipmentIsMaxObject != null)
            {
                m_EquipmentIsMaxObject.SetActive(false);
            }

            if (EquipFrame != null && EquipPotrait != null && EquipType != null && EquipName != null 
                && EquipMainHP != null && EquipMainAtk != null && EquipMainDef != null && EquipMainSP != null)
            {
                iTween.Stop(EquipFrame.gameObject);
                EquipFrame.transform.rotation = Quaternion.identity;
                iTween.RotateAdd(EquipFrame.gameObject, new Vector3(0.0f, 360.0f, 0.0f), 0.5f);

                EquipFrame.sprite = DefaultFrame;
                EquipPotrait.sprite = DefaultPotrait;
                EquipType.sprite = DefaultType;

                EquipName.text = SSLocalization.Instance.GetString("id_equipment_name_empty");
                if (m_EquipmentItemLevelText != null)
                {
                    m_EquipmentItemLevelText.text = "0/0";
                }
                EquipMainHP.text = "0";
                EquipMainAtk.text = "0";
                EquipMainDef.text = "0";
                EquipMainSP.text = "0";
            }

            ClearEquipmentSecondaryEffect();

            if (EquipName != null && EquipBackGround != null && EquipBackGroundFrame != null)
            {
                iTween.ColorTo(EquipName.gameObject, iTween.Hash("color", Color.white, "time", 0.5f, "includechildren", false));
                iTween.ColorTo(EquipBackGround.gameObject, iTween.Hash("color", (Color)new Color32(255, 255, 255, 120), "time", 0.5f, "includechildren", false));
                iTween.ColorTo(EquipBackGroundFrame.gameObject, iTween.Hash("color", (Color)new Color32(131, 131, 131, 255), "time", 0.5f, "includechildren", false));
            }

            for (int i = 0; i < EquipQualityBG.Count; ++i)
            {
                if (EquipQualityBG[i] != null)
                {
                    iTween.ColorTo(EquipQualityBG[i].gameObject, iTween.Hash("color", (Color)new Color32(201, 201, 201, 255), "time", 0.5f, "includechildren", false));
                }
            }

            if (Lock != null && UnLock != null)
            {
                Lock.SetActive(true);
                UnLock.SetActive(false);
            }
        }

        /// <summary>
        /// Flips each icon from its own active state rather than from m_EquipmentInfo.IsLock. This
        /// class never writes the record's lock flag, so any change to it has to come through
        /// LockButtonHandler.
        /// </summary>
        public void OnLockButtonClick()
        {
            if (Lock != null && UnLock != null)
            {
				Lock.SetActive(!Lock.activeSelf);
                UnLock.SetActive(!UnLock.activeSelf);
            }

            if (LockButtonHandler != null)
            {
                LockButtonHandler();
            }
        }

        /// <summary>
        /// Writes nothing unless all three slots are assigned. Slot 0 gets the localized
        /// no-additional-effects text and the other two slots are blanked.
        /// </summary>
        private void ClearEquipmentSecondaryEffect()
        {
            if (EquipSecondaryEffect[0] != null && EquipSecondaryEffect[1] != null && EquipSecondaryEffect[2] != null)
            {
                EquipSecondaryEffect[0].text = SSLocalization.Instance.GetString("id_no_additional_effects");
                EquipSecondaryEffect[1].text = string.Empty;
                EquipSecondaryEffect[2].text = string.Empty;
            }
        }

        public void OnCloseButtonClick()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Clearing before adding makes the new handler the only subscriber. A null handler is
        /// ignored, and the current handler stays.
        /// </summary>
        public void SetLockButtonHandler(Action handler)
        {
            if (handler != null)
            {
                LockButtonHandler = null;
                LockButtonHandler += handler;
            }
        }

        /// <summary>
        /// Static, so every EquipmentDetailView shares one dictionary; SetUpInfo clears and refills
        /// it right before each parse.
        /// </summary>
        private static Dictionary<string, float> m_FormulaParameters = new Dictionary<string, float>();
    }
}
