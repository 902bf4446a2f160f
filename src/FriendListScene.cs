/*
 * Shows the user's committed friends from the "commitlist" endpoint and lets an entry be deleted.
 * Start fetches the list, and OnReady fills the inherited provider or shows the empty-list window.
 * Selecting an entry opens a detail window, and its OK button leads to a delete confirmation. That
 * confirmation posts through the base Execute, whose reply reaches SetResponse to refresh the list
 * and the cached friend data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendListScene : FriendListSceneObject
{
	void Awake ()
	{
		this.OnAwake();
	}

	void Start()
	{
		this.OnStart();

		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("user_friend/commitlist"), OnReady, OnError);
	}

	void OnReady(int result, IDictionary res)
	{
		IList list = (IList) res["friend_list"];

		// Here the empty check comes before the captain merge, so nothing is merged for an empty
		// reply.
		if(list.Count == 0) {
			NoList();
			return;
		}

		Unit.MergeListForCaptain(list);

		provider.clean();
		provider.list = list;

		Invoke("ApplyList", 0.3f);
	}

	/// <summary>
	/// Only an OK callback is set, so the back button triggers no code of this class.
	/// </summary>
	protected override void onSelect(FriendListData data)
	{
		SGWindow window = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"blackout", true},
			{"type", WindowManager.TYPE_CONFIRM},
			{"btn_ok_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_delete")},
			{"btn_ng_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("back")},
			{"callbackOk", new System.Action(()=>Confirm(data))},
		});

		SGWindowFriendConfirm content = SingletonMonoBehaviour<Factory>.Instance
			.createGameObject(windowcontent, window.gameObject).GetComponent<SGWindowFriendConfirm>();

		content.SetData(data);
	}

	void Confirm (FriendListData data)
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_delete_confirm_title")},
			{"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_delete_confirm_body")},
			{"type", WindowManager.TYPE_CONFIRM},
			{"height", 180},
			{"callbackOk", new System.Action(()=>this.Execute("user_friend_delete/execute", data))}
		});
	}

	protected override void SetResponse (IDictionary res)
	{
		IList list = (IList) res["friend_list"];
		SingletonMonoBehaviour<DataManager>.Instance.friend_summary = (IDictionary) res["friend_summary"];

		Unit.MergeListForCaptain(list);

		// The refreshed list is also stored in DataManager.friend, so other scenes reading it see
		// the deletion.
		SingletonMonoBehaviour<DataManager>.Instance.friend = list;

		provider.clean();
		provider.list = list;

		Invoke("ApplyList", 0.2f);

		// A list emptied by the last deletion still gets ApplyList, and then NoList returns the
		// user to the previous scene.
		if(provider.list.Count == 0) {
			Invoke("NoList", 0.2f);
		}
	}

	void OnError(int result)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.backScene();
	}
}
