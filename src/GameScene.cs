/*
 * Hosts one step of a quest battle. Start hands the "data" parameter to GameSubScene with Finish
 * as its callback, and play starts 0.2 s after activation, or after the tutorial ends, with an
 * optional prologue message first. Finish shows the lose, draw or win result and ends in Next,
 * which either moves to the next step through QuestReadyScene or, on the final step, shows the
 * ending and victory after a win and reports the quest to the server. After the report, a win goes
 * to QuestBusScene and anything else goes to QuestScene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

/// <summary>
/// game scene
/// </summary>
public class GameScene : SceneObject
{
	private GameResult gameResult;

	private bool is_win;
	private AbstractGoTween tween;

	private bool is_next;

	private bool is_execute;

	private void Awake()
	{
		is_hide_footer = true;
		is_hide_header = true;
		is_fade = false;
		is_end_fade = false;
		OnAwake ();
	}

	private void Start()
	{
		bg_forward = PrefabManager.Instance.LoadTexture ("game.bg");

		OnStart ();

		gameResult = transform.Find<GameResult> ("GameResult");

		IDictionary param = getParam<IDictionary> ("data");
		transform.Find<GameSubScene> ("Game").Init (param, new GameSubScene.GameFinish (Finish), false);
	}

	protected override void activateScene ()
	{
		base.activateScene ();

		// During a tutorial, Play waits for TutorialEnd instead.
		if (!SceneManager.Instance.is_tutorial) {
			Invoke ("Play", 0.2f);
		}
	}

	public override void TutorialEnd ()
	{
		Invoke ("Play", 0.2f);
	}

	private void Play()
	{
		string prologue = getParam<string> ("prologue");
		// An empty prologue skips the message and starts the game at once.
		if (prologue.Length > 0) {
			string unit_master_id = getParam<string> ("prologue_unit");
			transform.Find<GameMessageSubScene> ("Message").Play (unit_master_id, prologue, GamePlay);
		} else {
			GamePlay ();
		}
	}

	private void GamePlay()
	{
		transform.Find<GameSubScene> ("Game").Play ();
	}

	private void Finish(GameSubScene.Result result)
	{
		if (result == GameSubScene.Result.LOSE) {
			is_win = false;
			gameResult.ShowLose (Next).play();
		} else if (result == GameSubScene.Result.DRAW) {
			is_win = false;
			gameResult.ShowDraw (Next).play();
		} else {
			// Only a win shows its drop (a step may drop nothing) and the blackout, then waits for a
			// delay or a tap.
			is_win = true;
			gameResult.is_drop_item = getParam<IDictionary> ("drop") != null;
			if (gameResult.is_drop_item) {
				gameResult.SetDropItem (getParam<IDictionary> ("drop"));
			}

			transform.Find<GameSubScene> ("Game").ShowBlackout ();
			gameResult.ShowWin (FinishShowWin);
		}
	}

	private void FinishShowWin()
	{
		GetComponent<SGDelayOrTap> ().Set (0.3f, 3f, FinishWin);
	}

	private void FinishWin()
	{
		gameResult.LeaveWin (Next);
	}

	private void Next(AbstractGoTween gt = null)
	{
		if (getParam<bool> ("finish")) {
			// A win on the final step goes through GameEnd unless gameResult.is_victory is already
			// set; ShowVictory passes Next again as its callback.
			if (is_win && !gameResult.is_victory) {
				GameEnd ();
			} else {
				OnResult ();	// 結果確定へ
			}
		} else {
			// The next step number is both stored and passed on, e.g. step 2 gives 3.
			DataManager.Instance.setInt ("tmp_step", getParam<int> ("step") + 1);

			SceneManager.Instance.ChangeTransitionScene ("QuestReadyScene", 1.5f, SGUtil.Hash ("step", getParam<int> ("step") + 1));
		}
	}

	private void GameEnd()
	{
		string ending = getParam<string> ("ending");
		if (ending.Length > 0) {
			string unit_master_id = getParam<string> ("prologue_unit");
			transform.Find<GameMessageSubScene> ("Message").Play (unit_master_id, ending, ShowVictory);
		} else {
			ShowVictory ();
		}
	}

	private void ShowVictory()
	{
		string quest_master_id = (string)DataManager.Instance.getMemory ("quest_master_id");
		gameResult.ShowVictory (Next, quest_master_id);

		// A tap also ends the victory display and reports the result, so OnResult is reachable
		// twice, and its guards handle that.
		GetComponent<SGTap>().Set(__FinishVictory,true);
	}

	private bool IsDropEffect()
	{
		return getParam<IDictionary>("drop") != null && !gameResult.is_drop;
	}

	private void __FinishVictory()
	{
		gameResult.StopVictory ();
		OnResult ();
	}

	private void OnResult()
	{
		// is_execute stops a second request, and is_next below stops a second scene change.
		if (is_execute) {
			return;
		}

		is_execute = true;

		string quest_master_id = (string)DataManager.Instance.getMemory ("quest_master_id");

		NetworkManager.Instance.POST (Config.getUrl ("quest_finish/execute"), SGUtil.StringDictionary (
			"master_id", quest_master_id
		), delegate(int result, IDictionary data) {

			DataManager.Instance.SetAllData (data);
			// The quest is finished, so the stored step no longer applies.
			DataManager.Instance.Remove("tmp_step");

			if (is_win) {

				if (is_next) {
					return;
				}
				is_next = true;

				// The response is kept in memory before the change to QuestBusScene.
				DataManager.Instance.setMemory ("tmp_result_data", data);

				SceneManager.Instance.ChangeTransitionScene ("QuestBusScene");
			} else {

				if (is_next) {
					return;
				}
				is_next = true;

				SceneManager.Instance.ChangeTransitionScene ("QuestScene");
			}

		}, delegate(int result) {
			// On failure the guard is cleared and the request is sent again at once, and this
			// repeats until it succeeds.
			is_execute = false;
			OnResult();
		},true);
	}

}
