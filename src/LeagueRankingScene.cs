/*
 * Shows a league's team ranking for the week_id and league_id parameters. Init posts the request;
 * the reply supplies the entity, the list and the title, and errors go back. Rows open the
 * captain's user page, and the buttons open the reward web view or the unit ranking with the same
 * ids.
 */
using UnityEngine;
using System.Collections;

public class LeagueRankingScene : SceneObject {
    [SerializeField]
    private LeagueRankingListProvider   provider;
    [SerializeField]
    private UILabel                     league_title;

    IList                               list;
    string                              entity;

	// Use this for initialization
	void Start () {
        is_back_btn = true;
        // Init only sends the request. The list is filled when the reply arrives, after OnStart
        // has run.
        Init();

        OnStart();
	}

    void Init() {
        NetworkManager.Instance.POST(Config.getUrl("league_ranking/index"),
            SGUtil.StringDictionary(
                "week_id", getParam<string>("week_id"), 
                "league_id", getParam<string>("league_id")
            ),
            (int result, IDictionary data) => {
                entity = (string)data["entity"];
                list = (IList)data["list"];
                league_title.text = data["title"].ToString();
                SetList();
            },
            (int result) => {
                SceneManager.Instance.backScene();
            }
        );
    }

    void SetList() {
        provider.onSelect = OnSelect;
        provider.Set(entity, list);
    }

    void OnSelect(LeagueRankingListData data) {
        SceneManager.Instance.changeScene("LeagueUserScene", SGUtil.Hash(
            "user_id", data.captain["uid"]
        ));
    }

    public void OnReward() {
        WindowManager.Instance.createWebView(Config.getUrl("league_ranking_reward/index/" + getParam<string>("league_id")));
    }

    public void OnUnitRanking() {
        SceneManager.Instance.changeScene("LeagueRankingUnitScene", SGUtil.Hash(
            "week_id", getParam<string>("week_id"), "league_id", getParam<string>("league_id")
        ));
    }
}
