using System;

namespace GalriVo.Inverse
{
	public static class ServerTimeSystem
	{
		public static DateTime CurrentServerTime { get; set; }
	}
}
