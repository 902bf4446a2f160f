/*
 * Shows a single OK window built from the "data" scene parameter after a 0.2 s delay; pressing OK
 * leaves the scene.
 */
using System;
using System.Collections;
using UnityEngine;

public class WindowScene : SceneObject
{
	// Use this for initialization
	void Start ()	{
		is_back_btn = true;
		Hashtable ht = getParam<Hashtable> ("data");
		title = ht ["title"].ToString ();

		// Invoke looks up Create by name, so renaming that method stops the window from appearing.
		Invoke ("Create"	,0.2f);



		OnStart ();
	}
	
	void Create()
	{Hashtable ht = getParam<Hashtable> ("data");	
		if(!ht.Contains("blackout")){
          	ht.Add("blackout",false);
		}
		ht.Add("btn_ok_txt",SingletonMonoBehaviour<LanguageManager>.Instance.lang("ok"));
      	ht.Add("callbackOk",new Action(()=>{
			SingletonMonoBehaviour<SceneManager>.Instance.backScene();
			return;
		}));
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(ht);
	}
}
