/*
 * Shows a user's league record as swipeable summary pages. The bool "total" parameter picks weekly
 * mode, with one page per week, or total mode, with a single page. Start posts user_id to the
 * matching endpoint and keeps the wrap hidden until the reply arrives. It also labels the
 * navigation button with the other mode's name. OnChange reloads this scene in the other mode, and
 * backScene turns total mode back into weekly mode instead of leaving.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class LeagueRecordScene : SceneObject
{
	IList weekly;
	IDictionary total;

	[SerializeField]
	SGPagingView
        sv;

	[SerializeField]
	GameObject
        wrap;

	// Use this for initialization
	void Start ()
	{
		wrap.SetActive (false);

		is_back_btn = true;
		back_scene = "LeagueScene";

		if (getParam<bool> ("total")) {
			title = LanguageManager.Instance.lang ("league_total");

			NetworkManager.Instance.POST (Config.getUrl ("league_record/total"), SGUtil.StringDictionary (new string[] {
				"user_id",getParam<string> ("user_id")
			}), delegate(int result, IDictionary data) {

				wrap.SetActive (true);

				InitTotal ((IDictionary)data ["data"]);
			}, null, true);

			wrap.transform.FindLabel ("NavigationBtn/Label").text = LanguageManager.Instance.lang ("league_weekly");
		} else {
			title = LanguageManager.Instance.lang ("league_weekly");

			NetworkManager.Instance.POST (Config.getUrl ("league_record/weekly"), SGUtil.StringDictionary (new string[] {
				"user_id",  getParam<string> ("user_id")
			}), delegate(int result, IDictionary data) {

				IList list = (IList)data ["list"];

				if (list.Count == 0) {
					NoList ();
					return;
				}

				wrap.SetActive (true);
				
				InitList (list);

				// Any user_id other than the empty string hides the navigation button, so the
				// switch to total mode is not offered.
				if (getParam<string> ("user_id") != string.Empty) {
					transform.FindGo ("Wrap/NavigationBtn").SetActive (false);
				}
			
			}, null, true);

			wrap.transform.FindLabel ("NavigationBtn/Label").text = LanguageManager.Instance.lang ("league_total");
		}

		OnStart ();
	}

	public void OnChange ()
	{
		if (getParam<bool> ("total")) {
			SceneManager.Instance.changeScene ("LeagueRecordScene", SGUtil.Hash (
				"total", false, 
                "user_id", getParam<string> ("user_id")), false);		
		} else {
			SceneManager.Instance.changeScene ("LeagueRecordScene", SGUtil.Hash (
				"total", true, 
                "user_id", getParam<string> ("user_id")), false);		

		}
	}

	/// <summary>
	/// In total mode back reloads this scene in weekly mode and returns false; in weekly mode it
	/// returns true.
	/// </summary>
	public override bool backScene ()
	{
		if (getParam<bool> ("total")) {
			SceneManager.Instance.changeScene ("LeagueRecordScene", SGUtil.Hash (
				"total", false,
                "user_id", getParam<string> ("user_id")), false);
			return false;
		}
		return true;
	}

	void NoList ()
	{
		WindowManager.Instance.createWindow (SGUtil.Hash ("title", string.Empty, "body", LanguageManager.Instance.lang ("league_record_nolist_body"), "height", 200, "callbackOk", (Action)delegate {
			SceneManager.Instance.backScene ();
		}));	
	}

	void InitTotal (IDictionary data)
	{
		// The single total page reuses the Summary1 object already in the view, so paging is set
		// to one page starting at index 0.
		LeagueRecordSummary ls = sv.transform.Find<LeagueRecordSummary> ("Summary1");
		ls.SetTotalData (data);
		sv.page_list.Add (ls.gameObject);
		sv.arrow.InitPaging (1, 0);
		sv.InitPaging (null, 0);

	}

	void InitList (IList list)
	{
		// サマリー初期化
		List<LeagueRecordSummary> lrs = new List<LeagueRecordSummary> ();
		int cnt = 0;
		foreach (IDictionary data in list) {
			// サマリー追加
			LeagueRecordSummary ls;

			// The first week reuses the existing Summary1 object, and each later week clones it
			// under sv with a numbered name. For example, a three-week list yields Summary1,
			// Summary2 and Summary3 in page order.
			if (cnt == 0) {
				ls = sv.transform.Find<LeagueRecordSummary> ("Summary1");
			} else {
				ls = SingletonMonoBehaviour<Factory>.Instance.createGameObject (sv.transform.FindGo ("Summary1"), sv.gameObject, "Summary" + (cnt + 1)).GetComponent<LeagueRecordSummary> ();
			}
			// Every page, including the reused one, is placed at local y -75.
			ls.transform.SetLocalY (-75);

			sv.page_list.Add (ls.gameObject);
			lrs.Add (ls);
	
			cnt++;
		}

		// Data is applied in a second pass, after every page exists, and summary i receives
		// list[i].
		cnt = 0;
		foreach (LeagueRecordSummary summary in lrs) {
			summary.SetData ((IDictionary)list [cnt], getParam<string> ("user_id"));
			cnt++;
		}

		// After the loop, cnt equals list.Count, so paging opens on the last page.
		sv.arrow.InitPaging (list.Count, cnt - 1);
		sv.InitPaging (null, cnt - 1);
	}
}
