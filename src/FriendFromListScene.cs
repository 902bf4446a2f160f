/*
 * Lists users from the server's friend "fromlist" endpoint and lets each entry be committed or
 * denied through two confirmation windows. Start fetches the list, and OnReady either shows the
 * empty-list window or fills the inherited provider and applies it after a delay. A tap opens a
 * detail window, and each choice opens a second window whose OK posts through the base class's
 * Execute. The reply comes back to SetResponse, which rebuilds the list. A failed first fetch
 * returns to the previous scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendFromListScene : FriendListSceneObject
{	
	void Start ()
	{
		this.OnStart();

		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("user_friend/fromlist"), OnReady, OnError);
	}

	void OnReady(int result, IDictionary res)
	{
		IList list = (IList) res["friend_list"];

		// Captain unit data is merged into every entry before the empty check, so an empty list
		// just passes through here unchanged.
		Unit.MergeListForCaptain(list);

		// On an empty list the provider is left as it was, and the NoList window's OK takes the
		// user back.
		if(list.Count == 0) {
			NoList();
			return;
		}

		provider.clean();
		provider.list = list;

		// Invoke looks up ApplyList by name, so renaming the base-class method silently stops the
		// list from ever being drawn.
		Invoke("ApplyList", 0.3f);
	}

	protected override void onSelect(FriendListData data)
	{
		// Both buttons only open a further confirmation, so no request is sent until a second OK
		// is pressed.
		SGWindow window = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"blackout", true},
			{"type", WindowManager.TYPE_CONFIRM},
			{"btn_ok_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_commit")},
			{"btn_ng_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("delete")},
			{"callbackOk", new System.Action(()=>Confirm(data))},
			{"callbackNg", new System.Action(()=>DenyConfirm(data))}
		});

		// The windowcontent prefab is created under the window and filled with the entry's
		// details.
		SGWindowFriendConfirm content = SingletonMonoBehaviour<Factory>.Instance
			.createGameObject(windowcontent, window.gameObject).GetComponent<SGWindowFriendConfirm>();

		content.SetData(data);
	}

	void DenyConfirm(FriendListData data)
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_deny_confirm_title")},
			{"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_deny_confirm_body")},
			{"type", WindowManager.TYPE_CONFIRM},
			{"height", 180},
			{"callbackOk", new System.Action(()=>this.Execute("user_friend_deny/execute", data))}
		});
	}

	void Confirm(FriendListData data)
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_commit_confirm_title")},
			{"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_commit_confirm_body")},
			{"type", WindowManager.TYPE_CONFIRM},
			{"height", 180},
			{"callbackOk", new System.Action(()=>this.Execute("user_friend_commit/execute", data))}
		});
	}

	/// <summary>
	/// Runs after a commit or deny POST succeeds, with that reply. ApplyList is scheduled before
	/// the count check, so an emptied list draws as empty and then shows NoList, both after 0.2
	/// seconds.
	/// </summary>
	protected override void SetResponse (IDictionary res)
	{
		IList list = (IList) res["friend_list"];
		SingletonMonoBehaviour<DataManager>.Instance.friend_summary = (IDictionary) res["friend_summary"];

		Unit.MergeListForCaptain(list);

		provider.clean();
		provider.list = list;

		Invoke("ApplyList", 0.2f);

		if(provider.list.Count == 0) {
			Invoke("NoList", 0.2f);
		}
	}

	void OnError(int result)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.backScene();
	}
}
