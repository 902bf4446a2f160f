/*
 * Refreshes navigation badges from stored data when game data or friend data changes. Home uses
 * slot 0, gacha slot 3 and friend slot 5. Each slot's SGBadge gets either a count or a plain mark,
 * always at the same offset, scale and depth.
 */
using System.Collections;
using UnityEngine;

public class NavigationBadgeObserver : Observer
{
	protected override void UpdateChangeData(Hashtable p)
	{
		IDictionary data = (IDictionary) p["data"];
		UpdateGachaBadge(data);
		UpdateHomeBagdge(data);
	}
	
	protected override void UpdateChangeFriendData(Hashtable p)
	{
		UpdateFriendBadge();
	}

	// ホーム画面の「お知らせ」
	private void UpdateHomeBagdge(IDictionary data)
	{
		IList missions = SingletonMonoBehaviour<DataManager>.Instance.mission_list;
		int cnt = 0;
		foreach (IDictionary mission in missions) {
			// A single cleared but unreceived mission shows a plain mark, and the present count is
			// skipped.
			if ((bool)mission["is_clear"] && !(bool)mission["is_received"]) {
				__SetMark(0);
				return;
			}
		}
		IList presents = SingletonMonoBehaviour<DataManager>.Instance.present;
		cnt = 0;
		foreach (IDictionary present in presents) {
			if (!(bool)present["receive_flag"]) {
				++cnt;
			}
		}
		// The badge is set even when cnt is 0, so it is refreshed with zero once every present is
		// received.
		__SetBadge(0, cnt);
	}

	private void UpdateGachaBadge(IDictionary data)
	{
		IDictionary currency = (IDictionary) data["currency"];
		int friendpoint = (int)currency["friendpoint"];
		int price = SingletonMonoBehaviour<DataManager>.Instance.free_gacha_price;
		// A price of zero or less would divide by zero below, so the gacha badge keeps its
		// previous value.
		if (price <= 0) {
			return;
		}
		// This is the number of affordable draws, rounded down. For example, 250 friend points at
		// a price of 100 gives 2.
		int cap = friendpoint / price;
		
		__SetBadge(3, cap);
	}

	// フレンドの「やる気」が溜まっていたらBadge
	private void UpdateFriendBadge()
	{
		IDictionary summary = SingletonMonoBehaviour<DataManager>.Instance.friend_summary;
		if (summary == null) {
			return;
		}
		// Without from_count the friend badge is left as it was.
		if (summary.Contains("from_count")) {
			int from = (int)summary["from_count"];
			__SetBadge(5, from);
		}
	}

	private SGBadge __GetBadge(int index)
	{
		// The nav object at index must carry an SGBadge component.
		return SingletonMonoBehaviour<LayoutManager>.Instance.GetNav(index).GetComponent<SGBadge>();
	}
	
	private void __SetMark(int index)
	{
		__GetBadge(index).SetMark().SetXY(18f, 48f).SetScale(0.6f).SetDepth(241);
	}

	private void __SetBadge(int index, int cnt)
	{
		__GetBadge(index).SetBadge(cnt).SetXY(18f, 48f).SetScale(0.6f).SetDepth(241);
	}
}
