/*
 * Builds the shop's top menu from two lists kept in step: each label added to provider.menues is
 * paired with a scene name added to scenes at the same position. Optional entries depend on
 * DataManager flags and on an event score. The banner message is read from
 * DataManager.shop_message in Awake and played 0.2 seconds after Start. Start also refreshes the
 * sale text on the second row. The reward entry is recognised by its localized label, both to give
 * it a different background and to open a browser page instead of a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Game.Extension;
using Com.Game.Module;

public class ShopScene : LabelListSceneObject
{
    protected IList _list;
    [SerializeField]
    private GameObject reward_btn;
    private string em;
    private string body;

    void Awake()
    {
        OnAwake();
        this.is_back_btn = true;
        this.back_scene = "HomeScene";
        this.bg_forward = SingletonMonoBehaviour<PrefabManager>.Instance.LoadTexture("shop.bg");

        // menues and scenes must keep the same length and order; every Add below to one list is
        // matched by an Add to the other.
        this.provider.menues = new System.Collections.Generic.List<string>();
        // Registered so that individual rows can be restyled as their data is set.
        this.provider.OnSetItem = new ListProvider<LabelListData, LabelListItem>.SetItemHandler(this.OnSetItem);

        this.scenes = new System.Collections.Generic.List<string>();
        
        this.provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_shop_buy"));
        this.scenes.Add("ShopPaymentScene");
        
        // This is position 1 in both lists, which CheckSale updates with sale information.
        this.provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_shop_exchange"));
        this.scenes.Add("ShopExchangeScene");
        
        this.provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_shop_heal"));
        this.scenes.Add("ShopHealScene");
        
        this.provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_shop_unit_box"));
        this.scenes.Add("ShopUnitBagLimitScene");
        
        // The deck-limit entry appears only when is_shop_deck is set.
        if( SingletonMonoBehaviour<DataManager>.Instance.is_shop_deck )
        {
            this.provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_shop_unit_deck"));
            this.scenes.Add("ShopUnitDeckLimitScene");
        }
        
        this.provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_shop_coin"));
        this.scenes.Add("ShopCoinScene");
        
        if(SingletonMonoBehaviour<DataManager>.Instance.is_invite)
        {
        }

        // shop_message must contain "em" and "body"; both are kept for PlayMessage.
        IDictionary map = SingletonMonoBehaviour<DataManager>.Instance.shop_message;
        em = map["em"].ToString();
        body = map["body"].ToString();

        // The event entry appears once the event score has a "first" record.
        if(Score.Exist(Score.ITEM_EVENT,"first"))
        {
            this.provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_shop_event"));
            this.scenes.Add("ShopEventScene");
            if(!Score.Exist(Score.ITEM_EVENT,"open"))
            {
            }
        }
        
        if(SingletonMonoBehaviour<DataManager>.Instance.is_invite)
        {
            this.reward_btn.SetActive(true);
            this.provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_shop_reward"));
            this.scenes.Add("ShopUnitDeckLimitScene");
        }
    }

    private void CheckSale()
    {
        // Updates row 1, the exchange entry, from the current EXCHANGE_SALE schedule: sub gets the
        // schedule comment and rest gets the remaining interval. With no schedule, both are
        // cleared.
        IDictionary schedule = Schedule.GetValidSchedule("EXCHANGE_SALE");
        if(schedule != null)
        {
            this.provider.getData(1).sub = Schedule.GetComment(schedule);
            string rest = Schedule.GetInterval(schedule);
            // The view is redrawn only when rest actually changed, so an unchanged interval causes
            // no update.
            if(this.provider.getData(1).rest != rest)
            {
                this.provider.getData(1).rest = rest;
                this.provider.getData(1).GetView<LabelListItem>().update();
            }
        }
        else
        {
            this.provider.getData(1).sub = string.Empty;
            if(this.provider.getData(1).rest != string.Empty)
            {
                this.provider.getData(1).rest = string.Empty;
                this.provider.getData(1).GetView<LabelListItem>().update();
            }
        }
    }

    private void OnSetItem(LabelListItem item, LabelListData data)
    {
        // Only the reward row, found by comparing its text with the localized reward label, gets
        // the alternate background; every other row keeps its default.
        if(data.text != SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_shop_reward"))
        {
            return;
        }
        data.bg = "list_item2";
    }
    
    void Start()
    {
        CheckSale();

        // The message plays 0.2 seconds after Start, using the texts read in Awake.
        Invoke("PlayMessage",0.2f);
        OnStart();
	}
    
    private void PlayMessage()
    {
        transform.Find<ShopMessage>("Message").Play(em, body, null);
    }
    
    protected override void onSelect(LabelListData data)
    {
        // The reward entry is handled here before it reaches the base handler, so its paired scene
        // name is never opened.
        if(data.text == SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_shop_reward"))
        {
            OnReward();
            return;
        }

        base.onSelect(data);
    }

    public void OnReward()
    {
        Application.OpenURL(Config.getUrl("advt/r/" + User.GetUID(false) + "/" + Config.Os()));
    }

    protected override void activateScene()
    {
		base.activateScene();
    }

    private void OnCallback()
    {
    }

    public void OnInvite()
    {
        SingletonMonoBehaviour<SceneManager>.Instance.changeScene("FriendInviteScene");
    }
}
