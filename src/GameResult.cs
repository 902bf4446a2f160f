/*
 * Plays the end-of-game presentation: a win animation that can lead into an item drop, draw and
 * lose effects, and a victory sequence with fireworks and the area name. Start hides the Victory,
 * Draw and Lose widgets by alpha, and each show method brings its own one in. is_drop,
 * is_leave_drop and is_victory record which stages have run, while _is_finish_victory lets
 * StopVictory skip its work once the victory chain has finished. ShowWin continues in __NextWin
 * from the sprite animation's end callback, and LeaveWin plays the rest of that animation from
 * frame 50.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class GameResult : MonoBehaviour
{
	[HideInInspector]public bool is_drop;

	[HideInInspector]public bool is_leave_drop;

	[HideInInspector]public bool is_victory;

	public bool is_drop_item = true;

	private bool _is_finish_victory;

	/// <summary>
	/// item_type and item_count must be boxed ints and item_id a string, or the casts throw;
	/// free_text is optional.
	/// </summary>
	public void SetDropItem(IDictionary drop) {
		int item_type = (int)drop["item_type"];
		string item_id = (string)drop["item_id"];
		int item_count = (int)drop["item_count"];
		BBItemGet get = transform.Find<BBItemGet>("ItemGet");
		get.SetDropItem(item_type,item_id,item_count);

		if (drop.Contains("free_text")) {
			get.SetText(drop["free_text"].ToString());
		}
	}

	void Start() {
		transform.FindWidget("Victory").alpha = 0;
		transform.FindWidget("Draw").alpha = 0;
		transform.FindWidget("Lose").alpha = 0;
	}

	public AbstractGoTween ShowDrop() {
		GoTweenChain c = transform.Find<BBItemGet>("ItemGet").Admission();
		is_drop = true;
		return c;
	}

	public void ShowWin(System.Action callback = null) {
		SSObject win = transform.Find<SSObject>("Win");
		SoundManager.Instance.PlaySE(SoundManager.SE_LIST.GAME_WIN,0.8f);
		// The win animation stops at frame 45 here; LeaveWin later plays it on to frame 89.
		win.SetEndFrame(45);
		win.Play((SsSprite sp) => {
			__NextWin(callback);
		});
	}

	private void __NextWin(System.Action callback) {
		GoTweenChain chain = Factory.GoChain();
		SSObject win = transform.Find<SSObject>("Win");
		chain.appendDelay(0.3f);
		// Without a drop item, the chain is only the 0.3 second delay before the callback.
		if (is_drop_item) {
			chain.append(SGTweener.TweenY(win.gameObject,0.3f,80));
			chain.append(ShowDrop());
		}
		chain.setOnCompleteHandler(Factory.GoComplete(()=>{
			if (callback != null) {
				callback();
			}
		}));
		chain.play();
	}

	public void LeaveWin(System.Action<AbstractGoTween> callback) {
		SSObject win = transform.Find<SSObject>("Win");
		if (is_drop_item) {
			transform.Find<BBItemGet>("ItemGet").HideText();
			is_leave_drop = true;
			GoTweenFlow flow = transform.Find<BBItemGet>("ItemGet").Leave();
			flow.play();
		}
		win.SetEndFrame(89);
		// The callback is called with null rather than a tween, and it must not be null.
		win.Play(50,(SsSprite sp) => {
			callback(null);
		});
	}

	public AbstractGoTween ShowDraw(System.Action<AbstractGoTween> callback) {
		GameObject draw = transform.FindGo("Draw");
		return GoSE.Go(SGTweener.EffectDraw(draw,callback).appendDelay(0.5f),SoundManager.SE_LIST.GAME_DRAW,0);
	}

	public AbstractGoTween ShowLose(System.Action<AbstractGoTween> callback) {
		GameObject lose = transform.FindGo("Lose");
		return GoSE.Go(SGTweener.EffectLose(lose,callback).appendDelay(0.5f),SoundManager.SE_LIST.GAME_LOSE,0);
	}

	public void ShowVictory(System.Action<AbstractGoTween> callback,string master_id) {
		IDictionary quest = Quest.GetQuest(master_id);
		if (quest != null) {
			IDictionary area = Quest.GetArea(quest["area_master_id"].ToString());
			UILabel label = transform.FindLabel("AreaName");
			label.text = area["name"] + LanguageManager.PIPE + quest["name"];
			label.gameObject.SetActive(true);
		}
		is_victory = true;
		transform.FindGo("Fireworks").SetActive(true);
		GameObject victory = transform.FindGo("Victory");
		victory.GetComponent<UIWidget>().alpha = 0;

		transform.Find<FireworksController>("Fireworks").Play ();
		
		SoundManager.Instance.PlayLoopSE(SoundManager.SE_LIST.GAME_FIREWORKS,0.3f);
		// After 0.3 seconds, the move and the fade-in of the victory widget run together as one
		// flow.
		GoTweenChain chain = Factory.GoChain().appendDelay(0.3f).append(Factory.GoFlow(
														    SGTweener.TweenY(victory,4,15)
														  , SGTweener.Fade(victory,0.3f,1)
														));
		// On completion the looping fireworks sound stops, and the flag set here turns StopVictory
		// into a no-op.
		chain.setOnCompleteHandler(Factory.GoComplete(()=>{
			_is_finish_victory = true;
			SoundManager.Instance.StopSE();
			callback(chain);
		}));
		chain.play();
		victory_chain = chain;
	}

	/// <summary>
	/// Kept so StopVictory can destroy the chain before it completes.
	/// </summary>
	private GoTweenChain victory_chain;
	public void StopVictory() {
		if (_is_finish_victory) {
			return;
		}
		// Before ShowVictory has run, victory_chain is null and only the sound is stopped.
		if (victory_chain != null) {
			victory_chain.destroy();
		}
		SoundManager.Instance.StopSE();
	}
}
