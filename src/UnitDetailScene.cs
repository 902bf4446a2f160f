/*
 * Shows one unit's details from the "data" parameter: stats, experience, image, parameters, skills
 * and profile, spread over two paging views. Init runs from Awake and reads the parameters that
 * Start and the handlers rely on. The "other" flag marks a unit that is not the player's own. The
 * lock switch changes only the local is_lock field. Leaving the scene, or opening the skill
 * material scene, first posts a lock change that differs from data["is_lock"], and then reruns
 * itself from the success callback. With "captain_setting" given, leaving also writes the captain
 * flag into that deck and returns to the deck scene.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;
using P31RestKit;

public class UnitDetailScene : SceneObject
{
    protected IDictionary  data;
    /// <summary>
    /// Lock state as toggled on screen. It is compared with data["is_lock"] to decide whether the
    /// server must be updated before leaving.
    /// </summary>
    private bool is_lock;
    /// <summary>
    /// Set from the "other" parameter. When true, the lock switch, the new marker, score recording
    /// and the second Sv page are all suppressed.
    /// </summary>
    private bool other = false;

    [SerializeField]
    SGSwitchButton _captain;

    [SerializeField]
    UnitName unit_name;

    [SerializeField]
    private SGSwitchButton _lock;

    [SerializeField]
    UILabel Title;
    [SerializeField]
    UILabel Level;
    [SerializeField]
    UILabel Chara;
    [SerializeField]
    UILabel Type;
    [SerializeField]
    UILabel Pos;
    [SerializeField]
    UILabel Arm;
    [SerializeField]
    UILabel Ab;
    [SerializeField]
    ExpBar Bar;

    [SerializeField]
    GameObject New;

    [SerializeField]
    UITexture Texture;

    [SerializeField]
    SGPagingView Sv;

    [SerializeField]
    SGSwitchButton Lock;


    [SerializeField]
    EquipUnitComponent equip;


    [SerializeField]
    GameObject Detail;

    [SerializeField]
    SGPagingView  PagingView;
    public UnitDetailScene() {}

    void Awake()
    {
        OnAwake();

        is_hide_footer = true;
        is_hide_header = true;
        is_back_btn = true;
        is_end_fade = false;
        is_fade = false;
        Init ();

    }

    public void Init()
    {
        // Every later step reads its fields from this dictionary, and __Submit writes the
        // confirmed lock state back into it.
        this.data = getParam<IDictionary> ("data");

        if (existParam ("other")) {
            other = getParam<bool>("other");
        }

        // The captain switch is shown only when the scene was opened with "captain_setting", a
        // deck number that OnSetCaptain and OnBack read again. Its starting state comes from
        // data["captain"].
        if (!existParam ("captain_setting")) {
            _captain.gameObject.SetActive(false);
        } else {
            _captain.SetEnabled ((bool)data ["captain"]);
            if ((bool)data ["captain"]) {
                _captain.SetDisableSprite ("icn_capon");
            }
        }

        unit_name.SetData (data);

        // Units whose id equals LanguageManager.ZERO, and other players' units, get no lock
        // switch. Otherwise the switch starts at data["is_lock"] and reports each toggle to
        // OnChangeLock.
        if (data ["id"].ToString() != LanguageManager.ZERO && !other) {
            is_lock = (bool)data["is_lock"];
            Lock.Init (is_lock, OnChangeLock);
        } else {
            Lock.gameObject.SetActive(false);

        }

    }

    private void OnChangeLock(bool is_enabled)
    {
        // Only the local flag changes here. The server is updated by __Submit when the player
        // leaves or moves on to the skill material scene.
        is_lock = is_enabled;

    }
    // Use this for initialization
    void Start ()
    {
        if (!other && !Score.Exist (Score.UNIT, data ["master_id"].ToString ())) {
            New.SetActive (true);
        }

        if (!other) {
            Score.Set (Score.UNIT, data ["master_id"].ToString (), true);
        }
      
        Title.text = data ["name"].ToString ();

        Level.text = Unit.GetLevelString(data,string.Empty) + " / " + data["level_max"].ToString();

        Pos.text = Unit.GetPositionName ((int)data ["position"]);

        Chara.text = Unit.GetCharacterName ((int)data ["character"]);

        Type.text = Unit.GetAttrName ((int)data ["attr"]);

        Ab.text = Unit.GetAbilityString (data);

        Arm.text = Unit.GetArmName ((int)data ["arm_fielding"]) + "/" + Unit.GetArmName ((int)data ["arm_batter"]);

		Bar.ExpValue(data,(int)data["level"],(int)data["exp"]);
		// Remaining experience is need_exp minus exp, shown as 0 once exp exceeds need_exp. For
		// example, need_exp 500 and exp 320 shows "180", while need_exp 500 and exp 520 shows "0".
		if ((int)data ["need_exp"] < (int)data ["exp"]) {
			Bar.transform.FindLabel("Bar/Label").text = "0";
		} else {
			Bar.transform.FindLabel("Bar/Label").text = ((int)data ["need_exp"] - (int)data ["exp"]).ToString();
		}
		
        Unit.LoadImg(Texture,data["master_id"].ToString(),null);

        // パラメータ取得
        SetParameter(data);
        // スキル情報取得
        SetSkill(data);
        // 図鑑情報取得
        SetProfile(data);


        // With no active skill slot, or for another player's unit, the second Sv page is hidden
        // and removed from page_list. This happens before the pager and arrow are sized from
        // page_list.Count, so they count one page fewer.
        if ((int)data["skill_active_slot"] == 0 || other) {




            GameObject go = this.Sv.page_list[1];
            go.SetActive (false);
            this.Sv.page_list.Remove (go);
        } 



        Sv.pager.InitPager(140,Sv.page_list.Count,0);
        Sv.arrow.InitPaging(Sv.page_list.Count,0);
        

        // A player's own unit whose id equals LanguageManager.ZERO keeps only the first page of
        // the outer view: its arrow is set up for one page and the second page is removed.
        if (data ["id"].ToString() == LanguageManager.ZERO && !other) {
            PagingView.arrow.InitPaging(1,0);
            PagingView.page_list[1].gameObject.SetActive(false);
            PagingView.page_list.RemoveAt(1);
        } else {
            PagingView.arrow.InitPaging(PagingView.page_list.Count,0);
        }
        // OnPageing2 reloads UnitParameter from data each time page 0 of the outer view is shown.
        PagingView.InitPaging (OnPageing2, 0);
        Sv.InitPaging(OnPageing,0);


        equip.Init(data,other);




        OnStart();
    }

    void OnPageing2(int page)
    {
        if (page == 0) {
            Sv.transform.Find<UnitParameter>("Main/UnitParameter").SetData(data);
        }
    }

    void OnPageing(int page)
    {

    }

    /// <summary>
    /// Clears the captain flag on every entry of the deck numbered captain_setting, then sets it on
    /// the entry whose unit_bag_id matches this unit. As a result, at most one entry is captain,
    /// and none is if the unit is not in that deck.
    /// </summary>
    public void OnSetCaptain()
    {
        int deck_number = getParam<int>("captain_setting");
        IList  deck = (IList)DataManager.Instance.unit_deck [deck_number];
        foreach (IDictionary d in deck) {
            d ["captain"] = false;

            // Compared as ints: new data (an equipment change) replaces the deck's entries, so
            // the boxed values need not be the same objects.
            if ((int)d ["unit_bag_id"] == (int)data ["unit_bag_id"]) {
                d ["captain"] = true;
            }
        }
    }
    /// <summary>
    /// Steps run in order. An open equipment panel takes the back action for itself. Then the
    /// captain is assigned, and a pending lock change is posted. __Submit calls OnBack again on
    /// success; by then data["is_lock"] equals is_lock, so navigation proceeds, and the captain
    /// assignment repeats with the same result.
    /// </summary>
    public void OnBack()
    {

        if (equip.gameObject.activeSelf) {
            equip.OnBack ();
            return;
        }
        if (_captain != null && _captain.gameObject.activeSelf && _captain.GetEnabled()) {
            OnSetCaptain();
        } 


        if (__IsNotChangeLock()) {
            if (_captain != null && _captain.gameObject.activeSelf) {
                Hashtable  param = SGUtil.Hash("deck_number",getParam<int>("captain_setting"));
                SceneManager.Instance.changeScene("UnitDeckScene",param,false);
            } else {
                SceneManager.Instance.backScene ();
            }
        } else {
            __Submit (OnBack);
        }
    }


    //ロック状態が同じ状態かどうかを判
    private bool __IsNotChangeLock()
    {
        // Returns true, meaning nothing needs posting, when there is no data, when data has no
        // "is_lock" key, or when the stored state equals the local is_lock.
        if (data == null) {
            return true;
        } else {
            return ! data.Contains ("is_lock") || ((bool)data ["is_lock"]) == is_lock;
        }
    }



    private void __Submit(System.Action Callback)
    {

        string path = Config.getUrl ("unit_lock/execute");
        // The lock state is sent as "1" or "0" together with the unit id.
        var  param = SGUtil.StringDictionary (new string[]{
            "is_lock",(is_lock ? "1" : "0"),
            "id",data["id"].ToString()
        });
        NetworkManager.Instance.POST (path, param,delegate(int result, IDictionary res) {

            // Storing the confirmed state makes __IsNotChangeLock true, so the Callback rerun of
            // OnBack or __OnSkillChange navigates instead of posting again.
            this.data["is_lock"] = is_lock;
            Callback();

        }, delegate(int result)
        {
            // On failure, data stays unchanged and the switch handler is rebound, so the next
            // attempt to leave posts the lock change again.
            Lock.OnChange = OnChangeLock;
        }
        , true
        );

    }

    void SetSkill(IDictionary data)
    {
        // アクティブスキル
        __SetSkillName(data);
        // キャプテンスキル
        __SetCaptainSkillName(data);
        // サポートスキル
        __SetSkillSupport(data);
    }

    /// <summary>
    /// Slots 1 to 3 beyond skill_active_slot are hidden. Each shown slot first gets an empty tile,
    /// the __OnSelect tap handler and the placeholder text LanguageManager.PIPE. Entries of
    /// skill_active then overwrite these placeholders.
    /// </summary>
    void __SetSkillSupport(IDictionary data)
    {


        // 上限チェック
        for (int i = 1; i <= 3; i++) {
            if (i > (int)data["skill_active_slot"] ) {
                Sv.transform.FindGo("Support/Support" + i.ToString()).SetActive(false);
            } else {
                Transform trans = Sv.transform.Find("Support/Support" + i.ToString());


                // サポートスキルレア度、名前、説明部分
                TileListData td = new TileListData ();
                TileListItem item = trans.Find<TileListItem> ("TileItemRenderer");
                td.mode = TileListData.MODE.TILE;
                td.hide_level = true;


                item.data = td;
                Debug.Log("ok");
                item.onClick = __OnSelect;

                trans.FindLabel("Body/Label").text = LanguageManager.PIPE;
            }
        }

        // サポートスキルを撃てるスキル一覧
        IList  skill_actives = (IList)data["skill_active"];
        int idx = 0;
        // Entry 0 of skill_active is the unit's own skill and is skipped, so entry idx fills
        // "Support/Support" + idx. For example, the list [own, null, B] leaves Support1 as a
        // placeholder and fills Support2 with B.
        foreach (IDictionary d in skill_actives) {

            if (idx == 0) {
                // 自信のスキルは上限チェックの為スルー
                idx++;
                continue;
            }

            // An empty slot keeps the "-" set above.
            if (d == null) {
                idx++;
                continue;
            }

            // 並び順とスキルスロット数を一致させる
            Transform trans = Sv.transform.Find("Support/Support" + idx.ToString());



            // サポートスキルレア度、名前、説明部分
            TileListItem item = trans.Find<TileListItem> ("TileItemRenderer");
            TileListData td = new TileListData ();
            td.mode = TileListData.MODE.TILE;
            td.hide_level = true;
            // The tile shows the supporting unit, looked up by its unit_bag_id.
            td.data = Unit.GetUnitData ((int)d ["unit_bag_id"]);

            item.data = td;
            item.GetStars().SetDepth(5);

            // The label reads as skill name, then "Lv:" level, then a line break, then the
            // description.
            trans.FindLabel("Body/Label").text =
              d ["name"].ToString () +
            Unit.GetSkillLevelString (Unit.GetSkillActiveLevel ((int)d ["unit_bag_id"]), "Lv:") + 
            LanguageManager.BR + 
            d ["description"].ToString ()
            ;



            idx++;



        }



    }



    void __SetSkillName(IDictionary data)
    {


        Sv.transform.FindLabel("Main/ActiveSkill/Body/Label").text =
            Unit.GetSkillActiveName (data) + LanguageManager.SPACE +
            Unit.GetSkillLevelString ((int)data ["skill_active_level"], "Lv:") + 
            LanguageManager.BR + 
            Unit.GetSkillActiveDescription (data);
    }


    void __SetCaptainSkillName(IDictionary data)
    {
       
        Sv.transform.FindLabel("Main/CaptainSkill/Body/Label").text =
            Unit.GetSkillCaptainString (data);



    }



    /// <summary>
    /// Tapping a support tile opens the skill material scene, unless the scene was opened with
    /// "not_change_supporter".
    /// </summary>
    void __OnSelect(TileListData data)
    {

        if (existParam ("not_change_supporter")) {
            // サポート変更不可
            return;
        }

        __OnSkillChange ();
    }


    /// <summary>
    /// Uses the same lock-first order as OnBack. A differing lock state is posted first, and this
    /// method reruns from the success callback. Otherwise the scene detaches and the material scene
    /// opens with this unit.
    /// </summary>
    private void __OnSkillChange()
    {
        Debug.Log("on1!");
        if (__IsNotChangeLock()) {
            Debug.Log("on2!");
            SceneManager.Instance.detachScene(null);
            SceneManager.Instance.changeScene("UnitSkillMaterialScene",SGUtil.Hash("unit",data),false);
        } else {
            Debug.Log("on2!");
            __Submit(__OnSkillChange);
        }

    }





    void SetParameter(IDictionary data)
    {
        Sv.transform.Find<ThumbItem>("Main/ThumbItem").SetUnitItem(data,true);
        // パラメータ
        Sv.transform.Find<UnitParameter>("Main/UnitParameter").SetData(data);
    }

    /// <summary>
    /// Expects data["ability"] to be a dictionary with "name" and "desc", and data to carry
    /// "description".
    /// </summary>
    void SetProfile(IDictionary data)
    {
        IDictionary  ability = (IDictionary)data["ability"];
        Sv.transform.FindLabel("Profile/Ability/Body/Label").text =
            ability["name"].ToString() + LanguageManager.BR +
            ability["desc"].ToString()
        ;
        Sv.transform.FindLabel("Profile/Profile/Body/Label").text =
            data["description"].ToString()
        ;
    }
}
