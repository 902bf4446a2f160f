/*
 * Reactivates its second scene object when a detached scene returns, and destroys that object
 * along with itself.
 */
using UnityEngine;

public class LeagueRankingRewardScene : SceneObject {
    [SerializeField]
    private GameObject      secondScene;

	// Use this for initialization
	void Start () {
        OnStart();
	}

    public override void DetachScene() {
        secondScene.gameObject.SetActive(true);
    }

    void OnDestroy() {
        Destroy(secondScene.gameObject);
    }
}
