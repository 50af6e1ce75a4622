using System;

namespace GalriVo.Inverse
{
	public class ContentLoaderScheduler
	{
		public static ContentLoaderScheduler Instance { get; set; }
		public void AddLoadContent(int id, int contentType)
		{
			throw new NotImplementedException();
		}
		public void LoadGo(object arg, bool flag, string loadingTextKey)
		{
			throw new NotImplementedException();
		}
	}
}
