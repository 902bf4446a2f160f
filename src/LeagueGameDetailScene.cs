/*
 * Shows the scorebook of one league game passed in as data. Finished games use the log already
 * held in data and hide the refresh button. Other games fetch the log from
 * league_game_detail/index first and go back on error. Picking a unit attaches LeagueGameUnitScene
 * and hides the second UI root until DetachScene shows it again.
 */
using UnityEngine;
using System.Collections;

public class LeagueGameDetailScene : SceneObject {
    [SerializeField]
    private ScorebookSubScene       scorebook;
    [SerializeField]
    private UIRoot                  secondScene;
    [SerializeField]
    private GameObject              refreshBtn;

    LeagueGameListData              data;
	
	void Start () {
        is_back_btn = true;
        data = getParam<LeagueGameListData>("data");

        OnStart();        

        if (data.is_finish) {
            refreshBtn.SetActive(false);
            Init();
        } else {
            NetworkManager.Instance.POST(Config.getUrl("league_game_detail/index"),
                SGUtil.StringDictionary("game_id", data.id),
                OnCallback, OnError);
        }


    }

    public void OnRefresh() {
        if (existParam("dates")) {
            // Reloads this scene with the same parameters, keeping either the dates and page form
            // or the list form that LeagueGameListScene passed in.
            SceneManager.Instance.changeScene("LeagueGameDetailScene", SGUtil.Hash("data", data, "dates", getParam<IList>("dates"), "page", getParam<int>("page")), false);
        } else {
            SceneManager.Instance.changeScene("LeagueGameDetailScene", SGUtil.Hash("data", data, "list", getParam<IList>("list")), false);
        }
    }

    void OnError(int result) {
        SceneManager.Instance.backScene();
    }

    void OnCallback(int result, IDictionary res) {
        // The fetched log is stored on the shared data object, which is also handed to
        // LeagueGameUnitScene.
        data.log = (IDictionary)res["data"];
        Init();
    }

    void Init() {
        scorebook.SetName(data.name1, data.name2);
        scorebook.SetData(data.log);
        scorebook.OnSelect = OnSelect;
        scorebook.gameObject.SetActive(true);
    }

    void OnSelect(SBUnitListData data) {
        SceneManager.Instance.attachScene("LeagueGameUnitScene", SGUtil.Hash("unit", data, "data", this.data));
        secondScene.gameObject.SetActive(false);
    }

    public override void DetachScene() {
        secondScene.gameObject.SetActive(true);
    }

    void OnDestroy() {
        Destroy(secondScene.gameObject);
    }
}
