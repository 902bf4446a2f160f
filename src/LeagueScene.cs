/*
 * Runs the league top screen, switching between a Top sub-scene and an Entry sub-scene. Init
 * fetches league data into DataManager, and __Init picks the view: Top when league_entry_status or
 * league_entry_next is set, Entry otherwise. While Top is used, it installs changeSceneHack on
 * SceneManager so that leaving the scene with an edited deck first saves it through Post. OnReward
 * and OnTop flip between the two views.
 */
using UnityEngine;
using System.Collections;
using System;

public class LeagueScene : SceneObject
{
	[SerializeField]
	SGTapObject
        btn_entry;

	[SerializeField]
	LeagueTopSubScene
        Top;
	
	[SerializeField]
	LeagueEntrySubScene
        Entry;
	
	LeagueData league;
	
	void Start ()
	{
		Top.gameObject.SetActive (false);
		Entry.gameObject.SetActive (false);
		
		is_back_btn = true;

		OnStart ();

		Init ();
	}

	public void OnHelp ()
	{
		WindowManager.Instance.createWebView (Config.getUrl ("webview/league"));
	}

	public void OnReward ()
	{
		Top.gameObject.SetActive (false);
		Entry.gameObject.SetActive (true);	
	}

	public void OnTop ()
	{
		Top.gameObject.SetActive (true);
		Entry.gameObject.SetActive (false);
	
	}
	
	public void Init ()
	{
		NetworkManager.Instance.GET (Config.getUrl ("league_top/index"), delegate(int result, IDictionary res) {
			SingletonMonoBehaviour<DataManager>.Instance.league.SetData (res);
			__Init ();			
		}, delegate(int result) {
			SceneManager.Instance.backScene ();
		}, true);
	}
	
	void __Init ()
	{
		league = SingletonMonoBehaviour<DataManager>.Instance.league;
		
		LayoutManager.Instance.title.setTitle (league.league_data ["name"].ToString ());
		LayoutManager.Instance.title.applyTitle ();

		Top.gameObject.SetActive (league.league_entry_status || league.league_entry_next);
		Entry.gameObject.SetActive (!league.league_entry_status && !league.league_entry_next);

		// The hook is installed only when Top is shown, and every path out of changeSceneHack and
		// Post clears it before changing scene.
		if (league.league_entry_status || league.league_entry_next) {
			SceneManager.Instance.ChangeSceneHack = changeSceneHack;
			Top.Init ();
			Entry.is_entry = true;
		}

		Entry.Init ();
	}
	
	public void changeSceneHack (string name, Hashtable param = null, bool is_save = true)
	{
		if (!Top.IsEditDeck ()) {
			// The hook is cleared first, so the following scene change is not routed back into
			// this method.
			SceneManager.Instance.ChangeSceneHack = null;
			SceneManager.Instance.changeScene (name, param, is_save);
		} else {
			Post (name, param, is_save);
		}
	}

	public void Post (string name, Hashtable param, bool is_save)
	{
		// Saves the active deck. On success the cached league_active_deck is updated and a notice
		// must be confirmed before the pending scene change; on failure the change goes ahead at
		// once.
		NetworkManager.Instance.POST (Config.getUrl ("league_deck/execute"), SGUtil.StringDictionary (new string[] {
			"deck_id",
            Top.GetActiveDeckId ().ToString () 
		}), delegate(int result, IDictionary res) {
			SingletonMonoBehaviour<DataManager>.Instance.league.league_active_deck = Top.GetActiveDeckId ();
			WindowManager.Instance.createWindow (SGUtil.Hash (
				"title", string.Empty, 
				"body", LanguageManager.Instance.lang ("league_change_deck_body"), 
				"callbackOk", (Action)delegate {
					SceneManager.Instance.ChangeSceneHack = null;
					SceneManager.Instance.changeScene (name, param, is_save);
				}));
		}, delegate(int result) {
			SceneManager.Instance.ChangeSceneHack = null;
			SceneManager.Instance.changeScene (name, param, is_save);
		}, true);
	}

}
