/*
 * Search form that posts the typed user ID to the server and, on a reply, opens the result scene
 * with the returned user and the searched ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendSearchIdScene : SceneObject
{
	private string uid;

	void Start ()
	{
		this.is_back_btn = true;
		this.OnStart();
	}

	public void OnSubmit()
	{
		UIInput input = gameObject.transform.Find("Container/Input").GetComponent<UIInput>();

		// The uid is kept in a field so OnCallback can forward the exact searched value.
		uid = input.value;

		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl("user_friend_search/uid"), 
			SGUtil.StringDictionary(new string[]{"uid", uid}),
			OnCallback, null
		);
	}

	void OnCallback (int result, IDictionary res)
	{
		FriendListData data = new FriendListData();
		// The "user" entry of the reply becomes the FriendListData shown by the result scene.
		data.SetData((IDictionary)res["user"]);

		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("FriendSearchIdResultScene", new Hash(){
			{"data", data},
			{"uid", uid}
		});
	}
}
