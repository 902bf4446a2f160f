using UnityEngine;
using System.Collections;

/// <summary>
/// Scorebook of one game: the two team names, the line score and one unit list per team. The game
/// is the replay data (deck1, deck2, log, sb1, sb2); deck1 is the side that bats when turn is
/// true, and each deck entry carries the unit's stats for the list rows.
/// </summary>
public class ScorebookSubScene : MonoBehaviour
{
	[SerializeField]
	private UILabel name1;
	[SerializeField]
	private UILabel name2;
	[SerializeField]
	private SBUnitListProvider list1;
	[SerializeField]
	private SBUnitListProvider list2;

	public SBUnitListProvider.SelectHandler OnSelect;

	public void SetName(string team1, string team2)
	{
		name1.text = team1;
		name2.text = team2;
	}

	public void SetData(IDictionary game)
	{
		IList log = (IList)game["log"];
		__SetScore(transform.Find("Score1"), (IList)game["sb1"], log, true);
		__SetScore(transform.Find("Score2"), (IList)game["sb2"], log, false);

		// Rows are in the decks' key order, which is the batting order.
		list1.onSelect = __OnSelect;
		list2.onSelect = __OnSelect;
		list1.Set(new ArrayList(((IDictionary)game["deck1"]).Values));
		list2.Set(new ArrayList(((IDictionary)game["deck2"]).Values));
	}

	/// <summary>
	/// Fills labels 1 to 9 and T. As in the replay, a half-inning with no log entry was not played:
	/// it stays blank and is not counted in the total.
	/// </summary>
	private void __SetScore(Transform board, IList scores, IList log, bool turn)
	{
		int total = 0;
		for (int inn = 1; inn <= 9; inn++)
		{
			UILabel label = board.FindLabel(inn.ToString());
			if (inn <= scores.Count && __IsPlayed(log, turn, inn))
			{
				int score = (int)scores[inn - 1];
				label.text = score.ToString();
				total += score;
			}
			else
			{
				label.text = string.Empty;
			}
		}
		board.FindLabel("T").text = total.ToString();
	}

	private bool __IsPlayed(IList log, bool turn, int inn)
	{
		foreach (IDictionary entry in log)
		{
			if ((bool)entry["turn"] == turn && (int)entry["inn"] == inn)
			{
				return true;
			}
		}
		return false;
	}

	private void __OnSelect(SBUnitListData data)
	{
		if (OnSelect != null)
		{
			OnSelect(data);
		}
	}
}
