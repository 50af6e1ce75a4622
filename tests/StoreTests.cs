/*
 * Tests StoreSystem against a game server started by NetworkScene and content supplied by
 * StoreScene. The tests cover building store areas from a store list, updates and schedule expiry,
 * the confirm and result message boxes for coin, stamina, bag-slot and in-app purchases,
 * verification of an already owned purchase, and new-marks kept in PlayerPrefs. Server replies are
 * injected by passing a ReplyPacketSchema to PacketReader.Analysis, which dispatches to the store
 * as a registered processor. Requests the client sends are read back from the server's Received
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVo.Inverse.Example;
using GalriVo.Inverse.Server;
using GalriVo.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GalriVo.Inverse.Tests
{
	public class StoreTests : EngineTest
	{
		/// <summary>
		/// Set only by Open, so tests that never open the store leave it null; Dispose checks for
		/// that.
		/// </summary>
		private GameServer m_Server;

		public override void Dispose()
		{
			if (null != m_Server)
			{
				m_Server.Dispose();
			}
			// PacketActionManager outlives the engine's reset: the store system made here leaves it.
			PacketActionManager.Instance.Unregister(StoreSystem.Instance);
			base.Dispose();
		}

		/// <summary>
		/// The game started again: the engine reset (PlayerPrefs stay) and a new store system
		/// reading them back.
		/// </summary>
		private static StoreSystem Restart()
		{
			// Without this, the old instance would stay registered and also process the next reply
			// alongside the new one.
			PacketActionManager.Instance.Unregister(StoreSystem.Instance);
			EngineLoop.Reset();
			StoreSystem store = StoreSystem.Instance;
			store.Initialize();
			return store;
		}

		private StoreSystem Open()
		{
			// The server starts first so requests made while the store opens, such as the receipt
			// check in the owned-purchase test, are recorded in Received.
			m_Server = NetworkScene.StartGame();
			return StoreScene.Open();
		}

		private static StoreProduct Product(int storeItemID)
		{
			return StoreScene.Product(storeItemID);
		}

		private static string[] Content(MessageBoxComponent page)
		{
			// Every Text under the page's content object, inactive ones included, trimmed and in
			// hierarchy order; tests index into this array by position.
			return page.GetContentGameObject().GetComponentsInChildren<Text>(true).Select(each => each.text.Trim()).ToArray();
		}

		/// <summary>
		/// Wraps one packet in a reply and sends it through the full analysis and dispatch path, so
		/// StoreSystem handles it like a real server reply.
		/// </summary>
		private static void Reply<T>(uint packetID, T data)
		{
			ReplyPacketSchema reply = new ReplyPacketSchema();
			reply.ServerPackets.Add(PacketScene.Packet(packetID, data));
			PacketReader.Instance.Analysis(reply);
		}

		/// <summary>
		/// NaN means "not given": the item then has no start or end time. Otherwise the window is
		/// relative to now; for example (-1, 1) is open now, (-2, -1) has already ended and (1, 2)
		/// has not begun.
		/// </summary>
		private static StoreItemSchema Item(int id, int status, double startHours = double.NaN, double endHours = double.NaN)
		{
			StoreItemSchema item = new StoreItemSchema { ID = id, Status = status };
			if (!double.IsNaN(startHours))
			{
				item.StartTime = DateTime.UtcNow.AddHours(startHours);
				item.EndTime = DateTime.UtcNow.AddHours(endHours);
			}
			return item;
		}

		private RequestSchema LastRequest()
		{
			// Reads the most recent request; it throws if the server has received nothing.
			return m_Server.Received[m_Server.Received.Count - 1];
		}

		[Fact]
		public void StoreListBuildsTheAreasFromContentAndPlacesEachProduct()
		{
			StoreSystem store = Open();

			Assert.Equal(new[] { 1, 2, 3, 4 }, store.StoreAreas.Select(each => each.ID));
			Assert.Equal(new[] { "Stamina", "Bag", "Specials", "Crystals" }, store.StoreAreas.Select(each => each.AreaName));
			Assert.Equal(StoreAreaType.BagSlot, store.StoreAreas[1].AreaType);
			Assert.Equal(new[] { false, false, true, false }, store.StoreAreas.Select(each => each.IsRemainTimeVisible));
			Assert.Equal(new[] { 1, 3, 4 }, new[] { store.StaminaAreaID, store.GoldAreaID, store.CrystalAreaID });
			Assert.IsType<StoreStaminaProduct>(store.StoreAreas[0].Items.Single());
			Assert.IsType<StoreBagProduct>(store.StoreAreas[1].Items.Single());
			// The specials area lists 302 before 301, following content order rather than the
			// order of the reply.
			Assert.Equal(new[] { 302, 301 }, store.StoreAreas[2].Items.Select(each => each.StoreItemID));
			StoreIAPProduct iap = Assert.IsType<StoreIAPProduct>(store.StoreAreas[3].Items.Single());
			Assert.Equal("crystal_pack_small", iap.ProductID);
			Assert.Equal("Sword pack", Product(302).Name);
			Assert.Equal(ChargeType.Coin, Product(301).ChargeType);
			Assert.Equal(600, Product(301).ChargePrice);
			Assert.True(store.IsStoreItemsDirty);
			Assert.Equal(new[] { "26_5001", "25_6001" }, ContentLoaderScheduler.Instance.Loaded);

			// 302 gets a window open now. 301 is sent with status 2, after which the store no
			// longer has that product.
			Reply(268437505, new ReplyStoreUpdateItemSchema { UpdateStoreItemList = { Item(302, 1, -1, 1), Item(301, 2) } });
			Assert.True(Product(302).Schedule.IsInSchedule(DateTime.UtcNow));
			Assert.Null(Product(301));
		}

		[Fact]
		public void StoreItemsFollowContentOrderAndEndedSchedulesLeaveInUpdate()
		{
			StoreSystem store = StoreSystem.Instance;
			// Out of content order, a second stamina product, an ID the content lacks, one SKU twice.
			Reply(268437504, new ReplyStoreListSchema { StoreItemList = { Item(301, 0), Item(101, 0), Item(302, 0, -2, -1), Item(101, 0), Item(999, 0), Item(401, 0), Item(401, 0) } });

			// The reply's order is ignored; the duplicate 101, the unknown 999 and the repeated
			// 401 each leave one entry or none. Skus holds the single SKU once.
			Assert.Equal(new[] { 302, 301 }, store.StoreAreas[2].Items.Select(each => each.StoreItemID));
			Assert.Single(store.StoreAreas[0].Items);
			Assert.Single(store.StoreAreas[3].Items);
			Assert.Equal("crystal_pack_small", store.Skus);

			// Clearing the flag first lets the assertion below prove that the engine update set it
			// again.
			store.IsStoreItemsDirty = false;
			// 302's window closed an hour ago, so running the engine loop removes it from its area
			// and marks the items dirty.
			EngineLoop.Run(0.3f);
			Assert.Equal(new[] { 301 }, store.StoreAreas[2].Items.Select(each => each.StoreItemID));
			Assert.True(store.IsStoreItemsDirty);

			// A new schedule, and a full list that replaces everything rather than adding to it.
			Reply(268437505, new ReplyStoreUpdateItemSchema { UpdateStoreItemList = { Item(301, 1, 1, 2) } });
			// The update sets a window that opens an hour from now, so the product is outside its
			// schedule at present.
			Assert.False(Product(301).Schedule.IsInSchedule(DateTime.UtcNow));
			Reply(268437504, new ReplyStoreListSchema { StoreItemList = { Item(302, 0) } });
			// The four areas come from content and stay even when the new list fills only one of
			// them.
			Assert.Equal(4, store.StoreAreas.Count);
			Assert.Equal(new[] { 302 }, store.StoreAreas.SelectMany(each => each.Items).Select(each => each.StoreItemID));
			// No IAP product remains, so the SKU string becomes empty.
			Assert.Equal(string.Empty, store.Skus);
		}

		[Fact]
		public void BuyProductAsksThenShowsTheRewardsOrRefusesWhenCoinsAreShort()
		{
			StoreSystem store = Open();

			store.BuyProduct(Product(301));
			MessageBoxComponent page = StoreScene.Page();
			Assert.Equal("Treasure chest", page.TitleText.text);
			Assert.Equal("600", page.PriceText.text);
			Assert.Equal(MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_GOLD, page.ButtonIconType);
			Assert.Equal("Treasure chest", Content(page)[0]);
			// The result page is up as soon as OnYes returns, so the buy request and the server's
			// reply are both handled inside that call.
			page.OnYes();

			page = StoreScene.Page();
			Assert.Equal("Purchase complete", page.TitleText.text);
			Assert.Equal(new[] { "type 0 id 0 x5", "type 1 id 0 x50", "type 2 id 7001 x1", "type 6 id 8001 x2", "type 5 id 6001 x3" },
				Content(page)[1].Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
			Assert.Equal(2050u, LastRequest().PacketID);
			Assert.Equal(new[] { "PurchaseMade 301 Coin 600" }, AnalyticsManager.Instance.Events);
			Assert.Equal(450, BagSystem.Instance.Gold);
			Assert.Equal(105, BagSystem.Instance.Crystal);
			page.OnOK();

			int requests = m_Server.Received.Count;
			// The 450 coins left are below the 600 price, so the store refuses without sending
			// anything. Running 0.2 s and finding the request count unchanged confirms this.
			store.BuyProduct(Product(301));
			page = StoreScene.Page();
			Assert.Equal(MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_ERROR, page.AlertType);
			Assert.Equal("You do not have enough coins.", page.MessageText.text);
			Assert.Equal("PurchaseFailed 301 NotEnoughResource", AnalyticsManager.Instance.Events.Last());
			EngineLoop.Run(0.2f);
			Assert.Equal(requests, m_Server.Received.Count);
		}

		[Fact]
		public void APurchaseTheServerRefusesIsReportedAndGrantsNothing()
		{
			StoreSystem store = Open();

			// IAP products pass the client's check, but the server sells them for no currency.
			store.BuyProduct(Product(401));
			StoreScene.Page().OnYes();
			MessageBoxComponent page = StoreScene.Page();
			Assert.Equal("cannot buy this item", page.MessageText.text);
			Assert.Equal(new[] { "PurchaseFailed 401 Error" }, AnalyticsManager.Instance.Events);
			// The refused purchase leaves crystals at their starting 100.
			Assert.Equal(100, BagSystem.Instance.Crystal);
		}

		[Fact]
		public void BuyStaminaShowsItsCostAndSendsTheQuantity()
		{
			StoreSystem store = Open();
			bool succeeded = false;

			// Cost and stamina scale with quantity: two units show 6 crystals and 120 stamina. A
			// single default unit, below, shows 3 and 60.
			store.BuyStamina(Product(101), () => succeeded = true, 2);
			MessageBoxComponent page = StoreScene.Page();
			Assert.Equal("Stamina refill", page.TitleText.text);
			Assert.Equal("6", page.PriceText.text);
			Assert.Equal("Restore 120 stamina for 6 crystals?", Content(page)[0]);
			page.OnYes();
			page = StoreScene.Page();
			Assert.Equal(259u, LastRequest().PacketID);
			Assert.Equal(2, Serializer.Deserialize<RequestStaminaRecoverSchema>(LastRequest().PacketData).Qty);
			Assert.Equal("120 stamina restored.", page.MessageText.text);
			page.OnOK();
			Assert.True(succeeded);
			// 100 − 6 = 94 crystals after the refill.
			Assert.Equal(94, BagSystem.Instance.Crystal);

			// No product: the default cost from content, in crystals.
			store.BuyStamina(null, null, 1);
			page = StoreScene.Page();
			Assert.Equal("Restore stamina", page.TitleText.text);
			Assert.Equal("Restore 60 stamina for 3 crystals?", Content(page)[0]);
			page.OnYes();
			StoreScene.Page().OnOK();
			// 94 − 3 = 91.
			Assert.Equal(91, BagSystem.Instance.Crystal);

			int requests = m_Server.Received.Count;
			// 40 units cost 40 × 3 = 120 crystals, more than the 91 held. Unlike the coin
			// purchase, the confirm page still shows, and the refusal comes only after OnYes, with
			// no request sent.
			store.BuyStamina(null, null, 40);
			page = StoreScene.Page();
			Assert.Equal("120", page.PriceText.text);
			page.OnYes();
			page = StoreScene.Page();
			Assert.Equal("Not enough", page.TitleText.text);
			Assert.Equal("You do not have enough crystals.", page.MessageText.text);
			Assert.Equal(requests, m_Server.Received.Count);
		}

		[Fact]
		public void BuyBagSlotShowsTheCapacityAndExpandsTheBag()
		{
			StoreSystem store = Open();

			store.BuyBagSlot(Product(201));
			MessageBoxComponent page = StoreScene.Page();
			Assert.Equal("Bag slots", page.TitleText.text);
			// Current capacity, capacity after buying, and the increase.
			Assert.Equal(new[] { "50", "60", "+10" }, Content(page));
			page.OnYes();
			page = StoreScene.Page();
			Assert.Equal(1032u, LastRequest().PacketID);
			Assert.Equal("Your bag now holds 60 items.", page.MessageText.text);
			page.OnOK();

			// With no product, the title changes and the price comes from DefaultBagCost.
			store.BuyBagSlot(null);
			page = StoreScene.Page();
			Assert.Equal("Expand bag", page.TitleText.text);
			Assert.Equal("8", page.PriceText.text);
			Assert.Equal(new[] { "60", "70", "+10" }, Content(page));
			page.OnYes();
			Assert.Equal("Your bag now holds 70 items.", StoreScene.Page().MessageText.text);
			// 100 − 8 − 8 = 84, so both expansions cost 8 crystals.
			Assert.Equal(84, BagSystem.Instance.Crystal);
		}

		[Fact]
		public void AnUnpaidInAppPurchaseReturnsToIdleAndEnablesThePageButtons()
		{
			StoreSystem store = Open();
			StoreIAPProduct product = (StoreIAPProduct)Product(401);
			Assert.True(store.IsGooglePlayServiceSupport);
			Assert.Equal("crystal_pack_small", product.IAPProductInfo.productIdentifier);
			Assert.Equal("99", product.IAPPrice);

			store.BuyIAPProduct(product);
			MessageBoxComponent page = StoreScene.Page();
			Assert.Equal("99", page.PriceText.text);
			Assert.Equal(MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_IAP, page.ButtonIconType);
			// After confirming, the store waits in BUY_PRODUCT for the platform purchase.
			page.OnYes();
			Assert.Equal(StoreSystem.InAPPPurchaseState.BUY_PRODUCT, store.IAPState);

			// An unrelated error page is opened and page buttons are disabled while the purchase
			// is pending.
			UIUtility.ShowOKPage("id_error", "id_error", null, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_GENERAL);
			page = StoreScene.Page();
			UIPageManager.Instance.EnalbePageButtons(false);
			// Without payment, the state returns to IDLE within 2 s of engine time. The open
			// page's button is interactable again, and no crystals are granted.
			Assert.True(EngineLoop.RunUntil(() => StoreSystem.InAPPPurchaseState.IDLE == store.IAPState, 2f));
			Assert.True(page.GetComponentInChildren<Button>(true).interactable);
			Assert.Equal(100, BagSystem.Instance.Crystal);

			page.OnOK();
			store.BuyIAPProduct(product);
			// Declining the confirm page reports the cancellation under the SKU, not the store
			// item ID.
			StoreScene.Page().OnNo();
			Assert.Equal("PurchaseFailed crystal_pack_small Cancelled", AnalyticsManager.Instance.Events.Last());
		}

		[Fact]
		public void AnOwnedPurchaseIsVerifiedRefusedAndConsumedWithoutGrant()
		{
			// The purchase is owned before the store opens, so opening it sends a receipt check
			// straight away.
			GooglePurchase owned = GoogleIAB.AddOwnedPurchaseForTest("crystal_pack_small", "order-1");
			List<string> consumed = new List<string>();
			GoogleIABManager.consumePurchaseSucceededEvent += each => consumed.Add(each.orderId);

			StoreSystem store = Open();
			MessageBoxComponent page = StoreScene.Page();

			Assert.Equal(2304u, LastRequest().PacketID);
			RequestReceiptVerifySchema receipt = Serializer.Deserialize<RequestReceiptVerifySchema>(LastRequest().PacketData);
			// ReceiptData is the purchase's original JSON, UTF-8 encoded and then Base64 encoded.
			Assert.Equal(owned.originalJson, System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(receipt.ReceiptData)));
			// The server refuses the receipt, yet the purchase is still consumed. No currency is
			// granted and no analytics event is logged.
			Assert.Equal("The purchase could not be completed.", page.MessageText.text);
			Assert.True(EngineLoop.RunUntil(() => consumed.Count > 0, 2f));
			Assert.Equal(new[] { "order-1" }, consumed);
			Assert.Equal(StoreSystem.InAPPPurchaseState.IDLE, store.IAPState);
			Assert.Equal(100, BagSystem.Instance.Crystal);
			Assert.Empty(AnalyticsManager.Instance.Events);
		}

		[Fact]
		public void NewMarksAndTheBadgeAreSavedAndReadBack()
		{
			StoreSystem store = StoreSystem.Instance;
			store.Initialize();
			ProductSchedule schedule = new ProductSchedule(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1));
			// An item is new when it has a schedule and has not been shown since that schedule
			// began; with no schedule it is never new.
			Assert.True(store.IsStoreItemNew(302, schedule));
			Assert.False(store.IsStoreItemNew(302, null));
			store.UpdateStoreItemShownTime(302);
			Assert.False(store.IsStoreItemNew(302, schedule));
			// Shown before a later schedule began: new again. Gacha IDs are apart from store IDs.
			Assert.True(store.IsStoreItemNew(302, new ProductSchedule(DateTime.UtcNow.AddHours(1), DateTime.UtcNow.AddHours(2))));
			Assert.True(store.IsGachaItemNew(302, schedule));
			store.UpdateGachaItemShownTime(302);
			Assert.False(store.IsGachaItemNew(302, schedule));

			// The badge shows until its shown time is recorded, which stores the next showing 24
			// hours ahead.
			Assert.True(store.ShouldShowNotificationEffect);
			store.UpdateNotificationEffectShownTime();
			Assert.False(store.ShouldShowNotificationEffect);
			DateTime next = UIUtility.GetDateFromString(PlayerPrefs.GetString("StoreNotificationKey")).Value;
			// One minute of tolerance either side absorbs the time the test itself takes.
			Assert.InRange((next - DateTime.UtcNow.AddHours(24)).TotalMinutes, -1, 1);

			store = Restart();
			Assert.False(store.IsStoreItemNew(302, schedule));
			Assert.False(store.IsGachaItemNew(302, schedule));
			Assert.False(store.ShouldShowNotificationEffect);

			// Unreadable saved values are dropped on load, so every item counts as new again and
			// the badge shows.
			PlayerPrefs.SetString("StoreItemNewKey", "{not json");
			PlayerPrefs.SetString("StoreNotificationKey", "no date");
			PlayerPrefs.Save();
			store = Restart();
			Assert.True(store.IsStoreItemNew(302, schedule));
			Assert.True(store.ShouldShowNotificationEffect);
		}

		[Fact]
		public void DefaultCostsComeFromContentAndContentTypesMapToRewardTypes()
		{
			StoreSystem store = StoreSystem.Instance;
			Assert.Equal(3, store.DefaultStaminaCost);
			Assert.Equal(8, store.DefaultBagCost);
			// Content types 25, 26, 28 and 27 map to reward types 5, 2, 1 and 0 respectively.
			Assert.Equal(new[] { 5, 2, 1, 0 }, new[] { 25, 26, 28, 27 }.Select(store.GetRewardTypeFromContentType));
		}
	}
}
