/*
 * Base for the friend list scenes. It wires long-tap to the captain's unit detail, shows a shared
 * empty-list window and posts friend actions for subclasses. Execute sends the selected entry's
 * user_id to the given endpoint, stores the returned friend summary and passes the reply to the
 * virtual SetResponse, which subclasses override.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendListSceneObject : ListSceneObject<FriendListProvider, FriendListData, FriendListItem>
{
	public GameObject windowcontent;

	protected override void OnStart ()
	{
		this.is_back_btn = true;
		// The long-tap handler is set before base.OnStart so the provider has it before the base
		// start logic runs.
		provider.onLongTap = onLongTap;
		base.OnStart ();
	}

	protected void NoList()
	{
		// The inherited title fills both the window title and the body text, and OK leaves the
		// scene.
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"title", title},
			{"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("no_list_text", title)},
			{"height", 200},
			{"callbackOk", new System.Action(()=>SingletonMonoBehaviour<SceneManager>.Instance.backScene())},
		});
	}

	protected void ApplyList()
	{
		this.provider.applyList ();
	}

	protected void Execute(string url, FriendListData data)
	{
		// No error callback is passed, so a failed POST reaches neither the summary update nor
		// SetResponse.
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl(url), 
			SGUtil.StringDictionary(new string[]{
				"friend_user_id", data.user_id}
			),
			(int result, IDictionary res)=>{
				SingletonMonoBehaviour<DataManager>.Instance.friend_summary = (IDictionary) res["friend_summary"];

				SetResponse(res);
			}
		);
	}

	protected virtual void SetResponse(IDictionary res)
	{
	}

	protected void onLongTap(FriendListData data)
	{
		// The captain of the tapped entry is attached with "other" set, alongside the current
		// scene.
		SingletonMonoBehaviour<SceneManager>.Instance.attachScene("UnitDetailScene", new Hash(){
			{"data", data.captain},
			{"other", true},
		});
	}
}
