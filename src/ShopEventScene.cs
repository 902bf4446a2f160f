/*
 * Event exchange scene where tickets are traded for units. InitList builds tiles from
 * DataManager.item_event entries with a positive count, each wrapping the unit master data with
 * the shop entry in tag. It pads short lists with Dummy slots up to five and shows the grid after
 * repositioning. Selecting a tile opens an exchange or not-enough window with confirmation
 * content. A confirmed exchange posts "shop_event/execute"; OnResponse stores the data, shows the
 * received unit and rebuilds the list when closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopEventScene : UnitListSceneObject<ShopEventListProvider, ThumbItem>
{
    [SerializeField]
    GameObject windowcontent;
    [SerializeField]
    GameObject completecontent;

    /// <summary>
    /// Set by onSelect and read later by the window callbacks and OnResponse.
    /// </summary>
    ShopEventListData selected;

    void Start()
    {
        OnStart();
        provider.onLongTap = onSelect;
    }

    /// <summary>
    /// リストの初期化
    /// </summary>
    protected override void InitList()
    {
        provider.clean();
        foreach (string key in DataManager.Instance.item_event.Keys)
        {
            IDictionary item = (IDictionary)DataManager.Instance.item_event[key];
            // Entries with no tickets left are not listed.
            if ((int)item["cnt"] <= 0) continue;
            ShopEventListData shopdata = new ShopEventListData();
            shopdata.data = item;
            IDictionary unitdata = Unit.GetMaster(shopdata.master_id);
            TileListData wraptile = new TileListData();
            wraptile.data = unitdata;
            wraptile.tag = shopdata;

            provider.data_list.Add(wraptile);
        }

        provider.apply();
        provider.onSelect = onSelect;
        foreach (ThumbItem item in provider.item_list)
        {
            item.gameObject.AddComponent<UIDragScrollView>();
            item.gameObject.AddComponent<SGTapObject>();
            // Enlarges the tap area to 60 by 60.
            item.GetComponent<BoxCollider2D>().size = new Vector2(60, 60); //ちょっとタップ判定をでかく
            item.GetComponent<SGTapObject>().Callback = item.click;
        }

        // For example, 3 entries move Dummy/0 and Dummy/1 under the provider to fill five slots;
        // an empty list gets no dummies.
        if (provider.data_list.Count < 5 && provider.data_list.Count > 0)
        {
            //ユニットの数が4個いかだったら余ったスロットをDummy化
            for (int i = 0; i < 5 - provider.data_list.Count; i++)
            {
                transform.Find("Dummy/" + i).parent = provider.transform;
            }
        }

        // Hidden until Reposition runs 0.1 seconds later, so the grid appears already arranged.
        provider.gameObject.SetActive(false);
        Invoke("Reposition", 0.1f);
    }

    void Reposition()
    {
        provider.GetComponent<UIGrid>().Reposition();
        provider.gameObject.SetActive(true);
    }

    protected override void onSelect(TileListData data)
    {
        selected = (ShopEventListData)data.tag;
        SGWindow w;
        //要求チケットを満たしていたら
        bool is_enough = selected.need_cnt <= selected.cnt;
        if (is_enough) w = SuccessWindow();
        else w = NotEnoughWindow();

        // The confirm content is created inside whichever window was chosen and told whether the
        // exchange is possible.
        SGWindowShopEventConfirm conf = Factory.Instance.createGameObject(windowcontent, w.gameObject).GetComponent<SGWindowShopEventConfirm>();
        conf.SetData(data, is_enough);
    }

    SGWindow NotEnoughWindow()
    {
        return WindowManager.Instance.createWindow(SGUtil.Hash("height", 260, "type", WindowManager.TYPE_DEFAULT, "btn_ok_txt", LanguageManager.Instance.lang("back"), "callbackOk", (() =>
        {
            WindowManager.Instance.closeWindowAll();

        })));
    }

    SGWindow SuccessWindow()
    {
        return WindowManager.Instance.createWindow(SGUtil.Hash("height", 260, "type", WindowManager.TYPE_CONFIRM, "btn_ok_txt", LanguageManager.Instance.lang("exchange"), "btn_ng_txt", LanguageManager.Instance.lang("back"), "callbackNg", (() =>
        {
            WindowManager.Instance.closeWindowAll();

        }), "callbackOk", (() =>
        {
            NetworkManager.Instance.POST(Config.getUrl("shop_event/execute"), SGUtil.StringDictionary("master_id", selected.master_id), OnResponse, OnError, true);
        })));

    }
    void OnResponse(int result, IDictionary res)
    {
        //新データ取得
        //挿絵券の管理と、操作不能トラブル回避
        for (int i = 0; i < 5 - provider.data_list.Count; i++)
        {
            transform.Find("ScrollView/" + i).parent = transform.Find("Dummy");
        }

        DataManager.Instance.SetAllData(res);
        SGWindow w = WindowManager.Instance.createWindow(SGUtil.Hash("height", 210, "type", WindowManager.TYPE_DEFAULT, "btn_ok_txt", LanguageManager.Instance.lang("back"), "callbackOk", (() =>
        {
            WindowManager.Instance.closeWindowAll();
            provider.resetData();
            // Resets the provider data and rebuilds the list from the updated item_event.
            InitList();

        })));

        SGWindowItemReceive con = Factory.Instance.createGameObject(completecontent,w.gameObject).GetComponent<SGWindowItemReceive>();
        // Shows a single unit of the exchanged master id as received.
        con.SetItem(Config.ITEM_TYPE_UNIT, selected.master_id, 1);
    }
    void OnError(int result)
    {
    }
}
