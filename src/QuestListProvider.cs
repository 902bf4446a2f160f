/*
 * Holds quest areas and renders them as list items. InitList copies dictionary rows into
 * QuestListData and keeps each whole row in data, which the bg property reads. An area is marked
 * is_first when it is neither cleared nor recorded under Score.QUEST_AREA_SCORES. Items load their
 * icon from the AREA1 atlas using the derived sprite name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestListData : LabelListData
{
	public string master_id;
	/// <summary>
	/// Falls back to "area" plus place when thumb is empty. Example: place 3 with no thumb gives
	/// "area3", and the item appends ".png".
	/// </summary>
	public string icon {
		get {
			if(thumb == string.Empty) {
				return "area" + place.ToString();
			}
			return thumb;
		}
	}
	/// <summary>
	/// Needs data to hold a "bg" entry. A value equal to LanguageManager.ZERO falls back to the
	/// area's own place, for example "area3.bg". Any other value is used directly.
	/// </summary>
	public string bg {
		get {
			if(data["bg"].ToString() == LanguageManager.ZERO) {
				return "area" + place.ToString() + ".bg";
			}
			return "area" + data["bg"].ToString() + ".bg";
		}
	}
	public int place {
		get {
			return SGUtil.GetAreaPlace(master_id);
		}
	}
	public bool clear;
	public IList quests;
	public bool is_first;
	public string group;
	public bool unit_drop;
    public int type = 1;
	public string sub_text = string.Empty;
	public bool active = true;
	public string thumb = string.Empty;
}

public class QuestListItem : ListItem<QuestListData>
{
	UISprite icon;
		
	void Awake() {
		icon = transform.FindSprite("Icon");
	}
	
	void Start () {
	}
	
	protected override void SetData(QuestListData value)
	{ 
		transform.FindLabel("Label").text = value.text;
		transform.FindLabel("Sub").text = value.sub_text;
		transform.FindLabel("Rest").text = value.rest;
		
		UIAtlas atlas = SingletonMonoBehaviour<PrefabManager>.Instance.Load("AREA1").GetComponent<UIAtlas>();

		icon.atlas = atlas;
		icon.spriteName = value.icon + ".png";
		UISprite bg = transform.FindGo("Bg").GetComponent<UISprite>();

		if(value.type == 1) {
			bg.spriteName = "list_item_quest";
		} else {
			bg.spriteName = "list_item_quest2";
		}
		
		// An entry with active set to false hides its whole item.
		this.gameObject.SetActive(value.active);

		transform.FindGo("Cleared").SetActive(value.clear);
		transform.FindGo("New").SetActive(value.is_first);
		
		base.SetData(value);
	}
}

public class QuestListProvider : ListProvider<QuestListData, QuestListItem>
{
	public int type;
	protected IDictionary scores;
	
	/// <summary>
	/// Only fills data_list and never calls apply. Every row needs the keys read here, and a
	/// missing key throws.
	/// </summary>
	public void InitList(List<IDictionary> list) {
		foreach(IDictionary row in list) {
			QuestListData data = new QuestListData();
			Debug.Log(row["name"] as string);
			data.text = row["name"] as string;
			data.sub_text = string.Empty;
			data.type = type;
			data.quests = (IList)row["quests"];
			data.master_id = row["master_id"] as string;
			data.clear = (bool)row["clear"];
			data.thumb = row["thumb"].ToString();
			data.is_first = !data.clear && !Score.Exist(Score.QUEST_AREA_SCORES, data.master_id);
			data.group = row["group"] as string;
			data.unit_drop = (bool)row["unit_drop"];
			data.data = row;
			data_list.Add(data);
		}
	}
}
