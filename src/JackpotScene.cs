/*
 * Plays the roulette result fetched by HomeScene.OnJackpot. Start stores the passed data, sets the
 * four message strings and schedules Init 0.2 s later. Init fills each wheel slot from
 * roulette_list, copies the winning item into Panel3, and starts the wheel controller with the hit
 * index. The buttons call WheelStart and then WheelStop, and the controller's Finish callback
 * reveals the prize panel and the blackout.
 */
using UnityEngine;
using System.Collections;

public class JackpotScene : SceneObject {
    [SerializeField]
    private JackpotController jackpot;

    JackpotMessage msg;
    IDictionary data;
    ThumbItem get_item;


    // Use this for initialization
    void Awake () {
        is_debug_only = false;
        OnAwake();
    }

    void Start() {
        data = getParam<IDictionary>("data");
        SingletonMonoBehaviour<DataManager>.Instance.SetAllData(data);

        msg = transform.Find<JackpotMessage>("Panel/Message");
        msg.SetMessage((string)data["jpm1"], (string)data["jpm2"], (string)data["jpm3"], (string)data["jpm4"]);

        bg_forward = PrefabManager.Instance.LoadTexture("gacha.bg");

        is_hide_header = true;
        is_hide_footer = true;
        is_fade = false;

        Invoke("Init", 0.2f);

        OnStart();
    }

    void Init() {
        IList list = (IList)data["roulette_list"];
        // hit_id is compared with the position in roulette_list, so it is a list index, not an
        // item id. For example, hit 2 selects the third entry, slot item_2.
        int hit = (int)data["hit_id"];
        int n = 0;
        foreach(IDictionary d in list) {
			Debug.Log ("type"+d["item_type"]+"id"+d["item_id"]+"cnt"+d["item_cnt"]);
			// Slots are named item_0, item_1 and so on in list order, so each entry needs a
			// matching slot on the wheel.
			ThumbItem item = jackpot.transform.Find<ThumbItem>("Jackpot/wheelcon/wheel/items/item_" + n + "/ThumbItem");
			item.SetItem ((int)d["item_type"], d["item_id"].ToString(), (int)d["item_cnt"]);
			UILabel label = jackpot.transform.FindLabel ("Jackpot/wheelcon/wheel/items/item_" + n + "/Label");
			label.text = d ["item_cnt"].ToString();
            
            if(hit == n) {
                // The winning thumbnail is cloned into Panel3, moved to y 65 and scaled by 1.25,
                // and its count label is copied, ready for Finish to reveal Panel3.
                get_item = Factory.Instance.createGameObject(item.gameObject, gameObject.transform.FindGo("Panel3")).GetComponent<ThumbItem>();
                get_item.transform.SetLocalY(65);
                get_item.transform.SetLocalScaleXY(1.25f,1.25f);
                transform.FindLabel("Panel3/GetLabel").text = label.text;
            }
                
            n++;
        }

        JackpotMessage msg = transform.Find<JackpotMessage>("Panel/Message");

        // resultIndex and Finish are set before jackpot.Init, so the controller starts with both.
        jackpot.resultIndex = hit;
        jackpot.Finish = Finish;

        jackpot.Init();
        
    }

    void Finish() {
        transform.FindGo("Panel3").SetActive(true);
        transform.FindGo("Panel/Blackout").SetActive(true);
        transform.Find<JackpotMessage>("Panel/Message").WheelFinish();

    }

    public void WheelStop(){
        jackpot.wheelStop ();
        transform.Find<JackpotMessage>("Panel/Message").WheelStop();
        transform.FindGo("Panel/Btn2").SetActive(false);
    }

	public void WheelStart(){
		jackpot.wheelStart ();
		transform.FindGo ("Panel/Btn").SetActive (false);
        transform.Find<JackpotMessage>("Panel/Message").WheelStart();
        transform.FindGo("Panel/Btn2").SetActive(true);
	}
}
