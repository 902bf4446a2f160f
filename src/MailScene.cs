/*
 * Shows the user's presents as a list and lets them be received one at a time or all at once.
 * Start fetches the list, and OnReady fills the provider or, when the list is empty, shows a
 * notice and leaves. Tapping an unreceived present opens a confirm window that posts its id, while
 * a received one only shows its text. After any receive, DataManager is updated from the reply and
 * OnReady rebuilds the list from the present array in that same reply.
 */
using System;
using UnityEngine;
using System.Collections;

public class MailScene : ListSceneObject<MailListProvider,MailListData,MailListItem>
{
	private MailListData _data;

	void Start ()
	{
        is_back_btn = true;

		OnStart ();
		
		NetworkManager.Instance.GET (Config.getUrl ("user_present/index"), OnReady, OnError, true);
	}
	
	public void ReceiveAll ()
	{
		WindowManager.Instance.createWindow (SGUtil.Hash ("title", LanguageManager.Instance.lang ("present_receive_all_confirm_title"), "blackout", true, "body", LanguageManager.Instance.lang ("present_receive_all_confirm_body"), "type", WindowManager.TYPE_CONFIRM, "callbackOk", (Action)delegate {
			NetworkManager.Instance.GET (Config.getUrl ("user_present/receive_all"), OnReceiveAll, null, true);
		}, "callbackNg", (Action)delegate {
		}));
	}
	
	/// <summary>
	/// DataManager is updated right away, but the list is rebuilt only after the completion window
	/// is confirmed. The reply must carry both receive_mes and present.
	/// </summary>
	void OnReceiveAll (int result, IDictionary data)
	{
		WindowManager.Instance.createWindow (SGUtil.Hash (
			"title",
			LanguageManager.Instance.lang ("receive_finish"), 
			"body",
			data ["receive_mes"].ToString (), 
			"blackout", true,
			"btn_ok_txt",
			LanguageManager.Instance.lang ("ok"),
		    "callbackOk", (Action)delegate {
				OnReady (result, data);
			}));

		SingletonMonoBehaviour<DataManager>.Instance.SetAllData (data);
	}

	protected void NoList ()
	{
		// The scene title serves as the window title and as an argument to the no_list_text
		// string; confirming leaves the scene.
		WindowManager.Instance.createWindow (SGUtil.Hash ("title", title, "body", LanguageManager.Instance.lang ("no_list_text", title), "height", 200, "callbackOk", (Action)delegate {
			SceneManager.Instance.backScene ();
		}));
	}

	void OnReady (int result, IDictionary res)
	{
		IList present = (IList)res ["present"];

		if (present.Count == 0) {
			NoList ();
			return;
		}

		provider.clean ();
		provider.list = present;
				
		Invoke ("ApplyList", 0.1f);
	}

	protected void ApplyList ()
	{
		provider.applyList ();
	}

	void OnError (int result)
	{
		SceneManager.Instance.backScene ();
	}
	
	/// <summary>
	/// Overrides the base hook that ListSceneObject.OnStart wires to the provider, so taps reach
	/// OnDetail.
	/// </summary>
	protected override void onSelect (MailListData data)
	{
		OnDetail (data);
	}

	private void OnDetail (MailListData data)
	{
		if (!data.receive_flag) {
			ReceiveWindow (data);
		} else {
			ReceivedWindow (data);
		}
	}

	private void ReceiveWindow (MailListData data)
	{
		_data = data;
	
		WindowManager.Instance.createWindow (SGUtil.Hash (
		   "type",
		   WindowManager.TYPE_CONFIRM, 
		   "title", 
		   data.title, 
		   "body", 
		   data.description, 
		   "blackout",
		   true, 
		   "btn_ok_txt", LanguageManager.Instance.lang ("receive"), 
		   "btn_ng_txt", LanguageManager.Instance.lang ("back"), 
		   "callbackOk", (Action)delegate {
				WindowManager.Instance.closeWindowAll ();
				OnReceive (data);
			}, "callbackNg", (Action)delegate {
				WindowManager.Instance.closeWindowAll ();
			}));	

	}

	private void ReceivedWindow (MailListData data)
	{
		WindowManager.Instance.createWindow (SGUtil.Hash (
		   "title", 
		    data.title, 
		   "body", 
		    data.description, 
		    "blackout",
		    true, 
		    "btn_ok_txt", LanguageManager.Instance.lang ("ok"), 
		    "callbackOk", (Action)delegate {
				WindowManager.Instance.closeWindowAll ();
			}));	
	}

	private void OnReceive (MailListData data)
	{
		NetworkManager.Instance.POST (Config.getUrl ("user_present/receive"), SGUtil.StringDictionary (new string[] {
			"id",
			data.id.ToString ()
		}), OnReceiveCallback, OnReceiveError, true);
	}
	
	void OnReceiveCallback (int result, IDictionary data)
	{
		// Closes any open window, then refreshes DataManager and rebuilds the list from the same
		// reply, which must include a present array.
		WindowManager.Instance.closeWindowAll ();
		SingletonMonoBehaviour<DataManager>.Instance.SetAllData (data);

		OnReady (result, data);
	}

	void Reposition ()
	{
		provider.gameObject.SetActive (true);
		provider.GetComponent<UIGrid> ().Reposition ();
	}

	/// <summary>
	/// A failed receive only closes windows, and the list stays as it was.
	/// </summary>
	void OnReceiveError (int result)
	{
		WindowManager.Instance.closeWindowAll ();
	}
}
