using System;

namespace GalriVo.Inverse
{
	public class UIPageManager
	{
		public static UIPageManager Instance { get; set; }
		public UIPageSystem GetPageSystem(string pageSystemName)
		{
			throw new NotImplementedException();
		}
		public void EnalbePageButtons(bool enable)
		{
			throw new NotImplementedException();
		}
	}
}
