/*
 * Premium-currency exchange list scene, following the coin shop flow. It fetches
 * "shop_exchange/index" and fills the list. A tap compares the premium balance with the price,
 * then confirms and posts "shop_exchange/execute". The list from that response is reapplied once
 * the success window is closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopExchangeScene : ListSceneObject<ShopExchangeListProvider, ShopExchangeListData, ShopExchangeListItem>
{
    void Start()
	{
        is_back_btn = true;

        // is_back_btn is set first because OnStart reads it.
        OnStart();

        provider.onSelect = OnTap;

        NetworkManager.Instance.GET(Config.getUrl("shop_exchange/index"), OnReady, OnError, true);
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
    void OnTap(ShopExchangeListData data)
    {

        int coin = (int)DataManager.Instance.currency["premium"];
        // For example, premium 50 and price 80 give -30, so NoCoin is shown.
        int calc_coin = coin - data.price;

        if (calc_coin < 0)
        {
            NoCoin(data);
            return;
        }

        WindowManager.Instance.createWindow(SGUtil.Hash("title", title, "body", LanguageManager.Instance.lang("shop_exchange_confirm_body", data.name, coin.ToString(), calc_coin.ToString()), "blackout", true, "type", WindowManager.TYPE_CONFIRM,"btn_ok_txt",LanguageManager.Instance.lang("buy"),"btn_ng_txt",LanguageManager.Instance.lang("back"), "callbackNg", (() =>
        {
            WindowManager.Instance.closeWindowAll();

        }),"callbackOk",(() => 
        {
            WindowManager.Instance.closeWindowAll();
            Execute(data);
        })));
    }
    void NoCoin(ShopExchangeListData data)
    {
        int coin = (int)DataManager.Instance.currency["premium"];
        int calc_coin = coin - data.price;

        // OK leaves for ShopScene to get more premium; the other button only closes the window.
        WindowManager.Instance.createWindow(SGUtil.Hash("title", LanguageManager.Instance.lang("shop_not_premium_title"), "body", LanguageManager.Instance.lang("shop_not_premium_body"), "blackout", true,"btn_ok_txt",LanguageManager.Instance.lang("back"), "callbackNg", (() =>
        {
            WindowManager.Instance.closeWindowAll();
        }),"callbackOk", (() => 
        {
            WindowManager.Instance.closeWindowAll();
            SceneManager.Instance.changeScene("ShopScene");
        })));
    }
    void OnReady(int result, IDictionary res)
    {
		IList list = (IList)res ["list"];

        if (list.Count == 0)
        {
            // An empty list returns to the previous scene once the window's OK is pressed.
            this.NoList();
            return;
        }
        provider.clean();
        provider.list = list;
        // Applied after 0.1 seconds through Invoke by method name.
        Invoke("ApplyList", 0.1f);
    }
    protected void ApplyList()
    {
        provider.applyList();
    }

    protected void Execute(ShopExchangeListData data)
    {
        NetworkManager.Instance.POST(Config.getUrl("shop_exchange/execute"), SGUtil.StringDictionary("master_id", data.master_id), (int result, IDictionary res) =>
        { 
            DataManager.Instance.SetAllData(res);

            WindowManager.Instance.createWindow(SGUtil.Hash("title", LanguageManager.Instance.lang("shop_payment_success_title"), "body", LanguageManager.Instance.lang("shop_payment_success_body"),"blackout",true,"type",WindowManager.TYPE_DEFAULT, "callbackOk", (() => 
            { 
                provider.clean();
                provider.list = (IList)res["list"];
                // The list comes from the execute response and is applied after 0.3 seconds.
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
