/*
 * Lists the campaigns passed in as "list". Tapping one opens CampaignDetailScene with that entry,
 * and an empty list shows a notice window whose OK goes back a scene.
 */
using System.Collections;

/// <summary>
/// Campaign一覧.
/// </summary>
public class CampaignScene : ListSceneObject<CampaignListProvider, CampaignListData, CampaignListItem> {
	void Awake() {
		OnAwake();
	}
	void Start() {
		is_back_btn	= true;

		provider.Set(
			getParam<IList>("list")
		);

		OnStart();

		// 一覧タップイベント
		provider.onSelect = OnSelect;

		// When the list is empty, the notice window opens 0.2 s later through Invoke.
		if(provider.item_list.Count == 0) {
			Invoke("NoList", 0.2f);
		}
    }

	protected void NoList() {
		// ウィンドウをつくる
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hashtable() {
			{ "title",				title },
			{ "body",				SingletonMonoBehaviour<LanguageManager>.Instance.lang("campaign_no_list_text") },
			{ "height",				200 },
			{ "callbackOk",			new System.Action(delegate() {
				SingletonMonoBehaviour<SceneManager>.Instance.backScene();
			})},
		});
	}

	// 選択したキャンペーンの詳細へ
	protected void OnSelect(CampaignListData data) {
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene( "CampaignDetailScene", new Hashtable() {
			{ "data", data },
		});
    }
}
