/*
 * Shows a battle event's result panel by formatting three labels with values from a result
 * dictionary. Each label's current text is the format template, so the placeholders must still be
 * present when Play is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class BattleEventResult : MonoBehaviour
{
	[SerializeField]private UILabel value;
	[SerializeField]private UILabel total;
	[SerializeField]private UILabel rank;

	public void Play(IDictionary data, EventDelegate.Callback callback) {
		gameObject.SetActive(true);

		value.text = GetValue(data);

		// Formats against the label's current text; total fills {0}, and from_rank and to_rank
		// fill {0} and {1} of the rank label.
		total.text = string.Format(total.text, data["total"].ToString());
		rank.text = string.Format(rank.text, data["from_rank"].ToString(), data["to_rank"].ToString());
	}

	private string GetValue(IDictionary data) {
		string v;
		
		// The first key present wins, in the order win, draw, lose; lose is read as the fallback
		// without a check.
		if (data.Contains("win")){
			v = data["win"].ToString();
		} else if (data.Contains("draw")) {
			v = data["draw"].ToString();
		} else {
			v = data["lose"].ToString();
		}

		return string.Format(value.text, v, data["run"].ToString(),data["p_run"].ToString(),data["h"].ToString(),data["hr"].ToString(),data["sb"].ToString(),data["p_so"].ToString());
	}
}
