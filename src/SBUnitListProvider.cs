/*
 * Turns per-player box-score rows into SBUnitListData and shows each one with a unit tile, a title
 * and a localized stat line. Set looks up each unit's master data by "mid" and copies the batting,
 * fielding and pitching counts from the row. When camera2 is set, items drag that camera;
 * otherwise they scroll with their list.
 */
using UnityEngine;
using System;
using System.Collections;

public class SBUnitListData : ListData
{
	[NonSerialized]
	public Camera camera;
	
	public string name;
	public string nickname;
	public int uid;
	public IDictionary unit;
	public int pos;
	public string pos_name;
	public int bat;
	public int hit;
	public int h1b;
	public int h2b;
	public int h3b;
	public int hr;
	public int run;
	public int rbi;
	public int hp;
	public int bb;
	public int sb;
	public int so;
	public int p_inn;
	public int p_so;
	public int p_hp;
	public int p_bb;
	public int p_hit;
	public int p_hr;
	public int p_run;
	public int f_c;
	public int f_o;
	public int er;
}   

public class SBUnitListItem : ListItem<SBUnitListData>
{
	public GameObject TileItem;
	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UILabel sub;
			
	/// <summary>
	/// The tile is created once and named "Thumb", and SetData later finds it by that name.
	/// </summary>
	void Awake() {
		GameObject go = SingletonMonoBehaviour<Factory>.Instance.createGameObject(TileItem, gameObject, "Thumb");
		go.layer = this.gameObject.layer;
		go.transform.SetLocalX(-108f, false);
	} 

	protected override void SetData (SBUnitListData value)
	{
		base.SetData (value);
					
		TileListItem thumb = transform.Find<TileListItem>("Thumb");
		TileListData tile_list_data = new TileListData();
		tile_list_data.show_rhea = true;
		tile_list_data.data = value.unit;
		thumb.data = tile_list_data;
		// With a camera, both the tile and this item drag it. Without one, the item gets a
		// UIDragScrollView and is moved to layer 0.
		if(value.camera != null) {
			UIDragCamera drag = thumb.gameObject.AddComponent<UIDragCamera>();
			drag.draggableCamera = value.camera.GetComponent<UIDraggableCamera>();
			GetComponent<UIDragCamera>().draggableCamera = value.camera.GetComponent<UIDraggableCamera>();
		} else {
			this.gameObject.AddComponent<UIDragScrollView>();
			this.gameObject.layer = 0;
		}
		
		// A positive pos adds the short position name in brackets, for example "[P] name". A pos
		// of 0 or below shows the name alone.
		if(value.pos > 0) {
			title.text = "[" + value.pos_name + "] " + value.name;
		} else {
			title.text = value.name;
		}
		sub.text = GetBody(value);
	}
	
	/// <summary>
	/// Position 1 shows pitching: an average from p_inn and p_run, then innings, strikeouts, hits
	/// and runs. Every other position shows batting: an average from bat, hit and hp + bb (hp 2 and
	/// bb 3 give 5), then home runs, at-bats, hits and RBIs.
	/// </summary>
	string GetBody(SBUnitListData value) {
		if(value.pos == 1) {
			string t = SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_pr_format",
				SingletonMonoBehaviour<DataManager>.Instance.league.GetPitAvg(value.p_inn, value.p_run));
			return t + SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_spr_format",
				value.p_inn, value.p_so, value.p_hit, value.p_run);
		}
		string b = SingletonMonoBehaviour<DataManager>.Instance.league.GetBatAvg(value.bat, value.hit, value.hp + value.bb);
		b = SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_br_format", b);

		return b + SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_sr_format", value.hr, value.bat, value.hit, value.rbi);
	}  
	
	/// <summary>
	/// Forwards the tap to click.
	/// </summary>
	void OnClick() {
		click();
	}
}

public class SBUnitListProvider : ItemProvider<SBUnitListData, SBUnitListItem>
{
	[SerializeField]
	Camera camera2;
	
	public void Set(IList list) {
		int index = 0;
		foreach(IDictionary row in list) {
			SBUnitListData data = new SBUnitListData();
			// camera2 may be left unset, which sends items down the scroll-view path in SetData.
			data.camera = camera2;
			data.unit = Unit.GetUnitMaster(row["mid"].ToString());
			data.name = data.unit["name"].ToString();
			data.nickname = data.unit["nickname"].ToString();
			data.pos = (int)row["p"];
			// Keeps only the first character of the localized "unit_pos_" text for this pos. An
			// empty text throws.
			data.pos_name = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_pos_"+data.pos.ToString()).Substring(0, 1);
			data.uid = (int)row["id"];
			data.bat = (int)row["bat"];
			data.hit = (int)row["hit"];
			data.h1b = (int)row["1b"];
			data.h2b = (int)row["2b"];
			data.h3b = (int)row["3b"];
			data.hr = (int)row["hr"];
			data.run = (int)row["run"];
			data.rbi = (int)row["rbi"];
			data.hp = (int)row["hp"];
			data.bb = (int)row["bb"];
			data.sb = (int)row["sb"];
			data.so = (int)row["so"];
			data.f_c = (int)row["f_c"];
			data.f_o = (int)row["f_o"];
			data.p_bb = (int)row["p_bb"];
			data.p_hit = (int)row["p_hit"];
			data.p_hp = (int)row["p_hp"];
			data.p_inn = (int)row["p_inn"];
			data.p_hr = (int)row["p_hr"];
			data.p_run = (int)row["p_run"];
			data.p_so = (int)row["p_so"];
			data_list.Add(data);
			index ++;
		}
		apply();
	}
}
