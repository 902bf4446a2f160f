/*
 * Fills the gacha list with the entries of one tab, restoring the position and clip offset
 * recorded at the last resize before applying.
 */
using System.Collections;
using UnityEngine;

public class GachaListProvider : ListProvider<GachaListData, GachaListItem>
{
	private float _dy;
	private Vector2 _dv;

	private void Start() {
	}

	protected override void Resize(float h)
	{
		base.Resize(h);
		_dy = transform.localPosition.y;
		_dv = GetComponent<UIPanel>().clipOffset;
	}

	public void InitList(int tab, IList list) {
		if (list == null) {
			return;
		}

		clean ();
		resetData();

		foreach (IDictionary data in list) {
			GachaListData item = new GachaListData ();
			item.Init(data);
			// Entries from other tabs are dropped, so the list holds only the requested tab.
			if (item.tab != tab) {
				continue;
			}
			data_list.Add (item);
		}

		transform.SetLocalY(_dy);
		GetComponent<UIPanel>().clipOffset = _dv;
		// apply is invoked by name 0.1 seconds later, so renaming apply breaks this without a
		// compile error.
		Invoke("apply",0.1f);
	}
	
}
