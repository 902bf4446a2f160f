using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// League top panel: the week's summary, the weekly records, the league deck and the buttons to
/// the schedule, the records and the rankings. Init shows the player's own league with a deck
/// picker whose page becomes the league deck; InitUser shows another user's page read-only.
/// </summary>
public class LeagueTopSubScene : MonoBehaviour
{
	[SerializeField]
	private UnitDeckAll deck_component;
	[SerializeField]
	private UILabel deck_name;
	[SerializeField]
	private GameObject user_deck;
	[SerializeField]
	private GameObject TileItem;

	private const float ROW_HEIGHT = 40f;

	private bool is_own = false;
	private bool is_edit_league_deck = true;
	private int deck_number;
	private string user_id = string.Empty;
	private IDictionary summary;

	/// <summary>
	/// The player's own league. Reads the league_top/index data that LeagueScene stored: the
	/// summary, the "league_record" list kept in the response, and the league deck.
	/// </summary>
	public void Init()
	{
		LeagueData league = SingletonMonoBehaviour<DataManager>.Instance.league;
		is_own = true;
		// An empty user id means the player's own records to the league scenes.
		user_id = string.Empty;

		SetSummary(league.league_summary);
		SetRecord(league.GetParam<IList>("league_record"));

		user_deck.SetActive(false);
		deck_component.gameObject.SetActive(true);

		// league_active_deck is 1-based; with no league deck yet the picker opens on the first deck.
		int active = league.league_active_deck;
		deck_number = (active > 0) ? active - 1 : 0;

		// During a no-edit period the league deck cannot be changed, as in UnitDeckScene.
		if (league.league_schedule != null)
		{
			if (Schedule.GetValidScheduleList((IList)league.league_schedule["NO_EDIT_DECK"]) != null)
			{
				is_edit_league_deck = false;
			}
		}

		deck_component.SetDeckAll();
		deck_component.sv.pager.InitPager(200, Unit.GetDeckCount(), deck_number);
		deck_component.sv.arrow.InitPaging(Unit.GetDeckCount(), deck_number);
		deck_component.sv.InitPaging(onPageing, deck_number);

		deck_component.OnSelect = OnDeckUnit;
		deck_component.OnLongTap = OnDeckUnit;

		if (!is_edit_league_deck && active > 0)
		{
			deck_component.GetDeckObject(active - 1).transform.FindGo("Ng").SetActive(true);
		}

		_SetDeckName();
	}

	/// <summary>
	/// Another user's league page (LeagueUserScene): summary, weekly records and the league deck as
	/// plain tiles. Nothing here can be edited.
	/// </summary>
	public void InitUser(string user_id, IDictionary summary, IList record, IList deck)
	{
		is_own = false;
		this.user_id = user_id;

		SetSummary(summary);
		SetRecord(record);

		deck_component.gameObject.SetActive(false);
		user_deck.SetActive(true);
		deck_name.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("league");

		SetUserDeck(deck);
	}

	/// <summary>
	/// True when the shown deck page differs from the saved league deck, so LeagueScene posts it
	/// before leaving. Never true on another user's page or while editing is locked.
	/// </summary>
	public bool IsEditDeck()
	{
		if (!is_own || !is_edit_league_deck)
		{
			return false;
		}
		return GetActiveDeckId() != SingletonMonoBehaviour<DataManager>.Instance.league.league_active_deck;
	}

	/// <summary>
	/// The shown deck page as a 1-based deck id.
	/// </summary>
	public int GetActiveDeckId()
	{
		return deck_number + 1;
	}

	public void OnSchedule()
	{
		if (is_own)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.changeScene("LeagueGameListScene", SGUtil.Hash(
				"list", SingletonMonoBehaviour<DataManager>.Instance.league.league_game_list));
		}
		else
		{
			SingletonMonoBehaviour<SceneManager>.Instance.changeScene("LeagueGameListScene", SGUtil.Hash(
				"user_id", user_id));
		}
	}

	public void OnRecord()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("LeagueRecordScene", SGUtil.Hash(
			"total", false,
			"user_id", user_id));
	}

	public void OnRanking()
	{
		// A player entered only for the next league has no current week to rank.
		if (summary == null)
		{
			return;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("LeagueRankingScene", SGUtil.Hash(
			"week_id", summary["week_id"].ToString(),
			"league_id", summary["league_id"].ToString()));
	}

	public void OnUnitRanking()
	{
		if (summary == null)
		{
			return;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("LeagueRankingUnitScene", SGUtil.Hash(
			"week_id", summary["week_id"].ToString(),
			"league_id", summary["league_id"].ToString()));
	}

	private void onPageing(int page)
	{
		deck_number = page;
		_SetDeckName();
	}

	private void _SetDeckName()
	{
		// The page holding the saved league deck is named "League", the others by number.
		if (deck_number + 1 == SingletonMonoBehaviour<DataManager>.Instance.league.league_active_deck)
		{
			deck_name.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("league");
		}
		else
		{
			deck_name.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("deck") + (deck_number + 1).ToString();
		}
	}

	private void OnDeckUnit(TileListData data)
	{
		IList deck = (IList)SingletonMonoBehaviour<DataManager>.Instance.unit_deck[deck_number];
		// Slots past the deck's units (the empty helper slot) have nothing to show.
		if (data.index >= deck.Count)
		{
			return;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.attachScene("UnitDetailScene", SGUtil.Hash(
			"data", deck[data.index]));
	}

	private void SetSummary(IDictionary summary)
	{
		this.summary = summary;
		Transform t = transform.Find("Summary");
		t.gameObject.SetActive(summary != null);
		if (summary != null)
		{
			__SetRecord(t, summary);
		}
	}

	/// <summary>
	/// One row per week. Row1 from the prefab is the first row, and later rows are clones of it
	/// placed ROW_HEIGHT apart, as LeagueRecordScene does with its summaries.
	/// </summary>
	private void SetRecord(IList record)
	{
		Transform root = transform.Find("Record");
		if (record == null || record.Count == 0)
		{
			root.gameObject.SetActive(false);
			return;
		}
		root.gameObject.SetActive(true);

		GameObject first = root.FindGo("Row1");
		float y = first.transform.localPosition.y;
		int i = 0;
		foreach (IDictionary week in record)
		{
			GameObject row = first;
			if (i > 0)
			{
				row = SingletonMonoBehaviour<Factory>.Instance.createGameObject(first, root.gameObject, "Row" + (i + 1));
			}
			row.transform.SetLocalY(y - ROW_HEIGHT * i);
			__SetRecord(row.transform, week);
			i++;
		}
	}

	private void __SetRecord(Transform t, IDictionary record)
	{
		t.FindLabel("Name").text = record["name"].ToString();
		t.FindLabel("Rank").text = record["rank"].ToString();
		t.FindLabel("Win").text = record["win"].ToString();
		t.FindLabel("Lose").text = record["lose"].ToString();
		t.FindLabel("Draw").text = record["draw"].ToString();
		t.FindLabel("Point").text = record["point"].ToString();
	}

	/// <summary>
	/// Deck entries are compact {mid, lv}, like the league game list captains; each becomes a
	/// merged unit on a tile, five to a row.
	/// </summary>
	private void SetUserDeck(IList deck)
	{
		int i = 0;
		foreach (IDictionary el in deck)
		{
			Dictionary<string, object> unit = new Dictionary<string, object>();
			unit.Add("master_id", el["mid"].ToString());
			unit.Add("level", (int)el["lv"]);
			Unit.MergeUnitMaster(unit, "master_id");

			GameObject go = SingletonMonoBehaviour<Factory>.Instance.createGameObject(TileItem, user_deck, "Unit" + (i + 1));
			go.transform.SetLocalXY(-120 + (i % 5) * 60, -(i / 5) * 70);

			TileListData d = new TileListData();
			d.show_rhea = true;
			d.index = i;
			d.data = unit;
			go.GetComponent<TileListItem>().data = d;
			i++;
		}
	}
}
