/*
 * Downloads each entry of UpdateManager.downloads one after another while a progress window shows
 * done/total. Each entry supplies a "name", a "crc" and a version "v", and each success writes the
 * version and crc into UpdateManager.save_data. After the last one, that data is saved under
 * "bundles", the version is stored as "v" and the home scene opens. A failed download swaps in an
 * error window whose OK rebuilds the progress window and retries from the current index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 追加ダウンロード
/// </summary>
public class DownLoadScene : SceneObject {

	protected SGWindow win;
	protected List<Dictionary<string, string>> list;
	protected int index = 0;
	protected UILabel label;
	protected GameObject bar;
	public GameObject content;

	void Start() {
		is_fade				= false;
		is_hide_footer		= true;
		is_hide_header		= true;

		OnStart();
	}

	protected override void OnStart() {
		base.OnStart();

		index			= 0;
		list			= SingletonMonoBehaviour<UpdateManager>.Instance.downloads;
		// An empty list skips the window entirely and goes straight to the home scene.
		if(list.Count <= 0) {
			OnFinish();
			return;
		}
		Invoke("StartDownload", 0.5f);
	}

	protected void StartDownload() {
		win = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hashtable() {
			{ "type",		WindowManager.TYPE_NONE },
			{ "height",	180 },
			{ "blackout",		true },
			{ "title",			null },
			{ "body",			null },
		});
		GameObject Content = win.addContents(content);
		Content.transform.FindLabel("Title").text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("download_title");
		Content.transform.FindLabel("Body").text  = SingletonMonoBehaviour<LanguageManager>.Instance.lang("download_body");
		bar   = Content.transform.FindGo("Bar");
		label = Content.transform.FindLabel("Value");

		SetProgress();
		Download();
	}

	// ダウンロード開始・完了チェック
	protected void Download() {
		var info	= list[index];
		var file	= info["name"];
		// The key lookups throw when "name", "crc" or "v" is missing, and the Parse calls throw on
		// non-numeric text.
		var crc		= uint.Parse(info["crc"]);
        var ver		= int.Parse(info["v"]);
		SingletonMonoBehaviour<AssetLoader>.Instance.download(file, crc, ver, OnDownLoad);
	}

	// ダウンロード
	protected void OnDownLoad(int result, string file, uint crc, int ver) {
		if (result < 0) {
			// 失敗＝ウィンドウアウト
			OnError(result);
			return;
		}
		// index only advances on success, so a retry after an error downloads the same entry
		// again.
		index++;
		SetProgress();

		var data	= new Dictionary<string, int>();
		data.Add("v",		ver);
		// The unchecked cast keeps the crc bits, so values above int.MaxValue turn negative; for
		// example, 4294967295 is stored as -1.
		data.Add("crc",		(int)crc);
		SGUtil.SetData(SingletonMonoBehaviour<UpdateManager>.Instance.save_data, file, data);

		if (list.Count <= index) {
			// 完了
			Invoke("OnFinish", 0.1f);
			SingletonMonoBehaviour<DataManager>.Instance.Save("bundles", SingletonMonoBehaviour<UpdateManager>.Instance.save_data);
			SingletonMonoBehaviour<DataManager>.Instance.setInt("v", SingletonMonoBehaviour<UpdateManager>.Instance.version);
		} else {
			// 追加ダウンロード
			Invoke("Download", 0.001f);
		}
	}

	// ダウンロード完了
	protected void OnFinish() {
		SingletonMonoBehaviour<SceneManager>.Instance.HomeScene();
	}

	/// プログレスの適用
	protected void SetProgress() {
		Debug.Log("index" + index);
		Debug.Log("count" + list.Count);
		label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("at") + index.ToString() + "/" + list.Count.ToString();
		// Example: with 3 downloads and index 1, the label reads "1/3" after the "at" text and the
		// bar is scaled to about 0.33.
		bar.transform.SetLocalScaleX((float)index / (float)list.Count);
	}

	/// ダウンロードの失敗
	protected void OnError(int result) {
		SingletonMonoBehaviour<WindowManager>.Instance.closeWindow(win);
		// The progress window is closed first; OK on this error window closes it and calls
		// StartDownload, which rebuilds the progress view and downloads list[index] again.
		win = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hashtable() {
            { "type",			WindowManager.TYPE_DEFAULT},
            { "height",		180},
            { "blackout",		true},
			{ "title",			SingletonMonoBehaviour<LanguageManager>.Instance.lang( "error" ) },
			{ "body",			SingletonMonoBehaviour<LanguageManager>.Instance.lang( "err_download" ) },
			{ "callbackOk",		new System.Action( () => { SingletonMonoBehaviour<WindowManager>.Instance.closeWindow(win); StartDownload(); }) },
		});
	}
}
