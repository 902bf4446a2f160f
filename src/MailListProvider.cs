/*
 * Converts a list of dictionary rows into MailListData entries, skipping rows whose receive_flag
 * is true, and shows each entry in a MailListItem with a scaled thumbnail and a count label.
 * applyList does nothing until list is assigned, and it clears earlier data before rebuilding.
 */
using UnityEngine;
using System.Collections;

public class MailListItem : ListItem<MailListData>
{
	public GameObject ThumbItem;
	ThumbItem thumb;
	UILabel item_count;

	void Awake() {
		// The thumbnail is created once, under this object. update uses both thumb and item_count,
		// so Awake must have run first.
		thumb = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.ThumbItem, this.gameObject, null).GetComponent<ThumbItem>();
		thumb.transform.SetLocalScaleXY(0.7f, 0.7f);
		thumb.transform.SetLocalXY(115f, -5f);
		item_count = transform.FindLabel("Count");
	}

	public override void update() {
		transform.FindLabel("Label").text = data.title;
		transform.FindLabel("Sub").text = data.interval;
		// The "New" marker shows only while receive_flag is false. Entries built by applyList
		// never carry true, so they always show it.
		transform.FindGo("New").SetActive(!data.receive_flag);
		thumb.SetItem(data.item_type, data.item_id, data.item_count);
		item_count.text = LanguageManager.MULTIPLY + data.item_count.ToString();
		item_count.gameObject.SetActive(true);
	}
}

public class MailListProvider : ListProvider<MailListData, MailListItem>
{
	public IList list;
	
	public void applyList() {
		if(list == null) {
			return;
		}
		resetData();
		foreach(IDictionary present in list) {
			// Flagged rows are dropped here, so the copy of receive_flag made below is always
			// false.
			if((bool)present["receive_flag"]) {
				continue;
			}
			MailListData data = new MailListData();
			data.id = (int)present["id"];
			data.title = present["title"].ToString();
			data.item_id = present["item_id"].ToString();
			data.item_type = (int)present["item_type"];
			data.item_count = (int)present["item_count"];
			data.description = present["description"].ToString();
			data.interval = present["created"].ToString();
			data.receive_flag = (bool)present["receive_flag"];
			data_list.Add(data);
		}
		refresh();
	}
}
