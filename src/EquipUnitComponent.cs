using UnityEngine;
using System.Collections;

/// <summary>
/// Equipment of the unit on the detail screen. The unit's page shows the item it wears (detail)
/// with buttons to change, upgrade or take it off; this object is the picker panel that change
/// opens over the screen, listing the bag items the unit's position can wear.
/// </summary>
public class EquipUnitComponent : MonoBehaviour
{
	[SerializeField] private ItemEquipListProvider provider;
	[SerializeField] private EquipDetailComponent detail;
	[SerializeField] private UILabel none_label;
	[SerializeField] private SGTapObject btn_change;
	[SerializeField] private SGTapObject btn_intensify;
	[SerializeField] private SGTapObject btn_remove;
	[SerializeField] private UnitParameter parameter;

	private IDictionary unit;
	private string unit_bag_id;
	private bool is_edit;
	private ItemEquipListData equip_data;

	/// <summary>
	/// Another player's card, or a card built from its master only (id "0"), has no equipment of
	/// this player's to show, so the whole view stays hidden.
	/// </summary>
	public void Init(IDictionary unit, bool other)
	{
		this.unit = unit;
		// Deck entries carry unit_bag_id and bag entries id, as in Unit.MergeEquipParam.
		unit_bag_id = unit.Contains("unit_bag_id") ? unit["unit_bag_id"].ToString() : unit["id"].ToString();
		is_edit = !other && unit_bag_id != LanguageManager.ZERO;

		btn_change.Callback = OnChange;
		btn_intensify.Callback = OnIntensify;
		btn_remove.Callback = OnRemove;
		// The worn item, its buttons and the stats are the unit's page, beside this panel: parts
		// found inside it go to the page, so that they show while the panel is closed.
		foreach (Component part in new Component[] { detail, none_label, btn_change, btn_intensify, btn_remove, parameter })
		{
			if (part.transform.parent == transform)
			{
				part.transform.parent = transform.parent;
			}
		}
		gameObject.SetActive(false);
		parameter.SetData(unit);
		ShowEquip();
	}

	/// <summary>
	/// Back while the picker is open closes only the picker.
	/// </summary>
	public void OnBack()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Tap on change: opens the picker. A pos of 0 on an item fits every position.
	/// </summary>
	public void OnChange()
	{
		gameObject.SetActive(true);
		provider.InitList(0, (int)unit["position"]);
		// InitList installs the list's own upgrade and sell dialog, so the handler is replaced
		// after it.
		provider.onSelect = OnSelectEquip;
	}

	/// <summary>
	/// Tap on upgrade: the upgrade dialog for the worn item. Passing the unit makes the server
	/// send the unit's new bonus with the result.
	/// </summary>
	public void OnIntensify()
	{
		provider.Intensify(equip_data, OnIntensifyFinish, unit_bag_id);
	}

	/// <summary>
	/// Tap on take off: id "0" stands for no item.
	/// </summary>
	public void OnRemove()
	{
		Submit(LanguageManager.ZERO);
	}

	private void OnSelectEquip(ItemEquipListData data)
	{
		Submit(data.id);
	}

	private void Submit(string id)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl("unit_equip/execute"), SGUtil.StringDictionary(new string[] {
			"unit_bag_id", unit_bag_id,
			"id", id
		}), OnSubmit, null, true);
	}

	/// <summary>
	/// The reply holds all data, since the item may have been taken from another unit whose stats
	/// change as well.
	/// </summary>
	private void OnSubmit(int result, IDictionary data)
	{
		SingletonMonoBehaviour<DataManager>.Instance.SetAllData(data);
		gameObject.SetActive(false);
		Refresh();
	}

	/// <summary>
	/// Runs after every upgrade try; a success has already replaced the bag entry and the unit's
	/// bonus.
	/// </summary>
	private void OnIntensifyFinish(ItemEquipListData data)
	{
		Refresh();
	}

	/// <summary>
	/// The screen's unit is the dictionary it was opened with, which new data does not replace, so
	/// its stats are worked out again from the new equipment. The old bonus is dropped first,
	/// because a unit that wears nothing gets none.
	/// </summary>
	private void Refresh()
	{
		unit.Remove("equip");
		Unit.UpdateParameter(unit);
		parameter.SetData(unit);
		ShowEquip();
	}

	private void ShowEquip()
	{
		equip_data = is_edit ? GetEquipped() : null;

		detail.gameObject.SetActive(equip_data != null);
		none_label.gameObject.SetActive(is_edit && equip_data == null);
		btn_change.gameObject.SetActive(is_edit);
		btn_intensify.gameObject.SetActive(equip_data != null);
		btn_remove.gameObject.SetActive(equip_data != null);

		if (equip_data != null)
		{
			detail.SetData(equip_data);
		}
		else
		{
			none_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("no_setting");
		}
	}

	/// <summary>
	/// The unit's entry in item_equip_data names the worn bag item; a unit that wears nothing has
	/// no entry.
	/// </summary>
	private ItemEquipListData GetEquipped()
	{
		IDictionary equip = Equip.GetEquipData(unit_bag_id);
		if (equip == null)
		{
			return null;
		}
		IDictionary bag = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.item_equip_bag["id" + equip["item_equip_bag_id"].ToString()];
		return new ItemEquipListData().Init(bag);
	}
}
