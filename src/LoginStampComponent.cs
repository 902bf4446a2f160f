using UnityEngine;
using System.Collections;

/// <summary>
/// Login stamp card shown over the home screen: one reward a day, the days logged in stamped and
/// today's stamp put on. It closes on a tap (or by itself), forgets the saved login_stamp so that
/// the home screen does not show it again, and then calls back.
/// </summary>
public class LoginStampComponent : MonoBehaviour
{
	[SerializeField]
	private GameObject thumbitem;
	[SerializeField]
	private GameObject stamp;
	[SerializeField]
	private GameObject card;

	private EventDelegate.Callback on_finish;
	private GameObject today;
	private bool is_closed = false;

	/// <summary>
	/// login_stamp holds "list", the reward of each day as {item_type, item_id, item_cnt}, and
	/// "count", the days stamped with today's included.
	/// </summary>
	public void Init(IDictionary login_stamp, EventDelegate.Callback onFinish)
	{
		on_finish = onFinish;
		IList list = (IList)login_stamp["list"];
		int count = (int)login_stamp["count"];

		int n = 0;
		foreach (IDictionary reward in list)
		{
			// Rows of seven days.
			float x = -120f + 40f * (n % 7);
			float y = 40f - 60f * (n / 7);
			ThumbItem item = SingletonMonoBehaviour<Factory>.Instance.createGameObject(thumbitem, card, "Day" + (n + 1).ToString()).GetComponent<ThumbItem>();
			item.is_show_count = true;
			item.SetItem((int)reward["item_type"], reward["item_id"].ToString(), (int)reward["item_cnt"]);
			item.transform.SetLocalXY(x, y);
			item.transform.SetLocalScaleXY(0.6f, 0.6f);

			if (n < count)
			{
				GameObject mark = SingletonMonoBehaviour<Factory>.Instance.createGameObject(stamp, card, "Stamp" + (n + 1).ToString());
				mark.transform.SetLocalXY(x, y);
				if (n == count - 1)
				{
					today = mark;
					mark.SetActive(false);
				}
			}
			n++;
		}
		Invoke("__PutStamp", 0.5f);
	}

	private void __PutStamp()
	{
		if (today == null)
		{
			__WaitClose();
			return;
		}
		GoTweenChain chain = SGTweener.EffectC(today, null);
		chain.setOnCompleteHandler(Factory.GoComplete(__WaitClose));
		chain.play();
	}

	private void __WaitClose()
	{
		GetComponent<SGDelayOrTap>().Set(0.5f, 3.0f, __Close);
	}

	private void __Close()
	{
		if (is_closed)
		{
			return;
		}
		is_closed = true;
		// Removed before the callback: the home screen shows the card again while the key exists.
		SingletonMonoBehaviour<DataManager>.Instance.Remove("login_stamp");
		Destroy(gameObject);
		on_finish();
	}
}
