/*
 * Shows the chosen opponent and a pageable set of the player's unit decks, then posts a battle
 * request with the deck on the current page. Paging updates deck_number, which both the
 * unit-detail lookup and the POST read, so both use the deck currently shown. The server's reply
 * goes to the battle scene along with the name of the scene to return to.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleConfirmScene : SceneObject
{
	/// <summary>
	/// This is the zero-based page index. The deck name shows it plus one, and it is posted plus
	/// one as deck_id.
	/// </summary>
	protected int deck_number;
	[SerializeField]
	private FriendListItem player;
	[SerializeField]
	private UILabel deck_name;
	[SerializeField]
	private UnitDeckAll deck_component;
	
	/// <summary>
	/// Set on the first tap and not cleared here, so later taps in this scene send no second battle
	/// request.
	/// </summary>
	private bool is_execute;

	private void Awake()
	{
		OnAwake ();
		is_back_btn = true;
	}

	private void OnDeckCallback (int deck)
	{
	}

	private void Start ()
	{
		int deck = SingletonMonoBehaviour<DataManager>.Instance.unit_active_deck_id;
		deck_component.OnDeckCallback = new UnitDeckAll.DeckCallback (OnDeckCallback);
		deck_component.SetDeckAll ();
		// The active deck id is 1-based while pages are 0-based, so deck 3 opens on page 2.
		deck_component.sv.pager.InitPager (200, Unit.GetDeckCount (), deck - 1);
		deck_component.sv.arrow.InitPaging (Unit.GetDeckCount (), deck - 1);
		deck_component.sv.InitPaging (new SGPagingView.OnFinish (this.onPageing), deck - 1);
		// Both a tap and a long tap open the unit detail view.
		deck_component.OnSelect = new ListItem<TileListData>.SelectHandler (this.OnLongTap);
		deck_component.OnLongTap = new ListItem<TileListData>.SelectHandler (this.OnLongTap);

		player.data = this.getParam<FriendListData> ("data");
		OnStart();
	}
	protected void onPageing (int page)
	{
		deck_number = page;
		this._SetDeckName (page + 1);
	}

	private void _SetDeckName (int num)
	{
		deck_name.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang ("deck") + num.ToString ();
	}
	
	protected void OnLongTap(TileListData data)
	{
		IList list = SingletonMonoBehaviour<DataManager>.Instance.unit_deck;
		// unit_deck holds one list per deck, each a list of unit dictionaries; data.index picks
		// the unit within the current page's deck.
		list = (IList) list[deck_number];
		IDictionary param = (IDictionary) list[data.index];
		SingletonMonoBehaviour<SceneManager>.Instance.attachScene (
					"UnitDetailScene", 
					SGUtil.Hash(new object[]{"data", param})
		);
	}

	public void OnTap ()
	{
		if(is_execute) return;
		is_execute = true;
		FriendListData player = this.getParam<FriendListData> ("data");
		// deck_id turns the 0-based page back into a 1-based id, so page 2 posts "3".
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(
			Config.getUrl(this.getParam<string>("url")),
			SGUtil.StringDictionary(new string[]{"enemy_id", player.user_id, "deck_id", (this.deck_number + 1).ToString()}),
		 	new NetworkManager.CompleteHandler(OnResult)
		);	
	}
	
	protected void OnResult (int result, IDictionary data)
	{
        IDictionary param = (IDictionary) data["log"];

		// points is passed on as pt only when the response includes it.
		if(data.Contains("points"))
		{
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene ("BattleGameScene", 1, SGUtil.Hash(new object[]{"data", param, "back", this.getParam<string>("back"), "pt", data["points"]}));
		}else
		{
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene ("BattleGameScene", 1, SGUtil.Hash(new object[]{"data", param, "back", this.getParam<string>("back")}));
		}
	}
}
