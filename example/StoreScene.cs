using System;
using System.Collections.Generic;
using System.Linq;
using GalriVo.Inverse.Server;
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse.Example
{
	/// <summary>
	/// The store: the session brings the bag and the store list, then the player buys with
	/// crystals and coins, buys stamina and a bag slot, and tries an in-app purchase that billing
	/// answers unpaid.
	/// </summary>
	public static class StoreScene
	{
		/// <summary>
		/// Opens the store as the game does: the store system starts with billing, and the
		/// session's reply brings the bag and the store list; runs until billing has reported the
		/// IAP products.
		/// </summary>
		public static StoreSystem Open()
		{
			StoreSystem store = StoreSystem.Instance;
			store.Initialize();
			NetworkScene.Send(new RequestSyncTime());
			EngineLoop.RunUntil(() => store.IAPProducts.Count > 0 && store.IAPProducts.All(each => null != each.IAPProductInfo), 5f);
			return store;
		}

		public static StoreProduct Product(int storeItemID)
		{
			return StoreSystem.Instance.StoreAreas.SelectMany(each => each.Items).FirstOrDefault(each => each.StoreItemID == storeItemID);
		}

		/// <summary>
		/// The newest page open, after running frames until there is one (null if none opens).
		/// </summary>
		public static MessageBoxComponent Page()
		{
			List<MessageBoxComponent> pages = UIPageManager.Instance.GetPageSystem(UIUtility.POPUP_PAGE_SYSTEM).Pages;
			EngineLoop.RunUntil(() => pages.Exists(each => null != each), 5f);
			return pages.LastOrDefault(each => null != each);
		}

		/// <summary>
		/// Title | message | the price of a Yes/No page | the content's texts.
		/// </summary>
		public static string Describe(MessageBoxComponent page)
		{
			GameObject content = page.GetContentGameObject();
			string texts = null == content ? "" : string.Join(" / ", content.GetComponentsInChildren<Text>(true).Select(each => (each.text ?? "").Trim().Replace(Environment.NewLine, ", ")));
			return page.TitleText.text + " | " + page.MessageText.text + " | " + ("YesNoPage" == page.name ? page.PriceText.text : "") + " | " + texts;
		}

		public static string Bag()
		{
			return "crystal " + BagSystem.Instance.Crystal + ", gold " + BagSystem.Instance.Gold + ", bag " + BagSystem.Instance.CurrentBagCapacity;
		}

		public static void Run()
		{
			using (GameServer server = NetworkScene.StartGame())
			{
				StoreSystem store = Open();
				foreach (StoreArea area in store.StoreAreas)
				{
					Console.WriteLine("area " + area.ID + " " + area.AreaName + " (type " + (int)area.AreaType + (area.IsRemainTimeVisible ? ", time shown" : "") + "): "
						+ string.Join(", ", area.Items.Select(each => each.StoreItemID + " " + each.GetType().Name + " " + each.Name)));
				}
				Console.WriteLine("links: stamina " + store.StaminaAreaID + ", gold " + store.GoldAreaID + ", crystal " + store.CrystalAreaID + "; IAP skus " + store.Skus + "; " + Bag());

				Buy("buy 302 for crystals", () => store.BuyProduct(Product(302)));
				Buy("buy 301 for coins", () => store.BuyProduct(Product(301)));
				Buy("buy 301 again", () => store.BuyProduct(Product(301)));
				Buy("buy 2 stamina refills", () => store.BuyStamina(Product(101), null, 2));
				Buy("buy stamina at the default cost", () => store.BuyStamina(null, null, 1));
				Buy("buy a bag slot", () => store.BuyBagSlot(Product(201)));
				Buy("buy a bag slot at the default cost", () => store.BuyBagSlot(null));

				Console.WriteLine("buy IAP product 401:");
				store.BuyIAPProduct((StoreIAPProduct)Product(401));
				MessageBoxComponent page = Page();
				Console.WriteLine("  page: " + Describe(page));
				page.OnYes();
				EngineLoop.RunUntil(() => StoreSystem.InAPPPurchaseState.IDLE == store.IAPState, 5f);
				Console.WriteLine("  billing state " + store.IAPState + "; " + Bag());
			}
		}

		/// <summary>
		/// Opens a purchase, answers Yes where the page asks, and closes the page that follows.
		/// </summary>
		private static void Buy(string what, Action open)
		{
			Console.WriteLine(what + ":");
			open();
			MessageBoxComponent page = Page();
			Console.WriteLine("  page: " + Describe(page));
			if ("YesNoPage" == page.name)
			{
				page.OnYes();
				page = Page();
				Console.WriteLine("  page: " + Describe(page));
			}
			page.OnOK();
			Console.WriteLine("  " + Bag());
		}
	}
}
