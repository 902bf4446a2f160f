/*
 * Fetches today's info from the server and keeps its info dictionary in _info. 0.3 s later it
 * opens the info detail scene with that title and description.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfoComponent : MonoBehaviour
{
	private IDictionary _info;

	public void OnInfo()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("info/today"), (result, data) =>
		{
			_info   = (IDictionary)data["info"];
			Invoke("_OnInfo", 0.3f);
		}, null, true);
	}

	private void _OnInfo()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("InfoDetailScene", SGUtil.Hash(
			"title", _info["title"],
			"body", _info["description"]
		), true);
	}
}
