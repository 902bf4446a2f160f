/*
 * Fetches a friend list from user_friend/applylist on start and shows it, and a failed fetch goes
 * back a scene. Tapping a row opens a confirm window with that friend's details. Confirming there
 * opens a second window, and confirming that one calls Execute with user_friend_cancel/execute.
 * SetResponse takes the friend_list and friend_summary from a later response and rebuilds the
 * list.
 */
using System.Collections;

public class FriendApplyListScene : FriendListSceneObject {
	void Start() {

		OnStart();

		/// フレンド申請一覧の受信
		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl( "user_friend/applylist" ), OnReady, OnError, true);
	}

	/// レスポンスハンドラ
	private void OnReady(int result, IDictionary res) {
		IList list		= (IList)(res["friend_list"]);
		// An empty list shows NoList at once and never schedules ApplyList.
		if(list.Count == 0) {
			NoList();
			return;
		}
		Unit.MergeListForCaptain(list);
		provider.clean();
		provider.list	= list;
		// provider is cleaned before the new list is assigned, and ApplyList runs 0.3 s later.
		Invoke ("ApplyList", 0.3f);
	}

	/// リストをタッチしたら確認
	protected override void onSelect(FriendListData data) {
		SGWindow window = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hashtable() {
			{ "blackout",			true },
			{ "type",	WindowManager.TYPE_CONFIRM },
			{ "btn_ok_txt",		SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_cancel")},
			{ "btn_ng_txt",		SingletonMonoBehaviour<LanguageManager>.Instance.lang("back")},
			{ "callbackOk",	new System.Action(delegate(){
				// The first window only shows the row, and Confirm asks a second time before the
				// cancel request is sent.
				Confirm(data);
			})},
		});
		SGWindowFriendConfirm content = SingletonMonoBehaviour<Factory>.Instance.createGameObject(windowcontent, window.gameObject).GetComponent<SGWindowFriendConfirm>();
		content.SetData( data );
	}

	private void Confirm(FriendListData data) {
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hashtable() {
			{ "title",				SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_cancel_confirm_title")},
			{ "body",				SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_cancel_confirm_body")},
			{ "type",	WindowManager.TYPE_CONFIRM },
			{ "height",	180 },
			{ "callbackOk",	new System.Action(delegate(){
				Execute("user_friend_cancel/execute", data);
			})},
		});
	}

	// httpレスポンス
	protected override void SetResponse(IDictionary res) {
		IList list = (IList)(res["friend_list"]);
		Unit.MergeListForCaptain(list);
		// friend_summary in DataManager is replaced with the one from this response.
		SingletonMonoBehaviour<DataManager>.Instance.friend_summary = (IDictionary)(res["friend_summary"]);
		// リスト化
		provider.clean();
		provider.list = list;
		
		Invoke ("ApplyList", 0.2f);
		
		// ApplyList is already scheduled before this check, so an empty list is still applied, and
		// NoList follows after the same 0.2 s delay.
		if(provider.list.Count == 0) {
			Invoke("NoList", 0.2f);
			return;
		}
	}

	private void OnError(int result) {
		SingletonMonoBehaviour<SceneManager>.Instance.backScene();
	}
}
