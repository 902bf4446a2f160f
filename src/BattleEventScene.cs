/*
 * Runs the battle event's opponent list: it loads the player's strength, rank, points and
 * opponents, lets the player pick an opponent while strength remains, and offers a confirm dialog
 * to restore strength. Opponent lists from the first load and from SetResponse both go to the
 * inherited provider and are applied after a short delay through Invoke. Choosing an opponent
 * moves to BattleConfirmScene with the event's execute url and this scene as the back target.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleEventScene : FriendListSceneObject
{
	private string summary_format = string.Empty;
	[SerializeField]
	private EventStrengthComponent strength;
	[SerializeField]
	private UILabel summary;
	
	private void Awake()
	{
		OnAwake();
		// The label's designer text is kept as the format string, with {0} for rank and {1} for
		// points, and the label stays blank until data arrives.
		this.summary_format = summary.text;
		summary.text = string.Empty;
	}
	private void Start ()
	{
		OnStart();
		// 自分の情報（どこまでいったか）とか
		// バトルイベントの開始とか
		SingletonMonoBehaviour<NetworkManager>.Instance.GET (Config.getUrl ("battle_event/index"),
			new NetworkManager.CompleteHandler(this.OnReady),
			new NetworkManager.ErrorHandler(this.OnError)
		);
	}
	
	private void OnReady (int result, IDictionary res)
	{
		IList list = (IList) res["list"];
		strength.SetStrength((IDictionary)res["str"], (int)res["heal_time"]);
		summary.text = string.Format(summary_format, res["rank"].ToString(), res["pt"].ToString());
		Unit.MergeListForCaptain (list);
		provider.clean ();
		provider.list = list;
		// Invoke finds the method by name, so ApplyList must exist on this object.
		this.Invoke("ApplyList" , 0.3f);
	}
	
	protected override void onSelect (FriendListData data)
	{
		// 行動力なければ
		if(this.strength.GetStr() == 0)
		{
			SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(new object[]{"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("battle_nostrength_title"), "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("battle_nostrength_body")}));
			return;
		}
		
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("BattleConfirmScene", SGUtil.Hash(new object[]{"data", data, "url", "battle_event/execute", "back", "BattleEventScene"}));
	}
	
	protected override void SetResponse (IDictionary res)
	{
		IList list = (IList) res["list"];
		Unit.MergeListForCaptain (list);
		provider.clean ();
		provider.list = list;
		this.Invoke("ApplyList" , 0.2f);
	}

	public void OnRanking ()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("BattleEventRankingScene");
	}
	
	public void OnHeal ()
	{
		// When strength is already full, the dialog shows the heal body followed by the full
		// notice, and no heal is offered.
		if(this.strength.IsFull ())
		{
			// 満タンダイアログ
			SingletonMonoBehaviour<WindowManager>.Instance.createWindow(
				SGUtil.Hash(
					new object[]{
						"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("event_heal_title"),
						"blackout", true,
						"body", 
						SingletonMonoBehaviour<LanguageManager>.Instance.lang ("event_heal_body") + 
						SingletonMonoBehaviour<LanguageManager>.Instance.lang ("event_heal_full")
				})
			);
			return;
		}
		this.noStrength ();
	}

    protected void noStrength()
	{
		// 全回復ダイアログ
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(
			SGUtil.Hash(
				new object[]{
					"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("event_heal_title"),
					"blackout", true,
					"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("event_heal_body"),
					"type", WindowManager.TYPE_CONFIRM,
					"callbackOk",  (Action)(() => {
						SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
						// Needs a HealComponent on this same GameObject; all windows are closed
						// before the heal request starts.
						gameObject.GetComponent<HealComponent> ().EventExecute(this.HealComplete, this.HealError);
					}),
					"callbackNg",  (Action)(() => {
						SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
					})
				}
			)
		);
	}

	private void HealComplete ()
	{
		// Reads the refreshed event strength from DataManager and passes 0 as heal_time.
		this.strength.SetStrength (SingletonMonoBehaviour<DataManager>.Instance.event_strength, 0);
	}		
	
	private void HealError (int result)
	{
	}
	
	public void OnScorebook ()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.GET (Config.getUrl ("battle_event/history"), new NetworkManager.CompleteHandler(this.ScorebookCallback), null);
	}
	
	private void ScorebookCallback (int result, IDictionary data)
	{
		// The history list goes to the shared QuestHistoryScene under the key data.
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene (
			"QuestHistoryScene" 
			, SGUtil.Hash (new object[]{"data", data ["list"]})
		);
	}
	
	private void OnError (int result)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.backScene ();
	}
}
