using System;

namespace GalriVo.Inverse
{
	public class ServerConnection
	{
		public delegate void ConnectionSucceededDelegate(ServerRepliedPacketGroup packetGroup);

		public delegate void ConnectionFailedDelegate(int errorID, string errorMessage);

		public delegate void ConnectionTimeOutDelegate();

		public delegate bool CanConnectionFailedRetryDelegate(int errorID);

		public delegate bool CanTimeOutRetryDelegate();

		public delegate void UpdateRetryConnectionMessageDelegate(int errorID, string errorMessage, ref ServerConnection.MessageBoxOption messageboxOption);

		public delegate void UpdateTimeOutMessageDelegate(ref ServerConnection.MessageBoxOption messageboxOption);

		public struct MessageBoxOption
		{
			public string heading;
			public string message;
		}

		public static int ERR_CONTENT_VERSION_OLD;
		public static int ERR_CONTENT_WAIT_SWAP;
		public bool HideErrorMessageBox;
		public ServerConnection.ConnectionSucceededDelegate ConnectionSucceededHandler;
		public ServerConnection.ConnectionFailedDelegate ConnectionFailedHandler;
		public ServerConnection.ConnectionTimeOutDelegate ConnectionTimeOutHandler;
		public ServerConnection.CanConnectionFailedRetryDelegate CanConnectionFailedRetryHandler;
		public ServerConnection.CanTimeOutRetryDelegate CanTimeOutRetryHandler;
		public ServerConnection.UpdateRetryConnectionMessageDelegate UpdateRetryConnectionMessageHandler;
		public ServerConnection.UpdateTimeOutMessageDelegate UpdateTimeOutMessageHandler;
		public static ServerConnection CreateServerConnectionUI(ClientRequester requester, object arg)
		{
			throw new NotImplementedException();
		}
		public static string GetDefaultErrorMessageContent(int errorID, string errorMessage)
		{
			throw new NotImplementedException();
		}
	}
}
