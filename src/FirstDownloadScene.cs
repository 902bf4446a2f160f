/*
 * Runs the first asset download while the player bats. After an intro animation, the batting
 * sub-scene starts and the download begins, with progress shown as a percentage. Home runs are
 * saved as "homerun" after each swing and restored on the next run. When the download finishes it
 * sets download_finish, and each batting callback checks that flag; whichever comes last calls
 * __FinishBatting, which ends batting and shows the result animation. OnFinish posts the home-run
 * count and, on success, clears the saved state, loads master data and moves to QuestAreaScene.
 */
using UnityEngine;

public class FirstDownloadScene : SceneObject {

	private int									counter;
	private bool								download_finish;

	private int									rate;
	private UILabel								hr_label;
	private UILabel								premium_label;
	private BattingSubScene						batting;

	private UILabel label;
	private void Awake() {
		is_end_fade		= false;
		is_fade			= false;
		is_fade_alpha	= false;
		is_hide_footer	= true;
		is_hide_header	= true;
		OnAwake();

		// rate is read once here, and GetPremium multiplies the home-run count by it.
		rate = SingletonMonoBehaviour<DataManager>.Instance.batting_rate;
	}

	private void Start() {
		OnStart();
		transform.FindGo("Ready").SetActive(false);
		Invoke("StartAnimation", 1.5f);
	}

	private void StartAnimation() {
		transform.FindGo("Ready").SetActive(true);
		var t3		= transform.FindGo("Ready/Title3");
		// Title3 starts at zero scale so that the later Scale tween grows it in.
		t3.transform.SetLocalScaleXY(0f, 0f);

		var a1		= Factory.GoChain();
		a1.append(SGTweener.Admission(transform.FindGo("Ready/Title1"), 0.2f));
		a1.appendDelay(0.8f);
		a1.append(SGTweener.Admission(transform.FindGo("Ready/Title2"), 0.2f));
		a1.appendDelay(1.0f);
		var f1		= Factory.GoFlow();
		f1.insert(0f, SGTweener.Leave(transform.FindGo("Ready/Title1"), 0.2f));
		f1.insert(0f, SGTweener.Leave(transform.FindGo("Ready/Title2"), 0.2f));
		f1.insert(0f, SGTweener.Fade(transform.FindGo("Bg"), 0.2f, 0f)); 
		a1.append(f1);
		a1.appendDelay(0.5f);
		a1.append(SGTweener.Scale(t3, 0.2f, 0.5f, GoEaseType.BackOut)); 
		a1.appendDelay(0.6f);
		a1.append(SGTweener.FadeOutY(t3, 0.4f, 10f));
		a1.appendDelay(0.5f);
		// The chain plays the titles in order, and Play runs only when the whole chain completes.
		a1.setOnCompleteHandler(Factory.GoComplete(Play));
		a1.play();
	}

	private void Play() {
		transform.FindWidget("Bg").alpha = 0.7f;
		transform.FindGo("Bg").SetActive(false);
		transform.FindGo("Ready").SetActive(false);
		// バッティング開始
		_SetBatting();
		if(is_debug_only) {
			return;
		}
	}

	private void Pause() {
		batting.Pause(true);
	}

	private void UnPause() {
		batting.Pause(false);
	}

	// バッティング開始
	private void _SetBatting() {
		label	= transform.FindLabel("Loading/Value");

		hr_label					= transform        .FindLabel("Bar/Homerun");
		premium_label				= transform        .FindLabel("Bar/Premium");
		batting						= transform        .Find<BattingSubScene>("Batting");
		var str						= (string)SingletonMonoBehaviour<DataManager>.Instance.Load("homerun");

		// If the saved value is missing or cannot be parsed, batting.homerun and the labels keep
		// their values; the parse error is swallowed.
		if(str != null) {
			try {
				batting.homerun = int.Parse(str);
				hr_label        .text = batting.homerun.ToString();
				premium_label   .text = GetPremium().ToString();
			} catch(System.Exception) {}
		}
		if(is_debug_only) {
			batting.Play(this.OnCallback);
			return;
		}

		// Batting starts here only while download_finish is still false.
		if(!__CheckFinish()) {
			// 最後の１回だけ取らせる
			batting.Play(this.OnCallback);
		}
		// With nothing to download, the label shows 100/100% right away.
		if(SingletonMonoBehaviour<UpdateManager>.Instance.downloads.Count == 0) {
			label.text = "100/100%";
		}

		// ダウンロード開始
		SingletonMonoBehaviour<DownLoadComponent>.Instance.onError		= this.Pause;
		SingletonMonoBehaviour<DownLoadComponent>.Instance.onRestart	= this.UnPause;
		// アセットローダの後処理を使います
		SingletonMonoBehaviour<DownLoadComponent>.Instance.StartFirstDownload(_ReadyCache, OnProgress);
	}

	// バッティング途中コールバック
	private void OnCallback() {
		if(is_debug_only) {
			counter++;
			// In debug-only mode the third callback counts as the download finishing, so the
			// finish path runs without a real download.
			if(counter == 3) {
				download_finish = true;
			}
		}

		SingletonMonoBehaviour<DataManager>.Instance.Save("homerun", batting.homerun.ToString());
		// 本数
		hr_label.text		 = batting.homerun.ToString();
		premium_label.text	 = GetPremium().ToString();

		UpdateLabel();

		// Until the download is done, each swing only updates the labels; the first swing after it
		// completes ends batting.
		if(!__CheckFinish()) {
			return;	// 演出準備まだ完了してねえ
		}

		// プレミアム書いて呼ぶ
		__FinishBatting();
	}

	private int GetPremium() {
		int result = 0;
		result		= batting.homerun * rate;
		// Premium is homerun times rate, capped at 50; for example, 12 home runs at rate 5 give
		// 60, which is shown as 50.
		if(result > 50) {
			return 50;
		}
		return result;
	}

	void UpdateLabel() {
		var gt2				= Factory.GoChain();
		gt2.append(Factory.GoFlow(
			SGTweener.Scale(hr_label.gameObject, 0.15f, 1.4f),
			SGTweener.Scale(premium_label.gameObject, 0.15f, 1.4f)
		));
		gt2.append(Factory.GoFlow(
			SGTweener.Scale(hr_label.gameObject, 0.15f, 1f),
			SGTweener.Scale(premium_label.gameObject, 0.15f, 1f)
		));
		gt2.play();
	}

	/// ダウンロードの進捗
	private void OnProgress (int index){
		// The percentage is truncated: with 7 of 9 files done it is (int)77.7, which is 77.
		int percent = (int)((float)index / (float)SingletonMonoBehaviour<DownLoadComponent>.Instance.GetCount() * 100f);
	    label.text = percent.ToString() + "/100%";
	}

	// 最終のロード完了
	private void _ReadyCache() {
		// The completion chain runs ReadyCache, then Loader.Ready, then _ReadyComplete.
		SingletonMonoBehaviour<AssetLoader>.Instance.ReadyCache(delegate(){
			Loader.Ready(_ReadyComplete);
		});
	}

	// 最終のロード完了
	private void _ReadyComplete() {
		download_finish = true;
		// download_finish was set on the line above, so this check passes whenever this method
		// runs.
		if(!__CheckFinish()) {
			return;
		}

		// だめならここがよばれない
		// OnCallbackはダメ/総計用
		__FinishBatting();
	}

	private bool __CheckFinish() {
		return download_finish;
	}

	// 両方のプレーを完了
	private void __FinishBatting() {
		// onFinish is set before Finish so that FinishAnimation runs when batting ends.
		batting.onFinish	= new EventDelegate.Callback(FinishAnimation);
		batting.Finish();
	}
	
	// ファイナル
	void FinishAnimation() {
		transform.FindLabel("Result/Homerun"  ).text = batting.homerun.ToString();
		transform.FindLabel("Result/Premium"  ).text = GetPremium().ToString();
		batting.HideBtn();

		transform.FindGo("Bg").SetActive(true);
		var r		= transform.FindGo("Result");
		r.SetActive(true);

		var a1		= Factory.GoChain();
		a1.append(SGTweener.Admission(r, 0.3f));
		a1.appendDelay(0.5f);
		a1.append(SGTweener.Admission(transform.FindGo("Result/HLabel"), 0.2f));
		a1.appendDelay(0.5f);
		a1.append(SGTweener.Admission(transform.FindGo("Result/Homerun"), 0.2f));
		a1.appendDelay(0.5f);
		a1.append(SGTweener.Admission(transform.FindGo("Result/PLabel"), 0.2f));
		a1.appendDelay(0.5f);
		a1.append(SGTweener.Admission(transform.FindGo("Result/Premium"), 0.2f));
		a1.appendDelay(0.5f);
		a1.append(SGTweener.Admission(transform.FindGo("Result/Caution"), 0.2f));
		a1.appendDelay(0.5f);
		a1.append(SGTweener.Admission(transform.FindGo("Result/Btn"), 0.2f));
		a1.play();
	}

	public void OnFinish() {
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl( "control_download/execute" ),
			SGUtil.StringDictionary("hr", batting.homerun.ToString()),
			_OnComplete,
			_OnError,
			true
		);
	}

	private void _OnError(int result) {
		// A failed post goes back through _ReadyComplete and __FinishBatting rather than leaving
		// the scene.
		_ReadyComplete();
	}

	private void _OnComplete(int result, System.Collections.IDictionary data) {
		//DataManager
		SingletonMonoBehaviour<DataManager>.Instance.Remove("homerun");
		SingletonMonoBehaviour<DataManager>.Instance.Remove("first_download");
		SingletonMonoBehaviour<DataManager>.Instance.present = (System.Collections.IList)(data["present"]);
		//プレゼント表示用データのセット
		SingletonMonoBehaviour<DataManager>.Instance.SetMasterData(	data );
		//タイムマネージャー
		SingletonMonoBehaviour<TimeManager>.Instance.SetLoginTime(	data );
		//一階のシーンへ移行
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene( "QuestAreaScene" );
		//PT
		SingletonMonoBehaviour<PartytrackComponent>.Instance.Send(10);
	}
}
