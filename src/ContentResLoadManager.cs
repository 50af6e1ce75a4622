using System;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	public class ContentResLoadManager
	{
		public static ContentResLoadManager Instance { get; set; }
		public void LoadImage(string imageName, Image image, Action<Image> onLoaded = null)
		{
			throw new NotImplementedException();
		}
		public void Load(string resourceName, object arg)
		{
			throw new NotImplementedException();
		}
	}
}
