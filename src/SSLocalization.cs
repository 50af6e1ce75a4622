using System;

namespace GalriVo.Inverse
{
	public class SSLocalization
	{
		public static SSLocalization Instance { get; set; }
		public string GetString(string key)
		{
			throw new NotImplementedException();
		}
	}
}
