/*
 * Shows the team's deck. SetDeck maps each unit id to its position and fills the thumbnail named
 * Thumb plus that position. SetFielding later pops a fielding marker and an effect over a unit's
 * thumbnail, found by id. SetDeck must run first, because GetPosition looks the id up in
 * positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBDeck : MonoBehaviour {

	GameObject fielding;
	GameObject effect;

	Dictionary<int,int> positions;

	// Use this for initialization
	void Start () {
		fielding = transform.FindGo ("Fielding");
		effect = transform.FindGo ("Effect");
		Refresh ();
	}

	public void SetDeck(IDictionary deck){
		positions = new Dictionary<int,int>();
		foreach (string _pos in deck.Keys) {
			var item = (IDictionary)deck [_pos];

			// Add throws on a repeated id, and the casts require int values.
			positions.Add((int)item["id"], (int)item["p"]);
			
			Unit.MergeUnitMaster (item, "mid");
			var go = transform.FindGo ("Thumb"+item["p"].ToString());
			ThumbItem thumb = go.GetComponent<ThumbItem>();
			thumb.SetUnitItem (item, true);
		}
	}

	public void RefreshFielding(){
		fielding.SetActive (false);
		effect.SetActive (false);
	}

	public void Refresh(){
		fielding.SetActive (false);
		effect.SetActive (false);
	}

	public GoTweenFlow SetFielding(int pid){
		fielding.SetActive (true);
		fielding.transform.localPosition = GetPosition (pid);

		effect.transform.SetLocalXY(fielding.transform.localPosition.x+20f, fielding.transform.localPosition.y+10f);
		effect.SetActive (true);

		var f1 = Tween (fielding);
		// The effect's 0.6s chain (fade in 0.1s, hold 0.4s, fade out 0.1s) runs alongside the 0.2s
		// pop-in.
		f1.insert(0f, TweenEffect(effect));
		return f1;
	}

	public Vector3 GetPosition(int pid){
		var target = transform.Find ("Thumb" + positions [pid].ToString ());
		var tp = target.localPosition;
		var ts = target.localScale;
		// The marker moves 5 units toward the side shown by the thumbnail's X scale, and 20 units
		// up, so a mirrored thumbnail at (100, 50) gives (105, 70).
		tp.x = ts.x < 0 ? tp.x + 5 : tp.x - 5;
		tp.y = tp.y + 20;

		return tp;
	}

	GoTweenChain TweenEffect(GameObject go){
		var widget = go.GetComponent<UIWidget> ();
		widget.alpha = 0f;
		var flow = Factory.GoChain ();
		flow.append (SGTweener.Fade (go, 0.1f, 1f));
		flow.appendDelay (0.4f);
		flow.append (SGTweener.Fade (go, 0.1f, 0f));
		flow.autoRemoveOnComplete = true;
		return flow;
	}

	GoTweenFlow Tween(GameObject go){
		var widget = go.GetComponent<UIWidget> ();
		widget.alpha = 0f;

		var scale = go.transform.localScale;
		// The scale is saved before it is zeroed, so the tween can grow the marker back to its own
		// size.
		go.transform.localScale= Vector3.zero;

		var flow = Factory.GoFlow(
			new GoTween(go.transform, 0.2f, Factory.GoC().vector3Prop("localScale", scale)),
			new GoTween(widget, 0.2f, Factory.GoC().floatProp("alpha", 1f))
		);
		flow.autoRemoveOnComplete = true;
		
		return flow;
	}

}
