using UnityEngine;
using System.Collections;

/// <summary>
/// Strength refills paid with premium currency. It sits on the scene object of the stage list,
/// the shop heal page and the event list, which open their own confirmation first and pass the
/// handlers for the result.
/// </summary>
public class HealComponent : MonoBehaviour
{
	/// <summary>
	/// Refills the quest strength. The reply carries all user data, so strength and premium are
	/// updated through SetAllData before complete runs.
	/// </summary>
	public void Execute(EventDelegate.Callback complete, NetworkManager.ErrorHandler error)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl("shop_heal/execute"), SGUtil.StringDictionary("key", "hogehoge"), delegate(int result, IDictionary res)
		{
			SingletonMonoBehaviour<DataManager>.Instance.SetAllData(res);
			// SetAllData can return before it refreshes the status bar, so it is refreshed here too.
			SingletonMonoBehaviour<LayoutManager>.Instance.SetStatus();
			complete();
		}, error, true);
	}

	/// <summary>
	/// Refills the event strength. Its new value comes back under "str" and is kept in
	/// DataManager.event_strength, where the event list reads it in complete.
	/// </summary>
	public void EventExecute(EventDelegate.Callback complete, NetworkManager.ErrorHandler error)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl("battle_event_heal/execute"), SGUtil.StringDictionary("key", "hogehoge"), delegate(int result, IDictionary res)
		{
			SingletonMonoBehaviour<DataManager>.Instance.SetAllData(res);
			SingletonMonoBehaviour<DataManager>.Instance.event_strength = (IDictionary)res["str"];
			SingletonMonoBehaviour<LayoutManager>.Instance.SetStatus();
			complete();
		}, error, true);
	}
}
