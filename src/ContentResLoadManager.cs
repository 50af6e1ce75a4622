using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Loads the content's resources: images into UI Images, and resources preloaded by name and
	/// kept loaded.
	/// </summary>
	public class ContentResLoadManager
	{
		private static ContentResLoadManager m_Instance;
		public static ContentResLoadManager Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new ContentResLoadManager();
				}

				return m_Instance;
			}
		}

		static ContentResLoadManager()
		{
			EngineLoop.OnReset += () => m_Instance = null;
		}

		private readonly Dictionary<string, UnityEngine.Object> m_Preloaded = new Dictionary<string, UnityEngine.Object>();

		/// <summary>
		/// Sets the image's sprite to the named one, then calls back with the image.
		/// </summary>
		public void LoadImage(string imageName, Image image, Action<Image> onLoaded = null)
		{
			image.sprite = SpriteManager.Instance.GetSprite(imageName);
			if (null != onLoaded)
			{
				onLoaded(image);
			}
		}

		/// <summary>
		/// Loads the named resource (a prefab or a data file such as a spine skeleton's JSON) ahead of
		/// its use and keeps it loaded; a name with no resource loads nothing.
		/// </summary>
		public void Load(string resourceName, object arg)
		{
			if (!m_Preloaded.ContainsKey(resourceName))
			{
				m_Preloaded[resourceName] = Resources.Load(resourceName);
			}
		}
	}
}
