using UnityEngine;
using System.Collections;

/// <summary>
/// Scorebook of one unit in one game: the unit's thumbnail, name and line, then its plays from the
/// game log.
/// </summary>
public class ScorebookDetailSubScene : MonoBehaviour
{
	[SerializeField]
	private ThumbItem thumb;
	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UILabel sub;
	[SerializeField]
	private SBGameListProvider provider;

	public void Set(SBUnitListData unit, IDictionary game)
	{
		thumb.SetUnitItem(unit.unit, true);
		if (unit.pos > 0)
		{
			title.text = "[" + unit.pos_name + "] " + unit.name;
		}
		else
		{
			title.text = unit.name;
		}
		sub.text = __GetBody(unit);

		provider.SetData(unit.uid, game);
	}

	/// <summary>
	/// The same line as the scorebook list row: pitching for the pitcher (pos 1), batting for the
	/// others.
	/// </summary>
	private string __GetBody(SBUnitListData value)
	{
		LanguageManager lm = SingletonMonoBehaviour<LanguageManager>.Instance;
		LeagueData league = SingletonMonoBehaviour<DataManager>.Instance.league;
		if (value.pos == 1)
		{
			string t = lm.lang("bb_pr_format", league.GetPitAvg(value.p_inn, value.p_run));
			return t + lm.lang("bb_spr_format", value.p_inn, value.p_so, value.p_hit, value.p_run);
		}
		string b = lm.lang("bb_br_format", league.GetBatAvg(value.bat, value.hit, value.hp + value.bb));
		return b + lm.lang("bb_sr_format", value.hr, value.bat, value.hit, value.rbi);
	}
}
