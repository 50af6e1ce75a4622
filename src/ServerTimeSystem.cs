using System;

namespace GalriVo.Inverse
{
	public static class ServerTimeSystem
	{
		/// <summary>
		/// The server keeps UTC.
		/// </summary>
		public static DateTime CurrentServerTime
		{
			get { return DateTime.UtcNow; }
		}
	}
}
