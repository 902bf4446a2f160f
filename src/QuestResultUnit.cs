using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Second frame of the quest result: each unit of the deck that played, with an exp bar that
/// grows by the exp every unit gained. The level-ups are worked out from the values before the
/// quest with Unit.CalculateUpLevel; the tiles show the units as they are now in the bag.
/// </summary>
public class QuestResultUnit : MonoBehaviour
{
	[SerializeField]
	private GameObject tileitem;
	[SerializeField]
	private GameObject bar;
	[SerializeField]
	private GameObject level_up;
	[SerializeField]
	private UILabel exp_label;

	private int gain_unit_exp;
	private List<IDictionary> befores = new List<IDictionary>();
	private List<SGBar> bars = new List<SGBar>();
	private List<UILabel> levels = new List<UILabel>();

	/// <summary>
	/// b_deck maps "id"+unit_bag_id to the unit before the quest ({level, exp}), in deck order.
	/// Only builds the rows; StartAnimation runs once the frame has slid in.
	/// </summary>
	public void SetDeck(IDictionary b_deck, int gain_unit_exp)
	{
		this.gain_unit_exp = gain_unit_exp;
		exp_label.text = LanguageManager.PLUS + gain_unit_exp.ToString();

		int n = 0;
		foreach (string key in b_deck.Keys)
		{
			IDictionary before = (IDictionary)b_deck[key];
			IDictionary unit = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.unit_bag[key];

			// The unit as it was: the bag unit's master values with the level and exp from before.
			Dictionary<string, object> record = new Dictionary<string, object>();
			foreach (string k in unit.Keys)
			{
				record[k] = unit[k];
			}
			record["level"] = (int)before["level"];
			record["exp"] = (int)before["exp"];
			record["need_exp"] = Unit.GetNeedExp((int)record["exp_type"], (int)before["level"]);
			befores.Add(record);

			float x = -120f + 60f * (n % 5);
			float y = 60f - 100f * (n / 5);

			TileListItem tile = SingletonMonoBehaviour<Factory>.Instance.createGameObject(tileitem, gameObject, "Unit" + n.ToString()).GetComponent<TileListItem>();
			TileListData data = new TileListData();
			data.data = record;
			data.show_rhea = true;
			tile.data = data;
			tile.transform.SetLocalXY(x, y);
			levels.Add(tile.GetLevelLabel());

			SGBar exp_bar = SingletonMonoBehaviour<Factory>.Instance.createGameObject(bar, gameObject, "Bar" + n.ToString()).GetComponent<SGBar>();
			exp_bar.transform.SetLocalXY(x, y - 40f);
			exp_bar.Scale(__GetRate(record));
			bars.Add(exp_bar);
			n++;
		}
		level_up.SetActive(false);
	}

	public void StartAnimation()
	{
		for (int i = 0; i < befores.Count; i++)
		{
			__Animate(befores[i], bars[i], levels[i]);
		}
	}

	/// <summary>
	/// Fills the bar once per level gained, then up to the share reached in the last level. A unit
	/// already at its level cap gains nothing.
	/// </summary>
	private void __Animate(IDictionary record, SGBar exp_bar, UILabel level)
	{
		if (Unit.IsLevelMax(record))
		{
			return;
		}
		int up = Unit.CalculateUpLevel(record, gain_unit_exp);
		int exp_type = (int)record["exp_type"];
		int after_level = (int)record["level"] + up;
		int after_exp = (int)record["exp"] + gain_unit_exp;

		Dictionary<string, object> after = new Dictionary<string, object>();
		after["exp_type"] = exp_type;
		after["level"] = after_level;
		after["level_max"] = record["level_max"];
		after["exp"] = after_exp;

		GoTweenChain chain = Factory.GoChain();
		for (int i = 0; i < up; i++)
		{
			int reached = (int)record["level"] + i + 1;
			chain.append(exp_bar.ScaleAnimation(0.4f, 1f, () =>
			{
				level.text = Unit._GetLevelString(reached, (int)record["level_max"], "Lv");
				level_up.SetActive(true);
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.UNIT_LEVELUP, 0f);
			}));
			if (reached < (int)record["level_max"])
			{
				chain.append(exp_bar.ResetAnimation());
			}
		}
		if (!Unit.IsLevelMax(after))
		{
			chain.append(exp_bar.ScaleAnimation(0.6f, __GetRate(after)));
		}
		chain.play();
	}

	/// <summary>
	/// Share of the unit's current level already earned. Unit thresholds are totals, so the exp
	/// inside the level (GetCurrentExpForData) is compared with the size of the level.
	/// </summary>
	private float __GetRate(IDictionary data)
	{
		if (Unit.IsLevelMax(data))
		{
			return 1f;
		}
		int exp_type = (int)data["exp_type"];
		int level = (int)data["level"];
		int size = Unit.GetNeedExp(exp_type, level) - Unit.GetNeedExp(exp_type, level - 1);
		if (size <= 0)
		{
			return 1f;
		}
		float rate = (float)Unit.GetCurrentExpForData(data) / (float)size;
		return Math.Max(0f, Math.Min(1f, rate));
	}
}
