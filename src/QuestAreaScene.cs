/*
 * Builds a quest list for either normal or event quests and shows it through a list provider,
 * keeping only quests marked as playable. After the list is loaded, each entry is overlaid with
 * the schedules now in effect: event quests are switched on or off, and drop, coin, experience and
 * ticket campaigns set the entry's comment and remaining time. Choosing an entry opens its stage
 * scene, and the score book button fetches the play history first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Library_SpriteStudio;

public class QuestAreaScene : ListSceneObject<QuestListProvider, QuestListData, QuestListItem> 
{	
	protected IList _list;
	protected int counter = 0;
	protected int type = 1;

	private void Awake()
	{
		this.OnAwake();
		this.is_back_btn = true;
		this.back_scene = "QuestScene";
		// type defaults to 1 when the parameter is missing; 1 selects the normal quest list, and
		// any other value selects the event list.
		this.type = this.existParam ("type") ? this.getParam<int> ("type") : 1;
		this.provider.type = this.type;

		UILabel btn_label = this.transform.FindLabel ("Btn/Label");

		IList data_list;
		string bg;
		GameObject btn_obj = this.transform.FindGo ("Btn");
		
		// This setting is overwritten just below for both types.
		btn_obj.SetActive (User.UnlockQuestEvent ());

		if (this.type == 1) {
			btn_obj.SetActive (false);
			this.title = SingletonMonoBehaviour<LanguageManager>.Instance.lang ("Normal");
			data_list = SingletonMonoBehaviour<DataManager>.Instance.quest;
			bg = "bg_quest_no";
		} else {
			btn_obj.SetActive (true);
			this.title = SingletonMonoBehaviour<LanguageManager>.Instance.lang ("event");
			data_list = SingletonMonoBehaviour<DataManager>.Instance.quest_event;
			bg = "bg_quest_ev";
		}
		// The background is loaded asynchronously, so bg_forward is set only when the loader calls
		// back.
		SingletonMonoBehaviour<AssetLoader>.Instance.loadAsset(bg, (result, data) => {
			this.bg_forward = data as Texture2D;
		});
		
		this.__InitList (data_list);
	}

	// Use this for initialization
	void Start () 
	{
		this.OnStart ();
	}

	private void __InitList(IList list)
	{
		List<IDictionary> tmp_list = new List<IDictionary>();
		
		foreach(IDictionary data in list) {
			// The cast requires every entry to carry a boolean "can_play"; entries with false are
			// left out of both _list and the provider.
			if(!(bool)data["can_play"]) {
				continue;
			}
			
			tmp_list.Add(data);
		}

		this._list = tmp_list;
		// The schedule check walks provider.data_list, so it runs between InitList and apply.
		this.provider.InitList(tmp_list);
		this.__CheckSchedule();
		this.provider.apply ();
	}

	private bool __CheckSchedule()
	{
		bool changed = false;
		IDictionary schedule;

		foreach (QuestListData data in provider.data_list) {
			// Only type 2 entries depend on a "QUEST_<master_id>" schedule; without a valid one
			// they are made inactive. changed turns true when any of them flips state.
			if (data.type == 2) {
				schedule = Schedule.GetValidSchedule ("QUEST_" + data.master_id);
				if (schedule == null) {
					if (!changed && data.active) {
						changed = true;
					}

					data.active = false;
				} else {
					if (!changed && !data.active) {
						changed = true;
					}
					
					data.active = true;
					data.rest = Schedule.GetInterval(schedule);
				}
			}

			// 探索アイテム
			schedule = Schedule.GetValidSchedule("QUEST_DROP_ITEM_" + data.group);
			this.__SetSchedule(data, schedule);
			
			schedule = Schedule.GetValidSchedule("QUEST_DROP_ITEM_0");
			this.__SetSchedule(data, schedule);
			
			// グループ
			schedule = Schedule.GetValidSchedule("QUEST_DROP_GROUP_" + data.group);
			this.__SetSchedule(data, schedule);
			schedule = Schedule.GetValidSchedule("QUEST_DROP_GROUP_0");
			this.__SetSchedule(data, schedule);
			
			// コイン獲得率
			schedule = Schedule.GetValidSchedule("QUEST_COIN_GROUP_" + data.group);
			this.__SetSchedule(data, schedule);
			schedule = Schedule.GetValidSchedule("QUEST_COIN_GROUP_0");
			this.__SetSchedule(data, schedule);
			
			// スキル経験値獲得率
			schedule = Schedule.GetValidSchedule("QUEST_EXP_GROUP_" + data.group);
			this.__SetSchedule(data, schedule);
			schedule = Schedule.GetValidSchedule("QUEST_EXP_GROUP_0");
			this.__SetSchedule(data, schedule);

			// チケット出現率
			schedule = Schedule.GetValidSchedule("QUEST_TICKET_GROUP_" + data.group);
			this.__SetSchedule(data, schedule);
			schedule = Schedule.GetValidSchedule("QUEST_TICKET_GROUP_0");
			this.__SetSchedule(data, schedule);
		}

		return changed;
	}

	private bool __SetSchedule(QuestListData data, IDictionary schedule)
	{
		// A null schedule leaves the entry's text and time unchanged.
		if (schedule != null) {
				data.sub_text = Schedule.GetComment (schedule);

			data.rest = Schedule.GetInterval (schedule);
			return true;
		}
		
		return false;
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate ();

		if (this.counter < 30) {
			this.counter++;
			return ;
		}
	}

	protected override void onSelect(QuestListData data)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene ("QuestStageScene", SGUtil.Hash (new object[] {"data", data}));
	}

	public void onChangeEvent()
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWebView (Config.getUrl ("info/quest"));
	}

	public void OnScoreBook()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.GET (
			Config.getUrl ("quest_game_history/index"),
			(result, data) => {
				// The server's "list" is passed on as the scene's "data" parameter, which
				// QuestHistoryScene reads as an IList.
				SingletonMonoBehaviour<SceneManager>.Instance.changeScene ("QuestHistoryScene", SGUtil.Hash (new object[] {"data", data["list"]}));
			});
	}

}
