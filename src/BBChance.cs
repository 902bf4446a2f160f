/*
 * Shows a pause card between plays with the inning, a player portrait, the out count and the
 * occupied bases, then resumes a held tween chain when dismissed. Show stores the chain and fills
 * the labels from language keys and the dictionaries' "mid", "p", "n" and "nickname" entries. It
 * then hands OnTap to SGDelayOrTap. OnTap plays the chain and hides the card and its black
 * backdrop. GetRb turns the three base flags into text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBChance : MonoBehaviour
{
	[SerializeField]
	UITexture tex;

	[SerializeField]
	UILabel title;

	[SerializeField]
	UILabel unit;

	[SerializeField]
	UILabel desc;

	[SerializeField]
	UISprite black;

	[SerializeField]
	SSObject ss;

	GoTweenChain c;

	/// <summary>
	/// When turn is true the batter's image and the "Chance" header are used; when false, the
	/// pitcher's image and the "Pinch" header with an empty unit label. The pitcher dictionary is
	/// read only when turn is false.
	/// </summary>
	public void Show( GoTweenChain c, BBRunBase rb, int inn, bool turn, IDictionary batter, IDictionary pitcher )
	{
		this.c = c;

		SGDelayOrTap d = GetComponent<SGDelayOrTap>();

		if(turn) {
			Unit.LoadImg(tex, batter["mid"].ToString());
			title.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_chance_at", inn);

			string pos = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_pos_sh_"+batter["p"].ToString());

			unit.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_attack", batter["n"].ToString(),pos,batter["nickname"].ToString());
		} else {
			Unit.LoadImg(tex, pitcher["mid"].ToString());
			title.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_chance_df", inn);
			unit.text = string.Empty;
		}

		string text = string.Empty;

		// Zero outs has its own phrase; otherwise the count is followed by the "out" text, so 2
		// outs gives "2" plus that text.
		if(rb.GetOut() == 0) {
			text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("no_out");
		} else {
			text = rb.GetOut().ToString() + SingletonMonoBehaviour<LanguageManager>.Instance.lang("out");
		}

		if(turn) {
			transform.FindGo("Chance").SetActive(true);
			transform.FindGo("Pinch").SetActive(false);
		} else {
			transform.FindGo("Pinch").SetActive(true);
			transform.FindGo("Chance").SetActive(false);
		}

		// The description reads as outs, a space, then the runner text from GetRb.
		text = text + LanguageManager.SPACE + GetRb(rb);
		desc.text = text;

		// The stored chain resumes only through OnTap, which is handed over here.
		d.Set(0.20f, 2f, OnTap);
		gameObject.SetActive(true);
		black.gameObject.SetActive(true);
	}

	/// <summary>
	/// Bases loaded and bases empty each have their own phrase. Otherwise the occupied bases are
	/// listed from first to third and joined with the delimiter, then the "rb" text is added;
	/// runners on first and third give "one", the delimiter, "three", "rb".
	/// </summary>
	string GetRb(BBRunBase rb)
	{
		if(rb.IsThird() && rb.IsSecond() && rb.IsFirst()) {
			return SingletonMonoBehaviour<LanguageManager>.Instance.lang("mrb");
		}

		if(!rb.IsThird() && !rb.IsSecond() && !rb.IsFirst()) {
			return SingletonMonoBehaviour<LanguageManager>.Instance.lang("nrb");
		}

		List<string> l = new List<string>();

		if(rb.IsFirst()) {
			l.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("one"));
		}
		if(rb.IsSecond()) {
			l.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("two"));
		}
		if(rb.IsThird()) {
			l.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("three"));
		}

		return string.Join(LanguageManager.DELIMITER, l.ToArray()) + SingletonMonoBehaviour<LanguageManager>.Instance.lang("rb");
	}

	void OnTap()
	{
		c.play();
		gameObject.SetActive(false);
		black.gameObject.SetActive(false);
	}
}
