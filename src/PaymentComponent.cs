using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The one door to in-app billing for the login and the shop. It drives the store of the
/// platform (Google Play, or Amazon when Config says so) and has the game server check every
/// receipt before a purchase counts.
/// </summary>
public class PaymentComponent : SingletonMonoBehaviour<PaymentComponent>
{
	// Where a receipt is checked and its purchase credited, for new and restored purchases alike.
	private const string PAYMENT_URL = "shop_payment/execute";
	// Results of a purchase the store did not complete.
	private const int RESULT_FAIL = -1;
	private const int RESULT_CANCEL = -2;

	/// <summary>
	/// The store's public key, from the server's shop_payment/index.
	/// </summary>
	public string rsa;

	private SGPayment payment;
	private IABPayment iab;
	private AmazonPayment amazon;

	// Receipts the store still holds unconsumed, from the last GetReceipts or CheckRestore.
	private List<ReceiptData> pending = new List<ReceiptData>();
	// Receipts the server has accepted, to consume in RestoreSuccess.
	private List<ReceiptData> restored = new List<ReceiptData>();

	private string purchase_id;
	private NetworkManager.CompleteHandler purchase_callback;

	/// <summary>
	/// Sets the store up with the products the server knows and rsa, then calls onReady. Google
	/// Play is set up again on every call, with the current products and key; Amazon only once.
	/// </summary>
	public void Init(EventDelegate.Callback onReady)
	{
		string[] ids = __ProductIds();
		if (Config.Amazon())
		{
			if (amazon == null)
			{
				amazon = new AmazonPayment();
				amazon.Init(ids, rsa);
			}
			payment = amazon;
		}
		else
		{
			if (iab == null)
			{
				iab = new IABPayment();
				iab.listener = __Listener();
			}
			iab.Init(ids, rsa);
			payment = iab;
		}
		onReady();
	}

	/// <summary>
	/// The store's products, through the platform's product list.
	/// </summary>
	public void LoadProduct(Action<List<SGProductData>> callback)
	{
		if (__IsAmazon())
		{
			amazon.LoadProduct(callback);
		}
		else
		{
			iab.LoadProduct(callback);
		}
	}

	/// <summary>
	/// The purchases the store still holds unconsumed, as the store last reported them.
	/// </summary>
	public void GetReceipts(Action<List<ReceiptData>> callback)
	{
		Action<List<ReceiptData>> keep = (List<ReceiptData> receipts) => {
			pending = receipts != null ? receipts : new List<ReceiptData>();
			callback(pending);
		};

		if (__IsAmazon())
		{
			amazon.GetReceipts(keep);
		}
		else
		{
			iab.GetReceipts(keep);
		}
	}

	/// <summary>
	/// Like GetReceipts, but asks the store again first.
	/// </summary>
	public void CheckRestore(Action<List<ReceiptData>> callback)
	{
		payment.RestoreRefresh();
		GetReceipts(callback);
	}

	/// <summary>
	/// Sends the pending receipts to the server one after another. callback gets 0 and the last
	/// reply when all were accepted, or the failed result and null.
	/// </summary>
	public void RestoreReceipts(NetworkManager.CompleteHandler callback)
	{
		List<ReceiptData> receipts = new List<ReceiptData>(pending);
		__PostReceipts(receipts, 0, null, (int result, IDictionary data) => {
			if (result >= 0)
			{
				restored = receipts;
			}
			callback(result, data);
		});
	}

	/// <summary>
	/// Consumes in the store the purchases the server has accepted, so they are not restored
	/// again, then calls callback.
	/// </summary>
	public void RestoreSuccess(EventDelegate.Callback callback)
	{
		foreach (ReceiptData receipt in restored)
		{
			__Consume(__Sku(receipt));
		}
		restored = new List<ReceiptData>();
		pending = new List<ReceiptData>();
		payment.RestoreRefresh();
		callback();
	}

	/// <summary>
	/// Buys product_id. callback gets 0 and the server's reply only when the store sold it and the
	/// server accepted the receipt; a store failure gives -1, a cancel -2, and a refused receipt
	/// the server's result.
	/// </summary>
	public void PurchaseProduct(string product_id, NetworkManager.CompleteHandler callback)
	{
		purchase_id = product_id;
		purchase_callback = callback;

		payment.PurchaseSuccess = __OnPurchaseSuccess;
		payment.PurchaseFail = (string error) => {
			Debug.Log("purchase failed " + error);
			__EndPurchase(RESULT_FAIL, null);
		};
		payment.PurchaseCancel = (string error) => {
			Debug.Log("purchase cancelled " + error);
			__EndPurchase(RESULT_CANCEL, null);
		};

		if (__IsAmazon())
		{
			// AmazonPayment has its own callbacks beside the base ones.
			amazon.PurchaseSuccess = payment.PurchaseSuccess;
			amazon.PurchaseFail = payment.PurchaseFail;
			amazon.PurchaseCancel = payment.PurchaseCancel;
			amazon.PurchaseProduct(product_id);
		}
		else
		{
			iab.PurchaseProduct(product_id);
		}
	}

	/// <summary>
	/// Finishes purchases left unconsumed, e.g. after a purchase error: each is sent to the server
	/// and consumed, and callback gets 0 and the reply, or the failed result. With nothing left to
	/// finish, the wait the caller began is ended and callback is not called, so an error window
	/// that retries through here is not shown again.
	/// </summary>
	public void InvokeRestore(NetworkManager.CompleteHandler callback)
	{
		CheckRestore((List<ReceiptData> receipts) => {
			if (receipts.Count == 0)
			{
				SingletonMonoBehaviour<NetworkManager>.Instance.finish();
				return;
			}

			RestoreReceipts((int result, IDictionary data) => {
				if (result < 0)
				{
					callback(result, data);
					return;
				}
				RestoreSuccess(() => {
					callback(0, data);
				});
			});
		});
	}

	private void __OnPurchaseSuccess(ReceiptData receipt)
	{
		List<ReceiptData> receipts = new List<ReceiptData>();
		receipts.Add(receipt);
		__PostReceipts(receipts, 0, null, (int result, IDictionary data) => {
			if (result < 0)
			{
				__EndPurchase(result, null);
				return;
			}
			__Consume(purchase_id);
			__EndPurchase(0, data);
		});
	}

	/// <summary>
	/// Reports the purchase once; later store events for it are ignored.
	/// </summary>
	private void __EndPurchase(int result, IDictionary data)
	{
		NetworkManager.CompleteHandler callback = purchase_callback;
		purchase_callback = null;
		if (callback != null)
		{
			callback(result, data);
		}
	}

	/// <summary>
	/// Posts receipts[index] and the ones after it; done gets 0 and the last reply, or the first
	/// failed result and null.
	/// </summary>
	private void __PostReceipts(List<ReceiptData> receipts, int index, IDictionary last, NetworkManager.CompleteHandler done)
	{
		if (index >= receipts.Count)
		{
			done(0, last);
			return;
		}

		ReceiptData receipt = receipts[index];
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.GetSSLUrl(PAYMENT_URL), SGUtil.StringDictionary(
			"receipt", receipt.receipt,
			"signature", receipt.signature
		), (int result, IDictionary data) => {
			// The reply carries all user data, with the credited premium and monthly total.
			SingletonMonoBehaviour<DataManager>.Instance.SetAllData(data);
			SingletonMonoBehaviour<LayoutManager>.Instance.SetStatus();
			__PostReceipts(receipts, index + 1, data, done);
		}, (int result) => {
			done(result, null);
		});
	}

	private void __Consume(string sku)
	{
		if (__IsAmazon())
		{
			amazon.Consume(sku);
		}
		else
		{
			iab.Consume(sku);
		}
	}

	/// <summary>
	/// The product of a receipt: Amazon gives it; a Google Play receipt holds it as productId in
	/// its JSON.
	/// </summary>
	private string __Sku(ReceiptData receipt)
	{
		if (receipt.sku != null)
		{
			return receipt.sku;
		}
		IDictionary json = MiniJSON.Json.Deserialize(receipt.receipt) as IDictionary;
		return json["productId"].ToString();
	}

	/// <summary>
	/// The product ids of the server's product table, none before the shop has loaded it.
	/// </summary>
	private string[] __ProductIds()
	{
		List<string> ids = new List<string>();
		IDictionary products = SingletonMonoBehaviour<DataManager>.Instance.products;
		if (products != null)
		{
			foreach (object key in products.Keys)
			{
				ids.Add(key.ToString());
			}
		}
		return ids.ToArray();
	}

	private bool __IsAmazon()
	{
		return amazon != null && payment == amazon;
	}

	/// <summary>
	/// The Google Play listener lives on this object, where the store's events arrive.
	/// </summary>
	private GoogleIABEventListener __Listener()
	{
		GoogleIABEventListener listener = GetComponent<GoogleIABEventListener>();
		if (listener == null)
		{
			listener = gameObject.AddComponent<GoogleIABEventListener>();
		}
		return listener;
	}
}
