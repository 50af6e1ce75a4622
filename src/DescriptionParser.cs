using System.Collections.Generic;

namespace GalriVo.Inverse
{
	public static class DescriptionParser
	{
		/// <summary>
		/// Replaces each parameter name in the description with its value, e.g. "Attack +$N%" with
		/// $N = 5 gives "Attack +5%".
		/// </summary>
		public static string ParseDescription(string description, Dictionary<string, float> parameters)
		{
			foreach (KeyValuePair<string, float> parameter in parameters)
			{
				description = description.Replace(parameter.Key, parameter.Value.ToString());
			}

			return description;
		}
	}
}
