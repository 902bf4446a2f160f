/*
 * Confirms a quest before it starts: it shows the quest name, lets the player page through decks,
 * with the chosen helper's captain in tile 9 of each deck, and opens unit details on tap. On
 * execute, it posts the quest, the helper and the selected deck, stores the returned battle data
 * in memory and under "temp_game", then hides the header and footer and fades to QuestReadyScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestConfirmScene : SceneObject
{
	protected int deck_number;
	protected SGPager pager;
	protected SGPagingView sv;
	protected QuestAssistListData assist;
	protected IDictionary quest;
	private UILabel deck_name;
	private bool is_execute;
	[SerializeField]
	private UnitDeckAll deck_component;

	private void Awake()
	{
		this.OnAwake();
		// When IsManager is false, the rest of Awake is skipped.
		if (!this.IsManager ()) {
			return ;
		}
		this.is_back_btn = true;
		this.deck_name = this.transform.Find<UILabel> ("Container/Title/Label");

		this.bg_forward = this.getParam<Texture2D>("bg");
	}

	void OnDeckCallback(int deck) {
		// Every deck gets the helper's captain in slot 9 and the helper's name on its label.
		this.deck_component.SetTileItem(deck, 9, this.assist.captain);
		this.transform.FindLabel ("Container/ScrollView/Deck" + deck + "/AssistBg/Label").text = this.assist.name;
		
	}
	
	// Use this for initialization
	void Start ()
	{
		int active_deck = SingletonMonoBehaviour<DataManager>.Instance.unit_active_deck_id;

		this.assist = this.getParam<QuestAssistListData>("assist");
		this.quest = this.getParam<IDictionary>("quest");

		this.transform.FindLabel ("Title").text = quest ["name"].ToString();
		this.transform.FindLabel("Title/Title").text = LanguageManager.WAVE + LanguageManager.SPACE + this.getParam<string>("area_name") + LanguageManager.SPACE + LanguageManager.WAVE;
		// The subtitle's x position grows with the name's length: a 5-character name gives 5 × 36
		// = 180.
		this.transform.Find("Title/Title").SetLocalX(quest["name"].ToString().Length * 36, false);

		// Deck
		this.deck_component.OnDeckCallback = OnDeckCallback;
		this.deck_component.SetDeckAll();
		
		// unit_active_deck_id is 1-based and pages are 0-based, so deck 1 opens page 0.
		this.deck_component.sv.pager.InitPager (200, Unit.GetDeckCount(), active_deck - 1);
		this.deck_component.sv.arrow.InitPaging (Unit.GetDeckCount(), active_deck - 1);
		this.deck_component.sv.InitPaging(onPageing, active_deck - 1);

		this.deck_component.OnSelect = this.OnLongTap;
		// A tap and a long tap both open unit details.
		this.deck_component.OnLongTap = this.OnLongTap;

		this.OnStart();
	}

	protected void onPageing(int page)
	{
		this.deck_number = page;
		this._SetDeckName (page + 1);
	}

	private void _SetDeckName(int num)
	{
		this.deck_name.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang ("deck") + num;
	}

	protected void OnLongTap(TileListData data)
	{
		if (this.is_execute) {
			return ;
		}
		IDictionary unitData;
		bool other = false;
		// Index 9 is the helper's captain, shown with "other" set; other indices read the current
		// page's deck from unit_deck.
		if (data.index == 9) {
			unitData = this.assist.captain;
			other = true;
		} else {
			IList deck_list = SingletonMonoBehaviour<DataManager>.Instance.unit_deck;
			deck_list = (IList)deck_list [this.deck_number];

			unitData = (IDictionary)deck_list [data.index];
		}

		SingletonMonoBehaviour<SceneManager>.Instance.attachScene ("UnitDetailScene", SGUtil.Hash (new object[] {
			"data", unitData,
			"other", other
		}));
	}

	public void OnExecute()
	{
		// is_execute is set only in OnResult, and after it is set no further tap or execute is
		// handled.
		if (this.is_execute) {
			return ;
		}

		Debug.Log ("deck_number"+ this.deck_number);

		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl("quest/execute"), SGUtil.StringDictionary(new string[] {
			"friend_user_id", this.assist.user_id,
			"friend_captain_master_id", this.assist.captain["master_id"].ToString(),
			"is_friend", this.assist.is_friend ? "1" : "0",
			"master_id", (string)this.quest["master_id"],
			"deck_id", (this.deck_number + 1).ToString()
		}), this.OnResult, this.OnError);
	}

	protected void OnResult(int result, IDictionary data)
	{
		Score.Set (Score.QUEST_AREA_SCORES, this.quest ["area_master_id"].ToString (), true);
		Score.Set (Score.QUEST_STAGE_SCORES, this.quest ["master_id"].ToString (), true);


		SingletonMonoBehaviour<DataManager>.Instance.setInt("tmp_step", 1);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("quest_master_id", this.quest["master_id"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("seeds", data["seeds"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("logs", data["logs"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("drops", data["drops"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("drop_unit_list", data["drop_unit_list"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("drop_unit", data["drop_unit"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("quest_bg",
		                                                       this.getParam<Texture2D>("bg"));

		// The whole response is also saved as "temp_game", which QuestBusScene later reads for its
		// drop list.
		SingletonMonoBehaviour<DataManager>.Instance.Save("temp_game", data);
		this.is_execute = true;
		this.is_end_fade = false;
		this.is_hide_footer	= true;
		this.is_hide_header = true;
		this.FadeFooter();
		this.FadeHeader();
		SingletonMonoBehaviour<LayoutManager>.Instance.blackout.SetActive (true);
		// OnChange runs after 0.5 seconds, once the header, footer and blackout have been set.
		this.Invoke ("OnChange", 0.5f);
	}
	
	protected void OnChange()
	{
		
		// The fade takes 1.5 seconds and starts QuestReadyScene at step 1.
		SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene ("QuestReadyScene", 1.5f, SGUtil.Hash (new object[] { "step", 1 }));

	}
	
	protected void OnError(int result)
	{
		
	}
}
