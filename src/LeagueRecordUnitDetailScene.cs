/*
 * Shows one unit's weekly league stats for a user: a thumbnail, the nickname, two rank texts and
 * batting lines, plus pitching lines for pitchers. Start reads the unit from the "data" parameter
 * and posts week_id, its uid and user_id. The reply fills the ranks and calls Init, which formats
 * the stats into the labels, using each label's existing text as the format template. A failed
 * request, like back, returns to LeagueRecordUnitListScene with the same list and week_id.
 */
using UnityEngine;
using System.Collections;

public class LeagueRecordUnitDetailScene : SceneObject
{
	[SerializeField]
	ThumbItem
        thumb;
	
	[SerializeField]
	UILabel
        nickname;

	[SerializeField]
	UILabel
        bl1;
		
	[SerializeField]
	UILabel
        bl2;
		
	[SerializeField]
	UILabel
        pl1;
		
	[SerializeField]
	UILabel
        pl2;

	[SerializeField]
	SGPagingView
        sv;
	
	[SerializeField]
	UILabel
        rank1;

	[SerializeField]
	GameObject
        wrap;
	
	[SerializeField]
	UILabel
        rank2;
	
	SBUnitListData data;


	// Use this for initialization
	void Start ()
	{
		wrap.SetActive (false);
		data = getParam<SBUnitListData> ("data");

		is_back_btn = true;

		OnStart ();
				
		NetworkManager.Instance.POST (Config.getUrl ("league_unit_record_ranking/index"), SGUtil.StringDictionary (new string[] {
			"week_id",getParam<string> ("week_id"),
			"unit_bag_id",data.uid.ToString (),
			"user_id",getParam<string> ("user_id")}), OnCallback, (result) => {
			backScene ();
		}, true);
	}

	override public bool backScene ()
	{
		SceneManager.Instance.changeScene ("LeagueRecordUnitListScene", SGUtil.Hash (
			"list", getParam<IList> ("list"),
			"week_id", getParam<string> ("week_id")), false);

		return false;
	}

	void OnCallback (int result, IDictionary data)
	{
		wrap.SetActive (true);

		rank1.text = data ["rank1_txt"].ToString ();
		rank2.text = data ["rank2_txt"].ToString ();

		Init ();

	}

	void Init ()
	{
		IDictionary master = Unit.GetMaster (this.data.unit ["master_id"].ToString ());

		bool isPitcher = master ["position"].ToString () == "1";

		// Units whose master position is not "1" drop page index 1 and get one page; those with
		// position "1" keep two pages.
		if (!isPitcher) {
			sv.page_list.RemoveAt (1);

			sv.arrow.InitPaging (1, 0);
		} else {

			sv.arrow.InitPaging (2, 0);
		}
		
		sv.InitPaging (null, 0);

		thumb.SetUnitItem (master, true);
		
		nickname.text = this.data.nickname;


		// 0.000-1.000
		// 主に、打者の能力の判断に用います。
		// 打率=ヒット数/打数
		float aRate = this.data.bat > 0 ? (float)this.data.hit / this.data.bat : 0f;
		// The average is scaled to thousandths and truncated. For example, 27 hits in 100 at-bats
		// gives 270, shown as ".270", and 1000 shows "1.00"; with no at-bats the rate is 0, shown
		// as ".000".
		int aRateInt = (int)(aRate * 1000);
		string _aRate;
		if (aRateInt >= 1000) {
			_aRate = "1.00";
		} else {
			_aRate = "." + aRateInt.ToString ("000");
		}

		// Each label's own text is the format template, so it is used up here; a second call would
		// find no placeholders left.
		bl1.text = string.Format (bl1.text, _aRate, this.data.bat, this.data.hit, this.data.hr, this.data.h1b, this.data.h2b, this.data.h3b);
		bl2.text = string.Format (bl2.text, this.data.rbi, this.data.run, this.data.sb, this.data.so, this.data.bb, this.data.hp);

		if (isPitcher) {
			pl1.text = string.Format (pl1.text, SingletonMonoBehaviour<DataManager>.Instance.league.GetPitAvg (this.data.p_inn, this.data.p_run), this.data.p_inn, this.data.p_so, this.data.p_run);
			pl2.text = string.Format (pl2.text, this.data.p_bb, this.data.p_hp, this.data.p_hit, this.data.p_hr);
		}
	}
}
