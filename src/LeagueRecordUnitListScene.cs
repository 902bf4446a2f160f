/*
 * Lists the units in a user's league record for one week and opens the detail scene for a tapped
 * unit. Start reuses a "list" parameter, such as the one the detail scene sends back, or posts
 * week_id and user_id. An empty reply shows a notice that leaves the scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class LeagueRecordUnitListScene : ListSceneObject<SBUnitListProvider2, SBUnitListData, SBUnitListItem>
{
	IList list;

	void Start ()
	{
		is_back_btn = true;
		if (existParam ("list")) {
			list = getParam<IList> ("list");
			Invoke ("InitList", 0.3f);
		} else {
			Init ();
		}
		
		OnStart ();
	}

	void Init ()
	{
		NetworkManager.Instance.POST (Config.getUrl ("league_unit_record/weekly"), SGUtil.StringDictionary (new string[] {
			"week_id",
			getParam<string> ("week_id"),
			"user_id",
			getParam<string> ("user_id")
		}), OnCallback, OnError, true);
	}

	void OnError (int result)
	{
		// A failed request leaves the scene, since there is no list to show.
		SceneManager.Instance.backScene ();
	}

	void OnCallback (int result, IDictionary data)
	{
		list = (IList)data ["list"];
		
		if (list.Count == 0) {
			WindowManager.Instance.createWindow (SGUtil.Hash ("title", string.Empty, "body", LanguageManager.Instance.lang ("league_record_unit_nolist_body"), "height", 200, "callbackOk", (Action)delegate {
				SceneManager.Instance.backScene ();
			}));
			return;
		}
		InitList ();
	}

	void InitList ()
	{
		// Setting onSelect after the base OnStart replaces its empty handler.
		provider.Set (list);
		provider.onSelect = OnSelect;
	}

	void OnSelect (SBUnitListData data)
	{
		// Passing the list lets the detail scene hand it back, so returning here skips the
		// request.
		SceneManager.Instance.changeScene ("LeagueRecordUnitDetailScene", SGUtil.Hash (
			"week_id",
			getParam<string> ("week_id"),
			"user_id",
			getParam<string> ("user_id"),
			"data",
			data, 
			"list", 
			list), false);
	}
}
