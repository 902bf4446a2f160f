using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Event strength of the battle event: "cur/max", a bar and the time to the next point. Points
/// come back one every Config.HEAL_STRENGTH_TIME seconds, the same pace as the quest strength
/// (User.OnTick).
/// </summary>
public class EventStrengthComponent : MonoBehaviour
{
	[SerializeField]
	private UILabel label;
	[SerializeField]
	private UILabel time_label;
	[SerializeField]
	private SGBar bar;

	private int strength = 0;
	private int strength_max = 0;
	private int heal_time = 0;
	private float start_time = 0;
	private bool is_set = false;

	/// <summary>
	/// str holds "strength" and "strength_max"; heal_time is the seconds until it is full, counted
	/// from now (0 when it is full).
	/// </summary>
	public void SetStrength(IDictionary str, int heal_time)
	{
		this.strength = (int)str["strength"];
		this.strength_max = (int)str["strength_max"];
		this.heal_time = heal_time;
		this.start_time = Time.realtimeSinceStartup;
		this.is_set = true;
		__Refresh();
	}

	public int GetStr()
	{
		int remaining = GetRemaining();
		if (remaining == 0)
		{
			return strength_max;
		}
		// One point is still missing for every interval, or part of one, that is left: 400 seconds
		// left at 180 seconds a point is 3 points short of the maximum.
		int missing = (remaining + Config.HEAL_STRENGTH_TIME - 1) / Config.HEAL_STRENGTH_TIME;
		return Math.Max(strength, strength_max - missing);
	}

	public bool IsFull()
	{
		return GetStr() >= strength_max;
	}

	/// <summary>
	/// Seconds until full, 0 once full.
	/// </summary>
	private int GetRemaining()
	{
		int elapsed = (int)(Time.realtimeSinceStartup - start_time);
		return Math.Max(0, heal_time - elapsed);
	}

	void Update()
	{
		if (!is_set)
		{
			return;
		}
		__Refresh();
	}

	private void __Refresh()
	{
		int current = GetStr();
		label.text = current.ToString() + LanguageManager.SLASH + strength_max.ToString();
		bar.Value(current, strength_max);

		int remaining = GetRemaining();
		if (current >= strength_max || remaining == 0)
		{
			time_label.gameObject.SetActive(false);
			return;
		}
		time_label.gameObject.SetActive(true);
		// Only the time to the next point is shown, e.g. 400 seconds left at 180 a point shows 0:40.
		int next = remaining % Config.HEAL_STRENGTH_TIME;
		if (next == 0)
		{
			next = Config.HEAL_STRENGTH_TIME;
		}
		int m = next / 60;
		int s = next - m * 60;
		time_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("at") + " " + m.ToString().PadLeft(2, '0') + LanguageManager.COLON + s.ToString().PadLeft(2, '0');
	}
}
