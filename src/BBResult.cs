/*
 * Plays the match's announcement animations. Playball runs the opening sounds and sprite
 * animations, ShowResult pops a sprite for a play's outcome, and HideResult fades it. GameSet
 * shows the final score, and ShowBlackout and HideBlackout toggle a covering object. Start hides
 * the result sprite at zero scale, so ShowResult resets scale, position and alpha each time.
 */
using System.Collections;
using UnityEngine;

public class BBResult : MonoBehaviour {
	[SerializeField] protected GameObject Firework;

	UISprite sp_lbl;

	string h1b = "1b";
	string h2b = "2b";
	string h3b = "3b";
	string hr = "hr";
	string hp = "hp";
	string bb = "bb";
	string so = "so";
	string dp = "dp";
	string stl = "stl";
	string ot = "ot";
	public bool is_drop;
	public bool is_leave_drop;
	public bool is_victory;

	// Use this for initialization
	void Start () {
		sp_lbl = transform.FindSprite("Label");
		sp_lbl.transform.SetLocalScaleXY (0, 0);

		transform.FindGo ("Blackout").SetActive (false);
	}

	public void Playball(System.Action callback){
		SoundManager.Instance.PlaySE (SoundManager.SE_LIST.GAME_PLAYBALL);
		SoundManager.Instance.PlaySE2 (SoundManager.SE_LIST.GAME_HOMERUN,0.5f);

		transform.FindGo ("Impact").SetActive (true);
		transform.Find<SSObject>("Impact").Play();

		// The caller's callback runs, and Impact is destroyed, only when the Playball animation
		// finishes.
		transform.Find<SSObject>("Playball").Play ((SsSprite sp)=>{
			callback ();
			Destroy(transform.FindGo("Impact"));
		});
	}

	public void ShowBlackout(){
		transform.FindGo ("Blackout").SetActive (true);
	}

	public void HideBlackout(){
		transform.FindGo ("Blackout").SetActive (false);
	}

	public GoTweenChain GameSet(int a, int b){
		var go = transform.FindGo ("Gameset");
		var score = transform.Find<BBScoreResult> ("Score");
		go.SetActive (true);
		score.gameObject.SetActive (true);
		score.Set (a, b);

		score.gameObject.GetComponent<UIWidget>().alpha = 1f;
		go.GetComponent<UIWidget>().alpha = 1f;
		go.transform.SetLocalScaleXY (0f, 0f);
		// The score starts flat at Y scale 0, so scaling it to 1 opens it vertically; the whole
		// chain lasts 0.2+1+0.2+0.2+1.5+0.2 = 3.3s.
		score.transform.SetLocalScaleXY (1f, 0f);

		var f1 = Factory.GoChain();

		f1.append (SGTweener.Scale (go, 0.2f, 1f));
		f1.appendDelay (1f);
		f1.append (SGTweener.TweenY (go, 0.2f, 90f));
		f1.append (SGTweener.Scale (score.gameObject, 0.2f, 1f));
		f1.appendDelay (1.5f);
		f1.append (Factory.GoFlow(SGTweener.Fade(go,0.2f,0f), SGTweener.Fade(score.gameObject,0.2f,0f)));

		return f1;
	}

	public AbstractGoTween ShowResult(IDictionary data){
		var spname = GetResultImgName ((int)data ["r1"], (int)data ["r2"], (int)data ["fr1"]);
		sp_lbl.spriteName = spname;
		var go = sp_lbl.gameObject;
		sp_lbl.alpha = 1f;
		go.transform.SetLocalScaleXY (0f, 0f);
		go.transform.SetLocalXY (0f, 0f);
		var anim = SGTweener.Scale (go, 0.2f, 1f);

		// A strikeout plays GAME_STRAKE when the pop-in begins; every other outcome plays
		// GAME_HOMERUN.
		if ((int)data ["r2"] == Config.BB_SO) {
			anim.setOnBeginHandler(GoSE.Play(SoundManager.SE_LIST.GAME_STRAKE));
		}else{
			anim.setOnBeginHandler(GoSE.Play(SoundManager.SE_LIST.GAME_HOMERUN));
		}

		return anim;
	}

	public AbstractGoTween HideResult(){
		var go = sp_lbl.gameObject;
		return SGTweener.FadeOutY (go, 0.4f, 10f);
	}

	/// <summary>
	/// Branches are tested in order and the first match wins. dp needs r2 equal to BB_NSO and r5
	/// equal to BB_DP, all three steal results share stl, and anything unmatched gets ot.
	/// </summary>
	public string GetResultImgName(int r1, int r2, int r5){
		if (r2 == Config.BB_H1B) {
			return h1b;
		} else if (r2 == Config.BB_H2B) {
			return h2b;
		} else if (r2 == Config.BB_H3B) {
			return h3b;
		} else if (r2 == Config.BB_HR) {
			return hr;
		} else if (r2 == Config.BB_HP) {
			return hp;
		} else if (r2 == Config.BB_BB) {
			return bb;
		} else if (r2 == Config.BB_SO) {
			return so;
		} else if (r2 == Config.BB_NSO && r5 == Config.BB_DP) {
			return dp;
		} else if (r2 == Config.BB_1B_STL) {
			return stl;
		} else if (r2 == Config.BB_2B_STL) {
			return stl;
		} else if (r2 == Config.BB_3B_STL) {
			return stl;

		} else {
			return ot;
		}
	}

}
