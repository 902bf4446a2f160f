/*
 * Builds the stages of one area from menues on Start and renders each stage with a cost line,
 * clear and new markers, and up to three drop thumbnails. Drops come from the unit master or the
 * equipment master, chosen by the area's unit_drop. Stages that cost more than the user's maximum
 * strength get their tap disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestStageListData : LabelListData
{
	public string master_id;
	public IList drops;
	public bool clear;
	public int cost;
	public bool is_first;
	public bool unit_drop;
    public int type = 1;
	public string sub_text = string.Empty;
}

public class QuestStageListItem : ListItem<QuestStageListData>
{
	public GameObject thumbitem;
	[SerializeField]
	private UILabel label;
	[SerializeField]
	private UILabel sub;
	[SerializeField]
	private GameObject Cleard;
	[SerializeField]
	private GameObject New;
	[SerializeField]
	private UISprite Bg;
	[SerializeField]
	private UILabel drop_label;
			
	void Start () {
	}
	
	protected override void SetData(QuestStageListData value)
	{ 
		label.text = value.text;
		sub.text = value.sub_text;
		Cleard.SetActive(value.clear);
		New.SetActive(value.is_first);
				
		// Skips null ids, "000000", and duplicates already shown. It places at most three thumbs
		// at x = 120 - 40*(count-1), which gives 120, 80 and 40. The loop keeps running after the
		// third thumb but adds nothing more.
		int count = 1;
		List<string> list = new List<string>();
		foreach(string id in value.drops) {
			if(id == null) {
				continue;
			}
			if(id == "000000") {
				continue;
			}
			if(list.IndexOf(id) > -1) {
				continue;
			}
			if(count > 3) {
				continue;
			}
			
			ThumbItem thumb = SingletonMonoBehaviour<Factory>.Instance.createGameObject(thumbitem, this.gameObject, "ThumbItem" + count.ToString()).GetComponent<ThumbItem>();
			thumb.transform.SetLocalXY(120f - 40f*(count-1), -6f);
			thumb.transform.SetLocalScaleXY(0.7f, 0.7f);
   			
			if(value.unit_drop) {
				// The master key is "id" plus the drop id, looked up in the unit master or the
				// equipment master according to unit_drop.
				thumb.SetUnitItem((IDictionary)SingletonMonoBehaviour<DataManager>.Instance.unit_master["id" + id], true);
			} else {
				thumb.SetEquipItem((IDictionary)SingletonMonoBehaviour<DataManager>.Instance.item_equip_master["id" + id]);
			}
			
			list.Add(id);
			count++;
		}
		if(!value.unit_drop) {
			drop_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("drop_equip_txt");
		}

		// When the cost is above the maximum strength, the tap component is disabled and the
		// disabled look is applied.
		if(User.GetMaxStrength() < value.cost) {
			GetComponent<SGTapObject>().enabled = false;
			GetComponent<SGDisableSwitcher>().Apply();
		}

		if(value.type == 1) {
			Bg.spriteName = "list_item_quest";
		} else {
			Bg.spriteName = "list_item_quest2";
		}
		
		base.SetData(value);
	}
}

public class QuestStageListProvider : ListProvider<QuestStageListData, QuestStageListItem>
{
	public int type;
	public IList menues;
	protected IDictionary scores;
	public QuestListData area;
	
	/// <summary>
	/// Needs both menues and area set before Start. unit_drop is copied from area, so a null area
	/// throws.
	/// </summary>
	void Start () {
		if(menues == null) {
			return;
		}
		scores = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.Load(Score.QUEST_STAGE_SCORES);
		int count = 0;
		foreach(IDictionary row in menues) {
			QuestStageListData data = new QuestStageListData();
			data.text = row["name"].ToString();
			data.cost = (int)row["cost"];
			data.sub_text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("use_strength", row["cost"].ToString());
			data.type = type;
			data.master_id = row["master_id"] as string;
			data.clear = (bool)row["clear"];
			// A stage is new when it is not cleared and its master_id is absent from the stage
			// scores loaded above.
			data.is_first = !data.clear && !scores.Contains(data.master_id);
			data.drops = (IList)row["drops"];
			data.index = count;
			data.unit_drop = area.unit_drop;
			data.data = row;
			data_list.Add(data);
			count++;
		}
		apply();
	}
}
