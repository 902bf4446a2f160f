/*
 * Quest menu screen. Start loads its background, sets the back button to HomeScene, and, unless
 * is_qfsb is set, enables the event button and banner only when the event is unlocked. It also
 * shows the daily boost text. Buttons open the area list as type 1 or 2, or fetch the game history
 * and pass its "list" to the history scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestScene : SceneObject {
	[SerializeField] UILabel boost;
	[SerializeField] SGButton scorebook;

	void Start () {

		AssetLoader.CompleteHandler completeHandler = delegate(int result, Object data) {
			bg_forward = data as Texture2D;
		};
		
		AssetLoader.Instance.loadAsset("bg_quest", completeHandler);

		is_back_btn = true;
		back_scene = "HomeScene";

		if(!DataManager.Instance.is_qfsb) {
			bool unlocked = User.UnlockQuestEvent();
			transform.Find<SGTapObject>("Btn2").enabled = unlocked;
			transform.FindGo("Bnr").SetActive(unlocked);
		}

		SetBoost();
		OnStart();
	}

	private void SetBoost() {
		// The boost label is filled only when a text exists, time remains and Schedule accepts the
		// end; otherwise it is left as is. The remaining-time string is substituted into the
		// text's format placeholder.
		if (DataManager.Instance.daily_boost_txt == string.Empty) {
			return;
		}

		if (DataManager.Instance.daily_boost_rest <= 0) {
			return;
		}

		if (!Schedule.IsValidEnd(DataManager.Instance.daily_boost_rest)) {
			return;
		}

		string time = Schedule.GetIntervalForTime(DataManager.Instance.daily_boost_rest);
		boost.text = string.Format(DataManager.Instance.daily_boost_txt, time);
	}

	public void OnNormal() {
		SceneManager.Instance.changeScene("QuestAreaScene", SGUtil.Hash("type", 1), true);
	}

	public void OnEvent() {
		SceneManager.Instance.changeScene("QuestAreaScene", SGUtil.Hash("type", 2), true);
	}

	public void OnScorebook(){
		NetworkManager.Instance.GET(Config.getUrl("quest_game_history/index"), ScorebookCallback, null, true);
	}

	void ScorebookCallback(int result, IDictionary data) {
		SceneManager.Instance.changeScene("QuestHistoryScene", SGUtil.Hash("data", data["list"]), true);
	}
}
