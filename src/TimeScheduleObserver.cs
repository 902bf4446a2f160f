/*
 * Keeps time-based state in step with the server. On each data change it resets TimeManager from
 * the data's now value and adds the stamina and schedule tick handlers. After login, activating
 * one of four main scenes once TimeManager reports a new day opens a window whose OK returns to
 * LoginScene.
 */
using System.Collections;
using UnityEngine;

// ユーザー側で時刻を調整している場合
public class TimeScheduleObserver : Observer
{
	protected override void UpdateChangeData(Hashtable p)
	{
		IDictionary data = (IDictionary) p["data"];
		// The value under data["now"] must be a boxed int, or the cast throws.
		SingletonMonoBehaviour<TimeManager>.Instance.InitTime((int)data["now"]);
		UpdateUserStrength();
		UpdateEventSchedule();
	}

	protected override void UpdateActivateScene(Hashtable p)
	{
		if (!SingletonMonoBehaviour<DataManager>.Instance.is_login) {
			return;
		}
		if (!SingletonMonoBehaviour<TimeManager>.Instance.IsTomorrow()) {
			return;
		}
		string name = p["name"].ToString();
		Debug.Log(name);
		// Other scenes show no window, even on a new day.
		if (name == "HomeScene" || name == "QuestScene" || name == "UnitScene" || name == "GachaScene")
		{
			SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
				"title",SingletonMonoBehaviour<LanguageManager>.Instance.lang("tomorrow_title"),
				"body",SingletonMonoBehaviour<LanguageManager>.Instance.lang("tomorrow_body"),
				"width",270,
				"height",240,
				"callbackOk", new System.Action(()=>{
				// first_view is removed before the change to LoginScene.
				SingletonMonoBehaviour<DataManager>.Instance.Remove("first_view");
				SingletonMonoBehaviour<SceneManager>.Instance.changeScene("LoginScene", null, true);
			})) );
		}
	}

	private void UpdateUserStrength()
	{
		// The heal countdown label is shown only while time to full stamina remains. User.OnTick
		// does nothing while the label is hidden.
		if (User.GetMaxHealTime() > 0) {
			SingletonMonoBehaviour<LayoutManager>.Instance.healLabel.gameObject.SetActive(true);
		}
		// Takes a snapshot of stamina at this data change. User.OnTick adds recovered points on
		// top of it.
		User.start_strength = (int)SingletonMonoBehaviour<DataManager>.Instance.user["strength"];
		SingletonMonoBehaviour<TimeManager>.Instance.AddTick(User.OnTick);
	}

	private void UpdateEventSchedule()
	{
		SingletonMonoBehaviour<TimeManager>.Instance.AddTick(Schedule.OnTick);
	}
}
