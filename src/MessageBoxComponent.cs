using System;
using UnityEngine;

namespace GalriVo.Inverse
{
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

		public void SetFrameType(MessageBoxComponent.FrameType frameType)
		{
			throw new NotImplementedException();
		}
		public GameObject GetContentGameObject()
		{
			throw new NotImplementedException();
		}
	}
}
