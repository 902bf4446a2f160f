/*
 * Downloads asset bundles through Unity's WWW cache and returns each bundle's main asset, either
 * to a completion callback or, in download mode, as a result code only. Each request runs as a
 * coroutine. It waits for Caching.ready, starts LoadFromCacheOrDownload, and races the request
 * against a timeout coroutine that disposes it and records it in disposed. Loaded assets are
 * stored in DataManager memory under file plus version. loadAsset also stores a "loading_" marker
 * there, so a second request for the same asset waits for the first one instead of downloading
 * again.
 */
using UnityEngine;
using System;
using System.Collections;
using MiniJSON;

public class AssetLoader : SingletonMonoBehaviour<AssetLoader>
{
	public delegate void DownloadHandler (int result, string file, uint crc, int ver);
	public delegate void CompleteHandler (int result, UnityEngine.Object data);

	// The downloads that timed out; each download checks for its own request.
	protected ArrayList disposed = new ArrayList();

	/// <summary>
	/// The relative path is built from language, version and OS. For file "unit" at version 3 it is
	/// assetbundles/&lt;lang&gt;/v3/&lt;os&gt;/unit.&lt;os&gt;.unity3d, and Config.getUrlForce then
	/// turns it into the full URL.
	/// </summary>
	public string GetBundleUrl(string file, int ver)
	{
		string dir = "assetbundles/";
		return Config.getUrlForce(dir + Config.Lang() + LanguageManager.SLASH + "v" + ver.ToString() + LanguageManager.SLASH + Config.Os() + LanguageManager.SLASH + file + "." + Config.Os() + ".unity3d");
	}

	public void download(string file, uint crc, int ver, DownloadHandler dc)
	{
		StartCoroutine(DownloadAndCache(file, crc, ver, dc));
	}

	/// <summary>
	/// Unlike loadAsset, this neither checks memory nor sets a loading marker, so repeated calls
	/// each start a download.
	/// </summary>
	public void load(string file, uint crc, int ver, CompleteHandler callback, string name = "")
	{
		Debug.Log(file);
		StartCoroutine(DownloadAndCache(file, crc, ver, null, callback, name));

	}


	public void ReadyCache(System.Action callback)
	{
		StartCoroutine (_ReadyCache (callback));
	}


	/// <summary>
	/// Version and CRC come from UpdateManager save_data, so file needs an entry there with "crc"
	/// and "v". An asset already in memory reaches the callback before this method returns. For
	/// file "title" at version 3, the keys are "title3" and "loading_title3".
	/// </summary>
	public void loadAsset(string file, CompleteHandler callback, string name = "")
	{

		IDictionary ret = (IDictionary)UpdateManager.Instance.save_data [file];
		uint crc = uint.Parse (ret ["crc"].ToString ());
		int ver = int.Parse (ret ["v"].ToString ());

		if (DataManager.Instance.existMemory (file + ver.ToString ())) {
			callback (1, (UnityEngine.Object)DataManager.Instance.getMemory (file + ver.ToString ()));
		} else if (DataManager.Instance.existMemory ("loading_" + file + ver.ToString ())) {
			StartCoroutine (WaitCache (file, crc, ver, null, callback, name));
		} else {
			DataManager.Instance.setMemory ("loading_" + file + ver.ToString (), true);
			StartCoroutine (DownloadAndCache (file, crc, ver, null, callback, name));
		}
	}

	/// <summary>
	/// Time.time is checked once per frame. With asset_timeout 5, the request is dropped on the
	/// first frame that comes at least 5 seconds after the start.
	/// </summary>
	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout)
	{
		float requestTime = Time.time;
		while (!www.isDone) {
			if(Time.time - requestTime < timeout){
				yield return null;
			} else {
				Dispose(www);
				yield break;
			}
		}
		yield return www;
	}

	private void Dispose(WWW www){
		Debug.Log ("TimeOut");
		www.Dispose();
		disposed.Add(www);

	}

	private IEnumerator _ReadyCache(System.Action callback)
	{
		while (!Caching.ready) {
			yield return null;
		}
		callback ();
	}


	/// <summary>
	/// Polls every frame until the asset appears; a failed download removes its loading marker, and
	/// the waiter then fails too.
	/// </summary>
	private IEnumerator WaitCache(string file, uint crc, int ver, DownloadHandler dc = null, CompleteHandler callback = null, string name = "")
	{
		while (true) {
			if (DataManager.Instance.existMemory (file + ver.ToString ())) {
				callback (1, (UnityEngine.Object)DataManager.Instance.getMemory (file + ver.ToString ()));
				yield break;
			} else if (!DataManager.Instance.existMemory ("loading_" + file + ver.ToString ())) {
				callback (-1, null);
				yield break;
			} else {
				yield return null;
			}
		}
	}


	private IEnumerator DownloadAndCache(string file, uint crc, int ver, DownloadHandler dc = null, CompleteHandler callback = null, string name = "")
	{
		string url = GetBundleUrl(file, ver);

		while (!Caching.ready) {
			yield return null;
		}

		using(WWW www = WWW.LoadFromCacheOrDownload(url, ver, crc)){

			// Blocks until the download finishes or the timeout coroutine disposes it; its entry in
			// disposed is the only signal of the timeout.
			yield return StartCoroutine(ResponceCheckForTimeOutWWW (www, DataManager.Instance.asset_timeout));
					
			if(disposed.Contains(www)){
				disposed.Remove(www);
				if(dc != null)
				{
					dc(-1, file, crc, ver);
				}
				if(callback != null)
				{
					DataManager.Instance.removeMemory("loading_" + file + ver.ToString());
					callback(-1, null);
				}
				yield break;
			}

			if(www.error != null)
			{
				if(dc != null)
				{
					dc(-1, file, crc, ver);
				}
				if(callback != null)
				{
					DataManager.Instance.removeMemory("loading_" + file + ver.ToString());
					callback(-1, null);
				}
				www.Dispose();
				yield break;
			}

			AssetBundle bundle = www.assetBundle;
			UnityEngine.Object asset = bundle.mainAsset;

			DataManager.Instance.setMemory(file + ver.ToString(), asset);
			DataManager.Instance.removeMemory("loading_" + file + ver.ToString());

			// Unloading with false releases the bundle but keeps its loaded main asset, so the
			// object just stored in memory stays usable.
			bundle.Unload(false);

			// In download mode the asset is still stored in memory, but the completion callback
			// and MarkAsUsed are skipped.
			if(dc != null)
			{
				dc(1, file, crc, ver);
				www.Dispose();
				yield break;
			}

			while (!Caching.ready) {
				yield return null;
			}

			if(callback != null)
			{
				Caching.MarkAsUsed(url, ver);
				callback(1, asset);
			}
			www.Dispose();
		}
	}
}
