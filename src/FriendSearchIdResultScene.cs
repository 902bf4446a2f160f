/*
 * Shows one user found by ID search and sends a friend application for them. Start reads the
 * FriendListData param, merges master unit data into its captain and opens the detail window after
 * 0.3 seconds. OK leads to a confirmation, whose OK posts the apply request. Success shows a
 * completion window leading to FriendScene, and failure reopens the detail window. Any cancel goes
 * back a scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendSearchIdResultScene : SceneObject
{
	public GameObject windowcontent;
	/// <summary>
	/// Set in Start from the "data" scene param and reused by Init each time the window is
	/// reopened.
	/// </summary>
	protected FriendListData data;

	void Start ()
	{
		this.OnStart();

		data = getParam<FriendListData>("data");

		// The captain's master data is merged by its "master_id" key before the window shows it.
		Unit.MergeUnitMaster(data.captain, "master_id");

		Invoke("Init", 0.3f);
	}

	protected void Init()
	{
		SGWindow window = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"blackout", true},
			{"type", WindowManager.TYPE_CONFIRM},
			{"btn_ok_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply")},
			{"btn_ng_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("back")},
			{"callbackOk", new System.Action(()=>Confirm(data))},
			{"callbackNg", new System.Action(()=>SingletonMonoBehaviour<SceneManager>.Instance.backScene())}
		});

		SGWindowFriendConfirm content = SingletonMonoBehaviour<Factory>.Instance
			.createGameObject(windowcontent, window.gameObject).GetComponent<SGWindowFriendConfirm>();

		content.SetData(data);
	}

	void Confirm(FriendListData data)
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply_confirm_title")},
			{"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply_confirm_body")},
			{"type", WindowManager.TYPE_CONFIRM},
			{"height", 180},
			{"callbackOk", new System.Action(()=>this.Execute("user_friend_apply/execute", data))},
			{"callbackNg", new System.Action(()=>SingletonMonoBehaviour<SceneManager>.Instance.backScene())}
		});
	}

	/// <summary>
	/// Unlike the base list class, this version has an error callback, and it calls Init again so
	/// the user can retry or go back.
	/// </summary>
	protected void Execute(string url, FriendListData data)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl(url), 
			SGUtil.StringDictionary(new string[]{
				"friend_user_id", data.user_id}
			),
			(int result, IDictionary res)=>{
				// The cached friend summary is updated before the completion window, so
				// FriendScene badges reflect the application.
				SingletonMonoBehaviour<DataManager>.Instance.friend_summary = (IDictionary) res["friend_summary"];
				SetResponse(res);
			},
			(int result)=>{
				Init();
			}
		);
	}

	protected void SetResponse (IDictionary res)
	{
		IList list = (IList) res["friend_list"];
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply_complete_title")},
			{"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply_complete_body")},
			{"type", WindowManager.TYPE_DEFAULT},
			{"height", 180},
			{"callbackOk", new System.Action(()=>SingletonMonoBehaviour<SceneManager>.Instance.changeScene("FriendScene", null, false))}
		});
	}
}
