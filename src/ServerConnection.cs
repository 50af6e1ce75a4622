/*
 * Each Update polls one task from the requester and sorts its outcome. A cancelled task is a
 * time-out; a faulted task or a null reply is a failure with ERR_NO_ANSWER; an error that HasError
 * finds in the reply is a failure with its own ID; anything else goes through PacketReader to the
 * success handler. A failure or time-out that the caller's handler lets retry shows a page and
 * stops polling until its OK is pressed. Otherwise the request ends: the failure or time-out
 * handler runs, and a failure also shows an error page unless HideErrorMessageBox is set.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// One request on its way to the server. It sends on its first Update, so the caller sets the
	/// handlers after CreateServerConnectionUI returns; the answer is handled in a later Update on
	/// the main thread, and the object is destroyed once the request is settled.
	/// </summary>
	public class ServerConnection : MonoBehaviour
	{
		public delegate void ConnectionSucceededDelegate(ServerRepliedPacketGroup packetGroup);

		public delegate void ConnectionFailedDelegate(int errorID, string errorMessage);

		public delegate void ConnectionTimeOutDelegate();

		public delegate bool CanConnectionFailedRetryDelegate(int errorID);

		public delegate bool CanTimeOutRetryDelegate();

		/// <summary>
		/// The handler can rewrite the retry page's heading and message through the ref option
		/// before the page is shown.
		/// </summary>
		public delegate void UpdateRetryConnectionMessageDelegate(int errorID, string errorMessage, ref ServerConnection.MessageBoxOption messageboxOption);

		public delegate void UpdateTimeOutMessageDelegate(ref ServerConnection.MessageBoxOption messageboxOption);

		public struct MessageBoxOption
		{
			public string heading;
			public string message;
		}

		/// <summary>
		/// The error ID of a request that got no readable answer.
		/// </summary>
		private const int ERR_NO_ANSWER = -1;
		public static int ERR_CONTENT_VERSION_OLD = 6;
		public static int ERR_CONTENT_WAIT_SWAP = 7;
		public bool HideErrorMessageBox;
		public ServerConnection.ConnectionSucceededDelegate ConnectionSucceededHandler;
		public ServerConnection.ConnectionFailedDelegate ConnectionFailedHandler;
		public ServerConnection.ConnectionTimeOutDelegate ConnectionTimeOutHandler;
		public ServerConnection.CanConnectionFailedRetryDelegate CanConnectionFailedRetryHandler;
		public ServerConnection.CanTimeOutRetryDelegate CanTimeOutRetryHandler;
		public ServerConnection.UpdateRetryConnectionMessageDelegate UpdateRetryConnectionMessageHandler;
		public ServerConnection.UpdateTimeOutMessageDelegate UpdateTimeOutMessageHandler;

		private ClientRequester m_Requester;
		private Task<ReplyPacketSchema> m_Sending;
		private bool m_IsWaitingForPage;

		public static ServerConnection CreateServerConnectionUI(ClientRequester requester, object arg)
		{
			// Each call makes its own object, so requests running side by side poll separate tasks
			// and keep separate handlers.
			ServerConnection connection = new GameObject("ServerConnection").AddComponent<ServerConnection>();
			connection.m_Requester = requester;
			return connection;
		}

		/// <summary>
		/// The localised text of id_server_error_code_{errorID} where there is one, else the
		/// server's message.
		/// </summary>
		public static string GetDefaultErrorMessageContent(int errorID, string errorMessage)
		{
			string key = "id_server_error_code_" + errorID;
			string text = SSLocalization.Instance.GetString(key);
			// A lookup that returns the key unchanged counts as missing; for example, error 42
			// with no entry for id_server_error_code_42 shows the server's message.
			return text != key ? text : errorMessage;
		}

		void Update()
		{
			// While a retry page is open, nothing is sent or polled.
			if (m_IsWaitingForPage)
			{
				return;
			}
			if (null == m_Sending)
			{
				// A null task means the request has not been sent yet, or a retry page has just
				// closed.
				m_Sending = m_Requester.Send();
				return;
			}
			if (!m_Sending.IsCompleted)
			{
				return;
			}
			Task<ReplyPacketSchema> sent = m_Sending;
			// The task is cleared before its outcome is handled, so that a retry sends a fresh
			// request on a later Update instead of reading this one again.
			m_Sending = null;
			ErrorReturn error;
			if (sent.IsCanceled)
			{
				OnTimeOut();
			}
			else if (sent.IsFaulted || null == sent.Result)
			{
				// A faulted task holds an AggregateException, and GetBaseException reaches the
				// inner exception that carries the real message.
				OnFailed(ERR_NO_ANSWER, sent.IsFaulted ? sent.Exception.GetBaseException().Message : "unreadable reply");
			}
			else if (m_Requester.HasError(sent.Result, out error))
			{
				OnFailed(error.ErrorID, error.ErrorMessage);
			}
			else
			{
				// Unity destroys the object at the end of the frame, so the success handler below
				// still runs on a live component.
				Destroy(gameObject);
				ServerRepliedPacketGroup group = PacketReader.Instance.Analysis(sent.Result);
				if (null != ConnectionSucceededHandler)
				{
					ConnectionSucceededHandler(group);
				}
			}
		}

		private void OnFailed(int errorID, string errorMessage)
		{
			// A retry happens only when the handler exists and returns true; otherwise the request
			// ends here.
			if (null != CanConnectionFailedRetryHandler && CanConnectionFailedRetryHandler(errorID))
			{
				MessageBoxOption option = new MessageBoxOption { heading = "id_error", message = GetDefaultErrorMessageContent(errorID, errorMessage) };
				if (null != UpdateRetryConnectionMessageHandler)
				{
					UpdateRetryConnectionMessageHandler(errorID, errorMessage, ref option);
				}
				ShowRetryPage(option);
				return;
			}
			// Order: destroy, then tell the caller, then show the error page unless
			// HideErrorMessageBox is set.
			Destroy(gameObject);
			if (null != ConnectionFailedHandler)
			{
				ConnectionFailedHandler(errorID, errorMessage);
			}
			if (!HideErrorMessageBox)
			{
				UIUtility.ShowOKPage("id_error", GetDefaultErrorMessageContent(errorID, errorMessage), null, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_ERROR);
			}
		}

		private void OnTimeOut()
		{
			if (null != CanTimeOutRetryHandler && CanTimeOutRetryHandler())
			{
				MessageBoxOption option = new MessageBoxOption { heading = "id_server_connection_default_timeout_title", message = "id_server_connection_default_timeout_message" };
				if (null != UpdateTimeOutMessageHandler)
				{
					UpdateTimeOutMessageHandler(ref option);
				}
				ShowRetryPage(option);
				return;
			}
			// Unlike a failure, a time-out that is not retried shows no page of its own.
			Destroy(gameObject);
			if (null != ConnectionTimeOutHandler)
			{
				ConnectionTimeOutHandler();
			}
		}

		/// <summary>
		/// The request waits for the page; its OK sends it again on the next frame.
		/// </summary>
		private void ShowRetryPage(MessageBoxOption option)
		{
			m_IsWaitingForPage = true;
			// The OK callback clears the flag, and because m_Sending is already null, the next
			// Update sends the request again.
			UIUtility.ShowOKPage(option.heading, option.message, () => m_IsWaitingForPage = false, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_ERROR);
		}
	}
}
