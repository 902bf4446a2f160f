/*
 * Shows the premium gacha's featured units as a paged scroll view and runs a single or ten-unit
 * premium draw. Start caches the price and premium balance, builds one page per entry of
 * gacha_arrived, and wires the pager, the arrows and the view to onPageing, which records the
 * current page for OnTap. A draw goes from OnBtn/OnBtn10 through an affordability check to a
 * confirmation window, then to Execute/Execute10, which call the server, store the returned data
 * and fade to GachaMotionScene. The is_execute flag keeps a second request from starting, and only
 * OnError clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// gacha scene
/// </summary>
public class GachaPremiumScene : SceneObject
{
	/// <summary>
	/// Activated in Start only when DataManager reports is_invite; it presumably hosts the button
	/// wired to OnReward.
	/// </summary>
	public GameObject reward;

	/// <summary>
	/// Read once in Start, so the checks and dialog texts keep using the values from scene entry.
	/// </summary>
	private int price;
	private int premium;
	/// <summary>
	/// Index of the visible page, set by onPageing; page i was built from gacha_arrived[i], so
	/// OnTap can index the list directly.
	/// </summary>
	private int current;
	/// <summary>
	/// Set when a draw request starts and cleared only by OnError, so further taps are ignored
	/// after a successful request.
	/// </summary>
	private bool is_execute;

	private void Start()
	{
		bg_forward = PrefabManager.Instance.LoadTexture ("gacha.bg");

		is_back_btn = true;
		back_scene = "GachaScene";

		price = DataManager.Instance.premium_gacha_price;
		premium = (int)DataManager.Instance.currency["premium"];

		IList gacha_arrived = DataManager.Instance.gacha_arrived;

		int i = 0;

		SGPagingView scroll_view = transform.Find<SGPagingView> ("ScrollView");

		foreach (IDictionary unit in gacha_arrived) {

			GameObject go;

			// The first entry fills the template Unit already in the scene; every later entry is a
			// clone from CreateUnit, added to page_list.
			if (i == 0) {
				go = transform.FindGo ("ScrollView/Unit");
				go.GetComponent<GachaArrivedUnit>().Set (unit ["unit_master_id"].ToString ());
			} else {
				go = CreateUnit (i, unit ["unit_master_id"].ToString ());
				go.GetComponent<GachaArrivedUnit>().Set (unit ["unit_master_id"].ToString ());

				scroll_view.page_list.Add (go);
			}

			i++;
		}

		if (DataManager.Instance.is_invite) {
			reward.SetActive (true);
		}

		// The page count is read after the loop, so these three calls must follow it; all of them
		// start at page 0.
		scroll_view.pager.InitPager (100, scroll_view.page_list.Count, 0);						// js_sp_pagingarrow対応  1ページ当たりの幅が100
		scroll_view.arrow.InitPaging (scroll_view.page_list.Count, 0);
		scroll_view.InitPaging (new SGPagingView.OnFinish (onPageing),0);

		OnStart ();
	}

	public void OnBtn()
	{
		// A single draw is allowed when the price does not exceed the balance, e.g. price 50 and
		// premium 50 go to Confirm.
		if (price > premium) {
			NotReady (true);
		} else {
			Confirm ();
		}
	}

	public void OnBtn10()
	{
		// Ten draws cost ten times the price, e.g. price 50 and premium 300 give 500 > 300, so
		// NotReady(false) runs.
		if (price*10 > premium) {
			NotReady (false);
		} else {
			Confirm10 ();
		}
	}

	public void OnReward()
	{
		// The path is built from the user id and the OS string.
		Application.OpenURL( Config.getUrl("advt/r/" + User.GetUID(false) + "/" + Config.Os()) );
	}

	public void OnTap()
	{
		// Opens the detail scene for the unit on the page currently shown.
		IDictionary unit = (IDictionary)DataManager.Instance.gacha_arrived[current];
		IDictionary dic = Unit.CreateDetailData (unit["unit_master_id"].ToString (), true);
		SceneManager.Instance.attachScene ("UnitDetailScene", SGUtil.Hash (true,
			"data", dic,
			"not_change_supporter", true
		));
	}

	/// <summary>
	/// Reuses the confirm texts for the chosen draw size and adds an error line; OK closes every
	/// window and moves to ShopScene, while NG only closes them.
	/// </summary>
	private void NotReady(bool single)
	{
		string title = null, body = null;
		if (single) {
			title = LanguageManager.Instance.lang ("pgacha_single");
			body = LanguageManager.Instance.lang ("pgacha_confirm_body",price.ToString(),premium.ToString());
		} else {
			title = LanguageManager.Instance.lang ("pgacha_10");
			body = LanguageManager.Instance.lang ("pgacha10_confirm_body",(price*10).ToString(),premium.ToString());
		}

		WindowManager.Instance.createWindow(SGUtil.Hash(
			"type",WindowManager.TYPE_CONFIRM,
			"title",title,
			"align",NGUIText.Alignment.Center,
			"body",body+LanguageManager.Instance.lang("pgacha_confirm_error"),
			"blackout",true,
			"btn_ng_txt",LanguageManager.Instance.lang("back"),
			"btn_ok_txt" , LanguageManager.Instance.lang("pgacha_not_enougth_btn_txt"),
			"callbackNg", new Action(delegate() {
				WindowManager.Instance.closeWindowAll();
			}),
			"callbackOk", new Action(delegate() {
				WindowManager.Instance.closeWindowAll();
				SceneManager.Instance.changeScene("ShopScene");
			})
		));
	}

	/// <summary>
	/// OK closes all windows before Execute starts the single draw.
	/// </summary>
	private void Confirm()
	{
		WindowManager.Instance.createWindow(SGUtil.Hash(
			"title",LanguageManager.Instance.lang("pgacha_single"),
			"align",NGUIText.Alignment.Center,
			"body",LanguageManager.Instance.lang("pgacha_confirm_body",price.ToString(),premium.ToString()),
			"blackout",true,
			"type",WindowManager.TYPE_CONFIRM,
			"btn_ok_txt", LanguageManager.Instance.lang("spin"),
			"btn_ng_txt" , LanguageManager.Instance.lang("back"),
			"callbackNg", new Action(delegate() {
				WindowManager.Instance.closeWindowAll();
			}),
			"callbackOk", new Action(delegate() {
				WindowManager.Instance.closeWindowAll();
				Execute();
			})
		));
	}

	private void Confirm10()
	{
		WindowManager.Instance.createWindow(SGUtil.Hash(
			"title",LanguageManager.Instance.lang("pgacha_10"),
			"align",NGUIText.Alignment.Center,
			"body",LanguageManager.Instance.lang("pgacha10_confirm_body",(price*10).ToString(),premium.ToString()),
			"blackout",true,
			"type",WindowManager.TYPE_CONFIRM,
			"btn_ok_txt", LanguageManager.Instance.lang("spin"),
			"btn_ng_txt" , LanguageManager.Instance.lang("back"),
			"callbackNg", new Action(delegate() {
				WindowManager.Instance.closeWindowAll();
			}),
			"callbackOk", new Action(delegate() {
				WindowManager.Instance.closeWindowAll();
				Execute10();
			})
		));
	}

	/// <summary>
	/// Requests one premium draw; on success it reads the drawn unit's ids, stores the whole
	/// response with SetAllData and fades to GachaMotionScene with the single-unit parameters.
	/// </summary>
	private void Execute()
	{
		if (is_execute) {
			return;
		}

		is_execute = true;

		NetworkManager.Instance.GET (Config.getUrl("gacha/execute_premium"), delegate(int result, IDictionary data) {

			string unit_master_id = data["gacha_unit_master_id"].ToString();
			Debug.Log("1");
			int unit_level = (int)data["gacha_unit_level"];
			int anime = (int)data["gacha_anime"];
			int unit_bag_id = (int)data["gacha_unit_bag_id"];

			is_end_fade = false;
			Debug.Log("2");
			DataManager.Instance.SetAllData (data);
			Debug.Log("3");
			SceneManager.Instance.ChangeFadeScene("GachaMotionScene",0.5f,SGUtil.Hash(
				"type", 1,
				"master_id" , unit_master_id,
				"anime" , anime,
				"unit_bag_id" , unit_bag_id
			),true);
			Debug.Log("4");
		},OnError,true);
	}

	/// <summary>
	/// Same flow as Execute against the loop endpoint, but passes the whole gacha_units list with
	/// loop set to 1 instead of one unit's ids.
	/// </summary>
	private void Execute10()
	{
		if (is_execute) {
			return;
		}

		is_execute = true;

		NetworkManager.Instance.GET (Config.getUrl("gacha/execute_premium_loop"), delegate(int result, IDictionary data) {

			int anime = (int)data["gacha_anime"];
			IList gacha_units = (IList)data["gacha_units"];

			is_end_fade = false;

			DataManager.Instance.SetAllData (data);

			SceneManager.Instance.ChangeFadeScene ("GachaMotionScene", 0.5f, SGUtil.Hash (
				"type", 1,
				"loop", 1,
				"anime" , anime,
				"units" , gacha_units
			), true);
		}, OnError, true);
	}

	/// <summary>
	/// Clearing the guard lets the player try the draw again.
	/// </summary>
	private void OnError(int result)
	{
		is_execute = false;
	}

	/// <summary>
	/// Clones the template Unit under ScrollView and offsets it by one screen width per index, e.g.
	/// index 2 with a width of 640 sits at x = 1280.
	/// </summary>
	private GameObject CreateUnit(int index, string master_id)
	{
		GameObject go = Factory.Instance.createGameObject (
			transform.FindGo ("ScrollView/Unit"),
			transform.FindGo ("ScrollView"),
			null
		);

		go.transform.SetLocalX (index * UIRootScale.Instance.manualWidth);

		return go;
	}

	/// <summary>
	/// Builds a text block: nickname and a blank line; for position 1, the throw and ballpower
	/// maxima, otherwise four other maxima; then a blank line, the ability name and the active
	/// skill's name.
	/// </summary>
	private string GetUnitString(IDictionary master)
	{
		string res = master["nickname"]+ LanguageManager.BR + LanguageManager.BR;

		if ((int)master ["position"] != 1) {
			res = res + LanguageManager.Instance.lang ("unit_attr_1") + LanguageManager.SPACE + master ["meet_max"].ToString () + LanguageManager.SPACE;
			res = res + LanguageManager.Instance.lang ("unit_attr_2") + LanguageManager.SPACE + master ["power_max"].ToString () + LanguageManager.BR;
			res = res + LanguageManager.Instance.lang ("unit_attr_3") + LanguageManager.SPACE + master ["speed_max"].ToString () + LanguageManager.SPACE;
			res = res + LanguageManager.Instance.lang ("unit_attr_4") + LanguageManager.SPACE + master ["fielding_max"].ToString () + LanguageManager.BR;
		} else {
			res = res + LanguageManager.Instance.lang ("unit_attr_5") + LanguageManager.SPACE + master ["throw_max"].ToString () + LanguageManager.SPACE;
			res = res + LanguageManager.Instance.lang ("unit_attr_6") + LanguageManager.SPACE + master ["ballpower_max"].ToString () + LanguageManager.BR;
		}

		res = res + LanguageManager.BR;

		res = res + LanguageManager.Instance.lang ("ability") + LanguageManager.SPACE + Unit.GetAbilityName (master) + LanguageManager.BR;
		res = res + LanguageManager.Instance.lang ("active_skill") + LanguageManager.BR;

		IDictionary skill = Unit.GetSkillActiveMaster (master["skill_active_master_id"].ToString());

		res = res + skill["name"].ToString ();

		return res;
	}

	/// <summary>
	/// Keeps the pager and the arrows on the same page as the scroll view.
	/// </summary>
	private void onPageing(int page)
	{
		current = page;
		transform.Find<SGPager> ("Pager").SetPage (page);
		transform.Find<SGPagingArrow> ("SGPagingArrow").SetPage (page);
	}

}
