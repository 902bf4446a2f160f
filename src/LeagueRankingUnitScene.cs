/*
 * Shows a league's unit ranking categories for one week and opens a category's list when an entry
 * is tapped. Start either reuses a list passed in as the "list" parameter or posts week_id and
 * league_id to the server. OnCallback stores the reply's list. If that list is empty it shows a
 * notice that leaves the scene when confirmed; otherwise it calls InitList, which fills the
 * provider and wires OnSelect.
 */
using UnityEngine;
using System.Collections;
using System;

public class LeagueRankingUnitScene : ListSceneObject<LeagueRankingUnitListProvider, LeagueRankingUnitListData, LeagueRankingUnitListItem>
{
	private IList list;

	// Use this for initialization
	void Start ()
	{
		is_back_btn = true;
		// A passed-in list skips the request, and the 0.3 s delay makes InitList run after
		// OnStart.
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
	    NetworkManager.Instance.POST (Config.getUrl ("league_unit_ranking/index"), SGUtil.StringDictionary (new string[] {
			"week_id",
			getParam<string> ("week_id"),
			"league_id",
			getParam<string> ("league_id")
		}), OnCallback, OnError, true);
	}

	void OnError (int result)
	{
		SceneManager.Instance.backScene ();
	}

	void OnCallback (int result, IDictionary data)
	{
		list = (IList)data ["list"];
		if (list.Count == 0) {
			// no list
			WindowManager.Instance.createWindow (SGUtil.Hash ("title", string.Empty, "body", LanguageManager.Instance.lang ("league_ranking_nolist_body"), "height", 200, "callbackOk", (Action)delegate {
				SceneManager.Instance.backScene ();
			}));
			return;
		}
		InitList ();
	}

	void InitList ()
	{
		provider.Set (list);
		// Setting onSelect here replaces the empty base handler that ListSceneObject.OnStart
		// installs, so taps reach OnSelect.
		provider.onSelect = OnSelect;
	}

	void OnSelect (LeagueRankingUnitListData data)
	{
		SceneManager.Instance.changeScene ("LeagueRankingUnitListScene", SGUtil.Hash (
			"week_id",
			getParam<string> ("week_id"),
			"league_id",
			getParam<string> ("league_id"),
			"category_id",
			data.master_id,
			"title",
			data.name,
			"list",
			list), false);
	}
}
