/*
 * Lists league games in one of three modes, chosen from the scene parameters. A ready list is
 * shown directly; a list of dates is paged by the navigation bar, with one request per page; with
 * neither, a single request is sent with user_id alone. Empty results show a window whose OK goes
 * back, and request errors go back at once. Tapping a played game opens LeagueGameDetailScene with
 * the parameters it needs to reload itself; unplayed games and long taps open the user page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeagueGameListScene : SceneObject {
    [SerializeField]
    private LeagueGameListSubScene          sub;
    [SerializeField]
    private LeagueGameListNavigation        nav;

    IList                                   dates;
    int                                     current;

	// Use this for initialization
	void Start () {
        is_back_btn = true;

        // The title depends only on whether dates were passed.
        if (!existParam("dates")) {
            title = LanguageManager.Instance.lang("league_schedule");
        } else {
            title = LanguageManager.Instance.lang("league_game_list");
        }

        OnStart();        

        if (existParam("list")) {
            if (getParam<IList>("list").Count == 0) {
                // Start returns here, before the select handlers at its end are set.
                Invoke("NoList", 0.3f);
                return;
            }
            Init(getParam<IList>("list"));
        } else if(existParam("dates")) {
            dates = getParam<IList>("dates");
            if (dates.Count == 0) {
                Invoke("NoList", 0.3f);
                return;
            }

            if (existParam("page")) {
                // current stays 0 unless a page was saved. For example, coming back from a game on
                // page 3 resumes at page 3.
                current = getParam<int>("page");
            }

            sub.SetHeight(200);

            nav.gameObject.SetActive(true);
            nav.SetNav(dates, current);
            nav.OnPage = SetDateList;

            SetDateList(current);
        } else {
		    NetworkManager.Instance.POST(Config.getUrl("league_game_list/date"),
                SGUtil.StringDictionary("user_id", getParam<string>("user_id")), OnCallback, OnError);
        }
        
        sub.OnSelect = OnSelect;
        sub.OnLongTap = OnLongTap;
	}

    void OnSelect(LeagueGameListData data) {
        // Games not yet played open the user page instead of a detail view.
        if (!data.is_play) { OnLongTap(data); return; }
        if (existParam("list")) {
            SceneManager.Instance.changeScene("LeagueGameDetailScene", SGUtil.Hash("data", data, "id", data.id,"list", getParam<IList>("list")));
        } else {
            // The current page is written into this scene's stored parameters, so coming back
            // restores it through the page parameter.
            Hashtable param = SceneManager.Instance.getParams(name);
            param["page"] = current;
            SceneManager.Instance.setParams(name, param);
            SceneManager.Instance.changeScene("LeagueGameDetailScene", SGUtil.Hash("data", data, "dates", getParam<IList>("dates"), "page", current));
        }
    }

    void OnLongTap(LeagueGameListData data) {
        // Long taps on user ids beginning with e_ do nothing.
        if (data.user_id.Substring(0, 2) == "e_") { return; }
        SceneManager.Instance.changeScene("LeagueUserScene", SGUtil.Hash("user_id", data.user_id));
    }

    void SetDateList(int page) {
        current = page;
        // Each page change sends that page's date with the user_id, and OnCallback replaces the
        // shown list with the reply.
        NetworkManager.Instance.POST(Config.getUrl("league_game_list/date"),
            SGUtil.StringDictionary("date", dates[page].ToString(),
                "user_id", getParam<string>("user_id")
            ), OnCallback, OnError);
    }

    void Init(IList list) {
        sub.Set(list);
    }

    void OnCallback(int result, IDictionary data) {
        IList list = (IList)data["list"];
        if (list.Count == 0) { NoList(); return; }
        Init(list);
    }

    void NoList() {
        WindowManager.Instance.createWindow(SGUtil.Hash(
                "title", string.Empty,
                "body", LanguageManager.Instance.lang("league_game_history_nolist_body"),
                "height", 200,
                "callbackOk", new System.Action(() => { SceneManager.Instance.backScene(); })
            ));
    }

    void OnError(int result) {
        SceneManager.Instance.backScene();
    }
}
