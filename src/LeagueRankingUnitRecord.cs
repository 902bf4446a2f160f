using UnityEngine;
using System.Collections;

/// <summary>
/// One top entry of a unit ranking category: rank with its medal, the user's name and the value
/// followed by its unit (point_name).
/// </summary>
public class LeagueRankingUnitRecord : MonoBehaviour
{
	[SerializeField]
	private UISprite rank_bg;
	[SerializeField]
	private UILabel rank;
	[SerializeField]
	private UILabel user_name;
	[SerializeField]
	private UILabel point;

	public void SetData(IDictionary record, string point_name)
	{
		int r = (int)record["rank"];
		rank.text = r.ToString();
		user_name.text = record["name"].ToString();
		point.text = record["point"].ToString() + point_name;
		__SetRankBg(r);
	}

	/// <summary>
	/// Ranks 1 to 3 get medal backgrounds, as in the league ranking list.
	/// </summary>
	private void __SetRankBg(int index)
	{
		if (index >= 1 && index <= 3)
		{
			rank_bg.spriteName = "rank" + index.ToString();
		}
		else
		{
			rank_bg.spriteName = string.Empty;
		}
	}
}
