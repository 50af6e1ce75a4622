// Stand-in for the Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager): not the
// vendor's code; nothing is ever paid. Answers come as the manager's events on a later frame:
// billing is supported, queries list the asked SKUs by id only, purchases fail "unpaid", and only
// purchases a test adds are owned.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class GooglePurchase
{
	internal GooglePurchase(string productId, string orderId)
	{
		this.productId = productId;
		this.orderId = orderId;
		originalJson = JsonConvert.SerializeObject(new Dictionary<string, object>
		{
			{ "orderId", orderId }, { "productId", productId }, { "purchaseState", 0 }, { "purchaseToken", "token." + orderId },
		});
	}

	public string orderId { get; private set; }
	public string productId { get; private set; }
	public string originalJson { get; private set; }
}

public class GoogleSkuInfo
{
	internal GoogleSkuInfo(string productId)
	{
		this.productId = productId;
		title = price = description = string.Empty;
	}

	public string title { get; private set; }
	public string price { get; private set; }
	public string description { get; private set; }
	public string productId { get; private set; }
	public long priceAmountMicros { get; }
}

public class GoogleIABManager
{
	// Raised only by the stand-in's unpaid answers; the others have no Play Store behind them.
#pragma warning disable 67
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore 67

	internal static void RaiseBillingSupported()
	{
		if (null != billingSupportedEvent)
		{
			billingSupportedEvent();
		}
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (null != queryInventorySucceededEvent)
		{
			queryInventorySucceededEvent(purchases, skus);
		}
	}

	internal static void RaisePurchaseFailed(string error, int code)
	{
		if (null != purchaseFailedEvent)
		{
			purchaseFailedEvent(error, code);
		}
	}

	internal static void RaiseConsumeSucceeded(GooglePurchase purchase)
	{
		if (null != consumePurchaseSucceededEvent)
		{
			consumePurchaseSucceededEvent(purchase);
		}
	}

	internal static void RaiseConsumeFailed(string error)
	{
		if (null != consumePurchaseFailedEvent)
		{
			consumePurchaseFailedEvent(error);
		}
	}
}

public static class GoogleIAB
{
	// The response code of a purchase that fails unpaid (Play's "error").
	private const int UnpaidResponseCode = 6;

	private static readonly Queue<KeyValuePair<int, Action>> m_Pending = new Queue<KeyValuePair<int, Action>>();
	private static readonly List<GooglePurchase> m_Owned = new List<GooglePurchase>();
	private static GoogleIABDriver m_Driver;

	static GoogleIAB()
	{
		EngineLoop.OnReset += Reset;
	}

	public static void init(string publicKey)
	{
		Post(GoogleIABManager.RaiseBillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		string[] asked = null == skus ? new string[0] : (string[])skus.Clone();
		Post(() =>
		{
			List<GooglePurchase> purchases = m_Owned.FindAll(p => Array.IndexOf(asked, p.productId) >= 0);
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			foreach (string sku in asked)
			{
				infos.Add(new GoogleSkuInfo(sku));
			}

			GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos);
		});
	}

	public static void purchaseProduct(string sku)
	{
		Post(() => GoogleIABManager.RaisePurchaseFailed("unpaid", UnpaidResponseCode));
	}

	public static void consumeProduct(string sku)
	{
		Post(() =>
		{
			GooglePurchase purchase = m_Owned.Find(p => p.productId == sku);
			if (null == purchase)
			{
				GoogleIABManager.RaiseConsumeFailed("Item not owned: " + sku);
				return;
			}

			m_Owned.Remove(purchase);
			GoogleIABManager.RaiseConsumeSucceeded(purchase);
		});
	}

	/// <summary>Test hook: makes the SKU owned, as if bought earlier; queryInventory then lists it.</summary>
	public static GooglePurchase AddOwnedPurchaseForTest(string sku, string orderId)
	{
		GooglePurchase purchase = new GooglePurchase(sku, orderId);
		m_Owned.Add(purchase);
		return purchase;
	}

	private static void Post(Action action)
	{
		m_Pending.Enqueue(new KeyValuePair<int, Action>(Time.frameCount, action));
		if (null == m_Driver)
		{
			GameObject driver = new GameObject("[GoogleIAB]");
			UnityEngine.Object.DontDestroyOnLoad(driver);
			m_Driver = driver.AddComponent<GoogleIABDriver>();
		}
	}

	// Runs the answers posted before this frame; those posted in this frame wait for the next one.
	internal static void RunPending()
	{
		while (m_Pending.Count > 0 && m_Pending.Peek().Key < Time.frameCount)
		{
			m_Pending.Dequeue().Value();
		}
	}

	private static void Reset()
	{
		m_Pending.Clear();
		m_Owned.Clear();
		m_Driver = null;
	}
}

internal class GoogleIABDriver : MonoBehaviour
{
	private void Update()
	{
		GoogleIAB.RunPending();
	}
}
