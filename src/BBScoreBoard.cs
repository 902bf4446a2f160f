/*
 * Shows runs per inning and a total. SetScore writes one inning's runs and previews the total as
 * total_score plus those runs, and SetTotalScore adds them in when the inning ends. Example: with
 * total_score 3, SetScore(4, 2) shows 2 and T 5.
 */
using UnityEngine;

public class BBScoreBoard : MonoBehaviour {
	public int total_score = 0;
	int _score = 0;

	// Use this for initialization
	void Start () {
	}

	public void InitScore(){
		for (var i = 1; i <= 9; i++) {
			transform.FindLabel (i.ToString ()).text = string.Empty;
		}
	}

	public void SetScore(int inn, int score){
	
		string name = inn.ToString();
		_score = score;
		_SetScore (name, score);

		_SetTotalScore (total_score + _score);
	}

	public void SetTotalScore(){
		total_score += _score;
		_score = 0;
		_SetTotalScore (total_score);
	}

	void _SetTotalScore(int score){
		_SetScore ("T", score);
	}

	void _SetScore(string name, int score){
		if (transform.FindLabel (name).text == score.ToString()) {
			return;
		}
		// If the text differs, the label squashes in X over 0.1s, swaps its text, then grows back
		// to 0.5 scale.
		Go.to (transform.Find (name), 0.1f, Factory.GoC ()
			.vector3XProp ("localScale", 0f)
			.onComplete (Factory.GoComplete (() => {
				transform.FindLabel (name).text = score.ToString ();
				transform.Find (name).scaleTo (0.1f, new Vector3 (0.5f, 0.5f,1f), false);
			})));
	
	}


}
