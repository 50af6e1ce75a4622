using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The game's texts by key, read from Resources/Localization/English.json on first use.
	/// </summary>
	public class SSLocalization
	{
		private static SSLocalization m_Instance;
		public static SSLocalization Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new SSLocalization();
				}
				return m_Instance;
			}
		}

		static SSLocalization()
		{
			EngineLoop.OnReset += () => m_Instance = null;
		}

		private Dictionary<string, string> m_Strings;

		private SSLocalization()
		{
			m_Strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Localization/English").text);
		}

		/// <summary>
		/// A key with no text gives the key itself, so text that is already shown as it stands
		/// passes through unchanged.
		/// </summary>
		public string GetString(string key)
		{
			string text;
			return null != key && m_Strings.TryGetValue(key, out text) ? text : key;
		}
	}
}
