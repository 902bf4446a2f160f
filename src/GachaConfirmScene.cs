/*
 * Shows a confirmation screen for one gacha entry and lets the player pull once or ten times.
 * Start reads the entry passed as "data", the premium and friendpoint balances and any matching
 * ticket count, fills a paging view with the units listed for that entry under "arrived", and
 * shows either the ticket button or the normal buttons. The buttons check the balance with
 * IsNotEnougth, then open either a shortfall window or a confirm window whose OK callback calls
 * Execute or Execute10. GetType picks the currency (friend points, ticket or premium), and that
 * choice drives the price, the message keys and the request URL. is_execute blocks a second
 * request until OnError clears it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaConfirmScene : SceneObject {
	/// <summary>
	/// Cost of one pull in the currency GetType selects, cached by Start; ten-pull texts multiply
	/// it by 10.
	/// </summary>
	private int price = 0;
	private int premium = 0;
	private int friendpoint = 0;
	/// <summary>
	/// Index of the page shown in the paging view, kept by onPageing and used by OnTap to pick a
	/// row from arrived.
	/// </summary>
	private int current = 0;
	/// <summary>
	/// Owned ticket count for _data.ticket; stays 0 when the entry's ticket is "000000".
	/// </summary>
	private int ticket = 0;
	private string ticket_name;
	/// <summary>
	/// Raised before a pull request is sent so repeated taps cannot send a second one; only OnError
	/// lowers it.
	/// </summary>
	private bool is_execute = false;
	[SerializeField]
	private GameObject btns, ticketBtn;
	[SerializeField]
	private SGPagingView sv;
	private GachaListData _data;
	/// <summary>
	/// Makes GetType return 2 unless the entry also has a friend-point price.
	/// </summary>
	private bool is_ticket;
	/// <summary>
	/// Rows for this entry, each carrying unit_master_id; page i shows row i.
	/// </summary>
	private IList arrived;

	private void Start() {
		_data = getParam<GachaListData>("data");
		this.title = _data.name;

		this.bg_forward = SingletonMonoBehaviour<PrefabManager>.Instance.LoadTexture("gacha.bg");
		this.is_back_btn = true;
		this.back_scene = "Gacha2Scene";
		this.premium = (int)SingletonMonoBehaviour<DataManager>.Instance.
			currency["premium"];
		this.friendpoint = (int)SingletonMonoBehaviour<DataManager>.Instance.
			currency["friendpoint"];
		// The key is "id" joined to the master id, e.g. master_id 12 reads arrived["id12"].
		arrived = (IList)getParam<IDictionary>("arrived")["id" + _data.master_id];

		var count = 0;
		foreach(IDictionary row in arrived) {
			GameObject unit;

			// The first row fills the Unit object already under the paging view; each later row
			// gets a copy placed by its index and is added to page_list.
			if (count == 0) {
				unit = sv.transform.FindGo("Unit");
				unit.GetComponent<GachaArrivedUnit>()
					.Set(row["unit_master_id"].ToString());
			} else {
				unit = CreateUnit(count, row["unit_master_id"].ToString());
				unit.GetComponent<GachaArrivedUnit>()
					.Set(row["unit_master_id"].ToString());
				sv.page_list.Add(unit);
			}

			count++;
		}

		if (_data.ticket != "000000") {
			// For ticket "000001" the ticket button is shown even with a count of 0; any other
			// ticket id shows it only when at least one is held.
			if (_data.ticket == "000001") {
				IDictionary current_row = (IDictionary)SingletonMonoBehaviour<DataManager>.
					Instance.item_ticket[_data.ticket];
				ticket = (int)current_row["cnt"];
				ticket_name = current_row["name"].ToString();
				is_ticket = true;
				ticketBtn.gameObject.SetActive(is_ticket);
			} else {
				IDictionary current_row = (IDictionary)SingletonMonoBehaviour<DataManager>.
					Instance.item_ticket[_data.ticket];
				ticket = (int)current_row["cnt"];
				ticket_name = current_row["name"].ToString();
				is_ticket = ticket > 0;
				ticketBtn.gameObject.SetActive(is_ticket);
			}
		}

		// Must run after is_ticket is set, because GetPrice depends on GetType, which reads it.
		price = GetPrice();
		// The normal buttons and the ticket button are never shown together.
		btns.gameObject.SetActive(!ticketBtn.gameObject.activeSelf);
		sv.pager.InitPager(100, sv.page_list.Count, 0);
		sv.arrow.InitPaging(sv.page_list.Count, 0);
		sv.InitPaging(new SGPagingView.OnFinish(onPageing), 0);


		OnStart();
	}

	/// <summary>
	/// Returns to Gacha2Scene and hands back the list and arrived data this scene received, so that
	/// scene can rebuild without them being passed again.
	/// </summary>
	public override bool backScene() {
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("Gacha2Scene",
			SGUtil.Hash("list", getParam<IList>("list"), "arrived", getParam<IDictionary>("arrived")), true);
		return false;
	}

	public void OnBtn() {
		if (IsNotEnougth(true)) {
			NotReady(true);
		} else {
			Confirm(true);
		}
	}

	public void OnBtn10() {
		if (IsNotEnougth(false)) {
			NotReady(false);
		} else {
			Confirm(false);
		}
	}
	
	public void OnLinenap() {
		SingletonMonoBehaviour<WindowManager>.Instance.
			createWebView(Config.getUrl("webview/gacha/" + _data.master_id));
	}
	
	/// <summary>
	/// Opens the detail of the unit on the current page, attached over this scene rather than
	/// replacing it.
	/// </summary>
	public void OnTap() {
		IDictionary row = (IDictionary)this.arrived[current];
		IDictionary data = Unit.CreateDetailData(row["unit_master_id"].
			ToString(), true);
		
		SingletonMonoBehaviour<SceneManager>.Instance.attachScene(
			"UnitDetailScene", SGUtil.Hash("data", data,
			"not_change_supporter", true));
	}

	/// <summary>
	/// Only the premium type (3) gets a confirm window whose OK button leads to ShopScene; for the
	/// other types both buttons just close the windows.
	/// </summary>
	private void NotReady(bool single) {
		var body = GetNotBody(single);

		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"type", GetType() == 3 ? WindowManager.TYPE_CONFIRM : WindowManager.TYPE_DEFAULT,
			"title", title, "align", NGUIText.Alignment.Center, "body", body,
			"blackout", true, "btn_ng_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("back"),
			"btn_ok_txt", GetType() == 3 ? SingletonMonoBehaviour<LanguageManager>.Instance.lang(
			"pgacha_not_enougth_btn_txt") : SingletonMonoBehaviour<LanguageManager>.Instance.lang("back"),
			"callbackNg", (Action)(() => {
			SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
		}), "callbackOk", (Action)(() => {
			SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();

			if (GetType() == 3) {
				SingletonMonoBehaviour<SceneManager>.Instance.changeScene("ShopScene",
					null, true);
			}
		})
		));
	}

	private void Confirm(bool single) {
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"title", title, "align", NGUIText.Alignment.Center,
			"body", GetConfirmBody(single), "blackout", true,
			"type", WindowManager.TYPE_CONFIRM,
			"btn_ok_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("spin"),
			"btn_ng_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("back"),
			"callbackNg", (Action)(() => {
				SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
			}), "callbackOk", (Action)(() => {
				SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();

				if (single) {
					Execute();
				} else {
					Execute10();
				}
			})
		));
	}

	/// <summary>
	/// Builds the URL from the currency, e.g. a premium entry with master_id 5 requests
	/// "gacha2/execute_premium/5". The response is stored with SetAllData before the scene fades to
	/// GachaMotionScene with the pulled unit's id, animation and bag id.
	/// </summary>
	private void Execute() {
		if (is_execute) {
			return;
		}
		
		is_execute = true;

		var type_url = GetTypeUrl();

		SingletonMonoBehaviour<NetworkManager>.Instance.GET(
			Config.getUrl("gacha2/execute_" + type_url + "/" + _data.master_id),
			(int result, IDictionary data) => {
				string gacha_unit_master_id = data["gacha_unit_master_id"].ToString();
				int gacha_unit_level = (int)data["gacha_unit_level"];
				int gacha_anime = (int)data["gacha_anime"];
				int gacha_unit_bag_id = (int)data["gacha_unit_bag_id"];
				
				is_end_fade = false;
				SingletonMonoBehaviour<DataManager>.Instance.SetAllData(data);
				SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene(
					"GachaMotionScene", 0.5f, SGUtil.Hash(
					"type", 1, "master_id", gacha_unit_master_id,
					"anime", gacha_anime, "unit_bag_id", gacha_unit_bag_id,
					"data", _data, "list", getParam<IList>("list"),
					"arrived", getParam<IDictionary>("arrived")), true);
			},
			(result) => { OnError(result); },
			true
		);
	}

	/// <summary>
	/// Same flow as Execute with a "_loop" suffix, e.g. "gacha2/execute_free_loop/5"; it passes the
	/// "units" list and a "loop" key, and GachaMotionScene switches to its multi-unit path when
	/// that key exists.
	/// </summary>
	private void Execute10() {
		if (is_execute) {
			return;
		}
		
		is_execute = true;

		var type_url = GetTypeUrl();

		SingletonMonoBehaviour<NetworkManager>.Instance.GET(
			Config.getUrl("gacha2/execute_" + type_url + "_loop/" + _data.master_id),
			(int result, IDictionary data) => {
				int gacha_anime = (int)data["gacha_anime"];
				IList units = (IList)data["gacha_units"];

				is_end_fade = false;
				SingletonMonoBehaviour<DataManager>.Instance.SetAllData(data);
				SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene(
					"GachaMotionScene", 0.5f, SGUtil.Hash(
					"type", 1, "loop", 1, "anime", gacha_anime, "units", units,
					"data", _data, "list", getParam<IList>("list"),
					"arrived", getParam<IDictionary>("arrived")), true);
			},
			(result) => { OnError(result); },
			true
		);
	}

	/// <summary>
	/// Clearing the flag lets the player try the pull again after a failed request.
	/// </summary>
	private void OnError(int result) {
		is_execute = false;
	}

	/// <summary>
	/// Position 1 lists only throw and ballpower; every other position lists meet, power, speed and
	/// fielding, two per line.
	/// </summary>
	private string GetUnitString(IDictionary master) {
		var body = master["nickname"] + LanguageManager.BR + LanguageManager.BR;

		if ((int)master["position"] != 1) {
			body += SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_attr_1") +
				LanguageManager.SPACE + master["meet_max"] + LanguageManager.SPACE;
			body += SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_attr_2") +
				LanguageManager.SPACE + master["power_max"] + LanguageManager.BR;
			body += SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_attr_3") +
				LanguageManager.SPACE + master["speed_max"] + LanguageManager.SPACE;
			body += SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_attr_4") +
				LanguageManager.SPACE + master["fielding_max"] + LanguageManager.BR;
		} else {
			body += SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_attr_5") +
				LanguageManager.SPACE + master["throw_max"] + LanguageManager.SPACE;
			body += SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_attr_6") +
				LanguageManager.SPACE + master["ballpower_max"] + LanguageManager.BR;
		}

		body += LanguageManager.BR;
		body += SingletonMonoBehaviour<LanguageManager>.Instance.lang("ability") +
			LanguageManager.SPACE + Unit.GetAbilityName(master) + LanguageManager.BR;
		body += SingletonMonoBehaviour<LanguageManager>.Instance.lang("active_skill") +
			LanguageManager.BR;

		var skill = Unit.GetSkillActiveMaster(master["skill_active_master_id"].ToString());
		body += skill["name"].ToString();

		return body;
	}

	private void onPageing(int page) {
		current = page;
		transform.Find<SGPager>("Pager").SetPage(page);
		transform.Find<SGPagingArrow>("SGPagingArrow").SetPage(page);
	}

	/// <summary>
	/// Copies ScrollView/Unit and places it one screen width per index, e.g. index 2 with a
	/// manualWidth of 640 gives an X of 1280.
	/// </summary>
	private GameObject CreateUnit(int index, string master_id) {
		var copy = transform.FindGo("ScrollView/Unit");
		var parent = transform.FindGo("ScrollView");
		var go = SingletonMonoBehaviour<Factory>.Instance.createGameObject(copy, parent, null);

		go.transform.SetLocalX(index * SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth, false);

		return go;
	}

	/// <summary>
	/// Friend points and premium are compared with the price times the pull count, e.g. a premium
	/// price of 50 needs 500 for ten, so 499 is not enough. Tickets are compared with one ticket
	/// for both single and ten pulls.
	/// </summary>
	private bool IsNotEnougth(bool single) {
		int times = single ? 1 : 10;
		int type = GetType();

		if (type == 1) {
			return friendpoint < GetPrice() * times;
		} else if (type == 2) {
			return ticket < GetPrice();
		} else {
			return premium < GetPrice() * times;
		}
	}

	/// <summary>
	/// Uses the same message keys and arguments as GetConfirmBody, plus an error line, and reads
	/// the price cached in Start.
	/// </summary>
	private string GetNotBody(bool single) {
		var type = GetType();

		if (type == 1) {
			if (single) {
				return SingletonMonoBehaviour<LanguageManager>.Instance.lang("fgacha_confirm_body",
					price.ToString(), friendpoint.ToString()) +
					SingletonMonoBehaviour<LanguageManager>.Instance.lang("gacha_confirm_error");
			} else {
				return SingletonMonoBehaviour<LanguageManager>.Instance.lang("fgacha10_confirm_body",
					(price * 10).ToString(), friendpoint.ToString()) +
					SingletonMonoBehaviour<LanguageManager>.Instance.lang("gacha_confirm_error");
			}
		} else if (type == 2) {
			return SingletonMonoBehaviour<LanguageManager>.Instance.lang("tgacha_confirm_body",
				ticket_name, price.ToString(), ticket.ToString()) +
				SingletonMonoBehaviour<LanguageManager>.Instance.lang("tgacha_confirm_error");
		} else {
			if (single) {
				return SingletonMonoBehaviour<LanguageManager>.Instance.lang("pgacha_confirm_body",
					price.ToString(), premium.ToString()) +
					SingletonMonoBehaviour<LanguageManager>.Instance.lang("pgacha_confirm_error");
			} else {
				return SingletonMonoBehaviour<LanguageManager>.Instance.lang("pgacha10_confirm_body",
					(price * 10).ToString(), premium.ToString()) +
					SingletonMonoBehaviour<LanguageManager>.Instance.lang("pgacha_confirm_error");
			}
		}
	}

	private string GetConfirmBody(bool single) {
		var type = GetType();

		if (type == 1) {
			if (single) {
				return SingletonMonoBehaviour<LanguageManager>.Instance.lang("fgacha_confirm_body",
					price.ToString(), friendpoint.ToString());
			} else {
				return SingletonMonoBehaviour<LanguageManager>.Instance.lang("fgacha10_confirm_body",
					(price * 10).ToString(), friendpoint.ToString());
			}
		} else if (type == 2) {
			return SingletonMonoBehaviour<LanguageManager>.Instance.lang("tgacha_confirm_body",
				ticket_name, price.ToString(), ticket.ToString());
		} else {
			if (single) {
				return SingletonMonoBehaviour<LanguageManager>.Instance.lang("pgacha_confirm_body",
					price.ToString(), premium.ToString());
			} else {
				return SingletonMonoBehaviour<LanguageManager>.Instance.lang("pgacha10_confirm_body",
					(price * 10).ToString(), premium.ToString());
			}
		}
	}

	/// <summary>
	/// A ticket pull always costs 1 ticket.
	/// </summary>
	private int GetPrice() {
		var type = GetType();

		if (type == 1) {
			return _data.fp;
		} else if (type == 2) {
			return 1;
		} else {
			return _data.premium;
		}
	}

	private string GetTypeUrl() {
		var type = GetType();

		if (type == 1) {
			return "free";
		} else if (type == 2) {
			return "ticket";
		} else {
			return "premium";
		}
	}

	/// <summary>
	/// The friend-point price takes precedence over the ticket, e.g. an entry with fp 0 and
	/// is_ticket false is premium (3).
	/// </summary>
	private int GetType() {
		if (_data.fp > 0) {
			return 1;
		}

		if (is_ticket) {
			return 2;
		}

		return 3;
	}
}
