/*
 * Row data and view for one league ranking entry: player name, captain thumbnail, formatted points
 * and rank badge. The player's own row, found by comparing the captain's uid with the current user
 * id, gets a highlighted background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolvoVan;

public class LeagueRankingListData : ListData
{

	public string user_id;
	public string point;
	public IDictionary captain;
	public int rank;
	public string name;
	public string entity;

	public LeagueRankingListData()
	{
	}
}

public class LeagueRankingListItem : ListItem<LeagueRankingListData>
{
	[SerializeField] UILabel label;
	[SerializeField] UILabel point;
	[SerializeField] GameObject Thumb;
	[SerializeField] UISprite rank_bg;
	[SerializeField] UILabel rank;
	ThumbItem thumb;


	private void Awake()
	{
		GameObject th = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.Thumb , gameObject,"Thumb");
		// The thumbnail is shrunk to 0.55 and moved left of the name.
		th.transform.SetLocalScaleXY(0.55f,0.55f);
		th.transform.SetLocalX(-80);
		thumb = th.GetComponent<ThumbItem>();
	}

	protected override void SetData(LeagueRankingListData value)
	{
		base.SetData(value);
		label.text = value.name;

		IDictionary master = Unit.GetMaster((string)value.captain["mid"]);

		// No thumbnail is set when the captain's master is not found.
		if( master != null) thumb.SetUnitItem( master , true );
		// entity is the format template, e.g. "{0} pt" with point "120" shows "120 pt".
		point.text = string.Format(value.entity , value.point );
		rank.text = value.rank.ToString();

		if( (string)value.captain["uid"] == SingletonMonoBehaviour<DataManager>.Instance.user["user_id"].ToString() ) {
			__SetBgColor();
		}
		__SetRankBg(value.rank);
	}


	private void __SetBgColor()
	{
		transform.FindSprite("Bg").spriteName = "list_item_bl";
	}

	private void __SetRankBg(int index)
	{
		if( index == 1 ) {
			rank_bg.spriteName = "rank1";
		} else  if( index == 2 ) {
			rank_bg.spriteName = "rank2";
		} else if( index == 3 ) {
			rank_bg.spriteName = "rank3";
		} else {
			// Ranks outside 1 to 3 clear the badge sprite.
			rank_bg.spriteName = string.Empty;
		}
	}

}
