using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The drop lottery after a won quest: the bus drives in, its slot turns through the drop list and
/// lands on the dropped item, which is then shown with its name.
/// </summary>
public class BusController : MonoBehaviour
{
	// Local x the bus starts from, off the right of the screen.
	private const float START_X = 640f;

	public BusSlot slot;

	[SerializeField]
	private GameObject body;
	[SerializeField]
	private GameObject result;
	[SerializeField]
	private UILabel result_label;

	private bool is_revealed = false;

	/// <summary>
	/// Builds the slot from the icons, resultItem and unit_drop set on it, and parks the bus off
	/// screen until PlayBus.
	/// </summary>
	public void Activate()
	{
		slot.Init();
		result.SetActive(false);
		body.transform.SetLocalX(START_X);
	}

	/// <summary>
	/// Drives in, spins and shows the drop; onComplete gets the last tween when all is done.
	/// </summary>
	public void PlayBus(Action<AbstractGoTween> onComplete)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.BUS_RUN, 0f);
		GoTweenChain chain = Factory.GoChain();
		chain.append(Factory.GoT(body.transform, 1.0f, Factory.GoC().vector3XProp("localPosition", 0f).setEaseType(GoEaseType.CubicOut)));
		chain.setOnCompleteHandler(Factory.GoComplete(() =>
		{
			slot.Spin(() => __Reveal(onComplete));
		}));
		chain.play();
	}

	/// <summary>
	/// An equipment drop is drawn over any window, so it is hidden while one is open. A unit drop
	/// is left as it is.
	/// </summary>
	public void ShowEquipObjects(bool flag)
	{
		if (slot.unit_drop == 1)
		{
			return;
		}
		slot.gameObject.SetActive(flag);
		result.SetActive(flag && is_revealed);
	}

	private void __Reveal(Action<AbstractGoTween> onComplete)
	{
		is_revealed = true;
		if (slot.icons.Count > slot.resultItem)
		{
			string id = slot.icons[slot.resultItem];
			IDictionary master;
			if (slot.unit_drop == 1)
			{
				master = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.unit_master["id" + id];
			}
			else
			{
				master = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.item_equip_master["id" + id];
			}
			result_label.text = master["name"].ToString();
		}
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.ITEM_GET, 0f);
		GoTweenChain chain = SGTweener.EffectC(result, null);
		chain.setOnCompleteHandler(onComplete);
		chain.play();
	}
}
