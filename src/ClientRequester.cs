using System;

namespace GalriVo.Inverse
{
	public class ClientRequester
	{
		protected int m_CurrentRequestCode;
		public ClientRequester() { }
		public static void ChangeServerIP(string serverAddress)
		{
			throw new NotImplementedException();
		}
		protected virtual byte[] GetRequestData()
		{
			throw new NotImplementedException();
		}
		protected virtual string GetRequestKey()
		{
			throw new NotImplementedException();
		}
		protected virtual bool ContainsError(ReplyPacketSchema packetSchema, out ErrorReturn errorRet)
		{
			throw new NotImplementedException();
		}
	}
}
