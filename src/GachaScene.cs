/*
 * Free gacha menu paid with friend points. Start caches the free price and the point balance,
 * shows on a badge how many single draws the points cover, and fills event labels from the valid
 * schedules. OnFree checks the balance, then offers a single or ten-unit draw in one window; each
 * draw posts to the server under the is_execute guard, stores the response and fades to
 * GachaMotionScene. OnPremium leaves for the premium gacha scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// gacha scene
/// </summary>
public class GachaScene : SceneObject
{
	private int free_price;
	private int friendpoint;
	private bool is_execute;

	private void Awake()
	{
		OnAwake ();
	}

	private void Start()
	{
		bg_forward = PrefabManager.Instance.LoadTexture ("gacha.bg");

		is_back_btn = true;

		free_price = DataManager.Instance.free_gacha_price;
		friendpoint = (int)DataManager.Instance.currency ["friendpoint"];

		// Integer division gives whole draws, e.g. 250 points at price 100 show 2; free_price must
		// be nonzero here.
		this.transform.Find<SGBadge> ("FreeGacha").SetBadge (friendpoint / free_price).SetXY (240, 0).SetScale(1.2f);

		// premium gachaの告知
		IDictionary schedule = Schedule.GetValidSchedule ("GACHA_PREMIUM_EVENT");
		SetSchedule (schedule, "PremiumGacha");

		schedule = Schedule.GetValidSchedule ("GACHA_FREE_EVENT");
		SetSchedule (schedule, "FreeGacha");

		OnStart ();
	}
		
	/// <summary>
	/// With no valid schedule, the labels keep their prefab text.
	/// </summary>
	private void SetSchedule(IDictionary schedule, string name)
	{
		if (schedule == null)
			return;

		transform.FindLabel (name + "/SubLabel").text = Schedule.GetComment (schedule);
		transform.FindLabel (name + "/RestLabel").text = Schedule.GetInterval (schedule);
	}

	public void OnFree()
	{
		// Only the single-draw price is checked, e.g. price 100 and 150 points still open Confirm,
		// which also offers the ten draw at 1000.
		if (free_price > friendpoint) {
			NotReady ();
		} else {
			Confirm ();
		}
	}

	public void OnPremium()
	{
		SceneManager.Instance.changeScene ("GachaPremiumScene");
	}

	private void NotReady()
	{
		WindowManager.Instance.createWindow(SGUtil.Hash(
			"title",title,
			"align",NGUIText.Alignment.Center,
			"body",LanguageManager.Instance.lang("gacha_confirm_body",free_price.ToString(),(free_price*10).ToString(),friendpoint.ToString())+LanguageManager.Instance.lang("gacha_confirm_error"),
			"blackout",true,
			"btn_ok_txt", LanguageManager.Instance.lang("back"),
			"callbackOk", new Action(delegate() {
				WindowManager.Instance.closeWindowAll();
			})
		));
	}

	private void Confirm()
	{
		// The NG button starts the single draw and the OK button the ten draw, and both close
		// every window first.
		WindowManager.Instance.createWindow(SGUtil.Hash(
			"title",title,
			"align",NGUIText.Alignment.Center,
			"body",LanguageManager.Instance.lang("gacha_confirm_body",free_price.ToString(),(free_price*10).ToString(),friendpoint.ToString()),
			"blackout",false,
			"type",WindowManager.TYPE_CONFIRM,
			"btn_ng_txt", LanguageManager.Instance.lang("spin"),
			"btn_ok_txt" , LanguageManager.Instance.lang("spin10"),
			"callbackNg", new Action(delegate() {
				WindowManager.Instance.closeWindowAll();
				Execute();
			}),
			"callbackOk", new Action(delegate() {
				WindowManager.Instance.closeWindowAll();
				Execute10();
			})
		));
	}

	private void Execute10()
	{
		if (is_execute) {
			return;
		}

		is_execute = true;

		NetworkManager.Instance.POST (Config.getUrl ("gacha/execute_free_loop"), SGUtil.StringDictionary (
			"key", string.Empty
		), Complete10, Error, true);
	}

	private void Execute()
	{
		if (is_execute) {
			return;
		}

		is_execute = true;

		NetworkManager.Instance.POST (Config.getUrl ("gacha/execute_free"), SGUtil.StringDictionary (
			"key", string.Empty
		), Complete, Error, true);
	}

	/// <summary>
	/// Stores the response first, then fades to the motion scene with the whole unit list and loop
	/// set to 1.
	/// </summary>
	private void Complete10(int result, IDictionary data)
	{
		is_end_fade = false;

		DataManager.Instance.SetAllData (data);

		IList units = (IList)data ["gacha_units"];
		int anime = (int)data ["gacha_anime"];

		SceneManager.Instance.ChangeFadeScene ("GachaMotionScene", 0.8f, SGUtil.Hash (
			"type", 1,
			"units", units,
			"anime", anime,
			"loop", 1
		), true);
	}

	/// <summary>
	/// Single-draw counterpart of Complete10, passing the drawn unit's ids instead of a list.
	/// </summary>
	private void Complete(int result, IDictionary data)
	{
		is_end_fade = false;

		DataManager.Instance.SetAllData (data);

		string unit_master_id = data["gacha_unit_master_id"].ToString();

		int unit_level = (int)data["gacha_unit_level"];
		int anime = (int)data["gacha_anime"];
		int unit_bag_id = (int)data["gacha_unit_bag_id"];

		SceneManager.Instance.ChangeFadeScene("GachaMotionScene",0.8f,SGUtil.Hash(
			"type", 1,
			"master_id" , unit_master_id,
			"anime" , anime,
			"unit_bag_id" , unit_bag_id
		),true);
	}

	/// <summary>
	/// Only a failed request clears the guard, so a new draw can be tried.
	/// </summary>
	private void Error(int result)
	{
		is_execute = false;
	}

}
