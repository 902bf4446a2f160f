/*
 * Row data and view for one league match. turn decides which name is shown as the opponent and
 * which score counts as the player's. SetData fills in the title, stadium, status text, result
 * icon and a captain thumbnail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolvoVan;

public class LeagueGameListData : ListData
{
	public string id;
	public string name1 , name2;
	public IDictionary captain;
	public string stadium;
	public string user_id;
	public bool turn;
	public int score1 , score2;
	public bool is_play;
	public bool is_finish;
	public IDictionary log;
	public int hour;

	public LeagueGameListData()
	{
	}

	public bool is_win
    {
        get
        {
			// With turn true the player is side 1, e.g. scores 3 and 1 give a win; otherwise side
			// 2's score must be the higher one.
			if( turn ) return score1 > score2; else return score2 > score1; 
        }  
    }

}

public class LeagueGameListItem : ListItem<LeagueGameListData>
{
	[SerializeField] GameObject TileItem ;
	[SerializeField] UILabel title;
	[SerializeField] UILabel stadium;
	[SerializeField] UILabel sub;
	[SerializeField] UISprite icon;
	TileListItem thumb;
	private string VS = "VS ";
	private string PIPE = " - ";

	private void Awake()
	{
		// The thumbnail is created as a child named Thumb, and SetData finds it again by that
		// name.
		thumb = SingletonMonoBehaviour<Factory>.Instance.createGameObject(TileItem,gameObject,"Thumb").GetComponent<TileListItem>();
		thumb.gameObject.transform.SetLocalX(-108);
		thumb.onLongTap = __OnLongTap; 
	}
	private void __OnLongTap(TileListData data) 
	{
		// Long taps on the thumbnail report this row's data, not the tile's.
		onLongTap(this.data);
	}

	private string GetScoreString(int s1 , int s2)
	{
		return s1.ToString() + PIPE + s2.ToString();
	}

	protected override void SetData(LeagueGameListData value)
	{
		base.SetData(value);

		if(value.turn) {
			title.text = VS + value.name2;
		} else {
			title.text = VS + value.name1;
		}

		stadium.text = value.stadium;

		if(! value.is_play ) {
			// The label's current text serves as the format template, e.g. hour 18 fills it with
			// "18:00".
			sub.text = string.Format(sub.text , value.hour.ToString() + ":00");
		} else if(value.is_finish) {
			sub.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("league_finish" , GetScoreString(value.score1,value.score2) );
		} else {
			sub.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("league_playing");
		}

		// The icon is hidden before play; a draw or a loss sets its sprite, and a win keeps the
		// prefab's sprite.
		if( ! value.is_play) {
			icon.gameObject.SetActive(false);
		} else if(value.score1 == value.score2) {
			icon.spriteName = "icn_draw";
		} else if(! value.is_win) {
			icon.spriteName = "icn_lose";
		}





		TileListItem tile = transform.Find<TileListItem>("Thumb");
		TileListData d = new TileListData();
		d.show_rhea = true;
		d.hide_level = true;
		d.data = value.captain;
		tile.data = d;

	}

}
