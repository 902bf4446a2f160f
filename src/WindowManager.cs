/*
 * Builds popup windows from a prefab and keeps them in a list, all sharing one blackout overlay
 * owned by LayoutManager. createWindow reads its options from a Hashtable with defaults. Closing
 * plays each window's scale-out animation, then destroys it and removes it from the list; once the
 * list is empty, the overlay is hidden and its tap callback cleared. A single web view is tracked
 * in wv_ and loaded after a 0.4 second delay.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowManager : SingletonMonoBehaviour<WindowManager>
{
	public GameObject sgwindow;
	public static int TYPE_DEFAULT = 1;
	public static int TYPE_CONFIRM = 2;
	public static int TYPE_NONE = 3;
	public static int TYPE_ALERT = 4;

	protected List<SGWindow> _list;
	SGWebView wv_ = null;
	string url_ = null;

	void Awake()
	{
		_list = new List<SGWindow>();
		if (sgwindow == null) {
			sgwindow = Loader.Load<GameObject>("SGWindow");
		}
	}

	void Start()
	{
	}

	/// <summary>
	/// Creates the window.
	/// </summary>
	/// <returns>The window.</returns>
	/// <param name="hash">Hash.</param>
	public SGWindow createWindow(Hashtable hash)
	{
		float min_scale = 0.1f; // light scale
		// Options use unboxing casts, so numbers must be boxed ints and flags boxed bools. Missing
		// keys fall back to type 1, a size of 280 by 240, and blackout and auto close on.
		int type = hash.Contains("type") ? (int)hash["type"] : TYPE_DEFAULT; // window type
		int width = hash.Contains("width") ? (int)hash["width"] : 280;
		int height = hash.Contains("height") ? (int)hash["height"] : 240;
		Action callbackOk = hash.Contains("callbackOk") ? (Action)hash["callbackOk"] : null;
		Action callbackNg = hash.Contains("callbackNg") ? (Action)hash["callbackNg"] : null;
		bool is_blackout = hash.Contains("blackout") ? (bool)hash["blackout"] : true;
		bool is_auto_close = hash.Contains("auto_close") ? (bool)hash["auto_close"] : true;
		string btn_ok_txt = hash.Contains("btn_ok_txt") ? (string)hash["btn_ok_txt"] : SingletonMonoBehaviour<LanguageManager>.Instance.lang("yes");
		string btn_ng_txt = hash.Contains("btn_ng_txt") ? (string)hash["btn_ng_txt"] : SingletonMonoBehaviour<LanguageManager>.Instance.lang("no");
		string title = hash.Contains("title") ? (string)hash["title"] : null;
		string body = hash.Contains("body") ? (string)hash["body"] : null;
		bool is_closeBtn = hash.Contains("closeBtn") ? (bool)hash["closeBtn"] : false;
		bool is_outside_close = hash.Contains("outside_close") ? (bool)hash["outside_close"] : false;
		NGUIText.Alignment align = (NGUIText.Alignment)(hash.Contains("align") ? (int)hash["align"] : (int)NGUIText.Alignment.Left);

		GameObject root = transform.FindGo("Root");
		GameObject window = SingletonMonoBehaviour<Factory>.Instance.createGameObject(sgwindow, root);
		window.transform.SetLocalY(-20);

		SGWindow wd = window.GetComponent<SGWindow>();
		wd.SetRect(width, height);
		wd.auto_close = is_auto_close;
		wd.callbackNg = callbackNg;
		wd.callbackOk = callbackOk;
		wd.setBtnNgText(btn_ng_txt);
		wd.setBtnOkText(btn_ok_txt);
		wd.SetOutSideClose(is_outside_close);

		if (is_closeBtn) {
			GameObject close_btn = wd.transform.FindGo("CloseBtn");
			close_btn.SetActive(true);
			// The close button is placed at half width and half height by integer division, e.g.
			// (140, 120) for the default size.
			close_btn.transform.SetLocalXY(width / 2, height / 2);
		}

		LayoutManager.Instance.blackout.SetActive(is_blackout);
		// Text contents are added only when both title and body are given.
		if (title != null && body != null) {
			wd.addTextContents(title, body, align);
		}

		// TYPE_ALERT and any other value keep the default layout, as type 1 does.
		switch (type) {
		case 1:
			// default
			break;
		
		case 2:
			wd.SetLayout("confirm");
			break;
		
		case 3:
			wd.SetLayout("none");
			break;
		}
		_list.Add(wd);
		wd.startScaleAnimation(min_scale);
		return wd;
	}

	public SGWebView createWebView(string url)
	{
		// Multiplies before dividing to keep integer precision; with root height 1136 and manual
		// height 960, 380 * 1136 / 960 gives 449.
		int height = 380 * UIRootScale.Instance.GetRootHeight () / UIRootScale.Instance.manualHeight;
		SGWindow wd = createWindow(SGUtil.Hash(new object[] {
				"type", WindowManager.TYPE_DEFAULT,
				"blackout", true,
				"width", 300,
				"height", height,
				"btn_ok_txt", LanguageManager.Instance.lang("close"),
				"callbackOk", (Action)(() => {
				closeWindowAll();
			})
		}));
		SGWebView wv = SingletonMonoBehaviour<Factory>.Instance.createGameObject(wd.webview.gameObject, wd.gameObject).GetComponent<SGWebView>();
		this.wv_ = wv;
		if (SingletonMonoBehaviour<DataManager>.Instance.user != null) {
			this.url_ = url + "?user_id=" + SingletonMonoBehaviour<DataManager>.Instance.user["uid"].ToString();
		} else {
			this.url_ = url;
		}
		Debug.Log(this.url_);
		wv.SetVisibility(true);
		// Invoke finds LoadWebView by name, and only the last web view created is kept in wv_.
		Invoke("LoadWebView", 0.4f);
		return wv;
	}

	void LoadWebView()
	{
		// The window may have been closed before the delay ran out.
		if (this.wv_ == null) return;
		this.wv_.SetVisibility(false);
		this.wv_.Load(this.url_, 20, 85);
	}

	/// <summary>
	/// Closes the window all.
	/// </summary>
	public void closeWindowAll()
	{
		if (wv_ != null) {
			wv_.CloseWebView();
			wv_ = null;
			url_ = null;
		}
		// With no windows open, the overlay is reset at once, since no close callback will run.
		if (_list.Count == 0) {
			LayoutManager.Instance.blackout.SetActive(false);
			LayoutManager.Instance.blackout.GetComponent<SGTapObject>().Callback = null;
			return;
		}
		foreach (SGWindow wd in _list) {
			// A separate local for each iteration, so each callback captures its own window.
			SGWindow target = wd;
			target.endScaleAnimation(() => {
				Destroy(target.gameObject);
				_list.Remove(target);
				if (_list.Count == 0) {
					LayoutManager.Instance.blackout.SetActive(false);
					LayoutManager.Instance.blackout.GetComponent<SGTapObject>().Callback = null;
				}
			});
		}
	}

	public SGWindow current()
	{
		if (_list.Count == 0) return null;
		// Returns the oldest open window, not the most recent.
		return _list[0];
	}

	public void closeWindow(SGWindow win)
	{
		// Does the same cleanup as closeWindowAll, for a single window after its animation.
		win.endScaleAnimation(() => {
			Destroy(win.gameObject);
			_list.Remove(win);
			if (_list.Count == 0) {
				LayoutManager.Instance.blackout.SetActive(false);
				LayoutManager.Instance.blackout.GetComponent<SGTapObject>().Callback = null;
			}
		});
	}



	public void destroyWindow()
	{
	}
}
