/*
 * Decides which asset bundles need downloading. It requests a bundle list from the server and
 * compares each entry with the versions saved under "bundles". Newer or unknown entries are
 * collected in downloads before the stored handler is called. Init resets the list on every
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpdateManager : SingletonMonoBehaviour<UpdateManager>
{
	public List<Dictionary<string, string>> downloads;
	public int version;
	public IDictionary save_data = null;
	CompleteHandler finish;

	void Awake()
	{
	}

	public delegate void CompleteHandler(bool is_update);

	public void Init()
	{
		version = SingletonMonoBehaviour<DataManager>.Instance.getInt("v");
		save_data = SingletonMonoBehaviour<DataManager>.Instance.Load("bundles") as IDictionary;
		downloads = new List<Dictionary<string, string>>();
	}

	public void CheckVersion(CompleteHandler handler)
	{
		Init();
		finish = handler;
		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("control/bundles/" + this.version),
		                                                    ControlResponse,
		                                                    (result) =>
		{
			// This callback repeats the whole request, so Init runs again and downloads starts
			// empty.
			CheckVersion(handler);
		});
	}

	public void LoadFirstBundles(CompleteHandler handler)
	{
		Init();
		finish = handler;
		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("control/first_bundles"), ControlResponse,
		                                                    (result) =>
		{
			LoadFirstBundles(handler);
		});
	}

	private void ControlResponse(int result, IDictionary data)
	{
		IDictionary bundle = (IDictionary)data["bundle"];
		Debug.Log("server v =" + bundle["version"]);
		// The version from the response replaces the one read in Init.
		this.version = (int)bundle["version"];
		IList server_bundles_list = (IList)bundle["bundles"];
		foreach (string server_bundles in server_bundles_list) {
			Dictionary<string, string> data_table = new Dictionary<string, string>();
			// Each entry reads as name:crc:version; e.g. "ui:1234:7" is skipped when the saved v
			// is 7 or more and queued when it is 6.
			string[] splits = server_bundles.Split(':');
			if (save_data.Contains(splits[0])) {
				IDictionary save_bundles = (IDictionary)save_data[splits[0]];
				// Versions are parsed as unsigned integers, so a non-numeric value throws
				// FormatException.
				if (uint.Parse(save_bundles["v"].ToString()) >= uint.Parse(splits[2])) {
					continue;
				}
			}
			data_table.Add("name", splits[0]);
			data_table.Add("crc", splits[1]);
			data_table.Add("v", splits[2]);
			downloads.Add(data_table);
		}
		Debug.Log("download count = " + downloads.Count);
		// The handler gets true whenever a listed bundle is newer than the saved one.
		if (downloads.Count == 0) {
			finish(false);
		} else {
			finish(true);
		}
	}
}
