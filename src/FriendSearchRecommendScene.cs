/*
 * Lists users from the "recommendlist" endpoint and lets the user send a friend application to one
 * of them. Start and every successful application fetch the whole list again through OnReady,
 * which fills the provider or shows the empty-list window. Selecting an entry opens a detail
 * window whose OK leads to a confirmation that posts through the base Execute.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendSearchRecommendScene : FriendListSceneObject
{	
	void Start ()
	{
		this.OnStart();

		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("user_friend/recommendlist"), OnReady, OnError);
	}

	void OnReady(int result, IDictionary res)
	{
		IList list = (IList) res["friend_list"];
		Unit.MergeListForCaptain(list);

		// An empty list shows NoList and leaves the provider as it was.
		if(list.Count == 0) {
			NoList();
			return;
		}

		provider.clean();
		provider.list = list;

		Invoke("ApplyList", 0.3f);
	}

	protected override void onSelect(FriendListData data)
	{
		SGWindow window = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"blackout", true},
			{"type", WindowManager.TYPE_CONFIRM},
			{"btn_ok_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply")},
			{"btn_ng_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("back")},
			{"height", 220},
			{"callbackOk", new System.Action(()=>Confirm(data))},
		});

		SGWindowFriendConfirm content = SingletonMonoBehaviour<Factory>.Instance
			.createGameObject(windowcontent, window.gameObject).GetComponent<SGWindowFriendConfirm>();

		content.SetData(data);
	}

	void Confirm (FriendListData data)
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply_confirm_title")},
			{"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply_confirm_body")},
			{"type", WindowManager.TYPE_CONFIRM},
			{"height", 180},
			{"callbackOk", new System.Action(()=>this.Execute("user_friend_apply/execute", data))}
		});
	}

	/// <summary>
	/// The reply's own list is ignored. The list is fetched again, so the applied user disappears
	/// only if the server stops recommending them.
	/// </summary>
	protected override void SetResponse (IDictionary res)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("user_friend/recommendlist"), OnReady, OnError);
	}

	void OnError(int result)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.backScene();
	}
}
