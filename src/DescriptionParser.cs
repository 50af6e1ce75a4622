using System;
using System.Collections.Generic;

namespace GalriVo.Inverse
{
	public static class DescriptionParser
	{
		public static string ParseDescription(string description, Dictionary<string, float> parameters)
		{
			throw new NotImplementedException();
		}
	}
}
