/*
 * Drives the home screen. Start fills the league notice, the mail and mission badges, the active
 * deck and the campaign button, then registers two per-tick countdowns with TimeManager, one for
 * the jackpot and one for the campaign. activateScene runs CheckInfo: while the in-memory
 * first_view flag is unset, it may show a login stamp first, then opens the info web view and sets
 * the navigator. Buttons either switch scenes by name or open web views. OnJackpot fetches the
 * roulette result and hands it to JackpotScene under the "data" key. OnDestroy removes both tick
 * callbacks so TimeManager stops calling into the destroyed scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeScene : SceneObject {
	//--------------------------------------------------------------------
	//		Unity components assignment
	[SerializeField] private UnitArea		unit_area;
    [SerializeField] private UnitName       unit_name;
	[SerializeField] private UILabel       	jackpot_label;
    [SerializeField] private UILabel		league_label;
	[SerializeField] private SGTapObject   	jackpot;
    [SerializeField] private SGTapObject    league_btn;
    [SerializeField] private SGBadge		mail_btn;
	[SerializeField] private SGBadge		mission_btn;
	[SerializeField] private NavigatorComponent	navigator;
    [SerializeField] private UISprite       camp_btn;
    [SerializeField] private UILabel        camp_label;
    //--------------------------------------------------------------------

	// Use this for initialization
	void Awake () {
        OnAwake();
    }
	
	public override void TutorialEnd () {
	}


    // Use this for initialization
    void Start() {
        is_hide_title = true;
        bg_forward = SingletonMonoBehaviour<PrefabManager>.Instance.LoadTexture("home.bg");
        // The jackpot button stays disabled until __SetJackpotTick finds that its timer has run
        // out.
        jackpot.enabled = false;

        // The league label is only set when a schedule exists. The first valid NOTICE entry
        // supplies its comment; otherwise the stored league message is shown.
        if(DataManager.Instance.league.league_schedule != null) {
            var info = Schedule.GetValidScheduleList((IList)DataManager.Instance.league.league_schedule["NOTICE"]);
            if(info != null) {
                league_label.text = info["comment"].ToString();
            } else {
                league_label.text = DataManager.Instance.league_message;
            }
        }

        // Each unit change in the area forwards that unit's data to the name display.
        unit_area.OnChange = __OnUnitChange;
		
		__SetMailBadge();
		__SetMissionBadge();
		__SetDeck();
        __SetPcamp();
        // These registrations are paired with the RemoveTick calls in OnDestroy.
        TimeManager.Instance.AddTick(__SetJackpotTick);
        TimeManager.Instance.AddTick(__SetPCampTick);

        // Only in alpha builds is the device token shown as a notice.
        if (Config.IsAlpha())
        {
            LayoutManager.Instance.setNotice("token=" + DataManager.Instance.deviceToken);
        }

        OnStart();
	}

    void OnDestroy() {
        TimeManager.Instance.RemoveTick(__SetJackpotTick);
        TimeManager.Instance.RemoveTick(__SetPCampTick);
    }

    override protected void activateScene() {
        base.activateScene();
        CheckInfo();
    }

    void CheckInfo() {
        // During the tutorial the stamp, info and navigator steps are all skipped.
        if(SceneManager.Instance.is_tutorial)
            return;
        
    	// The in-memory first_view flag separates the first home visit from later ones. Until it
    	// is set, a stored login stamp takes priority over the info page.
    	if(DataManager.Instance.getMemory("first_view") == null) {
            if(DataManager.Instance.exist("login_stamp")) {
                var login_stamp = (IDictionary)DataManager.Instance.Load("login_stamp");
                if(login_stamp != null) {
                    // This path returns early. The stamp calls FinishStamp when it is done, which
                    // runs CheckInfo again, so the info page and navigator come after the stamp.
                    var stamp = Factory.Instance.createGameObject(Loader.Load<GameObject>("Parts/LoginStamp"), SceneManager.Instance.gameObject).GetComponent<LoginStampComponent>();
                    stamp.Init(login_stamp, FinishStamp);
                    return;
                }
            }
            // The flag is set only after the info view opens. Later activations then take the else
            // branch and only set the navigator.
            OnInfo();
            DataManager.Instance.setMemory("first_view", true);
            navigator.Set(DataManager.Instance.nav_f, DataManager.Instance.nav_b, 600);
        } else {
            navigator.Set(DataManager.Instance.nav_f, DataManager.Instance.nav_b, 300);
        }
    }

    void FinishStamp() {
        CheckInfo();
    }

    override public void destroyScene() {
        TimeManager.Instance.RemoveTick(__SetJackpotTick);
        base.destroyScene();
    }

    void SetQuestNotice() {
        List<string> notices = new List<string>();
        // Each quest event's schedule is looked up as QUEST_ plus its master_id. Quests without a
        // valid schedule are skipped.
        foreach(IDictionary quest in DataManager.Instance.quest_event) {
            IDictionary res = Schedule.GetValidSchedule("QUEST_" + quest["master_id"]);
            if(res == null) continue;
            notices.Add(res["notice"].ToString());
        }

        // Only the first collected notice is shown. With none, the localized default tournament
        // notice is used.
        if (notices.Count == 0) {
            this.transform.Find<SGNoticeButton>("MainNav/TournamentBtn").SetNotice(LanguageManager.Instance.lang("notice_Tournament_default"));
        } else {
            this.transform.Find<SGNoticeButton>("MainNav/TournamentBtn").SetNotice(notices[0]);
        }
    }

    

    //--------------------------------------------------------------------
    //		Unit area
	//--------------------------------------------------------------------
	void __OnUnitChange(IDictionary data) {
        unit_name.SetData(data);
	}

	void __SetDeck() {
        unit_area.SetDeck(Unit.GetActiveDeck());
	}
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    //		Pcamp area
    //--------------------------------------------------------------------
    void __SetPcamp() {
        Debug.Log(SingletonMonoBehaviour<DataManager>.Instance.pcamp_img);
        // With an empty image name the campaign button is left as it is. Otherwise the sprite is
        // set and its parent object is shown.
        if (SingletonMonoBehaviour<DataManager>.Instance.pcamp_img == string.Empty) { return; }
        camp_btn.spriteName = SingletonMonoBehaviour<DataManager>.Instance.pcamp_img;
        camp_btn.transform.parent.gameObject.SetActive(true);
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    //		Mail
	//--------------------------------------------------------------------
	void __SetMailBadge() {
		// Counts the presents whose receive_flag is false. A null list gives a badge of 0.
		IList list = DataManager.Instance.present;
		int cnt = 0;
		if(list != null){
			foreach(IDictionary present in list){
				if(! (bool)present["receive_flag"]) {
					cnt++;
				}
			}
		}
		mail_btn.SetBadge(cnt);
	}
    //--------------------------------------------------------------------
    

    //--------------------------------------------------------------------
    //		Mission
	//--------------------------------------------------------------------
	void __SetMissionBadge() {
		IList list = DataManager.Instance.mission_list;
		int cnt = 0;
		// A cleared but unreceived mission wins: the button gets a mark and the loop stops,
		// discarding the partial count. Otherwise the badge counts missions with no MISSION score
		// entry; for example, five missions with two scored give 3.
		foreach(IDictionary mis in list) {
			if ((bool)mis["is_clear"] && !(bool)mis["is_received"]) {
				mission_btn.SetMark();
				return;
			}

			if (!Score.Exist(Score.MISSION, mis["master_id"].ToString())) cnt++;
		}
		mission_btn.SetBadge(cnt);
	}
    //--------------------------------------------------------------------

	void __SetJackpotTick(){
        // Once the label has been hidden the countdown is over, so later ticks do nothing.
        if(! jackpot_label.gameObject.activeSelf) return;

        int playable_time = DataManager.Instance.roulette_playable_time;
        // Seconds left until the roulette can be played. For example, playable_time 1000, now 900
        // and 40 elapsed give 60, shown as 00:01:00 with the language separator.
        int remaining = playable_time - TimeManager.Instance.now - TimeManager.Instance.Elapsed();
        // When the time has passed, the button is enabled, the countdown label hidden and the
        // badge marked.
        if (remaining < 0) {
            jackpot.enabled = true;
            jackpot_label.gameObject.SetActive(false);
			if(jackpot.enabled){
				jackpot.GetComponent<SGBadge>().SetMark();
			}
            return;
        } 

        jackpot_label.text = __GetTick(remaining);
	}

    void __SetPCampTick() {
        // Runs only while the campaign sprite object is active. Hiding it when the time is up
        // stops later updates.
        if (!camp_btn.gameObject.activeSelf) return;

        int rest = DataManager.Instance.pcamp_rest;
        // Unlike the jackpot timer, pcamp_rest is counted down by elapsed time alone.
        int remaining = rest - TimeManager.Instance.Elapsed();
        if (remaining < 0) {
            camp_btn.gameObject.SetActive(false);
            return;
        }

        camp_label.text = __GetTick(remaining);
    }

    /// <summary>
    /// Formats seconds as hours, minutes and seconds, each padded to two digits and joined with
    /// LanguageManager.COLON. For example, 3725 gives 01, 02 and 05. Hours above 99 keep all their
    /// digits, since PadLeft only adds zeros.
    /// </summary>
    string __GetTick(int t) {
        int h = t / 60 / 60;
        int m = (t - h * 60 * 60) / 60;
        int s = t - h * 60 * 60 - m * 60;
        char padC = '0';
        string spl = LanguageManager.COLON;

        return h.ToString().PadLeft(2, padC) + spl
            + m.ToString().PadLeft(2, padC) + spl
            + s.ToString().PadLeft(2, padC);
    }

    //--------------------------------------------------------------------
    //		Buttons
	//--------------------------------------------------------------------
	public void OnDeck() {
		SceneManager.Instance.changeScene("UnitDeckScene");
	}

	public void OnTounament() {
        SceneManager.Instance.changeScene("QuestScene");
	}

    public void OnLeague() {
        SceneManager.Instance.changeScene("LeagueScene");
    }

	public void OnInfo() {
        WindowManager.Instance.createWebView(Config.getUrl("info/index"));
	}

	public void OnMail() {
		SceneManager.Instance.changeScene("MailScene");
	}

	public void OnMission() {
		SceneManager.Instance.changeScene("MissionScene");
	}

	public void OnShop() {
		SceneManager.Instance.changeScene("ShopScene");
	}

    public void OnExtra() {
        SceneManager.Instance.changeScene("ExtraScene");
    }

    /// <summary>
    /// The campaign id is appended to the web view path.
    /// </summary>
    public void OnPCamp() {
        WindowManager.Instance.createWebView(Config.getUrl("webview/payment_campaign/"
            + SingletonMonoBehaviour<DataManager>.Instance.pcamp_id));
    }

    public void OnJackpot() {
        // The response is passed unchanged to JackpotScene, which reads it as its data parameter.
        // Header and footer are hidden before the fade.
        NetworkManager.Instance.GET(Config.getUrl("roulette/execute"),
            delegate(int result, IDictionary data) {
                is_hide_header = true;
                is_hide_footer = true;
                SceneManager.Instance.ChangeFadeScene("JackpotScene", 0.3f, SGUtil.Hash("data", data));
            }
        );
    }
}
