// Stand-in for Amazon's In-App Purchasing v2 plug-in (com.amazon.device.iap.cpt); no store here, so nothing is bought.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.amazon.device.iap.cpt
{
	/// <summary>
	/// Answers on the next frame, as the store would later, through the listener last added for
	/// each response (Init adds one of each; a later Init replaces them). A purchase fails unless a
	/// test set succeedNextPurchaseForTest; product data and purchase updates are always empty.
	/// </summary>
	public class AmazonIapV2Impl
	{
		/// <summary>Test-only: the next Purchase succeeds once, then this goes back to false.</summary>
		public static bool succeedNextPurchaseForTest;

		static readonly AmazonIapV2Impl instance = new AmazonIapV2Impl();

		public static AmazonIapV2Impl Instance
		{
			get { return instance; }
		}

		Action<PurchaseResponse> purchaseListener;
		Action<GetProductDataResponse> productDataListener;
		Action<GetPurchaseUpdatesResponse> purchaseUpdatesListener;
		Action<GetUserDataResponse> userDataListener;
		AmazonIapV2Pump pump;
		int requests;

		RequestOutput Next()
		{
			requests++;
			return new RequestOutput { RequestId = "test-request-" + requests };
		}

		void Post<T>(Action<T> listener, T response)
		{
			if (listener == null)
			{
				return;
			}
			if (pump == null)
			{
				GameObject go = new GameObject("AmazonIapV2");
				UnityEngine.Object.DontDestroyOnLoad(go);
				pump = go.AddComponent<AmazonIapV2Pump>();
			}
			pump.pending.Add(() => listener(response));
		}

		AmazonUserData User()
		{
			return new AmazonUserData { UserId = "test-amazon-user", Marketplace = "JP" };
		}

		public void AddPurchaseResponseListener(Action<PurchaseResponse> listener)
		{
			purchaseListener = listener;
		}

		public void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener)
		{
			productDataListener = listener;
		}

		public void AddGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener)
		{
			purchaseUpdatesListener = listener;
		}

		public void AddGetUserDataResponseListener(Action<GetUserDataResponse> listener)
		{
			userDataListener = listener;
		}

		public RequestOutput GetProductData(SkusInput input)
		{
			Debug.Log("AmazonIap: GetProductData " + input.Skus.Count + " skus");
			Post(productDataListener, new GetProductDataResponse { ProductDataMap = new Dictionary<string, ProductData>() });
			return Next();
		}

		public RequestOutput GetUserData()
		{
			// The response carries nothing, not even a request id or status, whereas the plug-in's
			// user data answer holds the user's id and marketplace.
			Post(userDataListener, new GetUserDataResponse());
			return Next();
		}

		public RequestOutput Purchase(SkuInput input)
		{
			RequestOutput output = Next();
			Debug.Log("AmazonIap: Purchase " + input.Sku);
			PurchaseResponse response = new PurchaseResponse { AmazonUserData = User(), Status = "NOT_SUPPORTED" };
			if (succeedNextPurchaseForTest)
			{
				succeedNextPurchaseForTest = false;
				response.Status = "SUCCESSFUL";
				response.PurchaseReceipt = new PurchaseReceipt { ReceiptId = "test-receipt-" + requests, Sku = input.Sku };
			}
			Post(purchaseListener, response);
			return output;
		}

		public RequestOutput GetPurchaseUpdates(ResetInput input)
		{
			RequestOutput output = Next();
			Post(purchaseUpdatesListener, new GetPurchaseUpdatesResponse {
				RequestId = output.RequestId, AmazonUserData = User(), Status = "SUCCESSFUL",
				Receipts = new List<PurchaseReceipt>(), HasMore = false });
			return output;
		}

		public void NotifyFulfillment(NotifyFulfillmentInput input)
		{
			// Only logged here: no store is told about the receipt, unlike the plug-in, which
			// reports the fulfillment result to Amazon.
			Debug.Log("AmazonIap: NotifyFulfillment " + input.ReceiptId + " " + input.FulfillmentResult);
		}
	}

	/// <summary>Delivers the queued responses in its Update.</summary>
	class AmazonIapV2Pump : MonoBehaviour
	{
		internal readonly List<Action> pending = new List<Action>();

		void Update()
		{
			List<Action> now = new List<Action>(pending);
			pending.Clear();
			foreach (Action a in now)
			{
				a();
			}
		}
	}

	public class RequestOutput
	{
		public string RequestId;
	}

	public class SkusInput
	{
		public List<string> Skus;
	}

	public class SkuInput
	{
		public string Sku;
	}

	public class ResetInput
	{
		public bool Reset;
	}

	public class NotifyFulfillmentInput
	{
		public string ReceiptId;
		public string FulfillmentResult;
	}

	public class AmazonUserData
	{
		public string UserId;
		public string Marketplace;
	}

	public class PurchaseReceipt
	{
		public string ReceiptId;
		public string Sku;
	}

	public class GetUserDataResponse
	{
	}

	public class PurchaseResponse
	{
		public string Status;
		public PurchaseReceipt PurchaseReceipt;
		public AmazonUserData AmazonUserData;
	}

	public class GetPurchaseUpdatesResponse
	{
		public string RequestId;
		public string Status;
		public bool HasMore;
		public AmazonUserData AmazonUserData;
		public List<PurchaseReceipt> Receipts;
	}

	public class GetProductDataResponse
	{
		public Dictionary<string, ProductData> ProductDataMap;
	}

	public class ProductData
	{
		public string Sku;
		public string ProductType;
		public string Price;
		public string Title;
		public string Description;
		public string SmallIconUrl;
	}
}
