using System;
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Loads the content's resources: images into UI Images, and resources preloaded by name.
	/// </summary>
	public class ContentResLoadManager
	{
		private static readonly ContentResLoadManager m_Instance = new ContentResLoadManager();
		public static ContentResLoadManager Instance
		{
			get { return m_Instance; }
		}

		/// <summary>
		/// Sets the image's sprite to the named one, then calls back with the image. With no image
		/// it does nothing.
		/// </summary>
		public void LoadImage(string imageName, Image image, Action<Image> onLoaded = null)
		{
			if (null == image)
			{
				return;
			}

			image.sprite = SpriteManager.Instance.GetSprite(imageName);
			if (null != onLoaded)
			{
				onLoaded(image);
			}
		}

		/// <summary>
		/// Loads the named resource (a prefab or a data file such as a spine skeleton's JSON) ahead of
		/// its use; Resources keeps it loaded. A name with no resource loads nothing.
		/// </summary>
		public void Load(string resourceName, object arg)
		{
			Resources.Load(resourceName);
		}
	}
}
