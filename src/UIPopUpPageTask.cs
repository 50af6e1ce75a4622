using System;

namespace GalriVo.Inverse
{
	public class UIPopUpPageTask
	{
		public UIPopUpPageTask(string pageName, string prefabName, UIPageSystem pageSystem, int priority, bool flag, Action<UIPopUpPageTask> onExecute) { }
		public static void AddTask(UIPopUpPageTask task)
		{
			throw new NotImplementedException();
		}
	}
}
