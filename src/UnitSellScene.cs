/*
 * Sell screen. Units that are locked, in use, or tied to a skill cannot be chosen. The result
 * label shows the selection count, the bag usage and the total sell price. Submit asks for
 * confirmation, posts the chosen ids, reloads all data and reopens this scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UnitSellScene : UnitMulitSelectListObject
{
    public UILabel Result;
    /// <summary>
    /// Hides the base class field of the same name. The base copy is still set through
    /// base.onLongTap.
    /// </summary>
    private TileListData __long_tap_data;

    protected override void OnAwake()
    {
        is_back_btn = true;
        base.OnAwake();
        provider.height = 200;
        provider.SetMultiSelect(Number, 10);

    }

    // Use this for initialization
    void Start()
    {   
        // Start wires the submit button to Submit and fills the result label before OnStart builds
        // the list.
        back_scene = "UnitScene";
        SubmitBtn.Callback = Submit;


        UpdateResult();
        OnStart();
    }

    /// <summary>
    /// Left empty, so tiles keep the order of unit_bag's keys.
    /// </summary>
    protected override void Sort()
    {
        
    }

    protected override void onSelect(TileListData data)
    {
        // The base call refreshes the buttons, and then the count and price are recomputed.
        base.onSelect(data);
        UpdateResult();
    }

    protected override void Reset()
    {
        base.Reset();
        UpdateResult();
    }

    protected void UpdateResult()
    {
        List<TileListData> selected = provider.getMultSelectList();

        // Summed as long. For example, two units at 1500 give 3000.
        long price = 0;
        foreach (TileListData item in selected) {
            price += (int)item.data["sell_price"];
        }


        // Bag usage is shown as current count over limit, for example "48/100".
        string stock = DataManager.Instance.unit_bag.Count.ToString() + "/" + DataManager.Instance.unit_bag_limit.ToString();

        Result.text = selected.Count.ToString() + LanguageManager.BR + 
             stock + LanguageManager.BR + price.ToString();
    }

    // 表示設定
    protected override TileListData ConfigureData(TileListData data)
    {
        // Unlike the evolve list, this sets show_lock, so locked tiles show their lock icon.
        data.show_lock = true;
        data.mode = TileListData.MODE.TILE;
        return data;
    }

    // 戻る
    public override void DetachScene()
    {

        
    }

    // 詳細選択機能追加
    protected override void onLongTap(TileListData data)
    {
        __long_tap_data = data;
        base.onLongTap(data);
    }

    // lock以外可


    protected override bool isValidData(IDictionary data)
    {

        // A tile is enabled only when all four checks pass. If any one of them fails, the unit
        // cannot be sold.
        if (Unit.ExistUseSkill((int)data["id"])) {
            return false;
        }

        if (Unit.ExistEquipSkill((int)data["id"])) {
            return false;
        }

        if ((bool)data["is_lock"]) {
            return false;
        }

        return ! ((bool)data["use"]);
    }

    // enabled以外のステータスを再設定
    protected override void DisabledData(TileListData data)
    {

        // Status priority is in use, then skill equip, then skill use. A unit disabled only by its
        // lock keeps its default status.
        IDictionary d = data.data;

        if ((bool)d ["use"]) {
            data.status = TileListData.STATUS.USE;

        } else if (Unit.ExistEquipSkill((int)d["id"])) {
            data.status = TileListData.STATUS.SKILL_EQUIP;

        } else if (Unit.ExistUseSkill((int)d["id"])) {
            data.status = TileListData.STATUS.SKILL_USE;
        }

    }


    // submitボタン押下時
    protected void Submit()
    {
        // The sale is posted only after OK in the confirmation window. Cancel just closes it.
        WindowManager.Instance.createWindow(SGUtil.Hash(
            "title", LanguageManager.Instance.lang("unit_sell_confirm_title"),
            "blackout", true,
            "body", LanguageManager.Instance.lang("unit_sell_confirm_body"),
            "type", WindowManager.TYPE_CONFIRM,
            "callbackOk", (System.Action)delegate() {
            WindowManager.Instance.closeWindowAll();

            String  path = Config.getUrl("unit_sell/execute");

            Dictionary<string, string>  param = SGUtil.StringDictionary (new string[] {
                    "id_list", GetSelectedIdString ()
            });


            NetworkManager.Instance.POST(path, param, onSubmit, onError, true);
        }, "callbackNg", (System.Action)delegate() {
            WindowManager.Instance.closeWindowAll();
        }
                                          )
                              );
    }



    /// <summary>
    /// Joins the selected ids with ":" and drops the trailing colon. For example, ids 12 and 34
    /// build "12:34:" and return "12:34".
    /// </summary>
    protected string GetSelectedIdString()
    {
        List<TileListData> selected = provider.getMultSelectList();
        string ids = string.Empty;
        foreach (TileListData item in selected) {
            string  id = item.data["id"].ToString();
            ids = ids + id + ":";
        }

        return ids.Substring(0,ids.Length - 1);
    }


    protected void onSubmit(int result, IDictionary response)
    {

        // The response replaces all data and refreshes the status display. Reopening this scene
        // then rebuilds the list without the sold units.
        DataManager.Instance.SetAllData(response);
        LayoutManager.Instance.SetStatus();
        WindowManager.Instance.closeWindowAll();
        SceneManager.Instance.changeScene("UnitSellScene",null,true);
    }

    /// <summary>
    /// A failed sale leaves the list and selection unchanged.
    /// </summary>
    protected void onError(int result)
    {
        // ネットワークエラー
    }
}
