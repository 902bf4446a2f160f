/*
 * Builds the list of premium products the player can buy. It first fetches product metadata from
 * the server, then makes sure a birthday is on record and initialises the payment component. The
 * list is filled from the store's product list, merged with the server's per-product descriptions.
 * Once the list is built, unconsumed receipts are checked; if any exist they are restored before
 * the list is shown. A successful restore or purchase reruns the whole chain from GetProducts.
 * DataManager.products is the shared table that GetProducts writes and ProductListReceived reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Com.Game.Extension;
using Com.Game.Module;

public class ShopPaymentScene : ListSceneObject<LabelListProvider, LabelListData, LabelListItem>
{
    [SerializeField]
    GameObject rewardBtn;
    /// <summary>
    /// When true, ProductListReceived asks the payment component for unconsumed receipts before
    /// applying the list; nothing in this class changes it.
    /// </summary>
    private bool check_restore = true;

    void Awake()
    {
        this.is_back_btn = true;
        OnAwake();
    }
    
    void Start()
    {
        // False selects the real payment path in InitPayment and LoadProduct; true would fill the
        // list with generated placeholder rows instead.
        this.is_debug_only = false;
        
        this.bg_forward = SingletonMonoBehaviour<PrefabManager>.Instance.LoadTexture("shop.bg");
        // Init runs only after the product request succeeds; a failed request leaves the scene
        // through backScene.
        GetProducts(new EventDelegate.Callback(Init));
        
        // The reward button stays visible only for invite-enabled users.
        if(!SingletonMonoBehaviour<DataManager>.Instance.is_invite)
        {
            rewardBtn.SetActive(false);
        }

        OnStart();
    }

    private void GetProducts(EventDelegate.Callback callback)
    {
        // The SSL GET stores the rsa value on PaymentComponent first, then the product table if
        // present, then continues with the callback; on failure the scene goes back.
        SingletonMonoBehaviour<NetworkManager>.Instance.GET(
            Config.GetSSLUrl("shop_payment/index"), 
            delegate(int result, System.Collections.IDictionary data) {
                SingletonMonoBehaviour<PaymentComponent>.Instance.rsa = data["rsa"].ToString();
                if(data.Contains("products"))
                {
                    // Replaces the shared product table; ProductListReceived later looks up each
                    // store product here by its identifier.
                    SingletonMonoBehaviour<DataManager>.Instance.products = (System.Collections.IDictionary)data["products"];
                
                    foreach(string key in SingletonMonoBehaviour<DataManager>.Instance.products.Keys)
                    {
                        UnityEngine.Debug.Log(key);
                    }
                }
                        
                // The callback runs whether or not "products" was present, so a response without
                // it leaves the previous table in place.
                callback();
            },
            delegate(int result)
            {
                backScene();
            }
            , true);
    }
    
    private void Init()
    {
        // Payment setup waits until a birthday is recorded; otherwise the "Window" birthday form
        // is shown and OnCallback() continues once the form reports back.
        if(User.IsBirthDay())
        {
            InitPayment();
        }
        else
        {
            transform.FindGo("Window").SetActive(true);
            transform.Find<BirthDayComponent>("Window").OnCallback = new EventDelegate.Callback(OnCallback);
        }
    }
    
    private void OnCallback()
    {
        transform.FindGo("Window").SetActive(false);
        InitPayment();
    } 
    
    private void InitPayment()
    {
        if(this.is_debug_only)
        {
            LoadProduct();
        }
        else
        {
            // LoadProduct is passed as the completion callback, so products load only after the
            // payment component has finished initialising.
            SingletonMonoBehaviour<PaymentComponent>.Instance.Init(new EventDelegate.Callback(this.LoadProduct));
        }
    }
    
    private void LoadProduct()
    {
        this.provider.resetData();
        
        if(this.is_debug_only)
        {
            // Ten placeholder rows with prices 0, 1000, ..., 9000, and the same number is stored
            // in index; for example, i = 3 gives text "3000" and index 3000. Only the first row
            // has an empty rest.
            for(int i = 0; i < 10; i++)
            {
                LabelListData data = new LabelListData();
                data.text = (1000 * i).ToString();
                data.sub = "hoge";
                if(i == 0)
                {
                    data.rest = string.Empty;
                }
                else
                {
                    data.rest = "440個お得";
                }
                
                SGProductData product = new SGProductData();
                product.price = (1000 * i).ToString();
                
                data.tag = product;
                data.index = 1000 * i;
                
                this.provider.data_list.Add(data);
            }
            
            this.provider.onSelect = this.onSelect;
            // Apply is deferred by 0.1 seconds through Unity's Invoke rather than called directly.
            Invoke("Apply", 0.1f);
        }
        else
        {
            SingletonMonoBehaviour<PaymentComponent>.Instance.LoadProduct(ProductListReceived);
        }
    }
    
    private void Apply()
    {
        this.provider.apply();
    }
    
    private void ProductListReceived (System.Collections.Generic.List<SGProductData> productList)
    {
        // Closes the pending network state, then cleans the provider and builds one row per store
        // product.
        SingletonMonoBehaviour<NetworkManager>.Instance.finish();
        this.provider.clean();
        
        foreach(SGProductData p in productList)
        {
            LabelListData data = new LabelListData();
            data.text = p.title;
            // The sub text is the currency symbol followed by the price, e.g. "¥" and "120" give
            // "¥120".
            data.sub = p.currencySymbol + p.price;
            // Every store identifier must have an entry in DataManager.products; the row's rest
            // text comes from that entry's "desc" key and stays unset when the key is missing.
            System.Collections.IDictionary helper = (System.Collections.IDictionary)SingletonMonoBehaviour<DataManager>.Instance.products[p.productIdentifier];
            if(helper.Contains("desc"))
            {
                data.rest = helper["desc"].ToString();
            }
            data.tag = p;
            // The index holds the price parsed as an integer, e.g. "120" gives 120; int.Parse
            // throws on a price containing a decimal point or a separator.
            data.index = (int)int.Parse( p.price );
            
            this.provider.data_list.Add(data);
        }
        
        // Sorting runs after all rows are added and before the select handler is wired.
        this.provider.sort();
        this.provider.onSelect = this.onSelect;
        
        //consumeしてないものがある場合は承認する
        if( check_restore )
        {
            // With pending receipts, the network state is opened and RestoreReceipts hands off to
            // RestoreComplete; the list is not applied on this path, because RestoreSuccess
            // rebuilds it from GetProducts. With no pending receipts, the list is applied after
            // 0.1 seconds.
            SingletonMonoBehaviour<PaymentComponent>.Instance.CheckRestore(delegate( List<ReceiptData> list ) {
                if( list.Count > 0)
                {
                    SingletonMonoBehaviour<NetworkManager>.Instance.begin( null, null );
                    SingletonMonoBehaviour<PaymentComponent>.Instance.RestoreReceipts(RestoreComplete);
                }
                else
                {
                    Invoke("Apply", 0.1f);
                }
            });
        }
        else
        {
            Invoke("Apply", 0.1f);
        }
    }
    
    private void RestoreComplete (int result, System.Collections.IDictionary data)
    {
        // Closes every window and the network state, then lets the payment component finish the
        // restore; RestoreSuccess restarts the fetch-and-build chain.
        SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
        SingletonMonoBehaviour<NetworkManager>.Instance.finish();
        
        SingletonMonoBehaviour<PaymentComponent>.Instance.RestoreSuccess(RestoreSuccess);
    }
    
    public void RestoreSuccess()
    {
        GetProducts(new EventDelegate.Callback(Init));
    }

    public void OnReward()
    {
        // Opens the reward page in the browser, with a URL path built from the user's uid and the
        // OS value.
        Application.OpenURL(Config.getUrl("advt/r/" + User.GetUID(false) + "/" + Config.Os()));
    }
    
    void Refresh()
    {
    }

    protected override void onSelect(LabelListData data)
    {
        // The row's tag holds the SGProductData set when the row was built; the purchase result
        // returns through OnCallback(int, IDictionary).
        SGProductData product = (SGProductData)data.tag;
        SingletonMonoBehaviour<PaymentComponent>.Instance.PurchaseProduct(product.productIdentifier, this.OnCallback);
        
    }
    
    private void OnCallback(int result, System.Collections.IDictionary data)
    {
        // A result of 0 counts as success; any other value shows the error dialog.
        if(result == 0)
        {
            OnSuccess();
        }
        else
        {
            OnError();
        }
    }
    
    private void OnSuccess()
    {
        // On OK after a successful purchase, windows close and GetProducts reruns, so product data
        // and pending receipts are fetched and checked again.
        SingletonMonoBehaviour<WindowManager>.Instance.createWindow(Com.Game.Util.SGUtil.Hash(
            "title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_payment_success_title"),
            "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_payment_success_body"),
            "blackout", true,
            "type", WindowManager.TYPE_DEFAULT,
            "callbackOk", delegate() {
                SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
                GetProducts(new EventDelegate.Callback(Init));
            }
        ));
    }
    
    private void CheckLimit()
    {
        List<LabelListData> cache = this.provider.data_list;
        foreach(LabelListData item in cache)
        {
            ShopListItem iii = item.GetView<ShopListItem>();
            iii.CheckDisabled();
        }
    }
    
    private void OnError()
    {
        SingletonMonoBehaviour<WindowManager>.Instance.createWindow(Com.Game.Util.SGUtil.Hash(
            "title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_payment_err_title"),
            "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_payment_err_body"),
            "blackout", true,
            "type", WindowManager.TYPE_DEFAULT,
            "callbackOk", delegate() {
                SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
                // OK reopens the network state and asks the payment component to restore; its
                // result re-enters OnCallback, so another failure shows this dialog again.
                SingletonMonoBehaviour<NetworkManager>.Instance.begin( null, null );
                SingletonMonoBehaviour<PaymentComponent>.Instance.InvokeRestore(this.OnCallback);
            }
        ));
    }
}
