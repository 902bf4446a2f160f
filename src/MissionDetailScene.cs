/*
 * Shows one mission from the "data" parameter: its title, message with score, reward item and
 * count, and a button whose role depends on the mission state. OnSelect follows the same order as
 * SetData. A received mission goes back, and a cleared one posts form_key and master_id to claim
 * the reward. Otherwise a non-empty link opens as a URL, a server path, a review request or a
 * scene name. After a successful claim, DataManager is refreshed and a window shows the reward,
 * and its OK returns to the previous scene.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionDetailScene : SceneObject
{
	[SerializeField]
	protected GameObject
        windowcontent;

	void Start ()
	{
		is_back_btn = true;

		bg_forward = PrefabManager.Instance.LoadTexture ("mission.bg");
		SetData (getParam<MissionListData>("data"));
		
		OnStart ();
	}

	void SetData (MissionListData data)
	{
		transform.FindLabel ("Container/Title").text = data.title;
		transform.FindLabel ("Container/ScrollView/Label").text = data.message + data.GetScoreString ();
		transform.Find<ThumbItem> ("Container/ThumbItem").SetItem (data.item_type, data.item_id, data.item_count);
		transform.FindLabel ("Container/Count").text = LanguageManager.MULTIPLY + data.item_count;

        if (data.daily) {
			transform.FindGo ("Container/Daily").SetActive (true);
        } else {
            // A non-daily mission shows the New badge only the first time, since Score records its
            // master_id and later visits skip the badge.
            if(!Score.Exist(Score.MISSION, data.master_id)) {
                transform.FindGo("Container/New").SetActive(true);
                Score.Set(Score.MISSION, data.master_id, true);
            }
        }

		if (data.is_received) {
			transform.Find<SGButton> ("Container/Btn").SetText (LanguageManager.Instance.lang ("back"));
		} else if (data.is_clear) {
			transform.Find<SGButton> ("Container/Btn").SetText (LanguageManager.Instance.lang ("receive"));
			transform.Find<UISprite> ("Container/Btn").spriteName = "btn_bg_orange";
		} 
		else if(data.link.Length > 0){
			transform.Find<SGButton> ("Container/Btn").SetText (data.link_text);		
		}
	}

	public void OnSelect ()
	{
		MissionListData data = getParam<MissionListData> ("data");

		if (data.is_received) {
			SceneManager.Instance.backScene ();
		} else if (data.is_clear) {
			Submit ();
		} else if(data.link.Length > 0){
			
			if(data.link.IndexOf("http://") > -1 || data.link.IndexOf("https://") > -1){
				//通常URL
				Application.OpenURL(data.link);
			}
			else if(data.link.Substring(0,1) == "/"){
				//サーバー内部URL
				Application.OpenURL(Config.getUrl(data.link + "?sk=" + SingletonMonoBehaviour<DataManager>.Instance.getMemory("sk") + "&form_key=" + data.form_key));
			}else if(data.link == "Review"){
				//Review投稿
				Social.SendReview(User.GetUID(true));
			}else{
				//Scene
				SingletonMonoBehaviour<SceneManager>.Instance.changeScene(data.link, null, true);
			}	
		}else{
			SceneManager.Instance.backScene ();
		}
	}

	void Submit ()
	{
		MissionListData data = getParam<MissionListData> ("data");
		
		NetworkManager.Instance.POST (Config.getUrl ("mission/receive"), SGUtil.StringDictionary (new string[] {
			"form_key",
			data.form_key,
			"master_id", data.master_id
		}), Callback, null, true);
	}

	void Callback (int result, IDictionary data)
	{
		SingletonMonoBehaviour<DataManager>.Instance.SetAllData (data);
		
		Open ();
	}

	void Open ()
	{
		MissionListData data = getParam<MissionListData> ("data");
		
		SGWindow sgw = SingletonMonoBehaviour<WindowManager>.Instance.createWindow (SGUtil.Hash (
			"title",
			LanguageManager.Instance.lang ("receive_finish"), 
			"height",
			200, 
			"btn_ok_txt",
			LanguageManager.Instance.lang ("ok"),
			"callbackOk", (Action)Close));

		// The reward view is built from windowcontent under the window object and placed at local
		// y 20.
		SGWindowMissionReceive win = SingletonMonoBehaviour<Factory>.Instance.createGameObject (windowcontent, sgw.gameObject).GetComponent<SGWindowMissionReceive> ();
		win.SetItem (data.item_type, data.item_id, data.item_count);
		win.transform.SetLocalY (20);
	}

	void Close ()
	{
		SceneManager.Instance.backScene ();
	}

	void Error (int result)
	{
	}
}
