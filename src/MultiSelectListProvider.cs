/*
 * Adds optional multi-selection to a generic list provider. After SetMultiSelect, each selection
 * toggles the data in an ordered selection and attaches a numbered copy of Number to the item's
 * view. Removing an entry renumbers the rest. multi_select_list and multi_select_items stay
 * parallel: position i in one matches position i in the other.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiSelectListProvider<D, I> : ListProvider<D, I>
	where D : ListData
	where I : ListItem<D>
{
	protected bool is_multi_select;
	protected int multi_select_limit;
		
	protected GameObject Number;
	protected List<D> multi_select_list;
	protected List<GameObject> multi_select_items;
	
	/// <summary>
	/// This must run before any selection, because onMultiSelect uses both lists. It replaces them
	/// without destroying labels created earlier.
	/// </summary>
	public void SetMultiSelect(GameObject Number, int limit = 5) {
		is_multi_select = true;
		multi_select_limit = limit;
		this.Number = Number;
		multi_select_list = new List<D>();
		multi_select_items = new List<GameObject>();
	}

	public void ResetMultiSelect() {
		if(multi_select_list == null) {
			return;
		}
		foreach(GameObject i in multi_select_items) {
			Object.Destroy(i);
		}
		multi_select_items.Clear();
		multi_select_list.Clear();
	}
	
	public List<D> getMultSelectList() {
		return multi_select_list;
	}
	
	protected override void Resize(float h) {
		base.Resize(h);
		transform.SetLocalX(-120f, false);
		panel.clipOffset = new Vector2(110f, panel.clipOffset.y);
	}
	
	protected override void _onSelect(D data) {
		if(is_multi_select) {
			onMultiSelect(data);
		}
		base._onSelect(data);
	}
	
	/// <summary>
	/// Selecting an entry that is already chosen removes it and renumbers the rest. A new pick is
	/// ignored once the count reaches the limit: with a limit of 5 and 5 chosen, nothing happens.
	/// data.view must be an I.
	/// </summary>
	public void onMultiSelect(D data) {
		int index = multi_select_list.IndexOf(data);
		if(index >= 0) {
			GameObject o = multi_select_items[index];
			multi_select_items.Remove(o);
			multi_select_list.RemoveAt(index);
			Object.Destroy(o);
			_updateMultiSelectItem();  
			return;
		} 
		if(multi_select_limit <= multi_select_list.Count) {
			return;
		}
		I item = (I)data.view;
		GameObject label = SingletonMonoBehaviour<Factory>.Instance.createGameObject(Number, item.gameObject, null);
		multi_select_list.Add(data);
		multi_select_items.Add(label);
		
		_SetMultiSelectLabel(label, multi_select_list.Count);
		label.transform.SetLocalXY(20f, 20f);
	}
	
	/// <summary>
	/// Numbers follow list order from 1, so removing the second of three labels turns the third
	/// into 2.
	/// </summary>
	protected void _updateMultiSelectItem() {
		int number = 1;
		foreach(GameObject label in multi_select_items) {
			_SetMultiSelectLabel(label, number);
			number++;
		}
	}

	protected void _SetMultiSelectLabel(GameObject label, int number) {
		UILabel l = label.transform.FindLabel("Label");
		l.text = number.ToString();
	}

	void OnDestroy() {
		if(multi_select_items == null) {
			return;
		}  
		foreach(GameObject o in multi_select_items) {
			Object.Destroy(o);  
		} 
	}
}
