/*
 * Runs the in-game store as a singleton Unity component. It builds sale areas from store content,
 * fills them with products from server store-list and store-update packets, and handles currency
 * purchases of items, stamina and bag slots through confirmation dialogs and server requests.
 * Google Play in-app purchases pass through a single IAPState gate: product query, purchase,
 * server receipt verification, then consumption, and each Google callback returns the state to
 * IDLE and pushes the next queued receipt. Last-seen times for store and gacha items, and the next
 * time a notification effect may show, persist in PlayerPrefs and drive the new and notification
 * markers. Initialize must run before the shown-time methods, while Update polls schedules and
 * retries the product query.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;
using GalriVo.Inverse;

namespace GalriVo.Inverse
{
	//include Stamina、 Product Store
	public class StoreSystem : MonoBehaviour, IPacketProcessable
	{
		public static readonly string DEFAULT_TIME_SPAN = "00:00:00";
		/// <summary>
		/// PlayerPrefs key for the JSON map from item key to the server time that item was last
		/// shown. Initialize reads it, and every UpdateStoreItemShownTime call rewrites it in full.
		/// </summary>
		private static readonly string STORE_ITEM_NEW_KEY = "StoreItemNewKey";
		/// <summary>
		/// PlayerPrefs key for the next time the notification effect may appear. It is written as
		/// DateTime.ToString text and parsed back with UIUtility.GetDateFromString in Initialize.
		/// </summary>
		private static readonly string STORE_NOTIFICATION_KEY = "StoreNotificationKey";
		//Gacha ID uses an offset to distinguish it from the normal store item
		private static readonly int BASE_GACHA_ID = 1 << 28;
		/// <summary>
		/// Carries a gacha check failure. Code is fixed at construction, while GachaID may be set
		/// afterwards. ToString returns the localized text whose key is the enum member name, so
		/// id_gacha_check_bag_full looks up the string "id_gacha_check_bag_full".
		/// </summary>
		public class VerifyGachaConditionException : Exception
		{
			public VerifyGachaConditionException(VerifyGachaExceptionCode code)
			{
				Code = code; 
			}
			public VerifyGachaExceptionCode Code{get;private set;}
			public int GachaID{get;set;}
			public override string ToString()
			{
				return SSLocalization.Instance.GetString(Code.ToString());
			}
		}

		/// <summary>
		/// Steps of the Google Play purchase flow. A query, consume, verification or confirmed IAP
		/// purchase starts only from IDLE, and each one moves to its own step. The matching
		/// callback or connection handler returns the flow to IDLE.
		/// </summary>
		public enum InAPPPurchaseState
		{
			IDLE = 0,
			INIT_IAP = 1,
			REQUEST_PRODUCTS = 2,
			BUY_PRODUCT = 3,
			VERIFY_PRODUCTS = 4,
			CONSUME_PRODUCT = 5,
		}

		/// <summary>
		/// Member names double as localization keys through VerifyGachaConditionException.ToString,
		/// so renaming a member changes the text it shows.
		/// </summary>
		public enum VerifyGachaExceptionCode
		{
			NONE = 0,
			id_gacha_check_no_crystal = 1,
			id_gacha_check_no_gold = 2,
			id_gacha_check_bag_full = 3,
		}

		#region Singleton Instance
		private static StoreSystem m_Instance;
		/// <summary>
		/// Lazily creates a host GameObject on first access and adds this component to it. It hands
		/// the object to ManagerList and registers with PacketActionManager so that Process
		/// receives server reply groups. Start, and with it billing setup, runs later through Unity
		/// rather than inside this getter.
		/// </summary>
		public static StoreSystem Instance
		{
			get
			{
				if (m_Instance == null)
				{
					var storeSytemGameObject = new GameObject("StoreSystem");
					m_Instance = storeSytemGameObject.AddComponent<StoreSystem>();
					ManagerList.Instance.AddInToList(storeSytemGameObject);
                    PacketActionManager.Instance.Register(m_Instance);
				}
				return m_Instance;
			}
		}
		#endregion

		/// <summary>
		/// Passed to GoogleIAB.init in Start as the key for billing.
		/// </summary>
		public readonly string GoogleAPIKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

		#region UI Store Area
		// store sale areas
		public List<StoreArea> StoreAreas = new List<StoreArea>();
        /// <summary>
        /// Holds the same StoreArea objects as StoreAreas, indexed by sale area id.
        /// UpdateStoreItems and Update look areas up here, while the sort pass walks the list.
        /// InitStoreAreas clears and refills both together, so they stay in step.
        /// </summary>
        private Dictionary<int, StoreArea> m_StoreAreaIDMap = new Dictionary<int, StoreArea>();
		#endregion

        #region Stores items
        /// <summary>
        /// IAP products keyed by their Android SKU string. A SKU already present is never added
        /// again, and Google query results are matched against these keys.
        /// </summary>
        private Dictionary<string, StoreIAPProduct> m_IAPProducts = new Dictionary<string, StoreIAPProduct>();
        public InAPPPurchaseState IAPState { get; private set; }
        public Dictionary<string, StoreIAPProduct>.ValueCollection IAPProducts { get { return m_IAPProducts.Values; } }
        private int m_CrystalBeforePurchasing = 0;
        /// <summary>
        /// Comma-joined SKUs of every product in m_IAPProducts, in insertion order, such as "a" and
        /// then "a,b". RequestIAPItems splits the string back into an array for the query.
        /// </summary>
        public string Skus { get; private set; }
		//This flag is used to dirty the MiningTab to redraw the store item
		public bool IsStoreItemsDirty = false;
        #endregion

        /// <summary>
        /// Stays at -1 until store content supplies a value. While content is missing, each read
        /// asks ContentManager again.
        /// </summary>
        private int m_DefaultStaminaCost = -1;
        public int DefaultStaminaCost
        {
            get
            {
                if (m_DefaultStaminaCost < 0)
                {
                    StoreContent storeContent = ContentManager.Instance.GetStoreContent();
                    if (storeContent != null)
                    {
                        m_DefaultStaminaCost = storeContent.recoverStaminaCost;
                    }
                }
                // Falls back to 5 when content is absent or its value is negative. A configured 0
                // is kept as 0.
                return m_DefaultStaminaCost < 0 ? 5 : m_DefaultStaminaCost;
            }
        }
        private int m_DefaultBagCost = -1;
        public int DefaultBagCost
        {
            get
            {
                if (m_DefaultBagCost < 0)
                {
                    StoreContent storeContent = ContentManager.Instance.GetStoreContent();
                    if (storeContent != null)
                    {
                        m_DefaultBagCost = storeContent.extendBoxCost;
                    }
                }
                // Uses the same lazy caching and fallback of 5 as DefaultStaminaCost, but reads
                // extendBoxCost.
                return m_DefaultBagCost < 0 ? 5 : m_DefaultBagCost;
            }
        }

		#region Store area type
		/// <summary>
		/// Sale area ids taken from the store content link fields in InitStoreAreas. They keep
		/// their last values when content is missing.
		/// </summary>
		public int StaminaAreaID{get;private set;}
		public int GoldAreaID{get;private set;}
		public int CrystalAreaID{get;private set;}
		#endregion

		#region Refresh Items
		/// <summary>
		/// Null until Initialize runs. UpdateStoreItemShownTime indexes it directly, so Initialize
		/// must come first. IsStoreItemNew returns false while it is still null.
		/// </summary>
		private Dictionary<int, DateTime> m_LastShownTimeMap = null;
		/// <summary>
		/// Seconds of frame time accumulated since the last 0.2 s tick of Update.
		/// </summary>
		private float m_Timer = 0.0f;
		#endregion

		#region Store Item notification
		/// <summary>
		/// Length in hours of the notification cooldown, added to the current server time.
		/// </summary>
		private const int m_NotificationCDTime = 24;
		/// <summary>
		/// This year-one UTC start value makes ShouldShowNotificationEffect true until a later time
		/// is stored or loaded.
		/// </summary>
		private DateTime m_NextShownNotificationTime = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		public bool ShouldShowNotificationEffect
		{
			get
			{
				return ServerTimeSystem.CurrentServerTime >= m_NextShownNotificationTime;
			}
		}
		#endregion

		/// <summary>
		/// Attaches a handler to every GoogleIABManager callback before GoogleIAB.init, so any
		/// callback raised after init already finds its handler. Until billingSupportedEvent fires,
		/// IsGooglePlayServiceSupport stays false and IAP requests do nothing.
		/// </summary>
		void Start()
		{
            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
            GoogleIAB.init(GoogleAPIKey);
		}

		#region Initialize Method
		/// <summary>
		/// Loads both cached values from PlayerPrefs. A missing, empty or unparsable map string
		/// leaves an empty dictionary, so a bad save only resets which items count as new.
		/// </summary>
		public void Initialize()
		{
			// Cache the time information
			m_LastShownTimeMap = null;
            if (PlayerPrefs.HasKey(STORE_ITEM_NEW_KEY))
            {
                string timeString = PlayerPrefs.GetString(STORE_ITEM_NEW_KEY);
                if (!string.IsNullOrEmpty(timeString))
                {
                    try
                    {
						#pragma warning disable 0168
						// Keys are store item ids, with gacha ids shifted by BASE_GACHA_ID. Any
						// deserialization exception lands in the empty catch below, and the map
						// falls back to an empty one.
						m_LastShownTimeMap = JsonConvert.DeserializeObject<Dictionary<int, DateTime>>(timeString);
                    }
                    catch (Exception exception)
                    {
						#pragma warning restore 0168
                    }
                }
            }
            if(m_LastShownTimeMap == null)
            {
                m_LastShownTimeMap = new Dictionary<int, DateTime>();
            }
			// Cache the notification information
			if(PlayerPrefs.HasKey(STORE_NOTIFICATION_KEY))
			{
				// An unparsable string gives no value, so the year-one default stays in place and
				// the effect shows at once.
				var time = UIUtility.GetDateFromString(PlayerPrefs.GetString(STORE_NOTIFICATION_KEY));
				if(time.HasValue)
				{
					m_NextShownNotificationTime = time.Value;
				}
			}
		}

		//return highest priority
        public int Priority
        {
            get { return PacketActionManager.Process_Priority_DEFAULT; }
        }

        /// <summary>
        /// A group carrying ReplyStoreList rebuilds all areas and then inserts the full list.
        /// ReplyStoreUpdateItem applies deltas to the existing areas. When one group carries both,
        /// the rebuild runs first, so the deltas land on the fresh areas. A null group is ignored.
        /// </summary>
        public void Process(ServerRepliedPacketGroup group)
        {
            if (group == null)
            {
                return;
            }
            if (group.Contains<ReplyStoreList>())
            {
                InitStoreAreas();
                var packet = group.ReplyPacket<ReplyStoreList>();
                if (packet != null && packet.Data != null)
                {
                    UpdateStoreItems(packet.Data.StoreItemList);
                }
            }
            if (group.Contains<ReplyStoreUpdateItem>())
            {
                var packet = group.ReplyPacket<ReplyStoreUpdateItem>();
                if (packet != null && packet.Data != null)
                {
                    UpdateStoreItems(packet.Data.UpdateStoreItemList);
                }
            }
        }
        #endregion

        /// <summary>
        /// Starts a Google Play product query for the current Skus. Update calls this whenever new
        /// IAP products have been added and the flow is idle.
        /// </summary>
        public void InitIAP()
        {
            Debug.Log("Skus: " + Skus);
            IAPState = InAPPPurchaseState.IDLE;

            if (IAPState != InAPPPurchaseState.IDLE)
            {
                return;
            }

			RequestIAPItems(Skus);
        }

        /// <summary>
        /// Detaching matters because the GoogleIABManager events are static members. If left
        /// attached, they would keep calling into this destroyed component.
        /// </summary>
        void OnDestroy()
        {
            // Remove all event handlers
            GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        }

		#region Refresh Items
		/// <summary>
		/// Every 0.2 s of accumulated frame time, each area refreshes its scheduled products, and
		/// the product query is retried if new SKUs are waiting and no Google step is running.
		/// Resetting the timer to zero drops any overshoot, so a 0.25 s total restarts from 0
		/// rather than from 0.05.
		/// </summary>
		void Update()
		{
			m_Timer += Time.deltaTime;
			if (m_Timer >= 0.2f)
			{
                if (m_StoreAreaIDMap != null)
                {
                    foreach (KeyValuePair<int, StoreArea> kv in m_StoreAreaIDMap)
                    {
                        kv.Value.UpdateScheduledStoreProduct();
                    }
                }
                    
                m_Timer = 0.0f;

                if (m_IsIAPProductDirty && IAPState == InAPPPurchaseState.IDLE)
                {
                    InitIAP();
                }

			}
		}
		#endregion

		#region StoreSystem
        /// <summary>
        /// Searches every area in turn for the first product with this store item id and returns
        /// null when none matches. Its caller casts the result with as, so a match that is not an
        /// IAP product also becomes null there.
        /// </summary>
        private StoreProduct GetIAPProductByItemID(int itemID) {
            foreach (KeyValuePair<int, StoreArea> kv in m_StoreAreaIDMap)
            {
                if (kv.Value.Items != null)
                {
                    for (int i = 0; i < kv.Value.Items.Count; ++i)
                    {
                        if (kv.Value.Items[i].StoreItemID == itemID)
                        {
                            return kv.Value.Items[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Shows a confirmation dialog with the IAP price. Only the yes path touches Google Play,
        /// and only when the product has a ProductID and no other Google step is running; otherwise
        /// the tap does nothing. The no path reports a cancelled purchase to analytics, and the
        /// created callback fills the dialog content with this product.
        /// </summary>
        public void BuyIAPProduct(StoreIAPProduct product)
        {
            MessageBoxComponent.MessageButtonIconType buttonIconType = MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_IAP;
            UIUtility.ShowStoreYesNoPage(product.Name, string.Empty, "StoreItemsContent", MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_QUESTION, 
                                         delegate
                {

                    if (!string.IsNullOrEmpty(product.ProductID) && IAPState == InAPPPurchaseState.IDLE)
                    {
                        GoogleIAB.purchaseProduct(product.ProductID);
                        // Moving to BUY_PRODUCT blocks queries, consumes and verifications until a
                        // purchase callback returns the flow to IDLE.
                        IAPState = InAPPPurchaseState.BUY_PRODUCT;
                        Debug.Log(string.Format("Buying Product: {0}", product.ProductID));
                    }

                }, 
                                         delegate
                {
                    if (product != null)
                    {
                        AnalyticsManager.SendPurchaseFailedEvent(product.ProductID, AnalyticsManager.PurchasFailedCancelled);
                    }
                }, 
                                         product.IAPPrice, buttonIconType, delegate(MessageBoxComponent messageBoxComponent)
                {
                    if (messageBoxComponent != null)
                    {
                        GameObject messageBoxContentObject = messageBoxComponent.GetContentGameObject();
                        if (messageBoxContentObject != null)
                        {
                            StoreItemsContentView content = messageBoxContentObject.GetComponent<StoreItemsContentView>();
                            if (content != null)
                            {
                                content.Init(product);
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Applies a batch of server item records by Status: 0 inserts a new product, 1 updates the
        /// schedule of every product with that id, and 2 removes the first matching product.
        /// Records whose sale area is unknown or was never built are skipped. Afterwards, each area
        /// flagged by an insert is sorted by content index, and IsStoreItemsDirty tells the UI to
        /// redraw.
        /// </summary>
        private void UpdateStoreItems(List<StoreItemSchema> itemList)
        {
            if (itemList == null) return;

            for (int i = 0; i < itemList.Count; i++)
            {
                StoreItemSchema itemScheme = itemList[i];
                if (itemScheme == null) continue;

                var saleArea = ContentManager.Instance.GetSaleAreaByStoreItemID(itemScheme.ID);
                if (saleArea != null && m_StoreAreaIDMap.ContainsKey(saleArea.id))
                {
                    StoreArea area = m_StoreAreaIDMap[saleArea.id];
                    if (area != null)
                    {
                        //Insert
                        if (itemScheme.Status == 0)
                        {
                            StoreContent.StoreItem itemContent = ContentManager.Instance.GetStoreItem(itemScheme.ID);
                            StoreProduct product = null;
                            if (itemContent != null)
                            {
                                // Stamina and bag slot areas hold at most one product, so a second
                                // insert for either is dropped.
                                if (area.AreaType == StoreAreaType.Stamina)
                                {

                                    if (area.Items == null || area.Items.Count == 0)
                                    {
                                        product = new StoreStaminaProduct(itemContent, itemScheme);
                                    }
                                }
                                else if (area.AreaType == StoreAreaType.BagSlot)
                                {
                                    if (area.Items == null || area.Items.Count == 0)
                                    {
                                        product = new StoreBagProduct(itemContent, itemScheme);
                                    }
                                }
                                else
                                {
                                    // Only IAP items with cost data become StoreIAPProduct. Any
                                    // other item, including one marked IAP but without
                                    // costProduct, becomes a plain StoreProduct.
                                    if (itemContent.costType == (byte)ChargeType.IAP && itemContent.costProduct != null)
                                    {
                                        string sku = itemContent.costProduct.android;

                                        // A missing SKU, or one already registered, leaves product
                                        // null, so the record adds nothing to the area. Preloading
                                        // of its contents below still runs.
                                        if (!string.IsNullOrEmpty(sku) && !m_IAPProducts.ContainsKey(sku))
                                        {
                                            StoreIAPProduct iapProduct = new StoreIAPProduct(itemContent, itemScheme);
                                            product = iapProduct;
                                            Debug.Log("UpdateStoreItems sku: " + sku);

                                            // Builds the comma list without a leading comma: the
                                            // first SKU gives "a" and the second gives "a,b".
                                            if (m_IAPProducts.Count == 0)
                                            {
                                                Skus += sku;
                                            }
                                            else
                                            {
                                                Skus = Skus + "," + sku;
                                            }

                                            m_IAPProducts.Add(sku, iapProduct);
                                            // Update picks up this flag and then queries Google
                                            // Play for the whole Skus list, not only the new SKU.
                                            m_IsIAPProductDirty = true;
                                        }
                                    }
                                    else
                                    {
                                        product = new StoreProduct(itemContent, itemScheme);
                                    }

                                    // Queues each reward entry's content for preloading by
                                    // cultivation type, using codes 28 for new hero, 26 for
                                    // equipment and 25 for material. These are the same numbers
                                    // GetRewardTypeFromContentType accepts. Entries of other
                                    // types, and null entries, are not queued.
                                    if (itemContent.items != null)
                                    {
                                        for (int contentIndex = 0; contentIndex < itemContent.items.Count; contentIndex++)
                                        {
                                            if (itemContent.items[contentIndex] != null)
                                            {
                                                switch (itemContent.items[contentIndex].type)
                                                {
                                                    case (int)GameCultivationDataManager.TYPE.CULTIVATION_NEW_HERO:
                                                        ContentLoaderScheduler.Instance.AddLoadContent(itemContent.items[contentIndex].id, 28);
                                                        break;
                                                    case (int)GameCultivationDataManager.TYPE.CULTIVATION_EQUIPMENT:
                                                        ContentLoaderScheduler.Instance.AddLoadContent(itemContent.items[contentIndex].id, 26);
                                                        break;
                                                    case (int)GameCultivationDataManager.TYPE.CULTIVATION_MATERIAL:
                                                        ContentLoaderScheduler.Instance.AddLoadContent(itemContent.items[contentIndex].id, 25);
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // New products are appended and the area is marked for sorting, so the
                            // order the server sends does not decide display order.
                            if (product != null)
                            {
                                if (area.Items == null)
                                {
                                    area.Items = new List<StoreProduct>();
                                }
                                area.Items.Add(product);
                                area.SortDirty = true;
                            }
                        }
                        else if (itemScheme.Status == 1)  //Update
                        {
                            if (area.Items != null)
                            {
                                for (int j = 0; j < area.Items.Count; j++)
                                {
                                    if (area.Items[j] != null && area.Items[j].StoreItemID == itemScheme.ID)
                                    {
                                        // There is no break here, so every product sharing the id
                                        // receives the new schedule.
                                        area.Items[j].UpdateSchedule(itemScheme);
                                    }
                                }
                            }
                        }
                        else if (itemScheme.Status == 2) //Delete
                        {
                            if (area.Items != null)
                            {
                                for (int k = 0; k < area.Items.Count; k++)
                                {
                                    if (area.Items[k].StoreItemID == itemScheme.ID &&
                                        area.Items[k] != null && area.Items[k].StoreItemID == itemScheme.ID)
                                    {
                                        // Only the first match is removed. The break also stops
                                        // the loop from skipping the element that shifts into slot
                                        // k.
                                        area.Items.RemoveAt(k);
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }

                // Runs once for each non-null record, after that record's preload requests were
                // queued.
                ContentLoaderScheduler.Instance.LoadGo(null, true, "id_loading_progress_store");
            }

            for (int i = 0; i < StoreAreas.Count; i++)
            {
                if (StoreAreas[i] != null && StoreAreas[i].SortDirty && StoreAreas[i].Items != null)
                {
                    List<StoreProduct> products = StoreAreas[i].Items;
                    // Orders products by each item's index in store content. A product at content
                    // index 2 comes before one at 5, whatever order the server used.
                    products.Sort(delegate(StoreProduct x, StoreProduct y)
                        {
                            var xIndex = ContentManager.Instance.GetStoreItemIndex(x.StoreItemID);
                            var yIndex = ContentManager.Instance.GetStoreItemIndex(y.StoreItemID);
                            return xIndex.CompareTo(yIndex);
                        }
                    );
                    StoreAreas[i].SortDirty = false;
                }

            }

            IsStoreItemsDirty = true;
        }

        /// <summary>
        /// Drops every area, IAP product and SKU, then builds one empty area per sale area in
        /// content order. Without store content, the store stays empty and the link ids keep their
        /// older values.
        /// </summary>
        private void InitStoreAreas()
        {
            StoreAreas.Clear();
            m_StoreAreaIDMap.Clear();
            m_IAPProducts.Clear();
            Skus = string.Empty;

            StoreContent storeContent = ContentManager.Instance.GetStoreContent();

			if (storeContent != null && storeContent.saleAreaList != null)
			{
				StaminaAreaID = storeContent.linkToStamina;
				GoldAreaID = storeContent.linkToGold;
				CrystalAreaID = storeContent.linkToCrystal;

                for (int i = 0; i < storeContent.saleAreaList.Count; i++)
                {
                    StoreArea area = new StoreArea();
                    area.ID = storeContent.saleAreaList[i].id;
                    area.AreaName = ContentLocaleTable.GetSaleAreaName(area.ID);
                    area.AreaType = (StoreAreaType)storeContent.saleAreaList[i].type;
                    area.IsRemainTimeVisible = storeContent.saleAreaList[i].timeVisible;
                    area.Items = new List<StoreProduct>();
                    StoreAreas.Add(area);
                    // Sale area ids must be unique in content, because Dictionary.Add throws
                    // ArgumentException on a repeated key.
                    m_StoreAreaIDMap.Add(area.ID, area);
                }
            }
        }

		#endregion

		#region GoogleIAB API

		// We've connected to the Google Play service and are ready to make requests.
        private bool m_IsGooglePlayServiceSupport = false;
		/// <summary>
		/// Logs each time it is read while support is false, so a blocked request leaves a trace in
		/// the log.
		/// </summary>
		public bool IsGooglePlayServiceSupport
		{
			get
			{
				if (!m_IsGooglePlayServiceSupport)
				{
					Debug.Log("GooglePlayServices does not support");
				}
				return m_IsGooglePlayServiceSupport;
			}
		}

		// Request Google play to return products based on the products stored in Skus
		private void RequestIAPItems(string skus)
		{
			// Ignored unless idle, so a query cannot overlap a running purchase, verification or
			// consume.
			if (IAPState != InAPPPurchaseState.IDLE)
			{
				return;
			}
			
			if (!string.IsNullOrEmpty(skus) && IsGooglePlayServiceSupport)
			{
				// Empty entries are dropped, so "a,,b" queries just a and b.
				string[] sku = skus.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);
				Debug.Log("Request IAP Items: " + skus);
				GoogleIAB.queryInventory(sku);
				IAPState = InAPPPurchaseState.REQUEST_PRODUCTS;
			}
		}
		
		// Mark IAP as consumed
		private void ConsumeProduct(string sku)
		{
			// Uses the same idle gate. The verification success handler sets IDLE before calling
			// here, otherwise this consume would be skipped.
			if (IAPState != InAPPPurchaseState.IDLE)
			{
				return;
			}
			
			if (!string.IsNullOrEmpty(sku) && IsGooglePlayServiceSupport)
			{
				Debug.Log("Consume IAP Items: " + sku);
				GoogleIAB.consumeProduct(sku);
				// CONSUME_PRODUCT holds until consumePurchaseSucceededEvent or
				// consumePurchaseFailedEvent restores IDLE and advances the receipt queue.
				IAPState = InAPPPurchaseState.CONSUME_PRODUCT;
			}
		}

		/// <summary>
		/// Only this callback turns support on. RequestIAPItems and ConsumeProduct do nothing until
		/// it has fired.
		/// </summary>
		void billingSupportedEvent()
		{
			Debug.Log("GooglePlayService is Support");
            IAPState = InAPPPurchaseState.IDLE;
            m_IsGooglePlayServiceSupport = true;
		}
		void billingNotSupportedEvent( string error )
		{
            Debug.Log(string.Format("GoogleIAB Error: {0}", error));
            IAPState = InAPPPurchaseState.IDLE;
			m_IsGooglePlayServiceSupport = false;
		}
		// Query product list request callback.
		void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
		{
			// Clearing the dirty flag stops Update from querying again. IsStoreItemsDirty lets the
			// UI redraw with the new prices.
			IAPState = InAPPPurchaseState.IDLE;
			m_IsIAPProductDirty = false;
			IsStoreItemsDirty = true;

			if(skus != null)
			{
				// Update product list
				foreach (var skuInfo in skus)
				{
					Debug.Log("IAP query result - product: " + skuInfo.productId);
					
					if(m_IAPProducts.ContainsKey(skuInfo.productId))
					{
                        ProductInfo info = new ProductInfo();
                        info.title = skuInfo.title;
                        info.productIdentifier = skuInfo.productId;
                        // Google reports price in micros, so 990000 becomes 0.99. The display
                        // string is kept exactly as skuInfo.price gives it.
                        info.price = skuInfo.priceAmountMicros / 1000000.0f;
                        info.formattedPrice = skuInfo.price;
                        info.description = skuInfo.description;
                        info.localizedDescription = skuInfo.description;

						m_IAPProducts[skuInfo.productId].IAPProductInfo = info;
					}
					else
					{
						Debug.LogWarning(string.Format("Unexpected ProductID: {0}", skuInfo.productId));
					}
				}
			}

			// Owned purchases are appended behind any entries already queued, and then the queue
			// is pushed from the current index.
			if(purchases != null)
			{
                // Compare purchased items with cache
                foreach (var purchase in purchases)
                {
					Debug.Log(string.Format("IAP query result - Owned product in GooglePlay: {0}", purchase.productId));
                	m_GooglePlayIABPurchases.Add(purchase);
                }

				VerifyGoogleIAPs();
			}
		}
		void queryInventoryFailedEvent(string error)
		{
            IAPState = InAPPPurchaseState.IDLE;
			Debug.Log("GoogleIAB::queryInventoryFailedEvent: " + error);
		}
		/// <summary>
		/// Only resets the state and logs. Verification starts from purchaseSucceededEvent, not
		/// from here.
		/// </summary>
		void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
		{
            IAPState = InAPPPurchaseState.IDLE;
			Debug.Log(string.Format("GoogleIAB::purchaseCompleteAwaitingVerificationEvent: purchaseData: {0}, signature: {1}", purchaseData, signature));
		}
		/// <summary>
		/// Queues the new receipt and then pushes verification from the current index, which may be
		/// an older receipt still waiting.
		/// </summary>
		void purchaseSucceededEvent(GooglePurchase purchase)
		{
            IAPState = InAPPPurchaseState.IDLE;
			Debug.Log(string.Format("GoogleIAB::purchaseSucceededEvent: orderID: {0}, productID: {1}", purchase.orderId, purchase.productId));
			if(purchase != null)
            {
                //Record current iap purchase and backup it which will be ready for verifing
                m_GooglePlayIABPurchases.Add(purchase);
            }
            VerifyGoogleIAPs();
		}
		/// <summary>
		/// Re-enables page buttons, which VerifyGoogleIAPs otherwise does once the receipt queue is
		/// exhausted.
		/// </summary>
		void purchaseFailedEvent(string error, int code)
		{
            IAPState = InAPPPurchaseState.IDLE;
            UIPageManager.Instance.EnalbePageButtons(true);
			Debug.Log(string.Format("GoogleIAB::purchaseFailedEvent: error: {0}, code: {1}", error, code.ToString()));
		}
		/// <summary>
		/// Removes the consumed receipt by order id and steps m_ReceiptIndex back by one, because
		/// every later entry has shifted down. For example, queue [A,B] with index 1 after
		/// verifying A becomes [B] with index 0, and the following VerifyGoogleIAPs verifies B.
		/// </summary>
		void consumePurchaseSucceededEvent(GooglePurchase purchase)
		{
            IAPState = InAPPPurchaseState.IDLE;
			Debug.Log(string.Format("GoogleIAB::consumePurchaseSucceededEvent: orderID: {0}, productID: {1}", purchase.orderId, purchase.productId));

            //Remove temp saved purchases
            for (var i = 0; i < m_GooglePlayIABPurchases.Count; ++i)
            {
                if (purchase.orderId == m_GooglePlayIABPurchases[i].orderId)
                {
                    Debug.Log(string.Format("GoogleIAB::consumePurchaseSucceededEvent: remove temp saved orderID: {0}, m_ReceiptIndex: {1}", purchase.orderId, m_ReceiptIndex));
                    m_GooglePlayIABPurchases.RemoveAt(i);
                    m_ReceiptIndex--;
                    break;
                }
            }

            //Verify products in waiting list as well
            VerifyGoogleIAPs();
		}
		/// <summary>
		/// The receipt whose consume failed stays in the list, but the index has already moved past
		/// it, so the next receipt is tried.
		/// </summary>
		void consumePurchaseFailedEvent(string error)
		{
            IAPState = InAPPPurchaseState.IDLE;
			Debug.Log(string.Format("GoogleIAB::consumePurchaseFailedEvent: error: {0}", error));

			//Try to consume next iap if error occurs
			VerifyGoogleIAPs();
		}
		#endregion

        #region IAPVerification
        //Set when new IAP products are added and cleared after they are queried from GooglePlay
        private bool m_IsIAPProductDirty = false;
        //All purchased receipts from GooglePlay
        private List<GooglePurchase> m_GooglePlayIABPurchases = new List<GooglePurchase>();
        /// <summary>
        /// Counts timeout retries for the current verification and is reset whenever a verification
        /// starts.
        /// </summary>
        private int m_RetryCounter = 0;
        /// <summary>
        /// Position of the next receipt to verify. It rises after each verification attempt and
        /// falls by one when a consumed receipt is removed.
        /// </summary>
        private int m_ReceiptIndex = 0;
		/// <summary>
		/// Order id of the receipt awaiting the server's answer. While it is non-empty, no other
		/// verification can start, and every connection handler clears it.
		/// </summary>
		private string m_CurrentVerifingOrderID = string.Empty;
		private string m_CurrentCurrencyType = string.Empty;
        
        /// <summary>
        /// Takes the receipt at m_ReceiptIndex and advances the index. Once the index runs past the
        /// end of the list, it re-enables page buttons instead, which ends the chain.
        /// </summary>
        private void VerifyGoogleIAPs()
        {
            if (m_GooglePlayIABPurchases.Count > 0 && m_ReceiptIndex >= 0 && m_ReceiptIndex < m_GooglePlayIABPurchases.Count)
            {
                VerifyGoogleIAPReceipt(m_GooglePlayIABPurchases[m_ReceiptIndex]);
                ++m_ReceiptIndex;
            }
            else
            {
                UIPageManager.Instance.EnalbePageButtons(true);
            }
        }

        /// <summary>
        /// Requires an idle Google flow and no other receipt in flight. It sends the receipt's
        /// original JSON, encoded to Base64, in RequestReceiptVerify, with the default error box
        /// hidden and this class's own retry, timeout and message handlers attached.
        /// </summary>
        private void VerifyGoogleIAPReceipt(GooglePurchase purchase)
        {
            //wait for verification
			if (purchase != null && IAPState == InAPPPurchaseState.IDLE && string.IsNullOrEmpty(m_CurrentVerifingOrderID))
            {
                Debug.Log(string.Format("Start Veriy product order id: {0}  product id: {1}", purchase.orderId, purchase.productId));

                m_CurrentVerifingOrderID = purchase.orderId;
                byte controlCode = (byte)ReceiptValidateType.GooglePlayIAP;
				m_CrystalBeforePurchasing = (int)BagSystem.Instance.Crystal;

                m_RetryCounter = 0;
                // Encodes the JSON text as UTF-8 bytes and then as Base64, so the bytes of "{}"
                // become "e30=".
                string receiptString = Convert.ToBase64String(Encoding.UTF8.GetBytes(purchase.originalJson));
                ServerConnection connection = ServerConnection.CreateServerConnectionUI(new RequestReceiptVerify(controlCode, receiptString), null);
                if (null != connection)
                {
                    connection.HideErrorMessageBox = true;
                    connection.ConnectionSucceededHandler = new ServerConnection.ConnectionSucceededDelegate(ConnectionSucceededDelegateGooglePlayVerify);
                    connection.ConnectionFailedHandler = new ServerConnection.ConnectionFailedDelegate(ConnectionFailedDelegateGooglePlayVerify);
                    connection.ConnectionTimeOutHandler = new ServerConnection.ConnectionTimeOutDelegate(ConnectionTimeOutDelegateGooglePlayVerify);
                    connection.CanConnectionFailedRetryHandler = new ServerConnection.CanConnectionFailedRetryDelegate(CanConnectionFailedRetryDelegateGooglePlayVerify);
                    connection.CanTimeOutRetryHandler = new ServerConnection.CanTimeOutRetryDelegate(CanTimeOutRetryDelegateGooglePlayVerify);
                    connection.UpdateRetryConnectionMessageHandler = new ServerConnection.UpdateRetryConnectionMessageDelegate(UpdateRetryConnectionMessageDelegateGooglePlayVerify);
                    connection.UpdateTimeOutMessageHandler = new ServerConnection.UpdateTimeOutMessageDelegate(UpdateTimeOutMessageDelegateGooglePlayVerify);
                }
                // Set after the connection is created, so only a connection handler returns the
                // flow to IDLE.
                IAPState = InAPPPurchaseState.VERIFY_PRODUCTS;
            }
        }


        /// <summary>
        /// Returns to IDLE first so that the following ConsumeProduct passes its idle gate. On a
        /// verify reply, the matching queued receipt is consumed. When the group also carries
        /// ReplyStoreBuyItem, the reward dialog and a purchase analytics event follow.
        /// </summary>
        private void ConnectionSucceededDelegateGooglePlayVerify(ServerRepliedPacketGroup group)
        {
            IAPState = InAPPPurchaseState.IDLE;
            if (group != null && group.Contains<ReplyReceiptVerify>() && m_GooglePlayIABPurchases.Count > 0)
            {
                foreach (var purchase in m_GooglePlayIABPurchases)
                {
                    if (purchase != null && purchase.orderId == m_CurrentVerifingOrderID)
                    {
                        //Verified! Consume product
                        ConsumeProduct(purchase.productId);

                        if (group.Contains<ReplyStoreBuyItem>())
                        {
                            var res = group.ReplyPacket<ReplyStoreBuyItem>();
                            this.ShowPurchaseSucceededMessageBox(res, delegate()
                            {
                            });
							// The buy reply's item id finds the store product. A non-IAP match, or
							// no match, gives null and sends no analytics event.
							StoreIAPProduct product = GetIAPProductByItemID(res.Data.ItemID) as StoreIAPProduct;
							if (product != null)
							{
								AnalyticsManager.SendPurchaseMadeEvent(product.ProductID, product.ChargeType.ToString(), product.IAPPrice, m_CurrentCurrencyType);
							}
                        }

                        break;
                    }
                }
            }
            // Cleared in every case so the next receipt can start verifying.
            m_CurrentVerifingOrderID = string.Empty;
        }

        /// <summary>
        /// A definite server failure still consumes the Google purchase and then tells the player
        /// the purchase failed, so this receipt is not verified again.
        /// </summary>
        private void ConnectionFailedDelegateGooglePlayVerify(int erroID, string erroMessage)
        {
            IAPState = InAPPPurchaseState.IDLE;
            if (m_GooglePlayIABPurchases.Count > 0)
            {
                foreach (var purchase in m_GooglePlayIABPurchases)
                {
                    if (purchase != null && purchase.orderId == m_CurrentVerifingOrderID)
                    {
                        ConsumeProduct(purchase.productId);
                        this.ShowPurchaseFailedMessageBox();
                        break;
                    }
                }
            }

            m_CurrentVerifingOrderID = string.Empty;
        }

        /// <summary>
        /// Unlike a failure, a timeout does not consume. The order id is cleared and the queue
        /// moves to the next receipt, leaving this one in the list.
        /// </summary>
        private void ConnectionTimeOutDelegateGooglePlayVerify()
        {
            IAPState = InAPPPurchaseState.IDLE;
            m_CurrentVerifingOrderID = string.Empty;
            VerifyGoogleIAPs();
        }

        private bool CanConnectionFailedRetryDelegateGooglePlayVerify(int errorID)
        {
            // Error ids of zero or below allow a retry; any positive id does not.
            return errorID <= 0;
        }
        /// <summary>
        /// Counts its own calls: the first and second return true, and the third returns false once
        /// m_RetryCounter reaches 3.
        /// </summary>
        private bool CanTimeOutRetryDelegateGooglePlayVerify()
        {
            //Time out retry three times
            m_RetryCounter++;
            return m_RetryCounter < 3;
        }
        private void UpdateTimeOutMessageDelegateGooglePlayVerify(ref ServerConnection.MessageBoxOption messageboxOption)
        {
            // These values are localization keys for the timeout dialog.
            messageboxOption.heading = "id_server_connection_default_timeout_title";
            messageboxOption.message = "id_server_connection_default_timeout_message";
        }

        private void UpdateRetryConnectionMessageDelegateGooglePlayVerify(int errorID, string errorMessage, ref ServerConnection.MessageBoxOption messageboxOption)
        {
            messageboxOption.heading = "id_store_system_retry_connection_title";
            // The body text is the connection's default error text for this id and message.
            messageboxOption.message = ServerConnection.GetDefaultErrorMessageContent(errorID, errorMessage);
        }

        /// <summary>
        /// Builds reward rows in a fixed order. Crystals and coins come first when above zero, then
        /// each gacha ticket, each consumptive item and each listed item, whose content type goes
        /// through GetRewardTypeFromContentType. The content view is initialized only when at least
        /// one row exists.
        /// </summary>
        protected void ShowPurchaseSucceededMessageBox(ReplyStoreBuyItem storeBuyItem, MessageBoxComponent.HandleOKEvent onOK) {
            UIUtility.ShowOKPage(
				"id_purchase_successful_title", 
				"", 
				"StoreItemsContent", 
				onOK,
				MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_REWARD,
				delegate(MessageBoxComponent messageBoxComponent)
                {
                    if (messageBoxComponent != null)
                    {
                        messageBoxComponent.SetFrameType(MessageBoxComponent.FrameType.FRAME_TYPE_LARGER);
                        GameObject messageBoxContentObject = messageBoxComponent.GetContentGameObject();
                        if (messageBoxContentObject != null)
                        {
                            StoreItemsContentView content = messageBoxContentObject.GetComponent<StoreItemsContentView>();
                            if (content != null)
                            {
                                List<RewardItem> rewards = new List<RewardItem>();
                                if (storeBuyItem.Data.Crystal > 0)
                                {
                                    RewardItem rewardItem = new RewardItem();
                                    rewardItem.type = (byte)CurrencyDataType.Crystal;
                                    rewardItem.qty = storeBuyItem.Data.Crystal;
                                    rewards.Add(rewardItem);
                                }
                                if (storeBuyItem.Data.Coin > 0)
                                {
                                    RewardItem rewardItem = new RewardItem();
                                    rewardItem.type = (byte)CurrencyDataType.Coins;
                                    rewardItem.qty = storeBuyItem.Data.Coin;
                                    rewards.Add(rewardItem);
                                }

                                if (storeBuyItem.Data.GachaTickets.Count > 0)
                                {
                                    for (int i = 0; i < storeBuyItem.Data.GachaTickets.Count; ++i)
                                    {
                                        var ticket = storeBuyItem.Data.GachaTickets[i];
                                        RewardItem rewardItem = new RewardItem();
                                        rewardItem.type = (byte)CurrencyDataType.GachaTicket;
                                        rewardItem.id = ticket.ID;
                                        rewardItem.qty = ticket.Qty;
                                        rewards.Add(rewardItem);
                                    }
                                }

                                if (storeBuyItem.Data.ConsumptiveItems.Count > 0)
                                {
                                    for (int i = 0; i < storeBuyItem.Data.ConsumptiveItems.Count; ++i)
                                    {
                                        var consumptiveItem = storeBuyItem.Data.ConsumptiveItems[i];
                                        RewardItem rewardItem = new RewardItem();
                                        rewardItem.type = consumptiveItem.Type;
                                        rewardItem.id = consumptiveItem.ID;
                                        rewardItem.qty = consumptiveItem.Qty;
                                        rewards.Add(rewardItem);
                                    }
                                }

                                if (storeBuyItem.Data.ItemList.Count > 0)
                                {
                                    for (var i = 0; i < storeBuyItem.Data.ItemList.Count; i++)
                                    {
                                        var item = storeBuyItem.Data.ItemList[i];
                                        RewardItem rewardItem = new RewardItem();
                                        rewardItem.type = GetRewardTypeFromContentType(item.ItemType);
                                        rewardItem.id = item.ItemID;
                                        // Count is cast to int for the reward quantity.
                                        rewardItem.qty = (int)item.Count;
                                        rewards.Add(rewardItem);
                                    }
                                }

                                if (rewards.Count > 0)
                                {
                                    content.Init(rewards, false);
                                }
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Confirming this dialog forces the flow back to IDLE.
        /// </summary>
        protected void ShowPurchaseFailedMessageBox()
        {
            UIUtility.ShowOKPage("id_shop_page_iap_purchase_title", "id_shop_page_iap_purchase_failed_content", delegate(){
                IAPState = InAPPPurchaseState.IDLE;
            }, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_ERROR);
        }
        #endregion

		#region Buy Items

		/// <summary>
		/// IAP always passes, with no balance check. Crystal and coin purchases compare against the
		/// bag balance, so 50 crystals against a price of 60 fails. Any other charge type is
		/// refused.
		/// </summary>
		protected bool CanBuy(ChargeType charge_type, int charge_price)
		{
			switch (charge_type)
			{
				case ChargeType.IAP:
					return true;
				case ChargeType.Crystal:
					return BagSystem.Instance.Crystal >= charge_price;
				case ChargeType.Coin:
					return BagSystem.Instance.Gold >= charge_price;
			}
			return false;
		}

		/// <summary>
		/// Checks affordability before asking the player. On yes, it sends RequestStoreBuyItem with
		/// its own retry rules and a blank retry heading. Each time the failure-retry handler is
		/// consulted, it also logs an analytics error event. A short balance shows an error naming
		/// the currency instead of the dialog.
		/// </summary>
		public void BuyProduct(StoreProduct product)
		{
            if (product == null)
            {
                Debug.LogError("Purchase item doesn't exist");
                return;
            }
            // Uses the plural currency word when the price is above 1.
            string charge_type_string = GetChargeTypeString(product.ChargeType, product.ChargePrice > 1);
            
            if (CanBuy(product.ChargeType, product.ChargePrice))
			{
                MessageBoxComponent.MessageButtonIconType buttonIconType = MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_CRYSTAL;
                if (product.ChargeType == ChargeType.Coin)
                {
                    buttonIconType = MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_GOLD;
                }
				UIUtility.ShowStoreYesNoPage(product.Name, string.Empty, "StoreItemsContent", 
                                             MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_QUESTION, 
				                             delegate() {
					ServerConnection connection = ServerConnection.CreateServerConnectionUI(new RequestStoreBuyItem(product.StoreItemID), null);
					if (null != connection)
					{
						// This counter lives in the closure, so each confirmed purchase starts its
						// own count, and the third timeout stops retrying.
						int retry_counter = 0;
						connection.CanConnectionFailedRetryHandler = delegate(int errorID){
							if (product != null)
							{
								AnalyticsManager.SendPurchaseFailedEvent(product.StoreItemID.ToString(), AnalyticsManager.PurchasFailedError);
							}

                            return errorID <= 0;
						};
						connection.CanTimeOutRetryHandler = delegate() {
							retry_counter ++;
							return (retry_counter < 3);
						};
						connection.UpdateRetryConnectionMessageHandler = delegate(int errorID, string errorMessage, ref ServerConnection.MessageBoxOption messageboxOption) {
                            messageboxOption.heading = string.Empty;
						};
						connection.ConnectionSucceededHandler = delegate(ServerRepliedPacketGroup packetGroup) {
							if (packetGroup.Contains<ReplyStoreBuyItem>())
							{
								ReplyStoreBuyItem res = packetGroup.ReplyPacket<ReplyStoreBuyItem>();
                                this.ShowPurchaseSucceededMessageBox(res, null);
								if(product != null)
								{
									int itemID = product.StoreItemID;
                                    string chargeType = product.ChargeType.ToString();
                                    string chargePrice = product.ChargePrice.ToString();
								    AnalyticsManager.SendPurchaseMadeEvent(itemID.ToString(), chargeType, chargePrice, m_CurrentCurrencyType);
								}
							}
						};
					}
				}, null, product.ChargePrice.ToString(), buttonIconType,
				delegate(MessageBoxComponent messageBoxComponent) {
					if (messageBoxComponent != null)
					{
						GameObject messageBoxContentObject = messageBoxComponent.GetContentGameObject();
						if (messageBoxContentObject != null)
						{
							StoreItemsContentView content = messageBoxContentObject.GetComponent<StoreItemsContentView>();
							if (content != null)
							{
								content.Init(product);
							}
						}
					}
				});
			}
			else
			{
                if (product != null)
                {
                    AnalyticsManager.SendPurchaseFailedEvent(product.StoreItemID.ToString(), AnalyticsManager.PurchasFailedNotEnoughResource);
                }
                UIUtility.ShowOKPage("id_shop_page_iap_purchase_title", 
					string.Format(SSLocalization.Instance.GetString("id_restore_stamina_failded_content"), charge_type_string), null, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_ERROR);
			}
		}

		/// <summary>
		/// Picks the singular or plural localized currency name. IAP and any other type give an
		/// empty string.
		/// </summary>
		private string GetChargeTypeString(ChargeType type, bool multiple)
		{
            string result = string.Empty;
			switch (type)
			{
				case ChargeType.Coin:
					if(multiple)
						result = SSLocalization.Instance.GetString("CURRENCY_COINS");
					else
						result = SSLocalization.Instance.GetString("CURRENCY_COIN");
					break;
				case ChargeType.Crystal:
                    if (multiple)
                        result = SSLocalization.Instance.GetString("CURRENCY_CRYSTALS");
                    else
                        result = SSLocalization.Instance.GetString("CURRENCY_CRYSTAL");
					break;
			}
            return result;
		}

		/// <summary>
		/// Cost is the unit price times quantity, so a default 5 crystals for 3 recoveries costs
		/// 15. Without a product, it charges crystals at DefaultStaminaCost and uses the stamina
		/// title key. Unlike BuyBagSlot, the balance is checked only after the player confirms.
		/// </summary>
		public void BuyStamina(StoreProduct product, MessageBoxComponent.HandleOKEvent OnPurchaseSucceed, int quantity)
		{
			ChargeType charge_type = product != null ? product.ChargeType : ChargeType.Crystal;
			int cost = product != null ? product.ChargePrice : DefaultStaminaCost;
			cost *= quantity;
			string charge_type_string = GetChargeTypeString(charge_type, cost > 1);
            string title = product != null ? product.Name : "id_restore_stamina_title";

            MessageBoxComponent.MessageButtonIconType buttonIconType = MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_CRYSTAL;
            if (charge_type == ChargeType.Coin)
            {
                buttonIconType = MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_GOLD;
            }
			
			UIUtility.ShowStoreYesNoPage(title, string.Empty, "StaminabuyContent", 
                                         MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_QUESTION, 
			                             delegate() {
				// Checked when yes is pressed, so it uses the balance current at that moment.
				if (CanBuy(charge_type, cost))
				{
					ServerConnection connection = ServerConnection.CreateServerConnectionUI(new RequestStaminaRecover(quantity), null);
					if (null != connection)
					{
						int retry_counter = 0;
						connection.CanConnectionFailedRetryHandler = delegate(int errorID){
                            return errorID <= 0;
						};
						connection.CanTimeOutRetryHandler = delegate() {
							retry_counter ++;
							return (retry_counter < 3);
						};
						connection.UpdateRetryConnectionMessageHandler = delegate(int errorID, string errorMessage, ref ServerConnection.MessageBoxOption messageboxOption) {
                            messageboxOption.heading = string.Empty;
						};
						// The recovered amount shown is MaxStamina times quantity, so a maximum of
						// 60 bought twice shows 120.
						connection.ConnectionSucceededHandler = delegate(ServerRepliedPacketGroup packetGroup) {
							UIUtility.ShowOKPage("id_stamina_has_purchased_title",
								string.Format(SSLocalization.Instance.GetString("id_stamina_has_recovered_content"), PlayerSystem.Instance.MaxStamina * quantity),
								OnPurchaseSucceed,
								MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_REWARD);
						};
					}
				}
				else
				{
					UIUtility.ShowOKPage("id_restore_stamina_failded_title", 
						string.Format(SSLocalization.Instance.GetString("id_restore_stamina_failded_content"), charge_type_string), null, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_ERROR);
				}
			}, null, cost.ToString(), buttonIconType,
				delegate(MessageBoxComponent messageBoxComponent) {
					messageBoxComponent.SetFrameType(MessageBoxComponent.FrameType.FRAME_TYPE_GENERAL);
					GameObject messageBoxContentObject = messageBoxComponent.GetContentGameObject();
					if (messageBoxContentObject != null)
					{
						TextModifyComponent content = messageBoxContentObject.GetComponent<TextModifyComponent>();
						if (content != null)
						{
							// Fills in the stamina amount, total cost and currency word, in that
							// order.
							content.SetText(string.Format(SSLocalization.Instance.GetString("id_restore_stamina_content"), PlayerSystem.Instance.MaxStamina * quantity, cost, charge_type_string));
						}
					}
				});
		}

        /// <summary>
        /// Uses the same fallback as BuyStamina but with DefaultBagCost and the bag title key. The
        /// balance is checked before the dialog opens, and a short balance shows an error instead.
        /// </summary>
        public void BuyBagSlot(StoreProduct product)
        {
            int cost = product != null ? product.ChargePrice : DefaultBagCost;
            ChargeType charge_type = product != null ? product.ChargeType : ChargeType.Crystal;
            string charge_type_string = GetChargeTypeString(charge_type, cost > 1);
            string title = product != null ? product.Name : "id_expand_bag_title";

            if (CanBuy(charge_type, cost))
            {
                MessageBoxComponent.MessageButtonIconType buttonIconType = MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_CRYSTAL;
                if (charge_type == ChargeType.Coin)
                {
                    buttonIconType = MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_GOLD;
                }

                UIUtility.ShowStoreYesNoPage(title, string.Empty, "BagbuyContent", MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_QUESTION, OnBuyBagSlotYes, null, cost.ToString(), buttonIconType, OnBuyBagSlotMessageBoxCreatedCallback);
            }
            else
            {
                UIUtility.ShowOKPage("id_expand_bag_failed_title", string.Format(SSLocalization.Instance.GetString("id_restore_stamina_failded_content"), charge_type_string), null, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_ERROR);
            }
        }

        /// <summary>
        /// Shows the current capacity, the capacity after expansion and the gain, so a capacity of
        /// 100 with a slot size of 20 shows 100, 120 and "+20".
        /// </summary>
        private void OnBuyBagSlotMessageBoxCreatedCallback(MessageBoxComponent messageBoxComponent)
        {
            messageBoxComponent.SetFrameType(MessageBoxComponent.FrameType.FRAME_TYPE_GENERAL);
            GameObject messageBoxContentObject = messageBoxComponent.GetContentGameObject();
            if (messageBoxContentObject != null)
            {
                TextModifyComponent content = messageBoxContentObject.GetComponent<TextModifyComponent>();
                if (content != null)
                {
                    content.SetText(BagSystem.Instance.CurrentBagCapacity.ToString(), (BagSystem.Instance.CurrentBagCapacity + BagSystem.Instance.BagInfoObject.BagSlotSize).ToString(), "+" + BagSystem.Instance.BagInfoObject.BagSlotSize);
                }
            }
        }

        /// <summary>
        /// Sends RequestBagExpand with no arguments. Its retry rules match the other currency
        /// purchases: error ids above zero stop retrying, and so does the third timeout.
        /// </summary>
        private void OnBuyBagSlotYes()
        {
            ServerConnection connection = ServerConnection.CreateServerConnectionUI(new RequestBagExpand(), null);
            if (null != connection)
            {
                int retry_counter = 0;
                connection.CanConnectionFailedRetryHandler = delegate(int errorID)
                {
                    return errorID <= 0;
                };
                connection.CanTimeOutRetryHandler = delegate()
                {
                    retry_counter++;
                    return (retry_counter < 3);
                };
                connection.UpdateRetryConnectionMessageHandler = delegate(int errorID, string errorMessage, ref ServerConnection.MessageBoxOption messageboxOption)
                {
                    messageboxOption.heading = string.Empty;
                };
                connection.ConnectionSucceededHandler = delegate(ServerRepliedPacketGroup packetGroup)
                {
                    UIUtility.ShowOKPage("id_bag_increased_title", string.Format(SSLocalization.Instance.GetString("id_bag_increased_content"), BagSystem.Instance.CurrentBagCapacity), null, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_REWARD);
                };
            }
        }

		#endregion

        #region Store Item Dirty Method

        /// <summary>
        /// Offsets gacha ids by BASE_GACHA_ID so they share one map with store items without
        /// clashing. Gacha 7 is stored under 268435463.
        /// </summary>
        public void UpdateGachaItemShownTime(int id)
        {
            UpdateStoreItemShownTime(BASE_GACHA_ID + id);
        }

        /// <summary>
        /// Records the current server time as the last shown time, flags a redraw and saves the
        /// whole map to PlayerPrefs at once.
        /// </summary>
        public void UpdateStoreItemShownTime(int id)
        {
            m_LastShownTimeMap[id] = ServerTimeSystem.CurrentServerTime;
            this.IsStoreItemsDirty = true;
            string timeString = JsonConvert.SerializeObject(m_LastShownTimeMap);
            PlayerPrefs.SetString(STORE_ITEM_NEW_KEY, timeString);
            PlayerPrefs.Save();
        }

		/// <summary>
		/// Starts a new 24-hour cooldown only when the previous one has ended, so repeated calls
		/// inside the window keep the first end time.
		/// </summary>
		public void UpdateNotificationEffectShownTime()
		{
			//Only when last time is out of time, update the cache time.
			if(this.ShouldShowNotificationEffect)
			{
				//Update cache time
                m_NextShownNotificationTime = ServerTimeSystem.CurrentServerTime.AddHours(m_NotificationCDTime);

                PlayerPrefs.SetString(STORE_NOTIFICATION_KEY, m_NextShownNotificationTime.ToString());
                PlayerPrefs.Save();
			}
		}

        /// <summary>
        /// Uses the same offset as UpdateGachaItemShownTime, so the keys written there match the
        /// ones read here.
        /// </summary>
        public bool IsGachaItemNew(int id, ProductSchedule schedule)
        {
            return IsStoreItemNew(BASE_GACHA_ID + id, schedule);
        }

        /// <summary>
        /// An item counts as new when it was never shown, or when schedule.IsInSchedule rejects its
        /// stored time. A null schedule, or a map not yet loaded, gives false.
        /// </summary>
        public bool IsStoreItemNew(int id, ProductSchedule schedule)
        {
            if (schedule == null || m_LastShownTimeMap == null) return false;
            return !m_LastShownTimeMap.ContainsKey(id) || !schedule.IsInSchedule(m_LastShownTimeMap[id]);
        }

        /// <summary>
        /// Maps content type codes 25, 26 and 28 to reward types 5, 2 and 1, and any other code to
        /// 0. UpdateStoreItems queues preloads with these codes for material, equipment and new
        /// hero content.
        /// </summary>
        public int GetRewardTypeFromContentType(int type)
        {
            int result = 0;
            switch (type)
            {
                case 25:
                    result = 5;
                    break;
                case 26:
                    result = 2;
                    break;
                case 28:
                    result = 1;
                    break;
            }
            return result;
        }

        #endregion
    }
}
