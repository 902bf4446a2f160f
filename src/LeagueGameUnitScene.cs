/*
 * Shows one unit's scorebook details for a league game, using the unit and game data passed by
 * LeagueGameDetailScene. After its entry motion it hides its second UI root, and it destroys that
 * root along with itself.
 */
using UnityEngine;

public class LeagueGameUnitScene : SceneObject {
    [SerializeField]
    private ScorebookDetailSubScene     scorebook;
    private SBUnitListData              unit;
    [SerializeField]
    private UIRoot                      secondScene;
    LeagueGameListData                  data;
	
	void Start () {
        is_back_btn = true;
        is_hide_footer = true;
        unit = getParam<SBUnitListData>("unit");

        data = getParam<LeagueGameListData>("data");

        scorebook.Set(unit, data.log);

        OnStart();        

    }

    void OnDestroy() {
        Destroy(secondScene.gameObject);
    }

    public override void endMotion () {
        base.endMotion ();
        secondScene.gameObject.SetActive(false);
    }
}
