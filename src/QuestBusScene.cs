/*
 * Plays the result animation after a quest, using the drop data saved in "temp_game", then shows
 * buttons to view the dropped unit or item or to move on to the result scene. The animation starts
 * on activation, or at TutorialEnd during the tutorial. Every exit path ends in __OnNext, which
 * changes scene only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class QuestBusScene : SceneObject {
	[SerializeField]
	private GameObject 		windowcontent; 	// リザルト時ウインドウコンテンツ
	[SerializeField]
	private BusController	bus;			// BusController

	private string _master_id;	// ゲーム結果終了画面に飛ばすマスターID
	private IList _drop_list;
	private int _drop_unit;
	private bool is_next;

	void Awake()
	{
		this.is_hide_footer = true;
		this.is_hide_header = true;
		this.is_fade = false;
		this.is_end_fade = false;
		this.is_fade_alpha = false;

		this.OnAwake ();
	}

	void Start () {
		IDictionary temp_game = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.Load("temp_game");
		List<string> icons = new List<string>();

		// In debug-only mode no drop data is read and the slot keeps its existing settings.
		if (!is_debug_only) {
			this._drop_list = (IList)temp_game["drop_unit_list"];
			this._drop_unit = (int)temp_game["drop_unit"];
			this._master_id = (string)temp_game["quest_master_id"];
			
			// Each entry of drop_unit_list must be a string; it becomes one slot icon.
			foreach(string drop in this._drop_list) {
				icons.Add(drop);
			}
			this.bus.slot.icons = icons;

			this.bus.slot.resultItem = this._drop_unit;
			// unit_drop later decides whether the detail button shows a unit (1) or an equipment
			// item (any other value).
			this.bus.slot.unit_drop = (int)temp_game["unit_drop"];
		}
		this.bus.Activate ();

		OnStart ();
	}

	protected override void activateScene ()
	{
		base.activateScene ();
		// During the tutorial, TutorialEnd starts the animation instead.
		if(!SingletonMonoBehaviour<SceneManager>.Instance.is_tutorial)
		{
			this.Play();
		}
	}

	public override void TutorialEnd ()
	{
		this.Play ();
	}

	private void Play()
	{
		bus.gameObject.SetActive (true);
		bus.PlayBus ((AbstractGoTween gt) => this.OnComp());
	}

	private void OnComp()
	{
		GameObject btns = this.transform.FindGo ("Btns");
		btns.SetActive (true);
		
		// The buttons appear with a 0.2 second delay and a 0.2 second admission tween.
		Factory.GoChain()
								.appendDelay(0.2f)
								.append(SGTweener.Admission(btns, 0.2f))
								.play();
	}
	
	public void OnNext()
	{
		__OnNext ();
	}

	public void OnUnitDetail() {
		if (this.bus.slot.unit_drop == 1) {
			IDictionary tmp = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.Load("tmp_result_data");
			IDictionary unitData = Unit.GetUnitData((int)tmp["drop_unit_bag_id"]);
			Debug.Log ((int)tmp ["drop_unit_bag_id"]);
			Debug.Log (unitData);

			SingletonMonoBehaviour<SceneManager>.Instance.attachScene ("UnitDetailScene", SGUtil.Hash (new object[] { 
				"data", unitData, 
				"not_change_supporter", true 
			}));
		} else {
			IDictionary tmp = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.Load("tmp_result_data");
			ItemEquipListData item = new ItemEquipListData ();
			Debug.Log(tmp["drop_unit_bag_id"].ToString());
			// Equipment entries are keyed "id" plus the bag id; for example, bag id 42 reads
			// "id42".
			item.Init((IDictionary)SingletonMonoBehaviour<DataManager>.Instance.item_equip_bag["id" + tmp["drop_unit_bag_id"].ToString()]);
			this.__OnEquipDetail (item);
		}

	}

	public override void DetachScene ()
	{
		// The unit detail scene closing hides the buttons and goes straight on to the result
		// scene.
		transform.FindGo("Btns").SetActive(false);
		__OnNext ();
	}

	private void __OnEquipDetail(ItemEquipListData data)
	{
		// Equipment objects are hidden while the window is open and shown again in __OnNext;
		// closing the window also leads to __OnNext.
		bus.ShowEquipObjects(false);
		var w = SingletonMonoBehaviour<WindowManager>.Instance.createWindow (SGUtil.Hash (new object[] {
			"height", 260,
			"type", WindowManager.TYPE_ALERT,
			"btn_ok_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("close"),
			"outside_close", true,
			"callbackOk", new Action(this.__OnNext)
		}));
		SGWindowEquipContent content = SingletonMonoBehaviour<Factory>.Instance.createGameObject(windowcontent, w.gameObject).GetComponent<SGWindowEquipContent>();	
		content.SetData(data);
		

	}

	private void __OnNext()
	{
		// is_next makes the scene change happen at most once, however many buttons or callbacks
		// arrive.
		if (is_next) {
			return ;
		}

		bus.ShowEquipObjects(true);

		is_next = true;
		this.is_end_fade = false;
		SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene ("QuestResultScene", 1.0f, null, false);
	}
}
