/*
 * Lists helper captains for a quest and forwards the chosen one, together with the quest, to the
 * confirm scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestAssistScene : ListSceneObject<QuestAssistListProvider, QuestAssistListData, QuestAssistListItem>
{
	protected IDictionary quest;

	private void Awake()
	{
		this.OnAwake();
		// When IsManager is false, the provider and parameters are left unset.
		if (!this.IsManager ()) {
			return ;
		}
		this.is_back_btn = true;
		this.provider.menues = SingletonMonoBehaviour<DataManager>.Instance.assists;		
		this.quest = this.getParam<IDictionary>("quest");
		this.bg_forward = this.getParam<Texture2D>("bg");

		this.provider.onLongTap = onLongTap;
	}

	// Use this for initialization
	void Start ()
	{
		this.OnStart();
	}

	private void onLongTap(QuestAssistListData data) {
		// "other" marks the captain as belonging to another user.
		SingletonMonoBehaviour<SceneManager>.Instance.attachScene ("UnitDetailScene", SGUtil.Hash (new object[] {
			"data", data.captain,
			"other", true
		}));
	}
	
	protected override void onSelect(QuestAssistListData data)
	{
		// The incoming "title" parameter is passed on as "area_name", which QuestConfirmScene
		// shows as its subtitle.
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("QuestConfirmScene", SGUtil.Hash (new object[] {
			"type", this.getParam<int>("type"),
			"area_name", this.getParam<string>("title"),
			"quest", this.quest,
			"bg", this.getParam<Texture2D>("bg"),
			"assist", data
		}));
	}
}
