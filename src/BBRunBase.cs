/*
 * Tracks which unit id is on each base, with 0 meaning empty, and sets the base sprites to match.
 * SetResult reads one play log. It first moves or removes the runners already on base using the
 * first, second and third codes, then places the batter by r2, and finally Apply redraws. GetOut
 * returns the out count from the last log.
 */
using System.Collections;
using UnityEngine;

public class BBRunBase : MonoBehaviour {
	int first;
	int second;
	int third;
	int out_cnt;

	string Base1 = "Base1";
	string Base2 = "Base2";
	string Base3 = "Base3";

	string Deactive = "base_b";
	string Active = "base_a";

	public bool IsFirst(){
		return first > 0;
	}
	public bool IsSecond() {
		return second > 0;
	}
	public bool IsThird(){
		return third > 0;
	}

	public int GetOut(){
		return out_cnt;
	}

	// Use this for initialization
	void Start () {
	}

	public void SetResult(IDictionary log){
		var r2 = (int)log ["r2"];
		var pid = (int)log ["pid"];

		var fr = (int)log ["first"];
		var sr = (int)log ["second"];
		var tr= (int)log ["third"];
		out_cnt = (int)log ["out"];
		SetBaseResult (fr, sr, tr);

		if (r2 == Config.BB_H1B) {
			SetFirst (pid);
		}
		if (r2 == Config.BB_H2B) {
			SetSecond (pid);
		}
		if (r2 == Config.BB_H3B) {
			SetThird (pid);
		}
		if (r2 == Config.BB_HR) {
			Refresh ();
		}
		if (r2 == Config.BB_HP) {
			SetFirst (pid);
		}
		if (r2 == Config.BB_BB) {
			SetFirst (pid);
		}



		Debug.Log ("fr "+fr+" sr "+sr+" tr "+tr);
		Debug.Log ("first "+first+" second "+second+" third "+third);

		Apply ();
	}

	public void Refresh(){
		first = 0;
		second = 0;
		third = 0;
		Apply ();
	}

	/**
		人が進んだ場所
	 */
	void SetBaseResult(int fr, int sr, int tr){
		//疾走三塁
		if (tr == Config.BB_R_HB) {
			// Runners are handled from third back to first, so each base is cleared before the
			// runner behind moves into it; RunThird drops that runner.
			RunThird ();
		}
		if (tr == Config.BB_R_OT) {
			RemThird ();
		}
		//疾走二塁
		if (sr == Config.BB_R_3B) {
			// Example: with 12 on second and 11 on first, sr BB_R_HB and fr BB_R_3B leave third =
			// 11, with first and second empty.
			RunSecond (1);
		} else if (sr == Config.BB_R_HB) {
			RunSecond (2);
		}
		if (sr == Config.BB_R_OT) {
			RemSecond ();
		}
		//疾走一塁
		if (fr == Config.BB_R_2B) {
			RunFirst (1);
		} else if (fr == Config.BB_R_3B) {
			RunFirst (2);
		} else if (fr == Config.BB_R_HB) {
			RunFirst (3);
		}
		if (fr == Config.BB_R_OT) {
			RemFirst ();
		}
	}

	//ランナー画像表示
	void Apply(){
		// An occupied base gets the base_a sprite and an empty one gets base_b.
		if (first > 0) {
			transform.FindSprite (Base1).spriteName = Active;
		} else {
			transform.FindSprite (Base1).spriteName = Deactive;
		}
		if (second > 0) {
			transform.FindSprite (Base2).spriteName = Active;
		} else {
			transform.FindSprite (Base2).spriteName = Deactive;
		}
		if (third > 0) {
			transform.FindSprite (Base3).spriteName = Active;
		} else {
			transform.FindSprite (Base3).spriteName = Deactive;
		}
	}

	void RemFirst(){
		first = 0;
	}

	void RemSecond(){
		second = 0;
	}

	void RemThird(){
		third = 0;
	}

	void RunFirst(int r = 1){
		second = first;
		first = 0;
		if (r == 2) {
			RunSecond (1);
		}
		if (r == 3) {
			RunSecond (2);
		}
	}

	void RunSecond(int r = 1){
		third = second;
		second = 0;
		if (r == 2) {
			RunThird ();
		}
	}
	void RunThird(){
		third = 0;
	}

	/// <summary>
	/// Runners move only when forced. With first = 11 and second = 12, the result is third = 12,
	/// second = 11 and first = pid, and the previous third value is replaced.
	/// </summary>
	void SetFirst(int pid){
		if (first > 0) {
			if (second > 0) {
				third = second;
			}
			second = first;
		}
		first = pid;
	}

	/// <summary>
	/// A double moves second's runner to third and empties first.
	/// </summary>
	void SetSecond(int pid){
		if (second > 0) {
			third = second;
		}
		second = pid;
		first = 0;
	}

	void SetThird(int pid){
		third = pid;
		first = 0;
		second = 0;
	}
}
