/*
 * Sends HTTP requests to a server and delivers MessagePack-decoded replies to caller callbacks,
 * showing a loading indicator and error windows along the way. GET and POST append platform and
 * version path segments to the URL, pack their parameters as JSON into one "crypt" form field, and
 * start the WaitForRequest coroutine. That coroutine waits for completion or timeout, decodes the
 * body, copies some reply keys into DataManager, then calls the success callback or showError.
 * begin() and finish() bracket a transaction, during which the loading indicator stays up across
 * several requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkManager : SingletonMonoBehaviour<NetworkManager> {
	public delegate void CompleteHandler (int result, IDictionary response);
	public delegate void ErrorHandler (int result);
	
	protected bool _retry = false;
	protected int current = 0;
	/// <summary>
	/// While true, requests do not show the loading indicator and successful replies do not hide
	/// it, so it stays up until finish() or an error.
	/// </summary>
	protected bool is_transaction = false;
	/// <summary>
	/// A single flag for all requests: set by Dispose on timeout and cleared at the start of every
	/// WaitForRequest.
	/// </summary>
	protected bool is_disposed;
	protected MiniMessagePack.MiniMessagePacker packer;

	private SleepLoading loading;

	private void Awake () {
		// Takes the packer from DataManager, so that singleton must be available when this Awake
		// runs; loading may end up null and is null-checked before use.
		this.packer = SingletonMonoBehaviour<DataManager>.Instance.packer;
		this.loading = this.transform.Find<SleepLoading> ("Root/Loading");
	}
	private string __ConfigureUrl (string url) {
		// For example "base" becomes "base" + SLASH + platform + SLASH + VERSION.
		url += LanguageManager.SLASH + Config.Platform ();
		url += LanguageManager.SLASH + Config.VERSION;
		return url;
	}
	public void begin (string title = null, string body = null) {
		this.is_transaction = true;
		this.showLoading (title, body);
	}
	public void finish () {
		this.is_transaction = false;
		this.hideLoading ();
	}
	public void GET (string url, CompleteHandler callback, ErrorHandler errorCallback = null, bool loading = true) {
		if (loading && !this.is_transaction) {
			this.showLoading ();
		}
		url = this.__ConfigureUrl (url);
		Debug.Log ("##### " + url);
		// Sends the DefaultForm parameters as the form body; the CompleteHandler receives the
		// result code and the decoded dictionary.
		var www = new WWW (url, this.DefaultForm ());
		StartCoroutine (this.WaitForRequest (www, callback, errorCallback, loading));
	}
	public void POST (string url, Dictionary<string, string> post, CompleteHandler callback, ErrorHandler errorCallback = null, bool loading = true) {
		if (loading && !this.is_transaction) {
			this.showLoading ();
		}
		url = this.__ConfigureUrl (url);
		Debug.Log ("##### " + url);
		// SetForm writes its fixed keys into the caller's post dictionary, so that dictionary is
		// changed by this call.
		var www = new WWW (url, this.SetForm (post));
		StartCoroutine (this.WaitForRequest (www, callback, errorCallback, loading));
	}
	public void retry (WWW www, CompleteHandler callback, ErrorHandler errorCallback) {
	}
	private IEnumerator WaitForRequest (WWW www, CompleteHandler callback, ErrorHandler errorCallback, bool loading) {
		// Checks run in order: timeout (-200), transport error (-10), undecodable body (-10), then
		// the server's own result code.
		this.is_disposed = false;
		yield return this.StartCoroutine (this.ResponceCheckForTimeOutWWW (www, SingletonMonoBehaviour<DataManager>.Instance.timeout));
		if (this.is_disposed) {
			this.showError (-200, SingletonMonoBehaviour<LanguageManager>.Instance.lang("err_timeout"), errorCallback);
			callback = null;
			errorCallback = null;
			yield break;
		} else if (www.error != null) {
			Debug.LogError (www.error);
			Debug.LogError (www.text);
			this.showError (-10, SingletonMonoBehaviour<LanguageManager>.Instance.lang("err_server"), errorCallback);
			callback = null;
			errorCallback = null;
			yield break;
		}
		IDictionary data = null;
		try {
			// An unpack exception, or a value that is not an IDictionary, is swallowed and leaves
			// data null.
			data = (IDictionary)this.packer.Unpack (www.bytes);
		} catch {}
		if (data == null) {
			if (Config.IsAlpha ()) {
				// Alpha builds show the raw body, cut to its first 1000 characters: a
				// 2500-character body shows 1000, a 300-character body shows all 300.
				int len = www.text.Length < 1000 ? www.text.Length : 1000;
				this.showError (-10, www.text.Substring (0, len), errorCallback);
			} else {
				this.showError (-10, SingletonMonoBehaviour<LanguageManager>.Instance.lang("err_server"), errorCallback);
			}
			callback = null;
			errorCallback = null;
			www.Dispose ();
			yield break;
		}
		// The reply must hold "result" as a boxed int; other types throw here.
		int result = (int)data [ "result" ];
		if (data.Contains ("rid")) {
			SingletonMonoBehaviour<DataManager>.Instance.rid = (string)data ["rid"];
		}
		if (data.Contains ("cpa")) {
			SingletonMonoBehaviour<EEAFComponent>.Instance.CPA (data ["cpa"].ToString ());
		}
		if (data.Contains ("mission_list")) {
			SingletonMonoBehaviour<DataManager>.Instance.mission_list = (IList)data ["mission_list"];
		}
		if (data.Contains ("mission_received_list")) {
			SingletonMonoBehaviour<DataManager>.Instance.mission_received_list = (IList)data ["mission_received_list"];
		}


		// Observers are notified for every decoded reply, before the success or error branch, so
		// negative results are notified too.
		Subject.GetInstance ().Notify(Subject.SubjectEvent.GET_RESPONSE,SGUtil.Hash("result", result));
		if (result < 0) {
			// showError hides the loading indicator even during a transaction.
			this.showError (result, (string)data [ "message" ], errorCallback);
		} else {
			if (!this.is_transaction) {
				this.hideLoading ();
			}
			callback (result, data); 
		}
		callback = null;
		errorCallback = null;
		www.Dispose ();
	}
	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout){
		// Polls once per frame; with timeout 10 and a start at Time.time 5, a request still
		// pending at 15 or later is disposed.
		float requestTime = Time.time;
		while (!www.isDone) {
			if (Time.time - requestTime < timeout) {
				yield return null;
			} else {
				this.Dispose (www);
				yield break;
			}
		}
		yield return www;
	}
	private void Dispose(WWW www){
		Debug.Log("TimeOut");
		www.Dispose();
		this.is_disposed = true;
	}
	private WWWForm SetForm (IDictionary post) {
		string sk = SingletonMonoBehaviour<DataManager>.Instance.getMemory<string> ("sk");
		if (sk == null) {
			sk = string.Empty;
		}
		var form = new WWWForm ();

		// These fixed keys overwrite any caller entries with the same names; a missing "sk" is
		// sent as an empty string.
		post ["sk"] = sk;
		post ["v"] = Config.VERSION;
		post ["pf"] = Config.Platform ();
		post ["av"] = SingletonMonoBehaviour<UpdateManager>.Instance.version.ToString ();
		post ["rid"] = SingletonMonoBehaviour<DataManager>.Instance.rid;
		post ["t"] = SingletonMonoBehaviour<TimeManager>.Instance.GetLoginTime ();
			
		foreach (string key in post.Keys) {
			// The "sk" value is masked as *** in the log; other values are logged as-is.
			Debug.Log ("#### form param = " + key + "=" + (key == "sk" ? (object)"***" : post[key]));
		}
		string json = MiniJSON.Json.Serialize(post);
		form.AddField ("crypt", json);
		return form;
	}
	private WWWForm DefaultForm () {
		string sk = SingletonMonoBehaviour<DataManager>.Instance.getMemory<string> ("sk");
		if (sk == null) {
			sk = string.Empty;
		}
		string rid = SingletonMonoBehaviour<DataManager>.Instance.rid;
		string t = SingletonMonoBehaviour<TimeManager>.Instance.GetLoginTime ();
		// Unlike SetForm, pf comes from Config.Os() and no "av" key is sent.
		var param = SGUtil.StringDictionary (new string[]{
			"v", Config.VERSION, "pf", Config.Os (), "sk", sk, "rid", rid, "t", t
		});
		var form = new WWWForm ();

		string json = MiniJSON.Json.Serialize (param);
		form.AddField ("crypt", json);
		return form;
	}
	public void showError (int result, string message, ErrorHandler callback) {
		// Closes every open window first, so the error window is the only one shown.
		this.hideLoading ();

		SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll ();

		string title = SingletonMonoBehaviour<LanguageManager>.Instance.lang ("error");
		if (result == ErrorHelper.MAINTENANCE) {
			title = SingletonMonoBehaviour<LanguageManager>.Instance.lang ("mainte");
		}
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow (SGUtil.Hash (
			"type"			, WindowManager.TYPE_DEFAULT,
			"height"		, 180,
			"blackout"		, true,
			"title"			, title,
			"body"			, message,
			"callbackOk"	, new Action (() => {
				SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll ();
				// The ErrorHandler runs only through ErrorHelper.error after the user presses OK,
				// not when the error occurs.
				ErrorHelper.error (result, callback);
			})
		));
	}
	public void hideLoading () {
		if (this.loading != null) {
			this.loading.Stop ();
		}
	}
	public void showLoading (string title = null, string body = null) {
		if (this.loading != null) {
			this.loading.Play ();
		}
	}
}
