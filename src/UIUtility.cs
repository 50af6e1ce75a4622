using System;

namespace GalriVo.Inverse
{
	public static class UIUtility
	{
		public static void ShowOKPage(string title, string message, MessageBoxComponent.HandleOKEvent onOK, MessageBoxComponent.MessageAlertType alertType, string okText = null)
		{
			throw new NotImplementedException();
		}
		public static void ShowOKPage(string title, string message, string contentName, MessageBoxComponent.HandleOKEvent onOK, MessageBoxComponent.MessageAlertType alertType, Action<MessageBoxComponent> onCreated)
		{
			throw new NotImplementedException();
		}
		public static void ShowStoreYesNoPage(string title, string message, string contentName, MessageBoxComponent.MessageAlertType alertType, Action onYes, Action onNo, string price, MessageBoxComponent.MessageButtonIconType buttonIconType, Action<MessageBoxComponent> onCreated)
		{
			throw new NotImplementedException();
		}
		public static DateTime? GetDateFromString(string text)
		{
			throw new NotImplementedException();
		}
	}
}
