/*
 * Shows the unit decks as pages and sends deck edits to the server only when the player leaves
 * this group of screens. Awake picks the shown deck and snapshots every deck into memory as text.
 * It never overwrites a snapshot that already exists, so the baseline survives trips to the
 * detail, change, position and sort screens and back. Start hooks changeSceneHack into the scene
 * manager. Leaving for those screens passes straight through, while any other destination compares
 * each deck with its snapshot and posts the differences before changing scene. Edits on the league
 * deck are blocked while the league schedule holds a current no-edit period.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitDeckScene : SceneObject {
	
	protected int deck_number;

	[SerializeField]
	private UnitDeckAll deck_component;
	[SerializeField]
	private UILabel deck_label;
	private bool is_league_deck = false; // リーグデッキの操作不可のため

	/// <summary>
	/// Cleared in Awake when the NO_EDIT_DECK entries of the league schedule yield a valid schedule
	/// list; together with is_league_deck it blocks the tap and button handlers.
	/// </summary>
	private bool is_edit_league_deck = true;

	// Use this for initialization
	private void Awake()
	{
		OnAwake();
		is_back_btn = true;
		back_scene = "UnitScene";
		if(existParam("deck_number")) 
		{
			deck_number = getParam<int>("deck_number");
		}else
		{
			int active = SingletonMonoBehaviour<DataManager>.Instance.unit_active_deck_id;
			Debug.Log(active);
			// The active deck id is 1-based while deck_number indexes unit_deck, so id 1 shows
			// page 0; with no active id the page stays 0.
			if(active > 0)
			{
				deck_number = active -1;
			}
		}

		is_league_deck = (deck_number + 1) == SingletonMonoBehaviour<DataManager>.Instance.league.league_active_deck;
		if(SingletonMonoBehaviour<DataManager>.Instance.league.league_schedule != null)
		{
			var ng_dates = (IList)SingletonMonoBehaviour<DataManager>.Instance.league.league_schedule["NO_EDIT_DECK"];
			if(Schedule.GetValidScheduleList(ng_dates) != null)
			{
				is_edit_league_deck = false;
			}
		}

		SetBefore();
	}

	private void Start() {
		SingletonMonoBehaviour<SceneManager>.Instance.ChangeSceneHack = changeSceneHack;

		deck_component.OnTileItemCallback = OnTileItemCallback;
		deck_component.OnTileDataCallback = OnTileDataCallback;
		deck_component.SetDeckAll();
		deck_component.sv.pager.InitPager(140, Unit.GetDeckCount(), deck_number);
		deck_component.sv.arrow.InitPaging(Unit.GetDeckCount(), deck_number);
		deck_component.sv.InitPaging(onPageing, deck_number);
		
		deck_component.OnSelect = OnSelect;
		deck_component.OnLongTap = OnLongTap;

		if(!is_edit_league_deck)
		{
			// The overlay goes on the league deck's page, found from its 1-based id, whichever
			// page is shown.
			GameObject league_page = deck_component.GetDeckObject(SingletonMonoBehaviour<DataManager>.Instance.league.league_active_deck - 1);
			league_page.transform.FindGo("Ng").SetActive(true);
		}

		OnStart();
		SetStatus();
	}

	private TileListData OnTileDataCallback(IDictionary unit, TileListData data)
	{
		data.show_rhea = true;
		return data;
	}

	private void OnTileItemCallback(IDictionary unit, TileListItem item)
	{
		// Units without a "no" entry use "10", and that number picks the sibling label named P
		// plus the number, which shows the vertical position name.
		string no = unit.Contains("no") ? unit["no"] as string : "10";
		item.is_captain_view = true; // ボックス表示の場合はtrue
		item.GetLevelLabel().transform.SetLocalY(-34);
		item.SetCaptain();

		string position_name = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_pos_" + unit["position_id"]);
		ExtendUILabel.SetVerticalText(item.transform.parent.FindLabel("P" + no), position_name, 6);
	}

	protected IList getDeck()
	{
		return (IList)SingletonMonoBehaviour<DataManager>.Instance.unit_deck[deck_number];
	}

	protected void SetStatus()
	{
		transform.Find("Status").GetComponent<UnitDeckStatus>().SetStatus(getDeck());
	}

	/// <summary>
	/// ユニットの特訓を行うと、デッキへ戻るので戻った時の挙動を簡単に書く
	/// </summary>
	public void changeSceneHack(string name, System.Collections.Hashtable param = null, bool is_save = true)
	{
		// These screens lead back here, and Awake keeps the existing snapshots, so the hook is
		// removed without posting; Start installs it again on return.
		switch (name) {
			case "UnitDetailScene":
			case "UnitDeckChangeScene":
			case "UnitDeckPositionScene":
			case "UnitDeckSortScene":
				{
					// どうやらシーンが変わるようなので全部遷移させて構わない
					SingletonMonoBehaviour<SceneManager>.Instance.ChangeSceneHack = null;
					SingletonMonoBehaviour<SceneManager>.Instance.changeScene(name, param, is_save);
				}
				break;

			default:
				{
					//並び順変更
					// 変更がなかったら、飛ばす
					Dictionary<string, string> post_params = GetPostParams();
					
					// An empty result means the active deck is unchanged and every deck matches
					// its snapshot, so the scene changes with no request.
					if (post_params.Count == 0) {
						SingletonMonoBehaviour<SceneManager>.Instance.ChangeSceneHack = null;
						SingletonMonoBehaviour<SceneManager>.Instance.changeScene(name, param, is_save);
						return;
					}
					
					Post(post_params, name, param, is_save);
				}
				break;
		}

	}

	private void Post(Dictionary<string, string> post_params, string name, System.Collections.Hashtable param = null, bool is_save = true)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl("unit_deck/execute"), post_params, 
		                                 (result, data) => {
			// On success the server data replaces local data and the snapshots for indexes 0 to 4
			// are dropped, so the next visit takes fresh ones in SetBefore.
			SingletonMonoBehaviour<DataManager>.Instance.SetAllData(data);

			SingletonMonoBehaviour<DataManager>.Instance.removeMemory("before_deck0");
			SingletonMonoBehaviour<DataManager>.Instance.removeMemory("before_deck1");
			SingletonMonoBehaviour<DataManager>.Instance.removeMemory("before_deck2");
			SingletonMonoBehaviour<DataManager>.Instance.removeMemory("before_deck3");
			SingletonMonoBehaviour<DataManager>.Instance.removeMemory("before_deck4");
			Debug.Log("memory remove");
			
			SingletonMonoBehaviour<SceneManager>.Instance.changeScene(name, param, is_save);
		}, (result)=> {
			// The change that was taken for the post went nowhere, so the next leave posts again.
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeSceneHack = changeSceneHack;
		}, true);
	}
	
	/// <summary>
	/// Builds the request. "a" carries the shown deck's 1-based id when it differs from the active
	/// one. "deckN" carries every changed deck as no_bag_position_sort entries joined by colons.
	/// "cN" carries the captain's number only when it differs from the snapshot's. j is the 0-based
	/// deck index, so keys and memory names stay aligned with unit_deck order.
	/// </summary>
	protected Dictionary<string, string> GetPostParams()
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		int j = 0;
		int active = SingletonMonoBehaviour<DataManager>.Instance.unit_active_deck_id;
		if(active != (deck_number + 1))
		{
			result.Add("a", (deck_number + 1).ToString());
		}
		foreach(IList deck in SingletonMonoBehaviour<DataManager>.Instance.unit_deck)
		{
			string before = SingletonMonoBehaviour<DataManager>.Instance.getMemory("before_deck" + j.ToString()).ToString();
			string current = _GetResultString(deck);
			
			// Unchanged decks are left out of the request entirely.
			if(before == current)
			{
				j++;
				continue;
			}
			
			string deck_data = null;
			string captain = null;
			
			// The snapshot's text before ";" is the old captain's number, of any length.
			string before_captain = before.Substring (0, before.IndexOf (';'));
			foreach(IDictionary d in deck)
			{
				deck_data += ((d["no"] as string) + "_" + d["unit_bag_id"] + "_" + d["position_id"] + "_" + d["sort_num"]) + ":";
				// If no unit is flagged captain, no cN entry is sent for this deck.
				if((bool)d["captain"])
				{
					Debug.Log("captain=" + d["no"].ToString());
					if(before_captain != d["no"].ToString())
					{
						captain = d["no"] as string;
					}
				}
			}
			
			
			// Drops the trailing ":"; a lineup with no units leaves deck_data null here.
			deck_data = deck_data.Substring(0, deck_data.Length - 1);
			
			
			result.Add("deck" + (j + 1).ToString(), deck_data);
			if(captain != null)
			{
				result.Add("c" + (j + 1).ToString(), captain);
			}
			
			j++;
		}
		return result;
	}
	
	/// <summary>
	/// Stores _GetResultString for each deck under before_deck plus its index, skipping indexes
	/// that already have a snapshot.
	/// </summary>
	private void SetBefore()
	{
		int j = 0;
		
		foreach(IList deck in SingletonMonoBehaviour<DataManager>.Instance.unit_deck)
		{
			if(SingletonMonoBehaviour<DataManager>.Instance.existMemory("before_deck" + j.ToString()))
			{
				j++;
				continue;
			}
			string data = _GetResultString(deck);
			
			SingletonMonoBehaviour<DataManager>.Instance.setMemory("before_deck" + j.ToString(), data);
			j++;
		}
	}
	
	/// <summary>
	/// Serialises a deck as the captain's number, a semicolon, then one entry per unit ending in a
	/// colon. Example: unit 3 (captain, bag 12, position 1, sort 1) and unit 5 (bag 20, position 2,
	/// sort 2) give "3;3_12_1_1:5_20_2_2:". A null deck gives an empty string.
	/// </summary>
	private string _GetResultString(IList deck)
	{
		if(deck == null)
			return string.Empty;

		string deck_data = null;
		string captain = null;
		
		foreach(IDictionary d in deck)
		{
			deck_data += ((d["no"] as string) + "_" + d["unit_bag_id"] + "_" + d["position_id"] + "_" + d["sort_num"]) + ":";
			if((bool)d["captain"])
			{
				captain = d["no"] as string;
			}
		}
		
		return captain + ";" + deck_data;
	}

	/// <summary>
	/// Called when the pager turns, with the 0-based deck index. The header shows the league text
	/// for the league deck, or the deck text plus page+1 otherwise.
	/// </summary>
	protected void onPageing(int page)
	{
		deck_number = page;
		is_league_deck = (deck_number + 1) == SingletonMonoBehaviour<DataManager>.Instance.league.league_active_deck;
		SetStatus();
		if((deck_number + 1) == SingletonMonoBehaviour<DataManager>.Instance.league.league_active_deck)
		{
			deck_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("league");
		}
		else
		{
			deck_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("deck") + (page+1).ToString();
		}
	}
	
	protected void OnLongTap(TileListData data)
	{
		// Only the league deck during a no-edit period is refused; other decks stay editable.
		if(is_league_deck && !is_edit_league_deck) {
			return;
		}
		Debug.Log(data);
		IList deck = (IList)SingletonMonoBehaviour<DataManager>.Instance.unit_deck[deck_number];
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitDetailScene", SGUtil.Hash("data", deck[data.index], "captain_setting", deck_number), true);
	}

	protected void OnSelect(TileListData data)
	{
		Debug.Log(data.index);
		if(is_league_deck && !is_edit_league_deck) {
			return;
		}
		IList deck = (IList)SingletonMonoBehaviour<DataManager>.Instance.unit_deck[deck_number];
		IDictionary unit = (IDictionary)deck[data.index];
		Debug.Log(unit["name"].ToString());
		// The change screen receives the deck index, the slot index and the unit itself.
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitDeckChangeScene", SGUtil.Hash("deck_number", deck_number, "index", data.index, "unit", unit), true);
	}
		
	public void OnChangePosition()
	{
		if(is_league_deck && !is_edit_league_deck) {
			return;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitDeckPositionScene", SGUtil.Hash("deck_number", deck_number), true);
	}

	public void OnChangeSort()
	{
		if(is_league_deck && !is_edit_league_deck) {
			return;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitDeckSortScene", SGUtil.Hash("deck_number", deck_number), true);
	}
}
