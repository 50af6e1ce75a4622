using System;
using System.Text;
using Newtonsoft.Json;

namespace GalriVo.Utility
{
	/// <summary>
	/// Packet bodies and replies are UTF-8 JSON.
	/// </summary>
	public static class Serializer
	{
		public static byte[] Serialize<T>(T data)
		{
			return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
		}

		/// <summary>
		/// Returns default on null or unreadable data.
		/// </summary>
		public static T Deserialize<T>(byte[] data, JsonSerializerSettings settings = null)
		{
			if (data == null)
			{
				return default(T);
			}
			try
			{
				return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data), settings);
			}
			catch (Exception)
			{
				return default(T);
			}
		}
	}
}

namespace GalriVo.Utility.Collections
{
}
