using UnityEngine;
using System.Collections;

/// <summary>
/// One page of LeagueRecordScene: a week's record (league, rank, wins, losses, draws, points) with
/// buttons to that week's unit records, ranking and games, or the total record without them.
/// </summary>
public class LeagueRecordSummary : MonoBehaviour
{
	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UILabel rank;
	[SerializeField]
	private UILabel win;
	[SerializeField]
	private UILabel lose;
	[SerializeField]
	private UILabel draw;
	[SerializeField]
	private UILabel point;
	[SerializeField]
	private GameObject menu;

	private IDictionary week;
	private string user_id;

	/// <summary>
	/// The total over every week has no rank and no week to open.
	/// </summary>
	public void SetTotalData(IDictionary data)
	{
		week = null;
		title.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("league_total");
		rank.gameObject.SetActive(false);
		menu.SetActive(false);
		__SetResult(data);
	}

	/// <summary>
	/// user_id is passed on to the scenes this page opens; an empty one means the player's own.
	/// </summary>
	public void SetData(IDictionary week, string user_id)
	{
		this.week = week;
		this.user_id = user_id;
		title.text = week["name"].ToString();
		rank.gameObject.SetActive(true);
		rank.text = week["rank"].ToString();
		menu.SetActive(true);
		__SetResult(week);
	}

	public void OnUnitRecord()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("LeagueRecordUnitListScene", SGUtil.Hash(
			"week_id", week["week_id"].ToString(),
			"user_id", user_id));
	}

	public void OnRanking()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("LeagueRankingScene", SGUtil.Hash(
			"week_id", week["week_id"].ToString(),
			"league_id", week["league_id"].ToString()));
	}

	public void OnGameList()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("LeagueGameListScene", SGUtil.Hash(
			"dates", (IList)week["dates"],
			"user_id", user_id));
	}

	private void __SetResult(IDictionary data)
	{
		win.text = data["win"].ToString();
		lose.text = data["lose"].ToString();
		draw.text = data["draw"].ToString();
		point.text = data["point"].ToString();
	}
}
