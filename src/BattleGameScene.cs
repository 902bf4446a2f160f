/*
 * Runs one battle match. Start loads the background, hands the "data" parameter to the game
 * sub-scene with Finish as its end callback, and starts play half a second later. Finish picks the
 * lose, draw or win presentation, and each of them ends in Next. Next plays the battle-event
 * result first when a "pt" parameter exists, and then OnNext moves to the scene named by the
 * "back" parameter.
 */
using UnityEngine;

public class BattleGameScene : SceneObject {

	[SerializeField] private GameResult		gameResult;
	[SerializeField] private BattleEventResult	battleResult;
	[SerializeField] private GameSubScene		game;

	private bool						is_win;
	private bool						is_next;

	private void Awake() {
		is_hide_footer	= true;
		is_hide_header	= true;
		is_fade			= false;
		is_end_fade		= false;
		// A battle has no drop.
		gameResult.is_drop_item	= false;
		OnAwake();
	}

	private void Start() {
		bg_forward = SingletonMonoBehaviour<PrefabManager>.Instance.LoadTexture("game.bg");

		OnStart();
		var data = getParam<System.Collections.IDictionary>("data");
		game.Init(data, new GameSubScene.GameFinish(Finish), false);
		// Play is started by name through Invoke, 0.5 s after Init returns.
		Invoke("GamePlay", 0.5f);
	}

	private void GamePlay() {
		game.Play();
	}

	// 試合終了
	void Finish(GameSubScene.Result result) {
		if (result == GameSubScene.Result.LOSE) {
			// 負け演出
			is_win = false;
			gameResult.ShowLose(Next).play();
		} else if (result == GameSubScene.Result.DRAW) {
			is_win			= false;
			gameResult.ShowDraw(Next).play();
		} else {
			// 勝ち演出
			is_win = true;
			// The win path dims the game and waits for ShowWin to finish. FinishShowWin then waits
			// on the delay-or-tap component before LeaveWin hands control to Next.
			game.ShowBlackout();
			gameResult.ShowWin(FinishShowWin);
		}
	}

	private void Next(AbstractGoTween gt = null) {
		if(existParam("pt")) {
			// バトルイベントはここに来たらpontをもっていること
			battleResult.Play(getParam<System.Collections.IDictionary>("pt"),OnNext);
		} else {
			OnNext();
		}
	}

	public void OnNext() {
		// Only the first call starts the scene change; any later call returns here.
		if(is_next) { return; }
		is_next = true;
		SingletonMonoBehaviour<SceneManager>.Instance.ChangeTransitionScene(getParam<string>("back"), 1.5f, null, false);
	}

	// 勝利終了--------------------------------------------------

	void FinishShowWin() {
		GetComponent<SGDelayOrTap>().Set(0.3f, 3f, FinishWin);
	}

	void FinishWin() {
		gameResult.LeaveWin(Next);
	}
}
