/*
 * Invite screen that shows the user's ID, copies it to the clipboard on tap and formats the
 * sent-invite count into a label. Each public Send method hands the uid from DataManager to a
 * social sharing call, except SendLobi, which opens the native community page.
 */
using UnityEngine;

public class FriendInviteScene : ShopSceneObject
{
	void Awake ()
	{
		this.OnAwake();

		is_back_btn = true;
	}

	void Start()
	{
		gameObject.transform.FindLabel("ID/Value").text = User.GetUID();
		this.gameObject.transform.Find<SGEventTrigger>("ID").Add(SGEventTrigger.Event.OnClick, CopyUID);
		UILabel invite = gameObject.transform.FindLabel("InviteCnt");

		// The label's own text is the format string, so a label of "{0}" with a count of 3 becomes
		// "3".
		invite.text = string.Format(invite.text,	SingletonMonoBehaviour<DataManager>.Instance.invite_send_cnt.ToString());

		this.OnStart();
	}

	public void SendReview()
	{
		Social.SendReview(SingletonMonoBehaviour<DataManager>.Instance.user["uid"].ToString ());
	}

	public void SendTwitter()
	{
		Social.SendTwitterMessage(SingletonMonoBehaviour<DataManager>.Instance.user["uid"].ToString ());
	}

	public void SendLine()
	{
		Social.SendLineMessage(SingletonMonoBehaviour<DataManager>.Instance.user["uid"].ToString ());
	}

	public void SendLobi()
	{
		NativePlugin.OpenCommunity();
	}

	public void CopyUID()
	{
		Debug.Log ("copy");
		// The copied value comes from DataManager's user dictionary, not from User.GetUID, which
		// fills the visible label.
		UniClipboard.value = SingletonMonoBehaviour<DataManager>.Instance.user["uid"].ToString ();

		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(new Hash(){
			{"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("clipboard_title")},
			{"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("clipboard_body")}
		});
	}
}
