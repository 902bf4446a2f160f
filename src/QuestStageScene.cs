/*
 * Lists the stages of one area and starts a quest. Awake fills the list provider with only the
 * quests marked can_play, passes on the area's type and data, and sets the title and background.
 * Choosing a stage needs enough strength. Otherwise a confirm window offers a heal; a failed heal
 * shows the window again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestStageScene : ListSceneObject<QuestStageListProvider, QuestStageListData, QuestStageListItem> {
	void Awake() {
		OnAwake();

		// When IsManager is false, the rest of setup is skipped.
		if(!IsManager()) return;

		is_back_btn = true;
		QuestListData area_data = getParam<QuestListData>("data");
		InitList(area_data.quests);
		provider.type = area_data.type;
		provider.area = area_data;

		title = area_data.text;

		Debug.Log(area_data.bg);
		AssetLoader.Instance.loadAsset(area_data.bg, delegate(int result, Object res) {
			bg_forward = res as Texture2D;
		});
	}

	void Start () {
		OnStart();
	}

	protected IList _list;
	
	protected void InitList(IList list) {
		List<IDictionary> lists = new List<IDictionary>();
		foreach(IDictionary menu in list) {
			Debug.Log(menu["can_play"]);
			if((bool)menu["can_play"]) {
				lists.Add(menu);
			}
		}
		_list = lists;
		provider.menues = _list;
	}
	
	protected override void onSelect(QuestStageListData data) {	
		// A cost above the user's strength blocks the quest; an equal cost is allowed.
		if((int)data.data["cost"] > (int)DataManager.Instance.user["strength"]) {
			noStrength();
			return;
		}
		// The loaded background and title are passed on, so the assist scene shows the same area.
		SceneManager.Instance.changeScene("QuestAssistScene", SGUtil.Hash("type", provider.type, "title", title, "bg", bg_forward, "quest", data.data), true);
	}

	protected void noStrength() {
		var dic = SGUtil.Hash(
			"title", LanguageManager.Instance.lang("quest_nostrength_title"),
			"blackout", true,
			"body", LanguageManager.Instance.lang("quest_nostrength_body"),
			"type", WindowManager.TYPE_CONFIRM,
			"callbackOk", (System.Action)delegate() {
				WindowManager.Instance.closeWindowAll();
				// The window is closed before healing; on error, Error reopens this same dialog.
				gameObject.GetComponent<HealComponent>().Execute(Complete, Error);
			},
			"callbackNg", (System.Action)delegate() {
				WindowManager.Instance.closeWindowAll();
			}
		);
		WindowManager.Instance.createWindow(dic);
	}

	void Complete() {
	}

	void Error(int result) {
		noStrength();
	}
}
