using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The drop slot on the bus. It turns through the icons of the quest's drop list one at a time
/// until it is stopped (the stop button, or by itself after a while), then slows down and lands on
/// the icon at resultItem.
/// </summary>
public class BusSlot : MonoBehaviour
{
	// Seconds an icon stays at full speed, and on the last step before landing.
	private const float SPIN_INTERVAL = 0.08f;
	private const float LAST_INTERVAL = 0.4f;
	// Seconds of spinning before the slot stops by itself.
	private const float AUTO_STOP = 3.0f;

	/// <summary>Master ids of the icons: units when unit_drop is 1, otherwise equipment.</summary>
	public List<string> icons = new List<string>();
	/// <summary>Index in icons of the item dropped.</summary>
	public int resultItem;
	/// <summary>1 for a unit drop, anything else for equipment.</summary>
	public int unit_drop = 1;

	[SerializeField]
	private GameObject thumbitem;
	[SerializeField]
	private GameObject icon_area;
	[SerializeField]
	private StopButtonSSObject stop_button;

	private List<ThumbItem> thumbs = new List<ThumbItem>();
	private int current = 0;
	private bool is_spin = false;
	private bool is_stopping = false;
	private int steps_left = 0;
	private float interval = SPIN_INTERVAL;
	private float slow_step = 0;
	private float wait = 0;
	private float spin_time = 0;
	private Action on_land;

	/// <summary>
	/// Makes one thumbnail per icon, all hidden except the first.
	/// </summary>
	public void Init()
	{
		for (int i = 0; i < icons.Count; i++)
		{
			ThumbItem thumb = SingletonMonoBehaviour<Factory>.Instance.createGameObject(thumbitem, icon_area, "Icon" + i.ToString()).GetComponent<ThumbItem>();
			if (unit_drop == 1)
			{
				thumb.SetUnitItem((IDictionary)SingletonMonoBehaviour<DataManager>.Instance.unit_master["id" + icons[i]], true);
			}
			else
			{
				thumb.SetEquipItem((IDictionary)SingletonMonoBehaviour<DataManager>.Instance.item_equip_master["id" + icons[i]]);
			}
			thumb.gameObject.SetActive(i == 0);
			thumbs.Add(thumb);
		}
		stop_button.gameObject.SetActive(false);
	}

	/// <summary>
	/// Starts turning; onLand runs once the slot has come to rest on resultItem.
	/// </summary>
	public void Spin(Action onLand)
	{
		on_land = onLand;
		is_spin = true;
		is_stopping = false;
		interval = SPIN_INTERVAL;
		wait = 0;
		spin_time = 0;
		stop_button.gameObject.SetActive(true);
		stop_button.OnTap = Stop;
		SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopSE(SoundManager.SE_LIST.BUS_LOTE, 0f);
	}

	/// <summary>
	/// Slows down over one more full turn plus the way to resultItem, so the landing icon is always
	/// the dropped one.
	/// </summary>
	public void Stop()
	{
		if (!is_spin || is_stopping || thumbs.Count == 0)
		{
			return;
		}
		is_stopping = true;
		stop_button.OnTap = null;
		steps_left = thumbs.Count + (resultItem - current + thumbs.Count) % thumbs.Count;
		// Each step stays a little longer, evenly up to LAST_INTERVAL.
		slow_step = (LAST_INTERVAL - SPIN_INTERVAL) / steps_left;
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE2(SoundManager.SE_LIST.BUS_CHANCE, 0f);
	}

	void Update()
	{
		if (!is_spin)
		{
			return;
		}
		if (thumbs.Count == 0)
		{
			__Land();
			return;
		}
		spin_time += Time.deltaTime;
		if (!is_stopping && spin_time >= AUTO_STOP)
		{
			Stop();
		}
		wait += Time.deltaTime;
		if (wait < interval)
		{
			return;
		}
		wait = 0;
		if (is_stopping)
		{
			if (steps_left == 0)
			{
				__Land();
				return;
			}
			steps_left--;
			interval += slow_step;
		}
		__Show((current + 1) % thumbs.Count);
	}

	private void __Show(int index)
	{
		thumbs[current].gameObject.SetActive(false);
		current = index;
		thumbs[current].gameObject.SetActive(true);
	}

	private void __Land()
	{
		is_spin = false;
		stop_button.gameObject.SetActive(false);
		SingletonMonoBehaviour<SoundManager>.Instance.StopSE();
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.BUS_LOTE_STOP, 0f);
		if (on_land != null)
		{
			on_land();
		}
	}
}
