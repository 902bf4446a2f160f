/*
 * Coin shop list scene. Start shows the refresh button when enabled, runs the base start, hooks
 * the tap handlers and requests "shop_coin/index". OnReady fills the provider and applies it after
 * a short delay. A tap checks the coin balance, then either warns or confirms and posts
 * "shop_coin/execute". The result's list is reapplied once the success window is closed. Refresh
 * fetches "shop_coin/refresh", stores all returned data and reuses OnReady.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopCoinScene : ListSceneObject<ShopCoinListProvider, ShopCoinListData, ShopCoinListItem>
{
    /// <summary>
    /// Format string with the refresh price as {0}; OnReady replaces it from each response.
    /// </summary>
    string confirm = string.Empty;
    /// <summary>
    /// Set from each index or refresh response; when true, OnRefresh only informs instead of
    /// offering a refresh.
    /// </summary>
    bool is_refresh_limit;

    void Start()
	{
        confirm = DataManager.Instance.shop_coin_refresh_confirm;

        // Must be set before OnStart, which passes it to the layout's back button.
        is_back_btn = true;

        if (DataManager.Instance.is_shop_coin_refresh)
        {
            transform.FindGo("RefreshBtn").SetActive(true);
        }

        OnStart();

        provider.onSelect = OnTap;
        provider.onLongTap = OnLongTap;

        NetworkManager.Instance.GET(Config.getUrl("shop_coin/index"), OnReady, OnError, true);
    }
    void OnLongTap(ShopCoinListData data)
    {
        // Long tap opens details for unit items only.
        if (data.item_type != Config.ITEM_TYPE_UNIT) return;

        var detail = Unit.CreateDetailData(data.item_id, false);
        SceneManager.Instance.attachScene("UnitDetailScene", SGUtil.Hash("data", detail, "not_change_supporter", true));
    }   
    public void OnRefresh()
    {
        if (is_refresh_limit)
        {
            // Limit reached: one back button and no refresh callback.
            WindowManager.Instance.createWindow(SGUtil.Hash("title", title, "body", string.Format(confirm, DataManager.Instance.shop_coin_refresh_price.ToString()), "blackout", true, "btn_ok_txt", LanguageManager.Instance.lang("back")));
        }
        else
        {
            WindowManager.Instance.createWindow(SGUtil.Hash("title", title, "body", string.Format(confirm, DataManager.Instance.shop_coin_refresh_price.ToString()), "blackout", true, "type", WindowManager.TYPE_CONFIRM, "btn_ok_txt", LanguageManager.Instance.lang("refresh"), "btn_ng_txt", LanguageManager.Instance.lang("back"), "callbackNg", (() =>
            {
                WindowManager.Instance.closeWindowAll();

            }), "callbackOk", (() =>
           {
               WindowManager.Instance.closeWindowAll();
               // The window closes before the refresh request is sent.
               Refresh();
           })));
        }
    }
    void Refresh()
    {
        NetworkManager.Instance.GET(Config.getUrl("shop_coin/refresh"), _OnRefresh, null, true);
    }

    /// <summary>
    /// 特にお知らせが無い場合 
    /// </summary>
    protected void NoList()
    {
        WindowManager.Instance.createWindow(SGUtil.Hash("title", title, "body", LanguageManager.Instance.lang("no_list_text", title), "height", 200, "callbackOk", (() =>
        {
            SceneManager.Instance.backScene();

        })));
    }
    void OnTap(ShopCoinListData data)
    {
        int coin = (int)DataManager.Instance.currency["coin"];
        // For example, coin 500 and price 300 give 200 and a confirm window; price 600 gives -100
        // and NoCoin.
        int calc_coin = coin - data.price;

        if (calc_coin < 0)
        {
            NoCoin(data);
            return;
        }

        WindowManager.Instance.createWindow(SGUtil.Hash("title", title, "body", LanguageManager.Instance.lang("shop_coin_confirm_body", data.name, coin.ToString(), calc_coin.ToString()), "blackout", true, "type", WindowManager.TYPE_CONFIRM, "btn_ok_txt", LanguageManager.Instance.lang("buy"), "btn_ng_txt", LanguageManager.Instance.lang("back"), "callbackNg", (() =>
        {
            WindowManager.Instance.closeWindowAll();

        }), "callbackOk", (() =>
       {
           WindowManager.Instance.closeWindowAll();
           Execute(data);
       })));
    }
    void NoCoin(ShopCoinListData data)
    {
        int coin = (int)DataManager.Instance.currency["coin"];
        int calc_coin = coin - data.price;

        // Shows the same body, with the negative remainder, plus the not-enough text.
        WindowManager.Instance.createWindow(SGUtil.Hash("title", title, "body", LanguageManager.Instance.lang("shop_coin_confirm_body", data.name, coin.ToString(), calc_coin.ToString()) + LanguageManager.Instance.lang("shop_not_coin_title"), "blackout", true, "btn_ok_txt", LanguageManager.Instance.lang("back"), "callbackOk", (() =>
        {
            WindowManager.Instance.closeWindowAll();
        })));
    }

    void _OnRefresh(int result, IDictionary res)
    {
        // All data is stored before the list is rebuilt, so the currency shown is current.
        DataManager.Instance.SetAllData(res);

        OnReady(result, res);
    }
    void OnReady(int result, IDictionary res)
    {
		// The response must carry "list", "shop_coin_refresh_confirm" and a boolean
		// "is_refresh_limit"; the casts throw otherwise.
		IList list = (IList)res ["list"];

        confirm = res["shop_coin_refresh_confirm"].ToString();
        is_refresh_limit = (bool)res["is_refresh_limit"];

        if (list.Count == 0)
        {
            // An empty list leaves the scene once the window's OK is pressed.
            this.NoList();
            return;
        }
        provider.clean();
        provider.list = list;
        // Invoke finds ApplyList by its name string, so renaming the method stops the list from
        // showing.
        Invoke("ApplyList", 0.1f);
    }
    protected void ApplyList()
    {
        provider.applyList();
    }
    protected void Execute(ShopCoinListData data)
    {
        NetworkManager.Instance.POST(Config.getUrl("shop_coin/execute"), SGUtil.StringDictionary("master_id", data.master_id), (int result, IDictionary res) =>
        {
            DataManager.Instance.SetAllData(res);

            WindowManager.Instance.createWindow(SGUtil.Hash("title", LanguageManager.Instance.lang("shop_payment_success_title"), "body", LanguageManager.Instance.lang("shop_payment_success_body"), "blackout", true, "type", WindowManager.TYPE_DEFAULT, "callbackOk", (() =>
            {
                provider.clean();
                provider.list = (IList)res["list"];
                // The list comes from the execute response, so no second index request is made.
                Invoke("ApplyList", 0.3f);

                WindowManager.Instance.closeWindowAll();
            })));
        }, null, true);
    }

    void OnError(int result)
    {
        // Any index failure returns to the previous scene.
        SceneManager.Instance.backScene();
    }
}
