/*
 * Friend search hub that shows the user's ID, copies it to the clipboard on tap and opens either
 * the ID search or the recommendation scene.
 */
using UnityEngine;

public class FriendSearchScene : SceneObject
{
	void Awake ()
	{
		// The back button flag is set before OnAwake, so the base awake logic already sees it.
		is_back_btn = true;
		this.OnAwake();
	}

	void Start ()
	{
		gameObject.transform.FindLabel("ID/Value").text = User.GetUID();
		this.gameObject.transform.Find<SGEventTrigger>("ID").Add(SGEventTrigger.Event.OnClick, CopyUID);
		this.OnStart();
	}

	public void OnSearch()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("FriendSearchIdScene", null, true);
	}

	public void OnRecommend()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("FriendSearchRecommendScene", null, true);
	}

	public void CopyUID()
	{
		Debug.Log ("copy");
		// The copied value comes from DataManager's user dictionary, while the visible label uses
		// User.GetUID.
		UniClipboard.value = SingletonMonoBehaviour<DataManager>.Instance.user["uid"].ToString ();

		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("clipboard_title")},
			{"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("clipboard_body")}
		});
	}
}
