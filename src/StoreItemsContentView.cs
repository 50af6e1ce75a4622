using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The content of a store page: a product's name and the items it gives, or the
	/// rewards of a purchase, one line each.
	/// </summary>
	public class StoreItemsContentView : MonoBehaviour
	{
		public Text NameText;
		public Text ItemsText;

		public void Init(StoreProduct product)
		{
			NameText.text = product.Name;
			StringBuilder lines = new StringBuilder();
			if (product.Content.items != null)
			{
				foreach (StoreContent.ItemContent item in product.Content.items)
				{
					lines.AppendLine(Line(item.type, item.id, item.qty));
				}
			}
			ItemsText.text = lines.ToString();
		}

		/// <summary>
		/// Shows the rewards, after those shown already when appending.
		/// </summary>
		public void Init(List<RewardItem> rewards, bool append)
		{
			StringBuilder lines = new StringBuilder(append ? ItemsText.text : string.Empty);
			foreach (RewardItem reward in rewards)
			{
				lines.AppendLine(Line(reward.type, reward.id, reward.qty));
			}
			ItemsText.text = lines.ToString();
		}

		private static string Line(int type, int id, int qty)
		{
			return "type " + type + " id " + id + " x" + qty;
		}
	}
}
