using System;
using UnityEngine;

namespace GalriVo.Inverse
{
	public static class UIUtility
	{
		/// <summary>
		/// Pages that no page task opens go on this page system.
		/// </summary>
		public static readonly string POPUP_PAGE_SYSTEM = "Popup";

		public static void ShowOKPage(string title, string message, MessageBoxComponent.HandleOKEvent onOK, MessageBoxComponent.MessageAlertType alertType, string okText = null)
		{
			MessageBoxComponent page = OpenPage("OKPage", title, message, null, alertType);
			page.SetOKButton(onOK, okText);
		}

		public static void ShowOKPage(string title, string message, string contentName, MessageBoxComponent.HandleOKEvent onOK, MessageBoxComponent.MessageAlertType alertType, Action<MessageBoxComponent> onCreated)
		{
			MessageBoxComponent page = OpenPage("OKPage", title, message, contentName, alertType);
			page.SetOKButton(onOK, null);
			if (null != onCreated)
			{
				onCreated(page);
			}
		}

		public static void ShowStoreYesNoPage(string title, string message, string contentName, MessageBoxComponent.MessageAlertType alertType, Action onYes, Action onNo, string price, MessageBoxComponent.MessageButtonIconType buttonIconType, Action<MessageBoxComponent> onCreated)
		{
			MessageBoxComponent page = OpenPage("YesNoPage", title, message, contentName, alertType);
			page.SetYesNoButtons(onYes, onNo, price, buttonIconType);
			if (null != onCreated)
			{
				onCreated(page);
			}
		}

		/// <summary>
		/// Reads back a time that DateTime.ToString() wrote; null when the text is not one.
		/// </summary>
		public static DateTime? GetDateFromString(string text)
		{
			DateTime date;
			if (DateTime.TryParse(text, out date))
			{
				return date;
			}
			return null;
		}

		/// <summary>
		/// The page that the running page task waits for opens as that task says; any other page
		/// opens on the Popup page system.
		/// </summary>
		private static MessageBoxComponent OpenPage(string prefabName, string title, string message, string contentName, MessageBoxComponent.MessageAlertType alertType)
		{
			UIPopUpPageTask task = UIPopUpPageTask.Current;
			bool isTaskPage = null != task && null == task.Page;
			GameObject pageObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/" + (isTaskPage ? task.PrefabName : prefabName)));
			MessageBoxComponent page = pageObject.GetComponent<MessageBoxComponent>();
			if (isTaskPage)
			{
				pageObject.name = task.PageName;
				task.Page = page;
				task.PageSystem.Open(page);
			}
			else
			{
				pageObject.name = prefabName;
				UIPageManager.Instance.GetPageSystem(POPUP_PAGE_SYSTEM).Open(page);
			}
			page.Setup(title, message, contentName, alertType);
			return page;
		}
	}
}
