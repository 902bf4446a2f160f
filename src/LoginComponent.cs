/*
 * Runs login as a chain of callbacks behind one status window. The steps are: log in with the
 * stored owner id and password, apply server settings, fetch master data and then user data, and
 * check for an asset update. After that it prepares caches, initialises payment and restores any
 * pending receipts. Last, it passes the quest progress to ContinueComponent. Each callback updates
 * the window text and starts the next step. Login and data errors close all windows and call Login
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// The last step gets ContinueComponent through GetComponent, so that component must exist.
/// </summary>
[RequireComponent(typeof(ContinueComponent))]
public class LoginComponent : MonoBehaviour {
	protected SGWindow win;
	/// <summary>
	/// Holds the quest progress from the user data response until CheckQuest is called at the end
	/// of the chain.
	/// </summary>
	private IDictionary progress_data;
	private bool is_progress;
	private ContinueComponent quest;

	public void Login()
	{
		win = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"type", WindowManager.TYPE_NONE,
			"height", 180,
			"blackout", true,
			"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("login_title"),
			"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("login_body")
		));

		string owner_id						= (string)SingletonMonoBehaviour<DataManager>.Instance.Load("owner_id");
		string password						= (string)SingletonMonoBehaviour<DataManager>.Instance.Load("password");

		SingletonMonoBehaviour<NetworkManager>.Instance.begin(null, null);
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.GetSSLUrl("login/execute"), SGUtil.StringDictionary(
			"owner_id", owner_id,
			"password", password,
			"ua", SystemInfo.operatingSystem,
			"lv", "1"
		), __OnLogin, __OnLoginError);
	}

	private void __OnLogin(int result, IDictionary data)
	{
		Debug.Log("#####sk");

		// These server settings are optional; a missing key keeps DataManager's current value.
		// Present values are unboxed straight to int, so any other boxed numeric type throws.
		if (data.Contains("timeout"))
		{
			SingletonMonoBehaviour<DataManager>.Instance.timeout = (int)data["timeout"];
			Debug.Log(SingletonMonoBehaviour<DataManager>.Instance.timeout);
		}

		if (data.Contains("asset_timeout"))
		{
			SingletonMonoBehaviour<DataManager>.Instance.asset_timeout = (int)data["asset_timeout"];
			Debug.Log(SingletonMonoBehaviour<DataManager>.Instance.asset_timeout);
		}

		if (data.Contains("asset_retry"))
		{
			SingletonMonoBehaviour<DataManager>.Instance.asset_retry = (int)data["asset_retry"];
		}

		if (data.Contains("login_stamp"))
		{
			SingletonMonoBehaviour<DataManager>.Instance.Save("login_stamp", (IDictionary)data["login_stamp"]);
		}

		// sk is cast without a check and stored before master data is requested.
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("sk", (string)data["sk"]);
		__GetMasterData();
	}

	private void __OnLoginError(int result)
	{
		SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
		SingletonMonoBehaviour<NetworkManager>.Instance.finish();
		Login();
	}

	private void __GetMasterData()
	{
		win.GetContent<SGWindowTextContent>().body = SingletonMonoBehaviour<LanguageManager>.Instance.lang("login_get_master_body");
		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("user_data/get_master"), __OnMasterData, __OnUserDataError);
	}
	private void __OnMasterData(int result, IDictionary data)
	{
		SingletonMonoBehaviour<DataManager>.Instance.SetMasterData(data);
		SingletonMonoBehaviour<TimeManager>.Instance.SetLoginTime(data);
		win.GetContent<SGWindowTextContent>().body = SingletonMonoBehaviour<LanguageManager>.Instance.lang("login_get_data_body");
		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("user_data/get_user"), __OnUserData, __OnUserDataError);
	}
	private void __OnUserDataError(int result)
	{
		SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
		SingletonMonoBehaviour<NetworkManager>.Instance.begin(null, null);
		Login();
	}

	private void __OnUserData(int result, IDictionary data)
	{
		win.GetContent<SGWindowTextContent>().body = SingletonMonoBehaviour<LanguageManager>.Instance.lang("login_check_update_body");
		SingletonMonoBehaviour<DataManager>.Instance.SetAllData(data);
		SingletonMonoBehaviour<GrowthPushComponent>.Instance.SetUID(User.GetUID(true));
		// quest_progressのデータ
		is_progress	= (bool)data["is_progress"];
		progress_data	= (IDictionary)data["quest_progress_data"];
		// バージョンチェック
		Debug.Log("#####check version");
		SingletonMonoBehaviour<UpdateManager>.Instance.CheckVersion(__CheckVersionComplete);
	}

	private void __CheckVersionComplete(bool is_update)
	{
		// A stored first_download flag ends this chain and goes to the first download scene,
		// whatever the update check returned.
		if(SingletonMonoBehaviour<DataManager>.Instance.exist("first_download"))
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.finish();
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("FirstDownloadScene", 1.0f);
			return;
		}
		// With an update, StartDownload shows its own progress window and calls __ReadyCache when
		// it is done. Without one, the cache is prepared at once.
		if(is_update)
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.finish();
			SingletonMonoBehaviour<DownLoadComponent>.Instance.StartDownload(__ReadyCache);
		}else
		{
			win.GetContent<SGWindowTextContent>().body = SingletonMonoBehaviour<LanguageManager>.Instance.lang("login_ready_data_body");
			__ReadyCache();
		}
	}

	private void __ReadyCache()
	{
		SingletonMonoBehaviour<AssetLoader>.Instance.ReadyCache(__ReadyCacheComplete);
	}

	private void __ReadyCacheComplete()
	{
		// Shader Cache
		Loader.Ready(_ReadyComplete);
	}

	private void _ReadyComplete()
	{
		SingletonMonoBehaviour<PaymentComponent>.Instance.Init(_InitPayment);
	}

	private void _InitPayment(){
		SingletonMonoBehaviour<PaymentComponent>.Instance.GetReceipts(
			(receipts) => {
				// A non-null, non-empty receipt list is restored before the quest check. Otherwise
				// the login windows close and the quest check runs now.
				if(_IsRestoreReceipt(receipts)){
					Debug.Log("restore_receipt");
					_RestoreReceipts();
				}else{
					// 通常ログイン
					SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
					SingletonMonoBehaviour<NetworkManager>.Instance.finish();
					GetComponent<ContinueComponent>().CheckQuest(is_progress, progress_data);
				}
			}
		);
	}

	private bool _IsRestoreReceipt(List<ReceiptData> receipt){
		Debug.Log("check restore_receipt");
		if(receipt == null)return false;
		return receipt.Count > 0;
	}
	private void _RestoreReceipts(){
		SingletonMonoBehaviour<PaymentComponent>.Instance.RestoreReceipts(RestoreComplete);
	}

	private void RestoreComplete(int result, IDictionary data){
		SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
		SingletonMonoBehaviour<NetworkManager>.Instance.finish();
		// A negative result means the restore failed. The error window's OK still leads to the
		// quest check, so login continues.
		if(result < 0){
			// Restore失敗
			SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
				"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_payment_err_restore_title"),
				"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_payment_err_restore_body"),
				"blackout", true,
				"type", WindowManager.TYPE_DEFAULT,
				"callbackOk", (Action)delegate {
					SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
					GetComponent<ContinueComponent>().CheckQuest(is_progress, progress_data);
				}
			));
		}else{
			// Hands RestoreSuccess to PaymentComponent, which calls it to continue to the quest
			// check.
			SingletonMonoBehaviour<PaymentComponent>.Instance.RestoreSuccess(RestoreSuccess);
		}
	}

	private void RestoreSuccess(){
		GetComponent<ContinueComponent>().CheckQuest(is_progress, progress_data);
	}
}
