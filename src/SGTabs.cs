/*
 * A single-choice tab group. Start routes every tab's clicks here, selects the first tab and
 * copies its id to tab. Each selection deactivates the old tab, activates the new one, updates tab
 * and calls OnChange. list must be nonempty.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGTabs : MonoBehaviour
{
	public List<SGTabObject> list;

	public int tab;

	private SGTabObject selected;

	public EventDelegate.Callback OnChange;

	// Use this for initialization
	void Start ()
	{
		foreach(SGTabObject o in list)
		{
			o.OnSelect = OnSelect;
		}

		selected = list[0];
		selected.Active();
		tab = selected.id;
	}

	void OnSelect(SGTabObject obj)
	{
		selected.DeActive();
		obj.Active();
		selected = obj;
		tab = selected.id;

		OnChange();
	}
}
