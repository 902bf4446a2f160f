using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// First frame of the quest result: the quest name, the exp, coin and premium gained counted up,
/// the player's exp bar filled from the values before the quest (level-ups on the way), the first
/// clear mark and the dropped items. DataManager.user already holds the values after the quest.
/// </summary>
public class QuestResultUser : MonoBehaviour
{
	// Seconds the gained amounts take to count up.
	private const float COUNT_TIME = 1.0f;

	[SerializeField]
	private UILabel title_label;
	[SerializeField]
	private UILabel level_label;
	[SerializeField]
	private UILabel next_label;
	[SerializeField]
	private UILabel exp_label;
	[SerializeField]
	private UILabel coin_label;
	[SerializeField]
	private UILabel premium_label;
	[SerializeField]
	private SGBar exp_bar;
	[SerializeField]
	private GameObject level_up;
	[SerializeField]
	private GameObject first_clear;
	[SerializeField]
	private GameObject drop_area;
	[SerializeField]
	private GameObject thumbitem;

	private int gain_exp;
	private int gain_coin;
	private int gain_premium;
	private bool is_first_clear;
	private int level;
	private float count_time = -1;
	private List<GameObject> drop_items = new List<GameObject>();

	public void SetTitle(string quest_name)
	{
		title_label.text = quest_name;
	}

	/// <summary>
	/// b_exp, b_level and b_need are the player's exp, level and exp for the next level before the
	/// quest. Exp values are totals: the bar shows the part between the threshold of the current
	/// level (User.GetNeedExp of the level below) and need_exp.
	/// </summary>
	public void StartAnimation(int gain_exp, int gain_coin, int gain_premium, IList drops, int b_exp, int b_level, int b_need, bool first_clear)
	{
		this.gain_exp = gain_exp;
		this.gain_coin = gain_coin;
		this.gain_premium = gain_premium;
		this.is_first_clear = first_clear;
		this.level = b_level;

		IDictionary user = SingletonMonoBehaviour<DataManager>.Instance.user;
		int after_level = int.Parse(user["level"].ToString());
		int after_exp = (int)user["exp"];
		int after_need = (int)user["need_exp"];

		__SetLevel(b_level);
		next_label.text = (b_need - b_exp).ToString();
		level_up.SetActive(false);
		this.first_clear.SetActive(false);
		__SetCount(0f);
		__CreateDrops(drops);

		exp_bar.Scale(__GetRate(b_exp, b_level, b_need));

		GoTweenChain chain = Factory.GoChain();
		// Each level gained fills the bar, then it starts again from empty.
		for (int i = b_level; i < after_level; i++)
		{
			chain.append(exp_bar.ScaleAnimation(0.4f, 1f, __LevelUp));
			chain.append(exp_bar.ResetAnimation());
		}
		chain.append(exp_bar.ScaleAnimation(0.6f, __GetRate(after_exp, after_level, after_need)));
		chain.setOnCompleteHandler(Factory.GoComplete(() =>
		{
			next_label.text = (after_need - after_exp).ToString();
			__ShowFirstClear();
		}));
		chain.play();

		count_time = 0;
	}

	void Update()
	{
		if (count_time < 0)
		{
			return;
		}
		count_time += Time.deltaTime;
		float rate = count_time / COUNT_TIME;
		if (rate >= 1f)
		{
			rate = 1f;
			count_time = -1;
		}
		__SetCount(rate);
	}

	private void __SetCount(float rate)
	{
		exp_label.text = LanguageManager.PLUS + ((int)(gain_exp * rate)).ToString();
		coin_label.text = LanguageManager.PLUS + ((int)(gain_coin * rate)).ToString();
		premium_label.text = LanguageManager.PLUS + ((int)(gain_premium * rate)).ToString();
	}

	private void __SetLevel(int level)
	{
		level_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("rank") + LanguageManager.SPACE + level.ToString();
	}

	/// <summary>
	/// Share of the current level already earned, from 0 to 1. Level 1 starts at 0 exp.
	/// </summary>
	private float __GetRate(int exp, int level, int need)
	{
		int floor = level <= 1 ? 0 : User.GetNeedExp(level - 1);
		if (need <= floor)
		{
			return 1f;
		}
		float rate = (float)(exp - floor) / (float)(need - floor);
		return Math.Max(0f, Math.Min(1f, rate));
	}

	private void __LevelUp()
	{
		level++;
		__SetLevel(level);
		level_up.SetActive(true);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.USER_LEVELUP, 0f);
	}

	/// <summary>
	/// Drops are the non-null entries of the list, each {item_type, item_id, item_count}. They stay
	/// at scale 0 until the exp bar is done.
	/// </summary>
	private void __CreateDrops(IList drops)
	{
		if (drops == null)
		{
			return;
		}
		int n = 0;
		foreach (object d in drops)
		{
			IDictionary drop = d as IDictionary;
			if (drop == null)
			{
				continue;
			}
			ThumbItem item = SingletonMonoBehaviour<Factory>.Instance.createGameObject(thumbitem, drop_area, "Drop" + n.ToString()).GetComponent<ThumbItem>();
			item.is_show_count = true;
			item.SetItem((int)drop["item_type"], drop["item_id"].ToString(), (int)drop["item_count"]);
			item.transform.SetLocalXY(-90f + 60f * (n % 4), -70f * (n / 4));
			item.transform.SetLocalScaleXY(0f, 0f);
			drop_items.Add(item.gameObject);
			n++;
		}
	}

	private void __ShowFirstClear()
	{
		if (!is_first_clear)
		{
			__ShowDrops();
			return;
		}
		first_clear.SetActive(true);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.QUEST_FIRST_CLEAR, 0f);
		GoTweenChain chain = SGTweener.EffectC(first_clear, null);
		chain.setOnCompleteHandler(Factory.GoComplete(__ShowDrops));
		chain.play();
	}

	private void __ShowDrops()
	{
		if (drop_items.Count == 0)
		{
			return;
		}
		GoTweenChain chain = Factory.GoChain();
		foreach (GameObject go in drop_items)
		{
			chain.append(SGTweener.Scale(go, 0.2f, 1f, GoEaseType.BackOut));
			chain.appendDelay(0.1f);
		}
		chain.play();
	}
}
