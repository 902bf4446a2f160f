/*
 * Drives tutorial popups. Master data supplies the tutorial list. Each data change rebuilds the
 * unlocked list from cleared and received missions and marks finished tutorials in Score. Each
 * scene activation picks the first unlocked, unfinished tutorial for that scene and builds a
 * popup. If the tutorial has a link, a clone of the linked control goes into the popup, so a tap
 * performs the control's action and ends the step. Steps without commit are held in transaction
 * and reach Score only when a committing step ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// チュートリアルご案内
public class TutorialObserver : Observer
{
	// 「チュートリアル」
	private int index;	//リストのoffset
	/// <summary>
	/// Holds ids of ended steps whose commit is false. It is reset to empty on each data change, so
	/// those steps can be offered again afterwards.
	/// </summary>
	private List<int> transaction;	//トランザクション用
	private IDictionary current;	//現在のオブジェクション
	/// <summary>
	/// Rebuilt on each data change. The same tutorial can appear more than once, because both the
	/// cleared-mission loop and the received-mission loop can add it.
	/// </summary>
	private List<IDictionary> _unlocks;	//未解放のもの（全体）
	private IList _targets;
	private UIButton btn;
	private SGTapObject tap;
	
	/// <summary>
	/// The live popup instance. UpdateChangeScene finishes the step while it exists.
	/// </summary>
	private GameObject tutorial;	// Prefab obj
	
	protected override void UpdateChangeMasterData(Hashtable p)
	{
		// p["data"] must be an IDictionary. Master data without a tutorials entry keeps the list
		// already held.
		IDictionary data = (IDictionary) p["data"];
		if (data.Contains("tutorials")) {
			_targets = (IList) data["tutorials"];
		}
	}
	
	protected override void UpdateChangeData(Hashtable p)
	{
		// No data-change work happens until master data has supplied tutorials.
		if (_targets == null) {
			return;
		}
		
		_unlocks = new List<IDictionary>();
		transaction = new List<int>();
		IList missions = SingletonMonoBehaviour<DataManager>.Instance.mission_list;
		foreach (IDictionary tutorial in _targets) {
			// クリア済みのチュートリアルはスキップ
			if (this.IsClear(tutorial["id"].ToString())) {
				continue;
			}
			
			// 解放されている（クリア）
			// currentのみなのでmission_received_listは省いた
			foreach (IDictionary mission in missions) {
				if (!(bool)mission["is_clear"]) {
					continue;
				}
				if (mission["master_id"].ToString() == tutorial["finish"].ToString()) {
					Score.Set(Score.TUTORIAL_SCORES, tutorial["id"].ToString(), true);
				}
			}
			
			// 開始前はskip
			if (tutorial["unlock"].ToString() == "000000") {
				_unlocks.Add(tutorial);
				continue;
			}
			
			foreach (IDictionary mission in missions) {
				if (!(bool)mission["is_clear"]) {
					continue;
				}
				if (mission["master_id"].ToString() == tutorial["unlock"].ToString()) {
					_unlocks.Add(tutorial);
				}
			}
		}
		
		// 受け取り済み処理
		missions = SingletonMonoBehaviour<DataManager>.Instance.mission_received_list;
		// Received missions count as finished and as unlocked without an is_clear test. This loop
		// does not skip tutorials already marked clear.
		foreach (IDictionary mission in missions) {
			foreach (IDictionary tutorial in _targets) {
				if (mission["master_id"].ToString() == tutorial["finish"].ToString()) {
					Score.Set(Score.TUTORIAL_SCORES, tutorial["id"].ToString(), true);
				}
			}
			
			foreach (IDictionary tutorial in _targets) {
				if (mission["master_id"].ToString() == tutorial["unlock"].ToString()) {
					Debug.Log("######" + tutorial["id"].ToString());
					_unlocks.Add(tutorial);
				}
			}
		}
	}

	protected override void UpdateActivateScene(Hashtable p)
	{
		// ナンチャッテ処理のため
		if (_unlocks == null) {
			return;
		}
		
		string name = p["name"].ToString();
		// チュートリアルスキップ用
		if (p["added_scene"] != null) {
			return;
		}
		
		// チュートリアル開始
		current = this.GetTutorialData(name);
		// 適用可能なチュートリアルが無いならスルー
		if (current == null) {
			return;
		}
		// 終了済みなら卍
		if (this.IsClear(current["id"].ToString())) {
			return;
		}
		// Activating a scene is the only path to SetTutorial.
		SetTutorial();
	}

	protected override void UpdateChangeScene(Hashtable p)
	{
		// A popup still on screen when the scene changes is ended through __Finish, which records
		// it the same way a tap does.
		if (tutorial != null) {
			__Finish();
		}
	}
	
	/// Tutorial Logic
	private void SetTutorial()
	{
		// Tutorial中判定フラグ
		SingletonMonoBehaviour<SceneManager>.Instance.is_tutorial = true;
		
		GameObject node = SingletonMonoBehaviour<SceneManager>.Instance.gameObject;
		// The popup is cloned from Parts/Tutorial under the Root child of SceneManager. The fields
		// y, message and blackout must exist in current.
		tutorial = SingletonMonoBehaviour<Factory>.Instance.createGameObject(Loader.Load<GameObject>("Parts/Tutorial"), node.transform.FindGo("Root"));
		tutorial.GetComponent<Tutorial>().body = current["message"].ToString();
		tutorial.transform.SetLocalY(float.Parse(current["y"].ToString()));		//Prefabの調整
		bool blackout = (bool)current["blackout"];

		// ポップアップ自体の高さ調整（個別処理）
		if (current.Contains("h"))
		{
			tutorial.GetComponent<Tutorial>().height = (int)current["h"];
		}

		SingletonMonoBehaviour<LayoutManager>.Instance.blackout.SetActive(true);

		// 終了メッセージの場合はリンク無いの
		if (current["link"].ToString() == string.Empty) {
			tutorial.transform.FindSprite("Arrow").alpha = 0;
			tutorial.GetComponent<Tutorial>().is_finish_hidden = true;
		}else {
			// The target is found by path under SceneManager. ReplaceLink first fills in the tile
			// name for tutorial 13.
			GameObject target = node.transform.FindGo(ReplaceLink((int)current["id"], current["link"].ToString()));
			tutorial.transform.Find("Arrow").position = target.transform.position;
			tutorial.transform.Find("Arrow").SetLocalY(60f, true);
			
			// The clone is placed over the target with the same scale but kept inactive here.
			GameObject cln = SingletonMonoBehaviour<Factory>.Instance.createGameObject(target, tutorial);
			cln.transform.position = target.transform.position;
			cln.transform.localScale = target.transform.localScale;
			cln.SetActive(false);
			
			// ということはリンク先を強調するわけだね？
			btn = cln.GetComponent<UIButton>();
			if (btn != null) {
				foreach (EventDelegate entry in target.GetComponent<UIButton>().onClick) {
					EventDelegate.Set(btn.onClick, entry);
				}
				// onClick is added after the target's handlers, so a tap on the cloned button also
				// ends the step.
				EventDelegate.Add(btn.onClick, onClick);
			} else {
				// A clone without a UIButton must have an SGTapObject, or the next line throws. It
				// takes the target's onClick, and its Callback ends the step.
				tap = cln.GetComponent<SGTapObject>();
				tap.onClick = target.GetComponent<SGTapObject>().onClick;
				tap.Callback = onClick;
			}
		}
		// When blackout is false, FinishMessage hides the dark layer once the message is done,
		// leaving the step open until the clone is tapped.
		if (!blackout) {
			tutorial.GetComponent<Tutorial>().Callback = FinishMessage;
		}
	}

	private void FinishMessage()
	{
		SingletonMonoBehaviour<LayoutManager>.Instance.blackout.SetActive(false);
		// これ以降、blackoutの上にaddしたページに対して、blackout上のカーテンが適用される特殊仕様って言えば分かる気がする
		// どういうことっていうと、黒板の上に別なシートを置いたとき、シートのみに処理が適用されて黒板が消えるみたいな
	}

	// unit_deck_change_*なんかもう動的すぎますよ
	private string ReplaceLink(int id, string link)
	{
		// デッキ変更初めてのユニット
		if (id == 13) {
			// Looks through the deck tiles in child order for the first tile that is unused and at
			// position 1, and puts that tile's object name into the {0} of link. If no tile
			// matches, link is returned unchanged.
			Transform node = SingletonMonoBehaviour<SceneManager>.Instance.transform.Find("UnitDeckChangeScene/TileScrollView");
			// for文じゃないと半分アカンくない？
			for (int index = 0; index < node.childCount; ++index) {
				TileListItem item = node.GetChild(index).GetComponent<TileListItem>();
				if (item.data.use) {
					continue;
				}
				if ((int)item.data.data["position"] != 1) {
					continue;
				}
				return string.Format(link, item.gameObject.name);
			}
		}

		return link;
	}

	private void onClick()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.is_tutorial = false;
		if (btn != null) {
			// The handler is removed so that the clone's button cannot end the step a second time.
			EventDelegate.Remove(btn.onClick, onClick);
		}
		if (tap != null) {
			tap.Callback = null;
		}
		__Finish();
	}

	// チュートリアルの終了
	private void __Finish()
	{
		Object.Destroy (tutorial);
		SingletonMonoBehaviour<LayoutManager>.Instance.blackout.SetActive(false);
		// When commit is false, the id waits in transaction. When commit is true, every waiting id
		// and this one are written to Score. For example, steps 1 and 2 waiting, then step 3
		// committing, saves 1, 2 and 3.
		if (!(bool)current["commit"]) {
			transaction.Add((int)current["id"]);
		}else {
			foreach (int id in transaction) {
				Score.Set(Score.TUTORIAL_SCORES, id.ToString(), true);
			}
			Score.Set(Score.TUTORIAL_SCORES, current["id"].ToString(), true);
		}
	}
	//////////////////

	// 新しいシーンで行けそうなチュートリアルの取得
	private IDictionary GetTutorialData(string name)
	{
		// The first match in _unlocks order wins. An id waiting in transaction is skipped, so that
		// step is not shown again before the next data change.
		foreach (IDictionary target in _unlocks) {
			if (target["scene"].ToString() != name) {
				continue;
			}
			//まだ閲覧前でlocktに設置してしまう
			if (transaction.IndexOf((int)target["id"]) > -1) {
				continue;
			}
			return target;
		}
		return null;
	}

	private bool IsClear(string name)
	{
		return Score.Exist(Score.TUTORIAL_SCORES, name);
	}
}
