using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using GalriVo.Utility;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// One request to the game's server: its body is POSTed to http://{server address}/{request key}
	/// and the reply is a ReplyPacketSchema.
	/// </summary>
	public class ClientRequester
	{
		/// <summary>
		/// Seconds to wait for the server's answer before the request counts as timed out.
		/// </summary>
		public static float TimeOut = 10.0f;

		private static readonly HttpClient m_HttpClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		private static string m_ServerAddress;
		private static int m_RequestCount;

		static ClientRequester()
		{
			EngineLoop.OnReset += () =>
			{
				m_ServerAddress = null;
				m_RequestCount = 0;
				TimeOut = 10.0f;
			};
		}

		protected int m_CurrentRequestCode;

		public ClientRequester()
		{
			m_CurrentRequestCode = ++m_RequestCount;
		}

		public static void ChangeServerIP(string serverAddress)
		{
			m_ServerAddress = serverAddress;
		}

		protected virtual byte[] GetRequestData()
		{
			return null;
		}

		protected virtual string GetRequestKey()
		{
			return GetType().Name;
		}

		protected virtual bool ContainsError(ReplyPacketSchema packetSchema, out ErrorReturn errorRet)
		{
			errorRet = null;
			if (packetSchema.ErrorID != 0)
			{
				errorRet = new ErrorReturn { ErrorID = packetSchema.ErrorID, ErrorMessage = packetSchema.ErrorMessage };
			}
			return null != errorRet;
		}

		internal bool HasError(ReplyPacketSchema packetSchema, out ErrorReturn errorRet)
		{
			return ContainsError(packetSchema, out errorRet);
		}

		/// <summary>
		/// Builds the body here, then posts it off the main thread. The task is canceled when no
		/// answer comes within TimeOut, faults when the server cannot be reached, and gives null for
		/// an unreadable reply.
		/// </summary>
		internal Task<ReplyPacketSchema> Send()
		{
			byte[] body = GetRequestData() ?? new byte[0];
			// The address set by ChangeServerIP, else the one in the game's config.
			string url = "http://" + (m_ServerAddress ?? GameConfig.Instance.Config.ServerAddress) + "/" + GetRequestKey();
			TimeSpan timeOut = TimeSpan.FromSeconds(TimeOut);
			return Task.Run(async () =>
			{
				using (CancellationTokenSource cancel = new CancellationTokenSource(timeOut))
				{
					HttpResponseMessage response = await m_HttpClient.PostAsync(url, new ByteArrayContent(body), cancel.Token);
					response.EnsureSuccessStatusCode();
					return Serializer.Deserialize<ReplyPacketSchema>(await response.Content.ReadAsByteArrayAsync(cancel.Token));
				}
			});
		}
	}
}
