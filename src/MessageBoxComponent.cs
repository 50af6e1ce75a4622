/*
 * Drives one pop-up message page. Setup localizes the title and message, instantiates the optional
 * content prefab under ContentRoot and selects the general frame. SetOKButton or SetYesNoButtons
 * then stores the handlers for the page's buttons. Each button callback closes the page before it
 * runs its handler. Closing removes the page from PageSystem.Pages, destroys its object and
 * reports the close to UIPopUpPageTask, so a handler that opens another page does so after this
 * one has left the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A message page: title, message, an optional content object under ContentRoot, and either
	/// an OK button (prefab UI/OKPage) or Yes/No buttons with a price (prefab UI/YesNoPage). Each
	/// button closes the page and then calls its handler.
	/// </summary>
	public class MessageBoxComponent : MonoBehaviour
	{
		public delegate void HandleOKEvent();

		public enum MessageAlertType
		{
			MESSAGE_BOX_ALERT_GENERAL = 0,
			MESSAGE_BOX_ALERT_QUESTION = 1,
			MESSAGE_BOX_ALERT_REWARD = 2,
			MESSAGE_BOX_ALERT_ERROR = 3,
		}

		public enum MessageButtonIconType
		{
			BUTTON_ICON_TYPE_IAP = 0,
			BUTTON_ICON_TYPE_CRYSTAL = 1,
			BUTTON_ICON_TYPE_GOLD = 2,
		}

		public enum FrameType
		{
			FRAME_TYPE_GENERAL = 0,
			FRAME_TYPE_LARGER = 1,
		}

		public Text TitleText;
		public Text MessageText;
		public Text OKText;
		public Text PriceText;
		public GameObject GeneralFrame;
		public GameObject LargerFrame;
		public Transform ContentRoot;

		public MessageAlertType AlertType { get; private set; }
		public MessageButtonIconType ButtonIconType { get; private set; }

		/// <summary>
		/// Must be set before any button is pressed, because Close removes the page from this
		/// system's list.
		/// </summary>
		internal UIPageSystem PageSystem;
		private GameObject m_ContentObject;
		private HandleOKEvent m_OnOK;
		private Action m_OnYes;
		private Action m_OnNo;

		internal void Setup(string title, string message, string contentName, MessageAlertType alertType)
		{
			// A key without localized text is shown as given.
			TitleText.text = SSLocalization.Instance.GetString(title);
			MessageText.text = SSLocalization.Instance.GetString(message);
			AlertType = alertType;
			// A null or empty name skips the load, and a name with no prefab under UI/ also leaves
			// the page without content; GetContentGameObject then returns null.
			GameObject prefab = string.IsNullOrEmpty(contentName) ? null : Resources.Load<GameObject>("UI/" + contentName);
			if (null != prefab)
			{
				m_ContentObject = Instantiate(prefab);
				m_ContentObject.transform.SetParent(ContentRoot, false);
			}
			SetFrameType(FrameType.FRAME_TYPE_GENERAL);
		}

		internal void SetOKButton(HandleOKEvent onOK, string okText)
		{
			m_OnOK = onOK;
			// A null okText falls back to the id_ok key.
			OKText.text = SSLocalization.Instance.GetString(okText ?? "id_ok");
		}

		internal void SetYesNoButtons(Action onYes, Action onNo, string price, MessageButtonIconType buttonIconType)
		{
			m_OnYes = onYes;
			m_OnNo = onNo;
			PriceText.text = price;
			ButtonIconType = buttonIconType;
		}

		public void SetFrameType(MessageBoxComponent.FrameType frameType)
		{
			GeneralFrame.SetActive(frameType == FrameType.FRAME_TYPE_GENERAL);
			LargerFrame.SetActive(frameType == FrameType.FRAME_TYPE_LARGER);
		}

		public GameObject GetContentGameObject()
		{
			return m_ContentObject;
		}

		public void OnOK()
		{
			Close();
			if (null != m_OnOK)
			{
				m_OnOK();
			}
		}

		public void OnYes()
		{
			Close();
			if (null != m_OnYes)
			{
				m_OnYes();
			}
		}

		public void OnNo()
		{
			Close();
			if (null != m_OnNo)
			{
				m_OnNo();
			}
		}

		private void Close()
		{
			PageSystem.Pages.Remove(this);
			Destroy(gameObject);
			UIPopUpPageTask.OnPageClosed(this);
		}
	}
}
