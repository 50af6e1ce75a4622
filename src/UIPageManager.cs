using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The page systems by name; each is made when first asked for.
	/// </summary>
	public class UIPageManager
	{
		private static UIPageManager m_Instance;
		public static UIPageManager Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new UIPageManager();
				}
				return m_Instance;
			}
		}

		static UIPageManager()
		{
			EngineLoop.OnReset += () => m_Instance = null;
		}

		private Dictionary<string, UIPageSystem> m_PageSystems = new Dictionary<string, UIPageSystem>();

		public UIPageSystem GetPageSystem(string pageSystemName)
		{
			UIPageSystem pageSystem;
			if (!m_PageSystems.TryGetValue(pageSystemName, out pageSystem))
			{
				pageSystem = new UIPageSystem();
				m_PageSystems.Add(pageSystemName, pageSystem);
			}
			return pageSystem;
		}

		/// <summary>
		/// Turns the buttons of every open page on or off, e.g. while a purchase is on its way.
		/// </summary>
		public void EnalbePageButtons(bool enable)
		{
			foreach (UIPageSystem pageSystem in m_PageSystems.Values)
			{
				foreach (MessageBoxComponent page in pageSystem.Pages)
				{
					if (null != page)
					{
						foreach (Button button in page.GetComponentsInChildren<Button>(true))
						{
							button.interactable = enable;
						}
					}
				}
			}
		}
	}
}
