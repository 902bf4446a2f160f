/*
 * Builds the battle menu by adding three rows to provider.menues, with the target scene at the
 * same position in scenes and null for the rival row. SetItemHandler greys out the rival row and
 * turns off its tapping. It does the same to the event row when no valid "BATTLE_EVENT" schedule
 * is found. SetDataHandler fills the event row's remaining time and comment from that schedule.
 */
using System.Collections.Generic;
using System.Collections;

public class BattleScene : LabelListSceneObject {

	private IDictionary schedule;	// battle_event_schedule

	private void Awake() {
		back_scene	= "HomeScene";

		OnAwake();

		is_back_btn	= true;

		// menues and scenes are parallel lists, so each Add to one must be matched by an Add to
		// the other at the same position.
		provider.menues	= new List<string>();
		scenes			= new List<string>();

		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_battle_friend"));
		provider.SetDataHandler = new ListProvider<LabelListData, LabelListItem>.SelectHandler(SetDataHandler);
		provider.OnSetItem		= new ListProvider<LabelListData, LabelListItem>.SetItemHandler(SetItemHandler);

		scenes.Add("BattleFriendScene");

		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_battle_rival"));
		scenes.Add(null);

		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_battle_event"));
		scenes.Add("BattleEventScene");
	}

	void SetItemHandler(LabelListItem item, LabelListData data) {
		// Rows are matched by their localized text, so these checks rely on lang returning the
		// same string as when the menu was built.
		if(data.text == SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_battle_rival")) {
			var sw = item.gameObject.AddComponent<SGDisableSwitcher>();
			sw.Apply();
			item.gameObject.GetComponent<SGTapObject>().enabled = false;
		}

		if(data.text == SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_battle_event")) {
			// A non-null schedule means the event is running, and the row is left enabled;
			// otherwise it gets the disabled look and does not take taps.
			schedule		= Schedule.GetValidSchedule("BATTLE_EVENT");
			if(schedule != null) {
				return;	// 期間内
			}
			var sw = item.gameObject.AddComponent<SGDisableSwitcher>();
			sw.Apply();
			item.gameObject.GetComponent<SGTapObject>().enabled = false;
		}
	}

	void SetDataHandler(LabelListData data) {
		if(data.text != SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_battle_event")) {
			return;
		}

		// Only the event row gets extra data, which is the schedule's interval as rest and its
		// comment as sub; with no valid schedule both stay as they were.
		schedule	= Schedule.GetValidSchedule("BATTLE_EVENT");
		if(schedule != null) {
			data.rest	= Schedule.GetInterval(schedule);
			data.sub	= Schedule.GetComment(schedule);
		}
	}
}
