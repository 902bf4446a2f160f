/*
 * Downloads the asset bundles that UpdateManager lists, keeping several downloads in flight at
 * once and showing progress as they finish. StartDownload waits 0.5 s and then opens a progress
 * window. StartFirstDownload starts at once and reports progress through a callback. Each finished
 * file writes its version and crc into UpdateManager's save data; that data is saved every tenth
 * file and again at the end, and then the finish callback runs. A failed file goes back on the
 * list, and when the retries run out an error window offers a restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DownLoadComponent : SingletonMonoBehaviour<DownLoadComponent>
{
	public delegate void DelegateFinish();
	public delegate void DelegateProgress(int index);

	protected SGWindow win;
	protected List<Dictionary<string, string>>	list;
	protected int								index;
	protected int								finish_count;
	protected int								max_count;
	protected UILabel label;
	protected SGBar bar;

	public GameObject			content;
	public DelegateFinish		callback;
	private DelegateProgress	onProgress;

	public EventDelegate.Callback onError;
	public EventDelegate.Callback onRestart;

	private bool				is_first;		// ステージ終わってから戻ってくる時はfalse

	void Start()
	{
	}

	/*
	 * アセットとステージ着手前に必要なデータのDL済みの数を取得 
	 */
	public int GetCount()
	{
		return max_count;
	}

	/// <summary>
	/// Counts downloads in flight: Download raises it and OnDownLoad lowers it. Download stops
	/// taking files at 4 on iOS and 3 elsewhere.
	/// </summary>
	private int thread;
	public void StartDownload(DelegateFinish callback){
		index			= 0;
		finish_count	= 0;
		retry = SingletonMonoBehaviour<DataManager>.Instance.asset_retry;

		this.callback	= callback;
		list			= new List<Dictionary<string, string>>();
		foreach(var dl in SingletonMonoBehaviour<UpdateManager>.Instance.downloads)
		{
			list.Add(dl);
		}

		max_count		= list.Count;
		if(list.Count <= 0)
		{
			Invoke("OnFinish", 0.5f);
			return;
		}
		Invoke("_StartDownload", 0.5f);
	}

	public void StartFirstDownload(DelegateFinish callback, DelegateProgress onProgress){
		index			= 0;
		finish_count	= 0;
		retry = SingletonMonoBehaviour<DataManager>.Instance.asset_retry;

		this.callback	= callback;
		this.onProgress	= onProgress;
		list			= new List<Dictionary<string, string>>();
		foreach(var dl in SingletonMonoBehaviour<UpdateManager>.Instance.downloads)
		{
			list.Add(dl);
		}

		max_count		= list.Count;
		if(list.Count <= 0)
		{
			OnFinish();
			return;
		}

		is_first			= true;
		SetProgress();
		Download();
	}

	protected void _StartDownload(){
		SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();

		SGWindow progress	= SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"type", WindowManager.TYPE_NONE,
			"height", 180,
			"blackout", true,
			"title", null,
			"body", null
		));
		var t			= progress.addContents(content);
		t.transform.FindLabel("Title").text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("download_title");
		t.transform.FindLabel("Body").text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("download_body");
		bar				= t.transform.Find<SGBar>("ExpBar");
		label			= t.transform.FindLabel("Value");

		SetProgress();
		Download();
	}

	protected void Download()
	{
		if(list.Count == 0 || thread >= (Config.iOs() ? 4 : 3))
		{
			return;
		}

		// Takes the head of the list. crc and v are parsed from strings, so a non-numeric value
		// throws here.
		Dictionary<string, string> dl	= list[0];
		list.Remove(dl);
		var name						= dl["name"];
		uint crc						= uint.Parse(dl["crc"]);
		int ver							= int.Parse(dl["v"]);

		SingletonMonoBehaviour<AssetLoader>.Instance.download(name, crc, ver, OnDownLoad);
		thread++;

		int max = Config.iOs() ? 4 : 3;
		if (thread > max - 1)
		{
			return;
		}
		// Schedules one more Download per free slot, spaced 10 ms apart. For example, on iOS with
		// one download in flight, three calls run at 0.01, 0.02 and 0.03 s.
		for (int i = 0; i < max - thread; i++)
		{
			Invoke("Download", 0.01f * (i + 1) );
		}
	}

	protected void OnDownLoad(int result, string file, uint crc, int ver)
	{
		thread--;
		if(result < 0)
		{
			Debug.Log("error");
			// エラー
			OnError(result, file, crc, ver);

			return;
		}
		finish_count++;
		SetProgress();

		var d = new Dictionary<string, string>();
		d.Add("v", ver.ToString());
		d.Add("crc", crc.ToString());
		SGUtil.SetData(SingletonMonoBehaviour<UpdateManager>.Instance.save_data, file, d);

		// Once finish_count reaches the total, the bundle data and new version are saved and
		// OnFinish runs 0.1 s later. No further Download is started.
		if(max_count <= finish_count)
		{
			Invoke("OnFinish", 0.1f);
			SingletonMonoBehaviour<DataManager>.Instance.Save("bundles", SingletonMonoBehaviour<UpdateManager>.Instance.save_data);
			SingletonMonoBehaviour<DataManager>.Instance.setInt("v", SingletonMonoBehaviour<UpdateManager>.Instance.version);
			return;
		}
		// Between completions the bundle save data is written after every 10 files: at 10, 20, 30
		// and so on.
		if(finish_count % 10 == 0)
		{
			SingletonMonoBehaviour<DataManager>.Instance.Save("bundles", SingletonMonoBehaviour<UpdateManager>.Instance.save_data);
		}

		Download();
	}

	protected void OnFinish()
	{
		callback();
	}

	protected void SetProgress()
	{
		if(onProgress != null)
		{
			onProgress(finish_count);
		}

		if(label != null)
		{
			// For example, 3 of 8 files shows as 37.50%.
			double val	= (((double)finish_count) / max_count) * 100.0;
			label.text	= val.ToString("F") + "%";
		}
		if(bar != null)
		{
			bar.Value(finish_count, max_count);
		}
	}

	/// <summary>
	/// Counts attempts left before the error window appears. StartDownload, StartFirstDownload and
	/// the exhausted branch below all reset it from DataManager.asset_retry.
	/// </summary>
	private int retry = 4;
	protected void OnError(int result, string file, uint crc, int ver)
	{
        {
            // Puts the failed file back on the list, so a retry or a later Download takes it
            // again.
            var d = new Dictionary<string, string>();
            d["name"] = file;
            d["crc"] = crc.ToString();
            d["v"] = ver.ToString();
            list.Add(d);

            // The counter is shared by all files. With asset_retry 4, the first three failures
            // retry silently and the fourth shows the window.
            retry--;
            if (retry > 0)
            {
                __Retry();
                return;
            }

            retry = SingletonMonoBehaviour<DataManager>.Instance.asset_retry;
        }

		// 同時に100エラー対処
		if(win != null)
		{
			return;
		}

		if(onError != null)
		{
			onError();
		}

		win = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"type", WindowManager.TYPE_DEFAULT,
			"height", 180,
			"blackout", true,
			"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("error"),
			"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("err_download"),
			"callbackOk", (Action)delegate {
				SingletonMonoBehaviour<WindowManager>.Instance.closeWindow(win);
				win = null;
				if(onRestart != null)
				{
					onRestart();
				}
				__Retry();
			}
		));
	}

	private void __Retry ()
	{
		// A first download resumes in place. Otherwise _StartDownload closes every window and
		// rebuilds the progress window.
		if (is_first){
			SetProgress();
			Download();
		}else{
			_StartDownload();
		}
	}
}
