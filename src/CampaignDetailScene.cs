/*
 * Shows one campaign taken from the "data" parameter and posts the code typed into input together
 * with that campaign's master_id. On success the response is stored through SetAllData, its "list"
 * is kept, and a window shows the campaign's item. Closing that window reopens CampaignScene with
 * the new list, or goes back a scene when no list was kept.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Campaign総合.
/// </summary>
public class CampaignDetailScene : SceneObject {

	[SerializeField] private UIInput		input;
	[SerializeField] private GameObject		windowcontent;

	private CampaignListData			data;
	private IList						_list;

	void Start() {
		is_back_btn	= true;
		data		= getParam<CampaignListData>("data");
		title		= data.title;
		OnStart();
	}

	// 送信ボタン
	public void OnSubmit() {
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(
			Config.getUrl("campaign/execute"),
			SGUtil.StringDictionary("code", input.value, "master_id", data.master_id),
			delegate(int result, IDictionary res) {
 				//DataManager
 				SingletonMonoBehaviour<DataManager>.Instance.SetAllData( res );

 				//データのセット
 				_list			= (IList)(res["list"]);
 				// _list is assigned just before Open, so Close sees the list from this response.
 				Open();
			},
			null,
			true
		);
	}
	
	//Messageの表示
	void Open () {
		SGWindow window = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hashtable() {
			{ "title",				SingletonMonoBehaviour<LanguageManager>.Instance.lang("receive_finish") },
			{ "height",				200 },
			{ "btn_ok_txt",			SingletonMonoBehaviour<LanguageManager>.Instance.lang("ok") },
			{ "callbackOk",			new System.Action(Close) },
		});
		SGWindowMissionReceive content_mission = SingletonMonoBehaviour<Factory>.Instance.createGameObject(windowcontent, window.gameObject).GetComponent<SGWindowMissionReceive>();
		// The item shown comes from the campaign data passed into this scene, not from the
		// response.
		content_mission.SetItem(data.item_type, data.item_id, data.item_count);
		// 位置調整
		content_mission.transform.SetLocalY(20f);
	}

	// 閉じる
	void Close() {
		// A null _list leads back to the previous scene instead of a refreshed campaign list.
		if (_list != null) {
			SingletonMonoBehaviour<SceneManager>.Instance.changeScene( "CampaignScene", new Hashtable() {
				{ "list", _list }
			}, false);
 		} else {
 			SingletonMonoBehaviour<SceneManager>.Instance.backScene();
 		}
	}
}
