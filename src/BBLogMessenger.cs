/*
 * Shows the play-by-play line. Set writes the batter's n value, short position name and nickname
 * through the localized bb_attack text and empties the result. ShowResult then fills in the result
 * name built from the log's r1, r2, fr1, d1 and d2 values and slides it in.
 */
using System.Collections;
using UnityEngine;

public class BBLogMessenger : MonoBehaviour {
	UILabel name_label;
	UILabel result_label;


	void Awake () {
		name_label = transform.FindLabel ("Label");
		result_label = transform.FindLabel ("Label2");
	}

	public void Set(IDictionary batter){
		SGUtil.debug (batter);
		var pos = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_pos_sh_"+batter["p"].ToString());
		name_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_attack", batter["n"],pos,batter["nickname"]);
		result_label.text = string.Empty;
	}

	public AbstractGoTween ShowResult(IDictionary log){
		result_label.text = GetResultString(log);
		return result_label.GetComponent<SGWidgetAnimation>().FadeInX(0.2f,-5f);
	}

	public void Clear(){
		name_label.text = string.Empty;
		result_label.text = string.Empty;
	}

	string GetResultString(IDictionary log){
		return Config.GetResultName ((int)log["r1"], (int)log["r2"], (int)log ["fr1"], (int)log["d1"], (int)log["d2"]);
	}


}
