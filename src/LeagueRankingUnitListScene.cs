/*
 * Shows a unit ranking for one week, league and category, requested from league_ranking/unit. An
 * empty list shows a window that goes back, and errors go back directly. A filled list goes to the
 * provider, with a handler that opens the captain's user page.
 */
using UnityEngine;
using System.Collections;
using System;

public class LeagueRankingUnitListScene : ListSceneObject<LeagueRankingListProvider, LeagueRankingListData, LeagueRankingListItem> {

	// Use this for initialization
	void Start () {
        is_back_btn = true;
        title = getParam<string>("title");

        Init();

        OnStart();
	}

    void Init() {
        NetworkManager.Instance.POST(Config.getUrl("league_ranking/unit"),
            SGUtil.StringDictionary(
                "week_id", getParam<string>("week_id"), 
                "league_id", getParam<string>("league_id"), 
                "category_id", getParam<string>("category_id")
            ),
            OnCallback, OnError
        );
    }

    void OnError(int result) {
        SceneManager.Instance.backScene();
    }

    /// <summary>
    /// Back does not pop this scene. It reopens LeagueRankingUnitScene with the week, league and
    /// list parameters, then returns false so the default back step is skipped.
    /// </summary>
    public override bool backScene() {
        SceneManager.Instance.changeScene("LeagueRankingUnitScene", SGUtil.Hash(
                "week_id", getParam<string>("week_id"), 
                "league_id", getParam<string>("league_id"), 
                "list", getParam<IList>("list")
            ), false);

        return false;
    }

    void OnCallback(int result, IDictionary data) {
        IList list = (IList)data["list"];
        if (list.Count == 0) {
            WindowManager.Instance.createWindow(SGUtil.Hash(
                    "title", string.Empty,
                    "body", LanguageManager.Instance.lang("league_ranking_nolist_body"),
                    "height", 200,
                    "callbackOk", new System.Action(() => { SceneManager.Instance.backScene(); })
                ));
            return;
        }
        // The entity string from the reply is passed through to the provider together with the
        // list.
        InitList((string)data["entity"], list);
    }

    public void OnReward() {
        // The reward page path carries both the league and the category ids.
        WindowManager.Instance.createWebView(Config.getUrl("league_ranking_reward/unit/" + getParam<string>("league_id") + "/" + getParam<string>("category_id")));
    }

    void InitList(string entity, IList list) {
        provider.Set(entity, list);
        provider.onSelect = OnSelect;
    }

    void OnSelect(LeagueRankingListData data) {
        SceneManager.Instance.changeScene("LeagueUserScene", SGUtil.Hash(
            "user_id", data.captain["uid"]
        ));
    }
}
