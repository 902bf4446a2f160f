using UnityEngine;
using System.Collections;

/// <summary>
/// A unit's experience bar: how far the unit is through its current level.
/// </summary>
public class ExpBar : SGBar
{
	/// <summary>
	/// Thresholds are cumulative (Unit.GetNeedExp), so the bar spans from the threshold of level
	/// to that of level + 1. A unit at its maximum level has a full bar.
	/// </summary>
	public void ExpValue(IDictionary unit, int level, int exp)
	{
		if (level >= (int)unit["level_max"])
		{
			Scale(1f);
			return;
		}
		int exp_type = (int)unit["exp_type"];
		int span = Unit.GetNeedExp(exp_type, level) - Unit.GetNeedExp(exp_type, level - 1);
		Value(Unit.GetCurrentExp(exp_type, level, exp), span);
	}
}
