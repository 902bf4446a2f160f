/*
 * Shows the options screen, whose button handlers open web pages, move to other scenes or, for
 * serial codes, fetch the campaign list first and pass it on. The invite and serial code buttons
 * are shown only when DataManager reports is_invite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionScene : SceneObject 
{
	private void Awake()
	{
		this.is_back_btn = true;
		this.OnAwake();
	}
	
	// Use this for initialization
	void Start () 
	{
		// Both buttons are turned on here, before OnStart runs.
		if (SingletonMonoBehaviour<DataManager>.Instance.is_invite) {
			this.transform.FindGo("InviteBtn").SetActive(true);
			this.transform.FindGo("SerialcodeBtn").SetActive(true);
		}
		this.OnStart();
	}

	public void OnTerm()
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWebView (Config.getUrl ("webview/term"));
	}

	public void OnSettlement()
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWebView (Config.getUrl ("webview/settlement"));
	}

	public void OnSCTL()
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWebView (Config.getUrl ("webview/sctl"));
	}

	public void OnTakeover()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene ("TransferCreateScene");
	}

	public void OnSerialcode()
	{
		// The scene changes only inside the success callback, so CampaignScene always gets the
		// list that the server just returned, under the key "list".
		SingletonMonoBehaviour<NetworkManager>.Instance.GET (
			Config.getUrl ("campaign/getlist"),
			(result, data) => {
				IList campaign_list = (IList)data ["list"];
				SingletonMonoBehaviour<SceneManager>.Instance.changeScene ("CampaignScene", SGUtil.Hash (new object[] {"list", campaign_list}));
			});
	}

	public void OnNameChange()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene ("UserChangeNameScene");
	}

	public void OnInvite()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene ("InviteReceiveScene");
	}
}
