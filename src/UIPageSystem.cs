using System.Collections.Generic;

namespace GalriVo.Inverse
{
	/// <summary>
	/// One layer of pages (e.g. "Cover" above the rest), holding the pages open in it.
	/// </summary>
	public class UIPageSystem
	{
		/// <summary>
		/// The open pages, oldest first.
		/// </summary>
		public readonly List<MessageBoxComponent> Pages = new List<MessageBoxComponent>();

		internal void Open(MessageBoxComponent page)
		{
			// Pages that a scene load destroyed are gone.
			Pages.RemoveAll(each => null == each);
			page.PageSystem = this;
			Pages.Add(page);
		}
	}
}
