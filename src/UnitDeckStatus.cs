using UnityEngine;
using System.Collections;

/// <summary>
/// Team strength of a deck: the stat totals, in rows named like UnitParameter's, each with a
/// "Value" label.
/// </summary>
public class UnitDeckStatus : MonoBehaviour
{
	/// <summary>
	/// Batting and fielding add up over every unit. Pitching is the pitcher's alone (position_id
	/// 1), the only one who pitches.
	/// </summary>
	public void SetStatus(IList deck)
	{
		int meet = 0;
		int power = 0;
		int speed = 0;
		int fielding = 0;
		int throwing = 0;
		int ballpower = 0;
		foreach (IDictionary unit in deck)
		{
			meet += (int)unit["meet"];
			power += (int)unit["power"];
			speed += (int)unit["speed"];
			fielding += (int)unit["fielding"];
			if ((int)unit["position_id"] == 1)
			{
				throwing += (int)unit["throw"];
				ballpower += (int)unit["ballpower"];
			}
		}
		transform.FindLabel("Meet/Value").text = meet.ToString();
		transform.FindLabel("Power/Value").text = power.ToString();
		transform.FindLabel("Speed/Value").text = speed.ToString();
		transform.FindLabel("Fielding/Value").text = fielding.ToString();
		transform.FindLabel("Throw/Value").text = throwing.ToString();
		transform.FindLabel("Ballpower/Value").text = ballpower.ToString();
	}
}
