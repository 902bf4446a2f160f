/*
 * Wraps the Amazon in-app purchasing plugin behind the SGPayment interface: public methods send
 * asynchronous requests to the AmazonIapV2Impl singleton, and the listeners registered in Init
 * receive the replies and convert them into ReceiptData or SGProductData for the caller's
 * callbacks. A purchase is chained: a user-data request runs first, and its reply starts the
 * purchase of the SKU stored in identifier. The product-list and restore callbacks are one-shot
 * and are cleared after use, while receipt_id holds the last successful purchase for Consume.
 */
using System;
using System.Collections.Generic;
using com.amazon.device.iap.cpt;

public class AmazonPayment : SGPayment
{
    #region instance members
    List<ReceiptData> restore_list;
    Action<List<SGProductData>> ReceivedProductList;
    public Action<ReceiptData> PurchaseSuccess;
    public Action<string> PurchaseFail;
    public Action<string> PurchaseCancel;
    public Action<List<ReceiptData>> ReceiveRestoreList;
    string receipt_id;
    string identifier;
    #endregion
    
    #region public methods
    /// <summary>
    /// Responses to every later request arrive only through these four handlers, so Init has to run
    /// before the other methods.
    /// </summary>
    public void Init(string[] productIdentifiers, string rsa){
        base.Init(productIdentifiers, rsa);
        restore_list = new List<ReceiptData>();
        AmazonIapV2Impl.Instance.AddPurchaseResponseListener(PurchaseResponseListener);
        AmazonIapV2Impl.Instance.AddGetProductDataResponseListener(GetProductDataResponseListener);
        AmazonIapV2Impl.Instance.AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseListener);
        AmazonIapV2Impl.Instance.AddGetUserDataResponseListener(GetUserDataResponseListener);
    }
    /// <summary>
    /// The callback is stored rather than called here; GetProductDataResponseListener invokes it
    /// when the store replies.
    /// </summary>
    public void LoadProduct(Action<List<SGProductData>> ReceivedProductList){
        List<string> skus = new List<string>();
        foreach(string sku in productIdentifiers){
            skus.Add(sku);
        }
        this.ReceivedProductList = ReceivedProductList;
        RequestOutput getProductDataRequestId = AmazonIapV2Impl.Instance.GetProductData(new SkusInput { Skus = skus});		
    }
    public void GetUserData(){
        RequestOutput getUserDataRequestId = AmazonIapV2Impl.Instance.GetUserData();
    }
    /// <summary>
    /// Only the SKU is saved here; the purchase itself is sent from GetUserDataResponseListener
    /// once user data comes back.
    /// </summary>
    public void PurchaseProduct(string identifier){
        this.identifier = identifier;
        GetUserData();
    }
    public void GetReceipts(Action<List<ReceiptData>> callback){
        // Reset = true asks the store for purchase updates from the beginning rather than since
        // the previous request.
        RequestOutput getPurchaseUpdatesRequestId = AmazonIapV2Impl.Instance.GetPurchaseUpdates(new ResetInput{Reset = true});
        ReceiveRestoreList = callback;
    }
    /// <summary>
    /// The identifier argument is unused; fulfillment is reported for the receipt ID saved by the
    /// most recent successful purchase response.
    /// </summary>
    public virtual void Consume(string identifier){
        NotifyFulfillmentInput input = new NotifyFulfillmentInput();
        input.ReceiptId = receipt_id;
        input.FulfillmentResult = "FULFILLED";
        AmazonIapV2Impl.Instance.NotifyFulfillment(input);
    }
    #endregion

    #region private methods
    void __Purchase(string identifier){
        RequestOutput purchaseRequestId = AmazonIapV2Impl.Instance.Purchase(new SkuInput { Sku = identifier });
    }
    #endregion
    #region callback

    void GetUserDataResponseListener(GetUserDataResponse args)
    {
        // A null identifier means no purchase is pending, as with a direct GetUserData call, so
        // nothing is bought.
        if(this.identifier != null){
            __Purchase(this.identifier);    
        }
    }

    void PurchaseResponseListener(PurchaseResponse args)
    {
        // Clearing the pending SKU first means a later user-data reply cannot start the same
        // purchase again.
        identifier = null;
        // Any status other than SUCCESSFUL is passed as its raw string to PurchaseFailed.
        if(args.Status != "SUCCESSFUL"){
            PurchaseFailed(args.Status);
            return;
        }

        ReceiptData data = new ReceiptData();
        data.Set(args.PurchaseReceipt.ReceiptId, args.AmazonUserData.UserId);
        receipt_id = args.PurchaseReceipt.ReceiptId;
        PurchaseSuccess(data);
        
    }

    void GetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponse args)
    {
        string RequestId = args.RequestId;
        string UserId = args.AmazonUserData.UserId;
        string Marketplace = args.AmazonUserData.Marketplace;
        List<PurchaseReceipt> Receipts = args.Receipts;
        string Status = args.Status;
        bool HasMore = args.HasMore;
        // A new list is built for each reply, so only the receipts in this response reach the
        // callback.
        restore_list = new List<ReceiptData>();
        foreach(PurchaseReceipt item in Receipts){
            ReceiptData data = new ReceiptData();
            data.receipt = item.ReceiptId;
            data.sku = item.Sku;
            // The user ID goes into the signature field.
            data.signature = UserId;
            
            restore_list.Add(data);
        }
        
        ReceiveRestoreList(restore_list);
        // Cleared so the callback runs once per GetReceipts call.
        ReceiveRestoreList = null;
    }

    void GetProductDataResponseListener(GetProductDataResponse args)
    {
        Dictionary<string, ProductData> productDataMap = args.ProductDataMap;
        List<SGProductData> list_product = new List<SGProductData>();
        
        foreach(string key in productDataMap.Keys) {
            ProductData value = productDataMap[key];
            string sku = value.Sku;
            string productType = value.ProductType;
            string price = value.Price;
            string title = value.Title;
            string description = value.Description;
            string smallIconUrl = value.SmallIconUrl;
            
            // Only the title, price and description are copied into the result; the other values
            // read above are not stored.
            SGProductData data = new SGProductData();
            data.title = value.Title;
            data.price = value.Price;
            data.description = value.Description;
            list_product.Add(data);
        }
        ReceivedProductList(list_product);
        ReceivedProductList = null;
    }
    #endregion
}
