// Stand-in for Prime31's Google IAB plug-in (GoogleIAB, GooglePurchase, GoogleSkuInfo); no store here, so nothing is bought.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Answers on the next frame, as the store would later, through every live GoogleIABEventListener.
/// A purchase fails unless a test set succeedNextPurchaseForTest; the inventory is always empty, and
/// only a purchase made through that switch can be consumed.
/// </summary>
public static class GoogleIAB
{
	/// <summary>Test-only: the next purchaseProduct succeeds once, then this goes back to false.</summary>
	public static bool succeedNextPurchaseForTest;

	static bool logging;
	static int orders;
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	static void Log(string message)
	{
		if (logging)
		{
			Debug.Log("GoogleIAB: " + message);
		}
	}

	static void Raise(Action<GoogleIABEventListener> ev)
	{
		foreach (GoogleIABEventListener l in GoogleIABEventListener.Live())
		{
			l.Post(ev);
		}
	}

	public static void init(string publicKey)
	{
		Log("init");
	}

	public static void unbindService()
	{
		Log("unbindService");
	}

	public static void setAutoVerifySignatures(bool verify)
	{
		Log("setAutoVerifySignatures " + verify);
	}

	public static void enableLogging(bool enable)
	{
		logging = enable;
	}

	public static void queryInventory(string[] skus)
	{
		Log("queryInventory " + (skus == null ? 0 : skus.Length) + " skus");
		Raise(l =>
		{
			if (l.QueryInventorySucceeded != null)
			{
				l.QueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
			}
		});
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		Log("purchaseProduct " + sku);
		if (!succeedNextPurchaseForTest)
		{
			Raise(l =>
			{
				if (l.PurchaseFailed != null)
				{
					l.PurchaseFailed("Google Play billing is not available");
				}
			});
			return;
		}
		succeedNextPurchaseForTest = false;
		orders++;
		GooglePurchase p = new GooglePurchase();
		p.productId = sku;
		p.purchaseToken = "test-token-" + orders;
		p.signature = "test-signature-" + orders;
		p.originalJson = MiniJSON.Json.Serialize(new Dictionary<string, object> {
			{ "orderId", "TEST.0000-" + orders }, { "productId", sku }, { "purchaseState", 0 },
			{ "developerPayload", developerPayload }, { "purchaseToken", p.purchaseToken } });
		owned.Add(p);
		Raise(l =>
		{
			if (l.PurchaseSuccessful != null)
			{
				l.PurchaseSuccessful(p);
			}
		});
	}

	public static void consumeProduct(string sku)
	{
		Log("consumeProduct " + sku);
		GooglePurchase p = owned.Find(x => x.productId == sku);
		if (p == null)
		{
			return;
		}
		owned.Remove(p);
		Raise(l =>
		{
			if (l.ConsumeSuccessful != null)
			{
				l.ConsumeSuccessful(p);
			}
		});
	}
}

public class GooglePurchase
{
	public string productId;
	public string purchaseToken;
	public string signature;
	public string originalJson;
}

public class GoogleSkuInfo
{
	public string title;
	public string price;
	public string description;
	public string priceCurrencyCode;
}
