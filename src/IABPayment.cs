/*
 * Connects the payment base to Google Play billing: Init starts the billing service and routes the
 * listener's events into this class, whose results reach the base callbacks. restore_list caches
 * the receipts from the last inventory query, and null means it must be queried again. GetReceipts
 * either answers from the cache or queries inventory and waits for QueryInventorySucceeded, which
 * fills the cache and fires the pending callback once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class IABPayment : SGPayment
{
	private List<ReceiptData> restore_list = new List<ReceiptData>();
	private string _payload;
	
	public GoogleIABEventListener listener;
	public Action RestorePayment;
	public Action<List<ReceiptData>> QueryInventoryCallback;
	
	public override void Init(string[] productIdentifiers, string rsa)
	{
		base.Init(productIdentifiers, rsa);
		
		GoogleIAB.unbindService();
		
		Debug.Log (productIdentifiers);
		GoogleIAB.init( rsa );
		GoogleIAB.setAutoVerifySignatures(true);
		GoogleIAB.enableLogging(true);
		
		// listener must be assigned before Init, since its handlers are set here.
		listener.UnableBuyItem = UnableBuyItem;
		listener.QueryInventorySucceeded = QueryInventorySucceeded;
		listener.PurchaseSuccessful = PurchaseSuccessful;
		listener.PurchaseCancelled = PurchaseCancelled;
		listener.PurchaseFailed = PurchaseFailed;
		listener.ConsumeSuccessful = ConsumeSuccessful;
	}
	
	public void LoadProduct(Action<List<SGProductData>> ReceivedProductList)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("shop_payment_items/index"),
		(
			int result, IDictionary res) =>
		{
			Debug.Log ("receive list");
			List<SGProductData> list = new List<SGProductData>();

			IDictionary products = (IDictionary)res["products"];
			foreach(string key in products.Keys)
			{
				IDictionary pd = (IDictionary)products[key];
				SGProductData data = new SGProductData();
				data.SetProduct(key, pd);
				list.Add (data);
			}

			Debug.Log ("received list");
			ReceivedProductList(list);
		}
		,(
			int result)=>{LoadProduct(ReceivedProductList);}
		,true);
	}
	
	private void QueryInventorySucceeded( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		restore_list = new List<ReceiptData> ();
		Debug.Log ("restore!!");
		foreach( GooglePurchase p in purchases )
		{
			Debug.Log ("restore"+p.signature);
			ReceiptData data = new ReceiptData();
			data.Set(p.originalJson, p.signature);
			restore_list.Add (data);
		}
		Debug.Log ("restore!!");
		if(QueryInventoryCallback!=null)
		{
			QueryInventoryCallback(restore_list);
			// Cleared so the callback fires only for the query that set it.
			QueryInventoryCallback = null;
		}
		
	}
	
	public void GetReceipts(Action<List<ReceiptData>> callback)
	{
		if(restore_list==null)
		{
			QueryInventoryCallback = callback;
			GoogleIAB.queryInventory(productIdentifiers);
		}
		else
			callback(restore_list);
	}
	
	public void UnableBuyItem()
	{
		Debug.Log (productIdentifiers);
		// The query result arrives in QueryInventorySucceeded, which rebuilds restore_list.
		GoogleIAB.queryInventory(productIdentifiers);
	}
	
	public override void RestoreRefresh()
	{
		// Null makes the next GetReceipts call query the store again.
		restore_list = null;
	}
	
	
	public void PurchaseProduct(string identifier)
	{
		RestoreRefresh();
		Guid g = Guid.NewGuid();
		// Format N gives 32 hex digits without hyphens; the first 8 become the purchase payload.
		_payload = g.ToString("N").Substring(0,8);
		GoogleIAB.purchaseProduct(identifier, _payload);
	}
	
	public override void Consume(string identifier)
	{
		GoogleIAB.consumeProduct(identifier);
	}
	
	private void PurchaseSuccessful (GooglePurchase purchase)
	{
		ReceiptData data = new ReceiptData();
		data.Set(purchase.originalJson, purchase.signature);			
		PurchaseSuccess(data);
	}
	
	// consume successful
	void ConsumeSuccessful( GooglePurchase purchase )
	{
		if(ConsumeSuccess != null)
		{
			ConsumeSuccess();	
		}
	}
}
